/*
 * Runs a jackpot reveal sequence. Setup reads the winning type from the jackpot data and builds a
 * list of types to show: the winning type three times, plus some fake types. Each call to
 * OnEnemyDied reveals the next entry through OnEnemyDiedCallback, and the panel hides itself after
 * a delay once every entry has been revealed. The reveal position is static, so it is shared by
 * all instances. ResetPopOut broadcasts OnReset, which tells listeners to clear what they show.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using System.Collections;
using ValbeTia.SlotMachine.UnityUI;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_JackpotPopOut : PopOutPanel
    {
        [SerializeField] private int m_WinningType = -1;
        [SerializeField] private int m_AmountOfReveals = -1;
        [Range(3, 10)]
        [SerializeField] private int m_MinAmountOfReveals = 3;
        [Range(3, 10)]
        [SerializeField] private int m_MaxAmountOfReveals = 4;
        [SerializeField] private int[] m_DisplayTargets;

        private static int  s_CurrentIndex = -1;

        public static Action OnReset;
        public static Action<int, int> OnEnemyDiedCallback;

        public float DelayHideOnCompleted = 5.0f;

        private Dictionary<int, int> m_FakeTargets;

        protected override void ExecuteSetup(object[] parameters)
        {
         
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            // Resetting first clears the previous run's targets and sets the index back to 0, so
            // the new run starts from the first reveal.
            ResetPopOut();

            // parameters[0] must be a SlotDataController.JackpotData, or the cast throws.
            SlotDataController.JackpotData TempData = (SlotDataController.JackpotData)parameters[0];

            m_WinningType = TempData.type;
            // At most two fakes for each of the three non-winning types, so at most nine reveals
            m_AmountOfReveals = Mathf.Min(UnityEngine.Random.Range(m_MinAmountOfReveals, m_MaxAmountOfReveals + 1), 3 + 3 * 2);

            SetDisplayTarget();
        }

        protected override void DoHide()
        {
          
        }

        public void ResetPopOut()
        {
            m_DisplayTargets = null;
            m_FakeTargets = null;
            s_CurrentIndex = 0;

            //Invoke reset
            if (OnReset != null)
            {
                OnReset.Invoke();
            }
        }

        /// <summary>
        /// The delegate is passed by ref because delegates are immutable, so adding to a copy would
        /// leave the caller's field unchanged.
        /// </summary>
        public void RegisterOnEnemyDiedCallback(ref Action<int> Callback)
        {
            Callback += OnEnemyDied;
        }

        /// <summary>
        /// This stays true until every reveal has been consumed by OnEnemyDied.
        /// </summary>
        public bool CanInteract()
        {
            return s_CurrentIndex < m_AmountOfReveals;
        }

        private void SetDisplayTarget()
        {
            m_DisplayTargets = new int[m_AmountOfReveals];

            // Reveals beyond three are fakes, so the winning type fills exactly three slots.
            // Example: with 5 reveals and winning type 2, two fakes might give [2,0,2,3,2].
            int TempAmountOfFake = m_AmountOfReveals - 3;
            if (TempAmountOfFake > 0)
            {
                m_FakeTargets = new Dictionary<int, int>();
                RecursiveChooseFakeTargets(TempAmountOfFake);
            }

            for (int i = 0; i < m_AmountOfReveals; ++i)
            {
                if (m_FakeTargets != null && m_FakeTargets.ContainsKey(i))
                {
                    m_DisplayTargets[i] = m_FakeTargets[i];
                }
                else
                {
                    m_DisplayTargets[i] = m_WinningType;
                }
            }
        }

        /// <summary>
        /// The method retries until the dictionary holds the requested number of fakes. A draw is
        /// rejected when its slot is already taken, when its value equals the winning type, or when
        /// that value is already used twice.
        /// </summary>
        private void RecursiveChooseFakeTargets(int AmountOfFakeTargets)
        {
            if (m_FakeTargets.Count >= AmountOfFakeTargets)
            {
                return;
            }

            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to m_AmountOfReveals-2. The last reveal therefore always shows the winning type.
            int Index = UnityEngine.Random.Range(0, m_AmountOfReveals - 1);
            int FinalResult = UnityEngine.Random.Range(0, 4);

            int CurrentAmountOfDifferentFake = 0;
            foreach (var e in m_FakeTargets)
            {
                if (e.Value == FinalResult)
                {
                    CurrentAmountOfDifferentFake++;
                }
            }

            if (m_FakeTargets.ContainsKey(Index) || FinalResult == m_WinningType ||
                CurrentAmountOfDifferentFake >= 2)
            {
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
                return;
            }

            m_FakeTargets.Add(Index, FinalResult);
            RecursiveChooseFakeTargets(AmountOfFakeTargets);
        }

        /// <summary>
        /// Each call consumes one display target in order. Calls made after the last reveal are
        /// ignored.
        /// </summary>
        private void OnEnemyDied(int EnemyType)
        {
            if (s_CurrentIndex >= m_AmountOfReveals)
            {
                return;
            }

            OnEnemyDiedCallback.Invoke(m_DisplayTargets[s_CurrentIndex], EnemyType);
            ++s_CurrentIndex;

            if (s_CurrentIndex == m_AmountOfReveals)
            {
                // The coroutine is started by name, so it relies on the OnWon method below.
                StartCoroutine("OnWon");
            }
        }

        IEnumerator OnWon()
        {
            yield return new WaitForSeconds(DelayHideOnCompleted);
            Hide();
        }
    }
}
