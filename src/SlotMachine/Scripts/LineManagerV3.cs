/*
 * Highlights winning reel icons, plays a five-of-a-kind pop-up tween and writes win amounts onto
 * payout text objects laid over the reels. Winning row indexes use the opposite row order to the
 * reels array, so ShowWinAtPosition and GetRowFromWinningLine flip them against Rows() before
 * indexing. ShowWinningSymbols or ShowWinningSymbolsBySequence sets the five-of-a-kind flag in the
 * shared slot data, and ResetWinInfo clears it, hides payout texts and cancels the tweens.
 * PayoutInfoV2 hides every payout text before showing one, so at most one of them is left active.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class LineManagerV3 : ReelsLineManager
    {
        /// <summary>
        /// LeanTween ids for the grow tween, the shrink tween and the delayed call that starts the
        /// shrink, kept so CancelFiveOfKind can stop them mid-animation.
        /// </summary>
        protected int scaleBigFiveOfKind;
        protected int scaleZeroFiveOfKind;
        protected int DelayScaleFiveDescr;


        [Header("Payout Texts")]
        public PayoutInfoV2 payout;

        /// <summary>
        /// Highlights every winning entry at once and returns 2 when the five-of-a-kind animation
        /// starts, otherwise 1. The flag is only cleared in ResetWinInfo, so a value set by an
        /// earlier call also triggers the animation.
        /// </summary>
        public override float ShowWinningSymbols(System.Collections.Generic.List<WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                ShowWinAtPosition(winningSymbolList[i].Position);
                if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null) 
                {
                    currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                }
            }

            if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 1f;
            }
        }


        /// <summary>
        /// Cycles through the entries forever, one every delayTime seconds, so the caller must stop
        /// this coroutine. It sets the five-of-a-kind flag but never starts the pop-up tween.
        /// </summary>
        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime, System.Collections.Generic.List<WinningSymbol> winningSymbolList)
        {
            while (true)
            {
                for (int i = 0; i < winningSymbolList.Count; i++)
                {
                    // Stopping every icon first leaves only the current entry's icons animating.
                    StopIconAnimate();

                    ShowWinAtPosition(winningSymbolList[i].Position);
                    if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null)
                    {
                        currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                    }

                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);

                    yield return new WaitForSeconds(delayTime);
                }
            }
        }

        public void StopIconAnimate()
        {
            // Assumes each reel holds at least Rows() icons.
            for (int j = 0; j < reels.Length; j++)
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    reels[j][i].GetComponent<SlotIconManager>().StopAnimateIcon();
                }
            }
        }

        protected void OnDisable()
        {
            OnCleanUp();
        }

        protected virtual void OnCleanUp()
        {
            payout.DeactivatePayoutText();
        }

        /// <summary>
        /// Each inner array gives one row index per column. Columns beyond Cols() are ignored.
        /// </summary>
        protected virtual void ShowWinAtPosition(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int currentPos = position[i][j];
                    stringBuilder.Append(currentPos);
                    //Invert the value
                    int invertedPosition = currentSlotMachine.Rows() - 1 - currentPos;
                    SlotIconManager slotIconManager = reels[j][invertedPosition].GetComponent<SlotIconManager>();
                    // Only z changes, to -0.6; x and y are kept.
                    slotIconManager.transform.localPosition = new Vector3
                        ( slotIconManager.transform.localPosition.x, slotIconManager.transform.localPosition.y,
                            -0.6f);
                    slotIconManager.isWinningSymbol = true;

                    // Subclasses override DisplaySpecialSlotIcon, and returning true skips the
                    // default AnimateIcon call.
                    bool hasSpecialBehaviour = DisplaySpecialSlotIcon(slotIconManager);
                    if (!hasSpecialBehaviour)
                    {
                        slotIconManager.AnimateIcon();
                    }
                }
            }
        }

        protected override int GetRowFromWinningLine(int line, int col)
        {
            int row = lineReference[line][col];
            // Same flip as ShowWinAtPosition: with Rows() = 4, line row 1 becomes row 2.
            row = currentSlotMachine.Rows() - 1 - row;
            return row;
        }

        protected virtual bool DisplaySpecialSlotIcon(SlotIconManager slotIconManager)
        {
            return false;
        }

        public override void ResetWinInfo()
        {
            currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 0;
            payout.DeactivatePayoutText();
            CancelFiveOfKind();
            base.ResetWinInfo();
        }

        /// <summary>
        /// Grows the pop-up to scale 0.25 over 0.5 s, then after 1.5 s shrinks it to zero over 0.5
        /// s. The return value 2 matches the 1.5 + 0.5 s until the shrink ends.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            scaleBigFiveOfKind = LeanTween.scale(fiveOfKind, new Vector3(.25f, .25f, .25f), .5f).setEase(LeanTweenType.easeSpring).id;
            DelayScaleFiveDescr = LeanTween.delayedCall(1.5f, () =>
               {
                   scaleZeroFiveOfKind = LeanTween.scale(fiveOfKind, Vector3.zero, .5f).setEase(LeanTweenType.easeSpring).id;
               }).id;
            return 2;
        }

        public void CancelFiveOfKind()
        {
            if (fiveOfKind != null)
            {
                LeanTween.cancel(scaleBigFiveOfKind);
                LeanTween.cancel(DelayScaleFiveDescr);
                LeanTween.cancel(scaleZeroFiveOfKind);
                // Snapping the scale to zero hides the pop-up even when a tween was cancelled
                // halfway.
                fiveOfKind.transform.localScale = Vector3.zero;
            }
        }

        [Serializable]
        public class PayoutInfoV2
        {
            [Tooltip("Payout Reel object arrange from the left to the right")]
            public PayoutReel[] payoutReel;

            [Serializable]
            public class PayoutReel
            {
                [Tooltip("Payout Text object arrange from the top to the bottom")]
                public GameObject[] textPayout;
            }

            public virtual void DisplayPayoutAt(int [][] lineReference, WinningLine winningLine, string txtColor = null)
            {
                if(winningLine.Line == -1) { return; }// it's null line

                // Three or more symbols use the middle column 2. Shorter left-to-right wins
                // (Direction > 0) use the last matching column, NumberOfSymbol - 1. Otherwise the
                // column is counted from the right of five columns: 2 symbols give column 3. The
                // row comes straight from lineReference, without the flip the reels need.
                int col = winningLine.NumberOfSymbol >= 3 ? 2: winningLine.Direction > 0? (winningLine.NumberOfSymbol - 1): (5 - winningLine.NumberOfSymbol);
                ShowCoinsWinPayout((int)winningLine.CoinWon, payoutReel[col].textPayout[lineReference[winningLine.Line][col]], txtColor);
            }

            public void DisplayPayoutAt(int winAmount, int column, int row, string txtColor =null)
            {
                ShowCoinsWinPayout(winAmount, payoutReel[column].textPayout[row], txtColor);
            }

            public void DeactivatePayoutText()
            {
                foreach (PayoutReel payoutReel in payoutReel)
                {
                    foreach (GameObject payoutObject in payoutReel.textPayout)
                    {
                        // Equals(null) goes through Unity's object equality, so destroyed objects
                        // are skipped as well.
                        if (!payoutObject.Equals(null))
                        {
                            payoutObject.SetActive(false);
                        }
                    }
                }
            }

            protected void ShowCoinsWinPayout(int amountWin, GameObject textPayoutObject,string txtColor)
            {
                // Hiding all texts first keeps a single payout visible.
                DeactivatePayoutText();
                textPayoutObject.SetActive(true);
                Debug.Log("Showing the payout.. text");

                // txtColor is an HTML colour string such as "#FF0000". It sets the top font colour
                // only.
                if (txtColor != null)
                {
                    Color finalColor = Color.black;
                    ColorUtility.TryParseHtmlString(txtColor, out finalColor);
                    textPayoutObject.GetComponent<EasyFontTextMesh>().FontColorTop = finalColor;
                }

                // Amounts above 1,000,000 are shown in thousands, and integer division drops the
                // remainder: 2,345,678 becomes "2,345K". Exactly 1,000,000 is shown in full.
                if (amountWin > 1000000)
                {
                    
                    long amountDivide = amountWin / 1000;
                    textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountDivide.ToString("###,###,###,##0") + "K";
                }
                else
                {
                    textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWin.ToString("###,###,###,##0");
                }
            }
        }
    }
}
