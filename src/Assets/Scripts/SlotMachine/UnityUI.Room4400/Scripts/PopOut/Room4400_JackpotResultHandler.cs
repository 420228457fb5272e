/*
 * Shows the result slots for one jackpot type. Each handler takes a type index from a static
 * counter in Awake order (0, 1, 2, …). Won lights up the next result object and sends a particle
 * to it. Reset, triggered by the popout's OnReset, hides the result objects and starts counting
 * from the first one again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_JackpotResultHandler : MonoBehaviour
    {
        public int m_MyWinningType = -1;

        private static int s_WinningType = -1;

        private int m_CurrentIndex = 0;

        public GameObject[] ResultGO = new GameObject[3];

        public GameObject ResultParticles;

        void Awake()
        {
            // The first handler to wake gets 0, because the counter starts at -1.
            ++s_WinningType;
            m_MyWinningType = s_WinningType;
            Room4400_JackpotPopOut.OnReset += Reset;
        }

        void OnDestroy()
        {
            --s_WinningType;
            Room4400_JackpotPopOut.OnReset -= Reset;
        }

        public void Won(ref Vector3 StartLocation)
        {
            // The winning type is revealed exactly three times per run and a fake type at most
            // twice, so three result objects cover every call between resets.
            GameObject GO = ResultGO[m_CurrentIndex];
            GO.SetActive(true);

            StartCoroutine(LerpParticleToLocation(StartLocation, GO.transform.position));
            ++m_CurrentIndex;
        }

        public void Reset()
        {
            m_CurrentIndex = 0;

            foreach (var e in ResultGO)
            {
                e.SetActive(false);
            }
        }

        /// <summary>
        /// Alpha grows by fixedDeltaTime each physics step, so the flight lasts about one second.
        /// At 0.02 s per step that is 50 steps.
        /// </summary>
        IEnumerator LerpParticleToLocation(Vector3 StartLocation, Vector3 EndLocation)
        {
            float Alpha = 0.0f;
            GameObject NewParticle = Instantiate(ResultParticles);
            NewParticle.SetActive(false);
            NewParticle.transform.position = StartLocation;
            NewParticle.SetActive(true);
            while (Alpha < 1.0f)
            {
                NewParticle.transform.position = Vector3.Lerp(StartLocation, EndLocation, Alpha);
                yield return new WaitForFixedUpdate();

                Alpha = Mathf.Min(Time.fixedDeltaTime + Alpha, 1.0f);
            }

            Destroy(NewParticle);
        }
    }
}
