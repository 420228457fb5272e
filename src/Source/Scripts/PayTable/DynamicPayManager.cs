/*
 * Keeps a set of pay-table symbol rows in step with the current total bet. Start finds the scene's
 * SpinManager and draws every row once from its slot data's total bet. While the manager is
 * enabled, each total-bet change event recalculates the rows, and each win-line event clears their
 * win indicators. The subscriptions are added in OnEnable and removed in OnDisable, so a disabled
 * manager ignores both events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPayManager : MonoBehaviour
    {
		public DynamicPaySymbol[] paySymbolArray;

        /// <summary>
        /// This is set in Start and is protected so that derived managers can read the slot data
        /// while they recalculate.
        /// </summary>
        protected SpinManager spinManager;
        Dictionary<int, DynamicPaySymbol> symbolDictionary = new Dictionary<int, DynamicPaySymbol>();

        private void Start() 
        {
            spinManager = FindObjectOfType<SpinManager>();
            // The first draw has to be done here, because Recalculate otherwise runs only when a
            // bet change event is raised.
            Recalculate(spinManager.slotdata.totalBet);
        }

        private void OnEnable()
        {
            SlotMachineEvent.OnTotalBetChange += Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler += DisplayWinLineInfo;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnTotalBetChange -= Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler -= DisplayWinLineInfo;
        }

        private void ProcessPaytableDataForReading()
        {
            foreach (DynamicPaySymbol paySymbol in paySymbolArray)
            {
                int iconCode = -1;
                tk2dSprite sprite = paySymbol.GetComponentInChildren<tk2dSprite>();
                if (sprite != null)
                {
                    iconCode = sprite.spriteId;
                }
                if (!symbolDictionary.ContainsKey(iconCode))
                {
                    symbolDictionary[iconCode] = paySymbol;
                }
            }
            Debug.Log("Complete register total pay symbols:" + symbolDictionary.Keys.Count);
        }

        public virtual void Recalculate(double totalBet)
        {
            // When no rows are assigned, the call does nothing instead of throwing.
            if (paySymbolArray != null)
            {
                foreach (DynamicPaySymbol paySymbol in paySymbolArray)
                {
                    // For each row, Calculate rewrites the payout text and then PopulateCount
                    // rewrites the count text.
                    paySymbol.Calculate(totalBet);
                    paySymbol.PopulateCount();
                }
            }
        }

        public virtual void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            // The line and icon code are ignored here, so every row's indicator is cleared for any
            // win event.
            for (int i = 0; i < paySymbolArray.Length; i++)
            {
                paySymbolArray[i].DeactiveWinIndicator();
            }
        }
    }
}
