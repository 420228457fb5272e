/*
 * Highlights winning lines by switching on a "frame" child under symbol icons and tinting the
 * three payout frames with the winning line's sprite colour. It overrides hooks of the base line
 * manager to add frame hiding to its reset and cleanup steps. It also shows the five-of-a-kind
 * animation only when the spin data's count calls for it.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class JauntyLineManager : LineManagerV2
    {
        [SerializeField] public GameObject masterLine;
        [SerializeField] public GameObject reelObject;
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            SetFramesColour(winningLine.Line.ToString());
            // The payout appears at the third entry of this line's row in lineReference, with the
            // coin amount truncated to an int.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }

        protected override void DisableAllLines()
        {
            // Cleanup runs before the base class disables the lines.
            OnCleanUp();
            base.DisableAllLines();
        }

        private void SetFramesColour(string code)
        {
            // Each Find result is used directly, so a missing "Line"+code or "line_01" child ends
            // in a NullReferenceException rather than being skipped.
            var color = masterLine.transform.Find("Line" + code).Find("line_01").GetComponent<SpriteRenderer>().color;
            reelObject.transform.Find("TextPayoutOne").Find("frame").GetComponent<SpriteRenderer>().color = color;
            reelObject.transform.Find("TextPayoutTwo").Find("frame").GetComponent<SpriteRenderer>().color = color;
            reelObject.transform.Find("TextPayoutThree").Find("frame").GetComponent<SpriteRenderer>().color = color;
        }
        
        public override void ResetWinningSymbols()
        {
            // Walks every column and row of the reel grid and hides each cell's "frame" child;
            // unlike the icon loops, this loop has no null check.
            for (int i = 0; i < currentSlotMachine.Cols(); ++i)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); ++j)
                    reels[i][j].transform.Find("frame").gameObject.SetActive(false);
            }
        }

        public override void ResetLineChecking()
        {
            // Frames are hidden before the base reset runs.
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Scans every SlotIconManager in the scene, not just reel cells, restoring its
            // original local position and hiding its frame if it has one.
            foreach (SlotIconManager slotIcon in FindObjectsOfType<SlotIconManager>())
            {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                var effect01 = slotIcon.transform.Find("frame");
                if (effect01 != null)
                {
                    effect01.gameObject.SetActive(false);
                }
            }
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns the animation's value only when the spin data reports exactly five of a kind
            // and fiveOfKind is assigned; the symbol list argument is not read.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0;
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            float moveCursorZ = -1f;
            foreach (SlotIconManager child in iconList)
            {
                // Every icon on the line is offset by -1 on its local z axis, including the two
                // skipped codes; StopAllAdditionalIconAnimation restores OriginalPosition.
                child.transform.localPosition = child.OriginalPosition + Vector3.forward * moveCursorZ;
                // Icons with codes 1 and 801301 are shifted but get no frame.
                if (child.Icon == 1 || child.Icon == 801301)
                {
                    continue;
                }
                var effect01 = child.transform.Find("frame");
                if (effect01 != null) effect01.gameObject.SetActive(true);
            }
        }
    }
}
