/*
 * Runs the win display for this machine's lines. Each numbered line sprite in reelsSymbols is
 * faded so that only the winning lines stay opaque. Each hit icon is moved forward and its "frame"
 * child is shown, and the payout is written per line. DisplayAllWinLine gets the hit icons from
 * GetHitSymbolsToAnimate and passes them to AdditionalIconAnimation.
 * StopAllAdditionalIconAnimation and ResetWinningSymbols undo the offset and the frames before the
 * next round.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
namespace ValbeTia.SlotMachine
{
    public class MachoLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;

        /// <summary>
        /// Calls OnCleanUp, then sets every line sprite back to opaque white, which undoes the
        /// fading done by ShowCurrentWinLine and DisplayAllWinLine. The base DisableAllLines is not
        /// called.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f);
                }
            }
        }

        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        /// <summary>
        /// Here i is a line index. Every other line sprite drops to half alpha and sprite i keeps
        /// its colour, so with i = 2 only the third line number stays bright.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null && j != i)
                {
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // When totalWinOfAKind is 0, the sprites and icons are left untouched.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
            {
                return;
            }
            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            // All line sprites are faded first, so the loop below can bring only the winning lines
            // back to full alpha.
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null)
                {
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
                }
            }

            foreach (WinningLine winningLine2 in winningLineList)
            {
                iconList.Clear();
                int line = winningLine2.Line;
                // A line number is lit again only when UseNumberGlow is set. Its hit icons are
                // animated either way.
                if (reelsSymbols.Length != 0 && reelsSymbols[line] != null && UseNumberGlow)
                {
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                }
                iconList = GetHitSymbolsToAnimate(line, winningLine2.NumberOfSymbol, winningLine2.Direction);
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            // The payout is placed at the third entry of this line's row in lineReference. CoinWon
            // is cast to int, which drops any fraction.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }

        public override void ResetWinningSymbols()
        {
            for (int col = 0; col < currentSlotMachine.Cols(); col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    // Each cell in the Cols by Rows grid must have a child named "frame".
                    // Otherwise Find returns null and this line throws.
                    reels[col][row].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // FindObjectsOfType searches the whole scene, so icons outside these reels are reset
            // as well.
            foreach (SlotIconManager slotIconManager in FindObjectsOfType<SlotIconManager>())
            {
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;
                Transform frame = slotIconManager.transform.Find("frame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager iconManager in iconList)
            {
                float zOffset = -1f;
                // The -1 z offset is measured from OriginalPosition, not from the current
                // position, so repeated calls do not pile up.
                iconManager.transform.localPosition = iconManager.OriginalPosition + Vector3.forward * zOffset;

                // Icons 1 and 801301 are moved forward but get no frame animation.
                if (iconManager.Icon != 1 && iconManager.Icon != 801301)
                {
                    Transform frame = iconManager.transform.Find("frame");
                    if (frame != null)
                    {
                        frame.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
                        frame.gameObject.SetActive(true);
                    }
                }
            }
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns how many seconds the spin manager waits before counting up the win. It is 0
            // unless exactly five of a kind won and fiveOfKind is assigned.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            return 0f;
        }
    }
}
