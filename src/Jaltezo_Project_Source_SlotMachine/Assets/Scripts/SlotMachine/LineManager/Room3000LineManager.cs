/*
 * Highlights a slot machine's winning lines by changing sprite alpha, icon depth and icon frames,
 * and plays symbol sounds for them. DisplayAllWinLine dims every line sprite to half alpha, brings
 * each winning line back to full alpha when UseNumberGlow is set, and passes that line's hit icons
 * to AdditionalIconAnimation. The shared winLineCount is reset by DisplayAllWinLine and
 * incremented by ShowCurrentWinLine, and it gates whether AdditionalIconAnimation plays sounds.
 * DisableAllLines and StopAllAdditionalIconAnimation undo the alpha, position and frame changes. A
 * five-of-a-kind object is shown when the spin data's totalWinOfAKind equals 6, and a coroutine
 * hides it 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    using static SlotMachineCore;
    using static GameAudioManager;

    public class Room3000LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Counts ShowCurrentWinLine calls since the last DisplayAllWinLine; sounds play only while
        /// it is below the spin data's winLineCount.
        /// </summary>
        private int winLineCount = 0;
        /// <summary>
        /// Runs OnCleanUp, then sets every line sprite back to full alpha, undoing the half-alpha
        /// dimming from ShowCurrentWinLine and DisplayAllWinLine.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();

            fiveOfKind.SetActive(false);
            // position fiveOfKind mid of the screen
            fiveOfKind.transform.localPosition = new Vector3(0, 0, -500);

            LanguageManager.Register(this);
        }

        /// <summary>
        /// Dims every line sprite except index i to alpha 0.5 and leaves sprite i as it is, so
        /// sprite i only stands out if it is already brighter.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            winLineCount += 1;
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null)
                {
                    if(j != i)
                    {
                        Color color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                        reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                    }
                }
            }
        }


        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            winLineCount = 0;
            // A zero totalWinOfAKind returns before any dimming, so the line sprites keep their
            // current alpha.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
            {
                return;
            }

            List<SlotIconManager> winningIconManagers = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            // Dims all line sprites first, so only the winning lines restored below stand out.
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null)
                {
                    Color color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                // Reset Arr
                winningIconManagers.Clear();
                int lineNumber = winningLine.Line;

                // highlight current win
                if (UseNumberGlow)
                {
                    if (reelsSymbols.Length != 0 && reelsSymbols[lineNumber] != null)
                    {
                        Color color = reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color;
                        reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                    }
                }

                // Get iconList
                winningIconManagers = GetHitSymbolsToAnimate(lineNumber, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(winningIconManagers, lineNumber, true);
            }
        }

        /// <summary>
        /// Applies to every icon the shown callers pass, whether it comes from one line or from the
        /// display-all pass.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            bool scatterStandOnTop = false;
            // display frame for icon
            foreach (SlotIconManager item in iconList)
            {
                float newZ = -0.5f;
                // Offsets from OriginalPosition rather than the current position, so repeated
                // calls do not accumulate; StopAllAdditionalIconAnimation restores
                // OriginalPosition.
                item.transform.localPosition = item.OriginalPosition + Vector3.forward * newZ;
                // Only icons above 100 get a frame, with 201, 202 and 801301 excluded.
                if (item.Icon > 100 && item.Icon != 201 && item.Icon != 202 && item.Icon != 801301)
                {
                    item.transform.Find("frame").gameObject.SetActive(true);
                }
            }

            // Sound scheme for winning line
            if(winLineCount < currentSlotMachine.spinManager.slotdata.winLineCount)
            {
                // The first qualifying icon picks the sound index: icon 203 gives 203 − 201 = 2,
                // and later icons in the list are ignored.
                int valueSfx = -1;
                for (int i = 0; i < iconList.Count; i++)
                {
                    if (iconList[i].Icon == 801301 || iconList[i].Icon == 1)
                    {
                        scatterStandOnTop = true;
                    }

                    if(valueSfx == -1 && iconList[i].Icon > 200 && iconList[i].Icon != 801301)
                    {
                        valueSfx = iconList[i].Icon - 201;
                    }
                }

                if(valueSfx != -1) GetInstance<Room3000AudioManager>().PlaySymbolSfx(valueSfx);

                // Icons 1 or 801301 add sound index 5 on top of any symbol sound.
                if (scatterStandOnTop) GetInstance<Room3000AudioManager>().PlaySymbolSfx(5);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene for active icons rather than only the current reels, and
            // skips icons that have no frame child.
            SlotIconManager[] iconsInField = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager slotIcon in iconsInField)
            {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                Transform frame = slotIcon.transform.Find("frame");
                if(frame != null) frame.gameObject.SetActive(false);
            }
        }

        public override void ResetWinningSymbols()
        {
            for (int windX = 0; windX < currentSlotMachine.Cols(); windX++)
            {
                for (int windY = 0; windY < currentSlotMachine.Rows(); windY++)
                {
                    // Expects every reel cell to have a child named frame; unlike
                    // StopAllAdditionalIconAnimation, there is no null check here.
                    reels[windX][windY].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // Runs after the base animation so the payout text is placed for the same line
            // reference.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Only a totalWinOfAKind of exactly 6 triggers the animation, and only while
            // fiveOfKind is set.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 6 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log($"Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: {currentSlotMachine.spinManager.slotdata.totalWinOfAKind}</b></color>");
            DisplayAllWinLine(winningLineList);

            // no delay
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // Show five of a kind
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);

            StartCoroutine(StopFiveAnimation(1.5f));
            // Reports 2 seconds to the caller, half a second longer than the object stays visible.
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);

            // Only hides the object, so the scale set in FiveOfKindAnimation stays in place until
            // the next call sets it again.
            fiveOfKind.SetActive(false);
        }

        public void ChangeLanguage(LanguageData data)
        {

        }
    }
}
