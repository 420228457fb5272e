/*
 * Runs the pre-free-spin minigame. Init builds a random queue of attack codes sized from the
 * awarded free spins and resets both DragonBones characters. The first button press starts
 * ExecuteAttackSequence, and each dequeued attack plays a sound, a Bruce Lee animation and one or
 * three boss-hurt coroutines that raise the on-screen counter. When the queue is empty the boss is
 * hidden, Bruce Lee runs off, the counter is set to the full amount and OnCompleted fires one
 * second later. Init must run before the button is pressed, because its Reset clears the queue and
 * the guard flag.
 */
using DragonBones;
using UnityEngine;
using System;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using System.Collections;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    [RequireComponent(typeof(Room4400_PreFreeSpinPopOut))]
    public class Room4400_PreFreeSpinManager : MonoBehaviour
    {
        /// <summary>
        /// Animation names passed to the DragonBones armatures; they are fields so they can be
        /// passed by ref to BruceleeState and BossState, which a const could not be.
        /// </summary>
        [Header("Fake Defines")]
        public string BRUCELEE_IDLE = "idle";
        public string BRUCELEE_RUNNING = "running";
        public string BRUCELEE_PUNCH = "punch";
        public string BRUCELEE_KICK = "kick";
        public string BRUCELEE_UP_PUNCH = "up_punch";
        public string BRUCELEE_MULTI_PUNCH = "multi_punch";
        public string BOSS_HURT = "hurt";
        public string BOSS_IDLE = "idle";

        public GameObject BruceLee;
        public GameObject Boss;

        public SlotMachineAudioController AudioController;

        public Text                     TXT_CurrentFreeSpinAmount;

        public Action                   OnCompleted;

        /// <summary>
        /// -1 until Init runs; Reset puts it back.
        /// </summary>
        private int                     m_AmountOfFreeSpin = -1;
        /// <summary>
        /// Value shown in TXT_CurrentFreeSpinAmount; BossHurt raises it by one per hit, capped at
        /// m_AmountOfFreeSpin.
        /// </summary>
        private int                     m_CurrentFreeSpinAmount = 0;

        /// <summary>
        /// Attack codes are 0 punch, 1 kick, 2 up punch and 3 combo, consumed front to back by
        /// ExecuteAttackSequence.
        /// </summary>
        private Queue<int>              m_AttackSequence = new Queue<int>();
        /// <summary>
        /// Set once the sequence starts so further clicks are ignored until Reset.
        /// </summary>
        private bool                    bAttackSequencePlayer = false;

        void Awake()
        {
            if (AudioController == null)
            {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }
        }

        /// <summary>
        /// Builds AmountOfFreeSpin - 2 attacks with exactly one combo (code 3) at an index in the
        /// first half, and random codes 0 to 2 elsewhere. Each normal attack adds 1 to the counter
        /// and the combo adds 3, so the counter ends on the full amount: for 10 spins there are 8
        /// attacks, the combo index is below 8 / 2 = 4, and 7 + 3 = 10.
        /// </summary>
        public void Init(int AmountOfFreeSpin)
        {
            Reset();

            m_AmountOfFreeSpin = AmountOfFreeSpin;
            int TempAmountOfSequence = m_AmountOfFreeSpin - 2;
            // Random.value lies in [0, 1], so the scaled int is non-negative and the remainder
            // falls in 0 to TempAmountOfSequence / 2 - 1.
            int StrongerAttackIndex = (int)(UnityEngine.Random.value * 1000000000) % (TempAmountOfSequence / 2);

            for (int i = 0; i < TempAmountOfSequence; ++i)
            {
                int Temp;
                if (StrongerAttackIndex != i)
                {
                    Temp = (int)(UnityEngine.Random.value * 1000000000) % 3;
                }
                else
                {
                    Temp = 3;
                }

                m_AttackSequence.Enqueue(Temp);
            }
        }

        /// <summary>
        /// Restores the start state: counter 0, empty queue, the boss shown again at scale 125
        /// after the sequence shrank it to zero, and both characters idle on their armatures and on
        /// Bruce Lee's Animator.
        /// </summary>
        public void Reset()
        {
            m_AmountOfFreeSpin = -1;

            bAttackSequencePlayer = false;

            m_CurrentFreeSpinAmount = 0;
            TXT_CurrentFreeSpinAmount.text = m_CurrentFreeSpinAmount.ToString();

            m_AttackSequence.Clear();

            Boss.transform.localScale = Vector3.one * 125.0f;

            BossState(ref BOSS_IDLE);
            BruceleeState(ref BRUCELEE_IDLE);

            BruceLee.GetComponent<Animator>().Play("Idle");
        }

        /// <summary>
        /// Starts the sequence only on the first click after Reset.
        /// </summary>
        public void OnButtonClicked()
        {
            if (bAttackSequencePlayer == true)
            {
                return;
            }

            StartCoroutine(ExecuteAttackSequence());
            bAttackSequencePlayer = true;
        }

        /// <summary>
        /// Plays one attack per step, waiting 1.5 s after a combo and 1 s otherwise. A combo's
        /// three hits start 0.3 s apart and each lasts 0.6 s, so its last hit ends at 1.2 s, before
        /// the next attack begins.
        /// </summary>
        public IEnumerator ExecuteAttackSequence()
        {
            while (m_AttackSequence != null && m_AttackSequence.Count > 0)
            {
                int Attack = m_AttackSequence.Dequeue();

                BruceLeeAttackingBoss(Attack);


                float TempDelay = Attack == 3 ? 1.5f : 1.0f;
                yield return new WaitForSeconds(TempDelay);
            }


            BruceleeState(ref BRUCELEE_IDLE);

            // Scale zero hides the boss once all attacks have landed.
            Boss.transform.localScale = Vector3.zero;

            yield return new WaitForSeconds(1.0f);

            BruceLeeExitTheStage();
        }

        /// <summary>
        /// Forces the counter to the full amount, whatever the hits reached. OnGameCompleted is
        /// called by name after one second, so renaming that method needs this string changed too.
        /// </summary>
        private void BruceLeeExitTheStage()
        {
            BruceleeState(ref BRUCELEE_RUNNING);
            BruceLee.GetComponent<Animator>().Play("Run");
            m_CurrentFreeSpinAmount = m_AmountOfFreeSpin;
            TXT_CurrentFreeSpinAmount.text = m_CurrentFreeSpinAmount.ToString();
            Invoke("OnGameCompleted", 1.0f);
        }

        private void OnGameCompleted()
        {
            if (OnCompleted != null)
            {
                OnCompleted.Invoke();
            }
        }

        /// <summary>
        /// Stops the BackgroundEvent channel first so the previous attack's sound does not overlap,
        /// then picks the sound, animation and hurt routine by code; code 3 runs the triple hit.
        /// </summary>
        private void BruceLeeAttackingBoss(int Attack)
        {
            AudioController.StopAudio("BackgroundEvent");

            switch (Attack)
            {
                case 0:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeePunch");
                    BruceleeState(ref BRUCELEE_PUNCH);
                    StartCoroutine(BossHurt());
                    break;

                case 1:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeKick");
                    BruceleeState(ref BRUCELEE_KICK);
                    StartCoroutine(BossHurt());
                    break;

                case 2:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeUpPunch");
                    BruceleeState(ref BRUCELEE_UP_PUNCH);
                    StartCoroutine(BossHurt());
                    break;

                case 3:
                    AudioController.PlayAudio("BackgroundEvent/BruceLeeCombo");
                    BruceleeState(ref BRUCELEE_MULTI_PUNCH);
                    StartCoroutine(BossGetSpecialAttacked());
                    break;

                default:
                    Debug.LogError("Attack Sequence Not suppose to go out of Range");
                    break;
            }
        }

        /// <summary>
        /// Bumps the counter at once, shows the hurt pose from 0.3 s to 0.6 s, then returns the
        /// boss to idle.
        /// </summary>
        IEnumerator BossHurt()
        {
            m_CurrentFreeSpinAmount = Mathf.Min(m_CurrentFreeSpinAmount + 1, m_AmountOfFreeSpin);
            TXT_CurrentFreeSpinAmount.text = m_CurrentFreeSpinAmount.ToString();

            yield return new WaitForSeconds(.3f);
            BossState(ref BOSS_HURT);

            yield return new WaitForSeconds(.3f);
            BossState(ref BOSS_IDLE);
        }

        IEnumerator BossGetSpecialAttacked()
        {
            StartCoroutine(BossHurt());
            yield return new WaitForSeconds(.3f);
            StartCoroutine(BossHurt());
            yield return new WaitForSeconds(.3f);
            StartCoroutine(BossHurt());
        }

        /// <summary>
        /// A null name falls back to the idle animation; BossState applies the same rule for the
        /// boss.
        /// </summary>
        public void BruceleeState(ref string NewState)
        {
            string TempState = NewState != null ? NewState : BRUCELEE_IDLE;
            BruceLee.GetComponent<UnityArmatureComponent>().animation.Play(TempState, -1);
        }

        public void BossState(ref string NewState)
        {
            string TempState = NewState != null ? NewState : BOSS_IDLE;
            Boss.GetComponent<UnityArmatureComponent>().animation.Play(TempState, -1);
        }
    }
}
