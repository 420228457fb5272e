/*
 * Runs a two-enemy jackpot pick. Each enemy plays an Enter animation, and one second later its
 * entry object is hidden and the selection handler at the same index becomes clickable. A click
 * comes in through RegisterOnClickedForEnemy and locks that handler. The BruceLeeGO armature then
 * faces the enemy and plays a random attack with sound, and the clicked object plays Hit, then
 * Die. OnEnemyDie is raised with the index, and a second later that enemy's entry restarts. The
 * pop-out's OnReset event makes every handler idle and unclickable and reruns entry for all
 * enemies.
 */
using UnityEngine;

using System;
using System.Collections;

using DragonBones;

using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class Room4400_JackpotSelectionManager : MonoBehaviour
    {
        /// <summary>
        /// Paired by index with AllSelectionHandler, so any index used here must be valid in both
        /// arrays.
        /// </summary>
        public GameObject[]                     EntryBadPeople = new GameObject[2];
        public Room4400_JackpotSelectionHandler[] AllSelectionHandler = new Room4400_JackpotSelectionHandler[2];

        public GameObject                       BruceLeeGO;
        public Room4400_JackpotPopOut PopOutReference;
        public SlotMachineAudioController       AudioController;

        /// <summary>
        /// Static, so it is shared by every instance; it is invoked with the enemy index when that
        /// enemy's Die animation starts.
        /// </summary>
        public static Action<int>               OnEnemyDie;

        void Awake()
        {
            // References set in the Inspector are kept; a scene search fills only the missing
            // ones.
            if (PopOutReference == null)
            {
                PopOutReference = GameObject.FindObjectOfType<Room4400_JackpotPopOut>();
            }

            if (AudioController == null)
            {
                AudioController = GameObject.FindObjectOfType<SlotMachineAudioController>();
            }

            PopOutReference.RegisterOnEnemyDiedCallback(ref OnEnemyDie);
            Room4400_JackpotPopOut.OnReset += Reset;
        }

        void OnDestroy()
        {
            // Removes the handler from the static event so the event does not call a destroyed
            // manager.
            Room4400_JackpotPopOut.OnReset -= Reset;
        }

        public void BadGuyEntry(int Index = -1)
        {
            GameObject badGuy;
            // A negative index (the default, as Reset uses) brings in every enemy; otherwise only
            // that one, as after a kill.
            if (Index < 0)
            {
                for (int i = 0; i < EntryBadPeople.Length; i++)
                {
                    EntryBadPeople[i].SetActive(true);

                    EntryBadPeople[i].GetComponent<Animator>().Play("Enter");
                    StartCoroutine(OnBadGuyEnterScene(EntryBadPeople[i], i));
                }
            }
            else
            {
                badGuy = EntryBadPeople[Index];
                badGuy.SetActive(true);

                badGuy.GetComponent<Animator>().Play("Enter");
                StartCoroutine(OnBadGuyEnterScene(badGuy, Index));
            }
        }

        IEnumerator OnBadGuyEnterScene(GameObject GO, int Index)
        {
            // Hides the entry object and accepts clicks only after the Enter animation has had a
            // second to play.
            yield return new WaitForSeconds(1f);

            GO.SetActive(false);

            AllSelectionHandler[Index].EnableClickable(true);
            AllSelectionHandler[Index].bInteactable = true;
        }

        public void RegisterOnClickedForEnemy(ref Action<GameObject, int> HandlerDelegate)
        {
            HandlerDelegate += OnClickedButtonCallbacks;
        }

        void OnClickedButtonCallbacks(GameObject ClickableGO, int Index = -1)
        {
            // Ignores clicks that have no index, that hit a handler already locked or that come
            // while the pop-out refuses interaction.
            if (Index < 0 || !AllSelectionHandler[Index].bInteactable || !PopOutReference.CanInteract())
            {
                return;
            }

            // Locked before the coroutine starts, so repeat clicks on this enemy cannot start a
            // second sequence until BadGuyEntry unlocks it.
            AllSelectionHandler[Index].bInteactable = false;
            StartCoroutine(EnemyAnimationSequence(ClickableGO, Index));
        }

        public void Reset()
        {
            for (int i = 0; i < AllSelectionHandler.Length; i++)
            {
                AllSelectionHandler[i].EnableClickable(false);

                AllSelectionHandler[i].bInteactable = false;
                AllSelectionHandler[i].Clickable.GetComponent<Animator>().Play("Idle");
            }

            BadGuyEntry();
        }

        IEnumerator EnemyAnimationSequence(GameObject clickable, int index)
        {
            // The integer overload excludes the maximum, so this yields 0, 1 or 2, one value per
            // attack case.
            int     BruceAttackIndex = UnityEngine.Random.Range(0, 3);

            int     EnemyIndex = index;

            // The sign of the x scale makes the character face the chosen enemy; any other index
            // keeps the last facing.
            switch (EnemyIndex)
            {
                case 0:
                    BruceLeeGO.transform.localScale = new Vector3(-100f, 100f, 1f);
                    break;

                case 1:
                    BruceLeeGO.transform.localScale = new Vector3(100f, 100f, 1f);
                    break;
            }

            switch (BruceAttackIndex)
            {
                case 0:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeePunch");
                    SetBruceState("punch");
                    break;

                case 1:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeKick");
                    SetBruceState("kick");
                    break;

                case 2:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeUpPunch");
                    SetBruceState("up_punch");
                    break;
            }

            clickable.GetComponent<Animator>().Play("Hit");
            yield return new WaitForSeconds(1f);
            SetBruceState("idle");
            clickable.GetComponent<Animator>().Play("Die");
            OnEnemyDie.Invoke(index);

            yield return new WaitForSeconds(1f);
            
            //disable enemy.
            clickable.SetActive(false);
            // Returned to Idle while inactive so the next entry starts from a clean state.
            clickable.GetComponent<Animator>().Play("Idle");

            BadGuyEntry(index);
        }

        protected void SetBruceState(string state)
        {
            // Skips the animation when BruceLeeGO has no armature component.
            if (BruceLeeGO.GetComponent<UnityArmatureComponent>() != null)
            {
                BruceLeeGO.GetComponent<UnityArmatureComponent>().animation.Play(state);
            }
        }
    }
}
