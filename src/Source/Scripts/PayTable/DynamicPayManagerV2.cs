/*
 * Drives one symbol's pay-table rows, where each SymbolPayout pairs a match count and a multiplier
 * with two text renderers and an indicator object. Awake wraps the text objects in renderers, and
 * Recalculate depends on that step having run. Start finds the SlotMachineCore, clears the
 * indicators, picks a divisor and renders the payouts for the current total bet. After that, bet
 * change events re-render the text. A win-line event for this row's symbolCode lights the
 * indicator whose count matches the line's symbol count, and reset events clear all indicators.
 */
using System;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPayManagerV2 : MonoBehaviour
    {
		public DynamicPaySymbol[] paySymbolArray;
        public int[] symbolCodeSequences;
        /// <summary>
        /// A win-line event for any other icon code only clears this row's indicators.
        /// </summary>
        public int symbolCode;
        /// <summary>
        /// This flag picks the divisor in Start: FactorValue() when it is true, and TotalLines()
        /// when it is false.
        /// </summary>
        public bool isWay;
        public SymbolPayout[] symbolPayout;

        /// <summary>
        /// Each entry is one payout row. It shows a bet-scaled multiplier for a given number of
        /// matching symbols and has its own win indicator.
        /// </summary>
        [Serializable]
        public class SymbolPayout
        {
            public int multiplier;
            public int count;
            public GameObject indicator;

            public GameObject multiplierTxtObj;
            public GameObject countTxtObj;
            /// <summary>
            /// This is assigned in Awake from multiplierTxtObj, and countTxt is assigned in the
            /// same way from countTxtObj.
            /// </summary>
            public TextRenderer multiplierTxt;
            public TextRenderer countTxt;
        }
		private SlotMachineCore currentSlotMachine;
		/// <summary>
		/// This divisor is read once in Start and is not refreshed afterwards.
		/// </summary>
		private int factorValue;

        private void Awake()
        {
            foreach (SymbolPayout payout in symbolPayout)
            {
                payout.multiplierTxt = CreateTextRenderer(payout.multiplierTxtObj);
                payout.countTxt = CreateTextRenderer(payout.countTxtObj);
            }
		}

		protected TextRenderer CreateTextRenderer(GameObject target)
		{
			// A renderer is returned even when the target is null, so Recalculate can assign text
			// without a null check.
			TextRenderer seed = new TextRenderer();

			if (target != null)
			{
				seed.SetTextComponent(target);
			}

			return seed;
		}

		private void Start()
		{
			currentSlotMachine = FindObjectOfType<SlotMachineCore>();
			// All indicators start off before any win event arrives.
			DeactiveWinIndicator();

			if (isWay)
			{
				factorValue = currentSlotMachine.FactorValue();
			}
			else
			{
				factorValue = currentSlotMachine.TotalLines();
			}

			// The initial render, because Recalculate otherwise runs only on bet change events.
			Recalculate(currentSlotMachine.spinManager.slotdata.totalBet);
		}

		private void OnEnable()
		{
			SlotMachineEvent.OnTotalBetChange += Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler += DisplayWinLineInfo;
            SlotMachineEvent.OnResetPayTableIndicatorHandler += DeactiveWinIndicator;
		}

		private void OnDisable()
		{
			SlotMachineEvent.OnTotalBetChange -= Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler -= DisplayWinLineInfo;
            SlotMachineEvent.OnResetPayTableIndicatorHandler -= DeactiveWinIndicator;
		}

        public void Recalculate(double totalBet)
        {
            if (symbolPayout != null)
            {
                for (int i = 0; i < symbolPayout.Length; i++)
                {
                    var _s = new StringBuilder();
                    var _v = Calculation(totalBet, i);
					// The value is shown with comma grouping, no decimals and at least one digit,
					// so 2500.0 is shown as "2,500".
					_s.Append(_v.ToString("###,###,##0"));
                    symbolPayout[i].multiplierTxt.text = _s.ToString();
                    symbolPayout[i].countTxt.text = symbolPayout[i].count.ToString();
                }

            }
        }

        public double Calculation(double totalBet, int i)
        {
            return totalBet / factorValue * symbolPayout[i].multiplier;
        }

		public void DisplayWinLineInfo(WinningLine line, int iconCode)
		{
			// Clearing the indicators first means that at most one indicator stays lit across
			// successive win events.
			DeactiveWinIndicator();
			if (iconCode != symbolCode)
			{
				return;
			}

			var numberOfSymbol = line.NumberOfSymbol;

			//show win kind indicator
			EnableWinIndicator(numberOfSymbol);
		}

		public void DeactiveWinIndicator()
        {
            for (int i = 0; i < symbolPayout.Length; i++)
            {
                symbolPayout[i].indicator.SetActive(false);
            }
        }

        public void EnableWinIndicator(int totalOfKind)
        {
            for (int i = 0; i < symbolPayout.Length; i++)
            {
                // Only the first row whose count equals the number of symbols is lit. If no row
                // matches, every indicator stays off.
                if (totalOfKind == symbolPayout[i].count)
                {
                    symbolPayout[i].indicator.SetActive(true);
                    break;
                }
            }
        }
    }
}
