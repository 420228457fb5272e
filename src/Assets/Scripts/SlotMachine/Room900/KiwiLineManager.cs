/*
 * Adds per-line visuals to the line manager: each winning line tints the three payout frames with
 * that line's colour and shows its coin payout. Five-of-a-kind reports its animation length, and
 * clean-up runs before lines are disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class KiwiLineManager : LineManagerV2
    {
        [SerializeField] public GameObject masterLine;
        [SerializeField] public GameObject reelObject;
        protected override void DisableAllLines()
        {
            OnCleanUp();
            base.DisableAllLines();
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            SetFramesColour(winningLine.Line.ToString());
            // The payout is placed at the third entry of the line's reference row, and the coin
            // amount is truncated to int.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }

        private void SetFramesColour(string code)
        {
            var lineNumber = int.Parse(code);
            lineNumber = lineNumber + 1; //line 0 issue
            code = lineNumber.ToString("00");
            var color = masterLine.transform.Find("Line" + code).Find("line_01").GetComponent<SpriteRenderer>().color;
            reelObject.transform.Find("TextPayoutOne").Find("frame").GetComponent<SpriteRenderer>().color = color;
            reelObject.transform.Find("TextPayoutTwo").Find("frame").GetComponent<SpriteRenderer>().color = color;
            reelObject.transform.Find("TextPayoutThree").Find("frame").GetComponent<SpriteRenderer>().color = color;
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // A return of zero tells callers there is nothing to wait for; the animation runs only
            // for a five-symbol win with fiveOfKind assigned.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0;
            }
        }

        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            return 0;
        }
    }
}
