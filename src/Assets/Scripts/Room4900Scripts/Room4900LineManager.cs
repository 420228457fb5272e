/*
 * Drives the win-line display for one slot room on top of the shared line manager. Wins are shown
 * two ways: ShowAllWinLines dims every payline number, relights those that won and lifts their
 * icons at once, while the LineSlotAnimation coroutine cycles through the lines one at a time with
 * sound and payout text. Each step of the cycle first calls DisableAllLines and
 * StopAllAdditionalIconAnimation, so the lift and dimming of one line never leak into the next.
 * Reel glows turn on for reels whose winning icons include icon 61, and language switching toggles
 * the matching object sets.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room4900LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Objects shown only for the matching locale in ChangeLanguage; any other locale hides
        /// both sets.
        /// </summary>
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;
        public GameObject[] wildGlows;

        /// <summary>
        /// Indexed by reel from 0; the glow checks below read indexes 0 to 4, so at least five
        /// entries are needed.
        /// </summary>
        public ReelManagerV3[] reelManagers;

        protected override void Awake()
        {
            base.Awake();
            // Registering here lets the language manager call ChangeLanguage on this instance.
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            // The five-of-a-kind object starts hidden at a fixed depth; FiveOfKindAnimation only
            // toggles and rescales it.
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            ResetLineNumber();
        }

        protected override void DisableAllLines()
        {
            // Besides the base cleanup, undoes what DisplayAllWinLine and the glow checks changed:
            // reel glows off, every payline number back to full alpha, every line object hidden.
            OnCleanUp();
            ResetWildGlows();

            for (int i = 0; i < reelsSymbols.Length; ++i)
            {
                if (reelsSymbols != null && reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetWildGlows()
        {
            for (int j = 0; j < wildGlows.Length; ++j)
            {
                wildGlows[j].SetActive(false);
            }
        }

        /// <summary>
        /// True when any row of the queued result on this reel is icon 61, whether or not it won.
        /// </summary>
        private bool IsWildReel(int reelIndex)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); ++j)
            {
                if (reelManagers[reelIndex].GetQueuedIconResult(j) == 61)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the live icon on each row, so it needs the icons already placed; combined with
        /// IsWildReel, a glow shows only when icon 61 is both in the result and flagged as winning.
        /// </summary>
        private bool IsWildWin(int reelIndex)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); ++j)
            {
                var winReel = reelManagers[reelIndex].GetSlotIconManagerOnRow(j);
                if (winReel.Icon == 61 && winReel.isWinningSymbol)
                {
                    return true;
                }
            }

            return false;
        }


        private void ResetLineNumber()
        {
            foreach (GameObject item in payLineIdleObject)
            {
                item.SetActive(true);
            }
            foreach (GameObject item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when no of-a-kind win was recorded or while the big-win sequence is
            // playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            // Dims every payline number to half alpha first; the loop below restores full alpha
            // only on the lines that won, so winners stand out.
            for (int j = 0; j < reelsSymbols.Length; ++j)
            {
                if (reelsSymbols != null && reelsSymbols.Length > 0 && reelsSymbols[j] != null)
                {
                    Color color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                iconList.Clear();
                int lineIndex = winningLine.Line;

                SetAllWinLineStatus(lineIndex);

                if (UseNumberGlow)
                {
                    // The payline number is indexed by the line index, so reelsSymbols and
                    // reelsLine hold one entry per payline.
                    if (reelsSymbols != null && reelsSymbols.Length > 0 && reelsSymbols[lineIndex] != null)
                    {
                        Color color = reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color;
                        reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                        reelsLine[lineIndex].SetActive(true);
                    }
                }

                iconList = GetHitSymbolsToAnimate(lineIndex, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(iconList, lineIndex, true);
            }

            // All five reels are checked here, unlike the line-by-line cycle, which checks only
            // the reels a line covers.
            int reelCount = 5;
            for (int i = 0; i < reelCount; ++i)
            {
                if (IsWildReel(i) && IsWildWin(i))
                {
                    wildGlows[i].SetActive(true);
                }
            }

        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // Adds the payout amount for this line after the base line animation.
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // With no win lines the coroutine ends at once, and the callback is not called.
            if (winLines.Count == 0)
            {
                yield break;
            }

            string metadata = "";
            // Symbol sound plays only on the first pass through the lines; later repeats are
            // silent.
            bool isFirstIteration = true;

            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    // A line without metadata reuses the last non-null metadata seen, even from an
                    // earlier line.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Clears the previous line's highlight and icon lift before the pause, so each
                    // line is shown alone.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    // The pause between lines is shortened to 0.01 s in free-spin mode.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                        yield return new WaitForSeconds(0.5f);
                    else
                        yield return new WaitForSeconds(0.01f);

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);
                    int winningIcon = DetermineWinningIcon(slotIconList);
                    ShowCurrentWinLine(line);

                    // Glows only the first numberOfSymbolWon reels, counted from reel 0; for a
                    // 3-symbol win, reels 0 to 2 are checked.
                    for (int i = 0; i < numberOfSymbolWon; ++i)
                    {
                        if (IsWildReel(i) && IsWildWin(i))
                        {
                            wildGlows[i].SetActive(true);
                        }
                    }

                    PaytableEvent(winningLineObj, winningIcon);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    
                    if (isFirstIteration)
                    {
                        int symID = -1;
                        // Icons 201 to 299 map to a sound id by subtracting 201 and stop the
                        // search (icon 202 gives 1). Icon 1 sets id 4, but the scan goes on, so a
                        // later icon from 201 to 299 still replaces it.
                        foreach (SlotIconManager iconMgr in slotIconList)
                        {
                            if (iconMgr.Icon > 200 && iconMgr.Icon < 300)
                            {
                                symID = iconMgr.Icon - 201;
                                break;
                            }

                            if (iconMgr.Icon == 1)
                            {
                                symID = 4;
                            }
                        }
                        if (symID != -1)
                        {
                            GameAudioManager.GetInstance<Room4900AudioManager>().PlaySymbolSfx(symID);
                        }
                    }

                    // Each line stays on screen for WinlineShowDelay, 2 seconds here, before its
                    // icons are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);

                }

                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }

            } while (playOnceOnly == false);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns the time the caller should wait: 2 seconds when exactly five of a kind won,
            // else 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0.0f;
            }
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);
            // Returns 0, so callers do not wait after the all-lines display.
            return 0.0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.0f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            // The object hides after 1.5 s, while the returned 2 seconds gives the caller extra
            // slack.
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2.0f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // During a big win icons are not lifted, matching DisplayAllWinLine skipping its
            // display.
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            foreach (SlotIconManager icon in iconList)
            {
                // Pulls each icon 0.6 units along z. The offset adds up on repeated calls, so
                // StopAllAdditionalIconAnimation must restore OriginalPosition between lines.
                icon.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Walks each position row reel by reel, up to the column count, and returns true at the
        /// first reel whose symbol at that row is icon 1.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int j = 0; j < position.Length; ++j)
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                for (int k = 0; k < Mathf.Min(position[j].Length, currentSlotMachine.Cols()); ++k)
                {
                    int row = position[j][k];
                    stringBuilder.Append(row);
                    // The row is flipped before lookup: with four rows, row 0 maps to index 3 of
                    // the reel.
                    int rowIndex = currentSlotMachine.Rows() - 1 - row;
                    if (reels[k][rowIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene rather than this manager's reels, so every icon is restored
            // to its original position and has its WinFrame child hidden.
            foreach (SlotIconManager icon in FindObjectsOfType<SlotIconManager>())
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform winFrame = icon.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }
        }

        public override void ClearLine()
        {
            // Hides only the line objects; unlike DisableAllLines, it leaves symbol alpha and
            // glows as they are.
            for (int i = 0; i < reelsSymbols.Length; ++i)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            for (int i = 0; i < englishObject.Length; i++)
            {
                englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
            }

            for (int j = 0; j < chineseObject.Length; j++)
            {
                chineseObject[j].SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
