/*
 * Sets up a jackpot reveal sequence for the awarded jackpot type. Each showing resets the cell
 * manager, reads the winning type from the first parameter and picks a number of reveals. It then
 * fills an array in which exactly three slots show the winning type and the rest show other types
 * as decoys, and hands that array to HoneyGoldJackpotCellManager.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    public class HoneyGoldJackpotGamePopOut : PopOutPanel
    {
        #region PROPERTY & HELPER VARIABLE

        [SerializeField]
        private int m_WinningType = -1;
	
        [SerializeField]
        private int m_AmountOfReveals = -1;

        [Range(3, 10)]
        [SerializeField]
        private int m_MinAmountOfReveals;

        [Range(3, 10)]
        [SerializeField]
        private int m_MaxAmountOfReveals;
        
        [SerializeField]
        private int[] m_DisplayTargets;

        private Dictionary<int, int> m_FakeTargets;

        #endregion
	
        #region ABSTRACT_OF_POPOUT_PANEL
        protected override void ExecuteSetup(object[] parameters)
        {
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            ResetPopOut();
            SlotDataController.JackpotData JackpotData = (SlotDataController.JackpotData)parameters[0];
            m_WinningType = JackpotData.type;
            // At most two fakes for each of the three non-winning types, so at most nine reveals
            m_AmountOfReveals = Mathf.Min(Random.Range(m_MinAmountOfReveals, m_MaxAmountOfReveals + 1), 3 + 3 * 2);
            SetDisplayTarget();
        }

        protected override void DoHide()
        {
        }
        #endregion

        #region CONTROL
        public void ResetPopOut()
        {
            m_DisplayTargets = null;
            m_FakeTargets = null;

            if (HoneyGoldJackpotCellManager.Instance != null)
            {
                HoneyGoldJackpotCellManager.Instance.ResetManager();
            }
        }
		
        #endregion
    
        #region UTIL
	
        private void SetDisplayTarget()
        {
            m_DisplayTargets = new int[m_AmountOfReveals];
            // Three slots are kept for the winning type. With 3 reveals there are no decoys and
            // m_FakeTargets stays null after ResetPopOut, hence the null check in the loop.
            int AmountOfFakeTargets = m_AmountOfReveals - 3;
            if (AmountOfFakeTargets > 0)
            {
                m_FakeTargets = new Dictionary<int,int>();
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
            }

            for (int i = 0; i < m_AmountOfReveals; i++)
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
            HoneyGoldJackpotCellManager.Instance.SetDisplayTargets(m_DisplayTargets);
            
        }

        /// <summary>
        /// Adds one random decoy per call until enough exist, retrying when the slot is taken, the
        /// type is the winning type, or the type is already used twice. Slots are drawn from 0 to
        /// m_AmountOfReveals − 2, so the last reveal always shows the winning type; for example, 7
        /// reveals give 4 decoys among slots 0–5. Types are drawn from 0 to 3.
        /// </summary>
        private void RecursiveChooseFakeTargets(int AmountOfFakeTargets)
        {
            if (m_FakeTargets.Count >= AmountOfFakeTargets)
            {
                return;
            }

            int Key = Random.Range(0, m_AmountOfReveals - 1);
            int Value = Random.Range(0, 4);
            int ValueCounter = 0;
            foreach (KeyValuePair<int,int> Pair in m_FakeTargets)
            {
                if (Pair.Value == Value)
                {
                    ValueCounter++;
                }
            }
            
            if (m_FakeTargets.ContainsKey(Key) || Value == m_WinningType || ValueCounter >= 2)
            {
                RecursiveChooseFakeTargets(AmountOfFakeTargets);
                return;
            }

            m_FakeTargets.Add(Key, Value);
            RecursiveChooseFakeTargets(AmountOfFakeTargets);
        }
				
        #endregion
    }
}
