/*
 * Controls how this room highlights wins on the reels. DisplayAllWinLine dims every reelsSymbols
 * entry to half alpha. For each winning line it restores that line's entry and shows its line
 * object when UseNumberGlow is set, then sends the line's hit icons to AdditionalIconAnimation,
 * which lifts them along z and plays their frame animation. DisableAllLines and
 * StopAllAdditionalIconAnimation undo this by restoring alpha, hiding line objects, putting
 * lineCanvas back at the position saved in Awake, and returning icons to OriginalPosition with
 * frames hidden. CheckFiveOfAKind shows fiveOfKind briefly when the win-of-a-kind count is exactly
 * 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room2200LineManager : LineManagerV3
    {
        /// <summary>
        /// Found by name in Awake; ShowCurrentWinLine pushes it to z -0.42 and DisableAllLines
        /// moves it back to defaultLineCanvasPos, the local position captured in Awake.
        /// </summary>
        GameObject lineCanvas;
        Vector3 defaultLineCanvasPos;

        protected override void DisableAllLines()
        {
            OnCleanUp();

            lineCanvas.transform.localPosition = defaultLineCanvasPos;
            // reelsSymbols and reelsLine share one index per line, so each pass restores alpha 1
            // (undoing the 0.5 dimming of the display methods) and hides the matching line object.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols [i] != null)
                {
                    Color temp = reelsSymbols [i].GetComponent<tk2dSprite>().color;
                    reelsSymbols [i].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 1f);
                }

                if (reelsLine [i] != null)
                {
                    reelsLine [i].SetActive(false);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The scene needs an active object named LineCanvas when Awake runs, because its
            // transform is read straight away to save the restore position.
            lineCanvas = GameObject.Find("LineCanvas");
            defaultLineCanvasPos = lineCanvas.transform.localPosition;

            fiveOfKind.SetActive(false);
            // The five-of-a-kind object starts hidden at local z 60 and is only switched on by
            // FiveOfKindAnimation.
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
        }

        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);

            lineCanvas.SetActive(true);
            // Only z changes; x and y keep their current values.
            lineCanvas.transform.localPosition = new Vector3(lineCanvas.transform.localPosition.x, lineCanvas.transform.localPosition.y, -0.42f);

            for (int _i = 0; _i < reelsSymbols.Length; _i++)
            {
                // Every symbol except index i drops to half alpha so the shown line stands out;
                // entry i keeps whatever alpha it had.
                if (reelsSymbols.Length != 0 && reelsSymbols [_i] != null && _i != i)
                {
                    Color temp = reelsSymbols [_i].GetComponent<tk2dSprite>().color;
                    reelsSymbols [_i].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 0.5f);
                }

                if (reelsLine != null && reelsLine.Length != 0)
                {
                    reelsLine [i].SetActive(true);
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when there is no win of a kind or while a big win is running.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            lineCanvas.SetActive(false);

            List<SlotIconManager> iconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols [j] != null)
                {
                    Color temp = reelsSymbols [j].GetComponent<tk2dSprite>().color;
                    reelsSymbols [j].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                iconList.Clear();

                int lineToUse = winningLine.Line;
                SetAllWinLineStatus(lineToUse);

                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols [lineToUse] != null)
                {
                    Color temp = reelsSymbols [lineToUse].GetComponent<tk2dSprite>().color;
                    reelsSymbols [lineToUse].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 1f);
                    reelsLine [lineToUse].SetActive(true);
                }

                // Hit icons come from the line's symbol count and direction; isDisplayingAll is
                // true because every line is shown together here.
                iconList = GetHitSymbolsToAnimate(lineToUse, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(iconList, lineToUse, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // The payout text is placed after the base line animation has run.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Only a count of exactly 5 plays the animation, returning its 2 second duration;
            // every other count returns 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0;
            }
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            // Returns 0 as its time value, whereas CheckFiveOfAKind returns 2 when it animates.
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            // Fixed 2.2 second delay for this room.
            return 2.2f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            // The object is hidden after 1.5 seconds, while the caller is given 2 seconds as the
            // duration.
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// True for the listed icon values; AdditionalIconAnimation leaves those icons without a
        /// symbolFrame.
        /// </summary>
        bool NoFrameSymbols(int symbol)
        {
            bool returnValue = false;

            if (symbol == 1
                || symbol == 2
                || symbol == 5
                || symbol == 201
                || symbol == 202
                || symbol == 203
                || symbol == 204)
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            // Position is set from OriginalPosition rather than added to the current one, so
            // repeated calls do not stack. With z offset -1, an icon at (0, 2, 5) moves to (0, 2,
            // 4).
            float zOffset = -1f;

            foreach (SlotIconManager iconManager in iconList)
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition + Vector3.forward * zOffset;

                // The symbolFrame child is optional; icons without it are only moved.
                Transform symbolFrame = iconManager.transform.Find("symbolFrame");
                if (symbolFrame != null && !NoFrameSymbols(iconManager.Icon))
                {
                    symbolFrame.gameObject.SetActive(true);
                    symbolFrame.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
                }
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Looks up every active SlotIconManager in the scene, not just the icons of the last
            // win, so all lifted icons and frames are reset.
            List<SlotIconManager> iconList = new List<SlotIconManager>(FindObjectsOfType<SlotIconManager>());

            foreach (SlotIconManager iconManager in iconList)
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition;

                Transform symbolFrame = iconManager.transform.Find("symbolFrame");
                if (symbolFrame != null)
                {
                    symbolFrame.gameObject.SetActive(false);
                }
            }
        }
    }
}
