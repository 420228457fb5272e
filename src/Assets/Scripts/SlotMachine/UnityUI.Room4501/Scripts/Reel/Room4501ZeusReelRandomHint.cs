/*
 * Plays a random reel hint for a set time. ProcessPresentCount stores how many presenters to
 * light, and Execute starts a loop that lights that many distinct random presenters every
 * switchReelInterval seconds. StopPresent runs presentDuration seconds later, ends the loop and
 * turns every presenter off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel.SubFeature;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4501
{
    public class Room4501ZeusReelRandomHint : MonoBehaviour
    {
        [SerializeField] GenericUnityEventTriggerHandler[] presenters;
        [SerializeField] float presentDuration;
        [SerializeField] float switchReelInterval;

        int targetCount;
        Coroutine presentCr;

        public void ProcessPresentCount(List<Vector3> data)
        {
            targetCount = data.Count;
        }

        public void Execute()
        {
            presentCr = StartCoroutine(PresentCoroutine());
            Invoke("StopPresent", presentDuration);
        }

        /// <summary>
        /// Needs targetCount to be no greater than presenters.Length, since the do-while retries
        /// until it finds an unused index. After each pick all presenters are stopped and the
        /// picked ones restarted: with 5 presenters and a count of 2, a cycle might show index 3,
        /// then 3 and 1, before waiting.
        /// </summary>
        IEnumerator PresentCoroutine()
        {
            List<int> randomedIndex = new List<int>();

            while (true)
            {
                randomedIndex.Clear();

                for (int i = 0; i < targetCount; i++)
                {
                    int randomIndex = 0;

                    do
                    {
                        randomIndex = UnityEngine.Random.Range(0, presenters.Length);
                    } while (randomedIndex.Contains(randomIndex));

                    randomedIndex.Add(randomIndex);

                    StopExecute();
                    ExecutePresent(randomedIndex);
                }

                yield return new WaitForSeconds(switchReelInterval);
            }
        }

        void ExecutePresent(List<int> targetIndexes)
        {
            for (int i = 0; i < targetIndexes.Count; i++)
            {
                presenters[targetIndexes[i]].gameObject.SetActive(true);
                presenters[targetIndexes[i]].TriggerEventWithKey("StartPresent");
            }
        }

        /// <summary>
        /// Cancels the pending Invoke so an early call does not run again later.
        /// </summary>
        void StopPresent()
        {
            CancelInvoke("StopPresent");

            if (presentCr != null)
            {
                StopCoroutine(presentCr);
            }

            StopExecute();
        }

        void StopExecute()
        {
            for (int i = 0; i < presenters.Length; i++)
            {
                presenters[i].TriggerEventWithKey("StopPresent");
                presenters[i].gameObject.SetActive(false);
            }
        }
    }
}
