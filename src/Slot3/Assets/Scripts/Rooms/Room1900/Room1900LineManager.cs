/*
 * Drives win presentation for a slot machine room: Awake caches a column-by-row grid of reel
 * symbol objects, which the display and reset methods then share. On a result it raises and
 * animates winning symbols, shows an "x" multiplier badge on icon 1, plays a timed five-of-a-kind
 * banner and places payout text at the line's starting reel. Cleanup hides frames and badges and
 * restores symbol positions. ResetLineChecking and DisableAllLines run this cleanup before the
 * base logic.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room1900LineManager : LineManagerV3
    {
        [Space(10)]
        public GameObject masterLine;
        public GameObject reelObject;

        #region MonoBehaviour

        /// <summary>
        /// Builds reels as reels[col][row], sized from Cols() and Rows(), and hides every badge.
        /// Each symbol needs a "Symbol_Multiplier" child, or the chained call on Find's null result
        /// throws.
        /// </summary>
        protected override void Awake()
        {
            if (fiveOfKind != null)
            {
                fiveOfKind.SetActive(false);
            }

            currentSlotMachine = GetComponent<SlotMachineCore>();
            reelSpinManager = GetComponent<ReelSpinManager>();

            lineReference = currentSlotMachine.LineDefinition();
            reels = new GameObject[currentSlotMachine.Cols()][];
            for (int c = 0; c < currentSlotMachine.Cols(); c++)
            {
                reels[c] = new GameObject[currentSlotMachine.Rows()];
                LinkReelManagerRowsData(c, ref reels[c]);
            }
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    reels[i][j].transform.Find("Symbol_Multiplier").gameObject.SetActive(false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the banner duration for the first entry with TotalWinOfAKind of 5 and records 5
        /// in the spin data. Returns 0 when none qualifies or fiveOfKind is unassigned.
        /// </summary>
        public override float CheckFiveOfAKind(List<Model.WinningSymbol> winningSymbolList)
        {

            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null)
                {
                    currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;

                    if (fiveOfKind != null)
                    {
                        return FiveOfKindAnimation();
                    }
                }
            }

            return 0f;
        }

        /// <summary>
        /// Returns 0, so the caller adds no wait for this step.
        /// </summary>
        public override float ShowWinningSymbols(List<Model.WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                ShowWinAtPosition(winningSymbolList[i].Position);
            }
            return 0f;
        }

        /// <summary>
        /// Each position[i] lists one row index per column. Mathf.Min stops at Cols(), so extra
        /// entries are ignored.
        /// </summary>
        protected override void ShowWinAtPosition(int[][] position)
        {
            // Caller can call this method passing the position of win symbol
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder sb = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int p = position[i][j];

                    sb.Append(p);

                    // Rows are counted from the opposite end of the cached column: with 3 rows, p
                    // = 0 maps to reels[j][2] and p = 2 to reels[j][0].
                    int spinObjRow = currentSlotMachine.Rows() - 1 - p;
                    SlotIconManager spinObj = reels[j][spinObjRow].GetComponent<SlotIconManager>();

                    spinObj.transform.localPosition = new Vector3(spinObj.transform.localPosition.x, spinObj.transform.localPosition.y, -0.6f);

                    spinObj.isWinningSymbol = true;

                    if (!DisplaySpecialSlotIcon(spinObj))
                    {
                        spinObj.AnimateIcon();
                    }

                    // The badge appears only when the multiplier exceeds 1 outside a big win, and
                    // the sprite name follows it: a multiplier of 3 selects "x3".
                    if (spinObj.Icon == 1 && this.GetComponent<SpinManager>().slotdata.multiplier > 1 && !this.currentSlotMachine.spinManager.inBigWin)
                    {
                        spinObj.gameObject.transform.Find("Symbol_Multiplier").gameObject.GetComponent<tk2dSprite>().SetSprite("x" + this.GetComponent<SpinManager>().slotdata.multiplier.ToString());
                        spinObj.gameObject.transform.Find("Symbol_Multiplier").gameObject.SetActive(true);
                    }

                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, Model.WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // Payout text goes on column 0 for a positive Direction and on column 4 otherwise, at
            // that line's row in that column.
            int p = winningLine.Direction > 0 ? 0 : 4;
            payout.DisplayPayoutAt((int)winningLine.CoinWon, p, lineReference[winningLine.Line][p]);
        }

        protected override void DisableAllLines()
        {
            OnCleanUp();
            base.DisableAllLines();
        }

        /// <summary>
        /// Both the "frame" and "Symbol_Multiplier" children must exist on each grid cell.
        /// </summary>
        public override void ResetWinningSymbols()
        {
            // Call this method after a spin has been completed to reset the winning symbols
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    reels[i][j].transform.Find("frame").gameObject.SetActive(false);
                    reels[i][j].transform.Find("Symbol_Multiplier").gameObject.SetActive(false);
                }
            }
        }

        protected override float WinlineShowDelay()
        {
            return 2.5f;
        }

        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        /// <summary>
        /// Scans every SlotIconManager in the scene, not just this machine's grid.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] symbols = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager spinObj in symbols)
            {
                spinObj.transform.localPosition = spinObj.OriginalPosition;

                Transform frameContainer = spinObj.transform.Find("frame");
                if (frameContainer != null)
                {
                    frameContainer.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Moves each icon one unit toward negative z from its original position. Only winning
        /// symbols with Icon 101 to 106 that have a frame child get their frame animation restarted
        /// from the first frame.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            float z = -1f;
            foreach (SlotIconManager spinObj in iconList)
            {
                spinObj.transform.localPosition = (spinObj.OriginalPosition + (Vector3.forward * z));
                if (spinObj.Icon != 1 || spinObj.Icon != 4)
                {
                    Transform frameContainer = spinObj.transform.Find("frame");
                    if (frameContainer != null && spinObj.isWinningSymbol && spinObj.Icon > 100 && spinObj.Icon < 107)
                    {
                        frameContainer.gameObject.SetActive(true);
                        tk2dSpriteAnimator spriteAnimator = frameContainer.GetComponent<tk2dSpriteAnimator>();
                        if (spriteAnimator != null)
                        {
                            spriteAnimator.StopAndResetFrame();
                            spriteAnimator.Play();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the banner after 1.2 seconds through LeanTween, and returns that delay so the
        /// caller can wait for it.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            float delay = 1.2f;
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            fiveOfKind.transform.localPosition = Vector3.zero;
            fiveOfKind.SetActive(true);
            LeanTween.delayedCall(delay, () =>
            {
                fiveOfKind.SetActive(false);
            });
            return delay;
        }
    }
}
