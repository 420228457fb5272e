/*
 * Presents slot win lines for this room by overriding LineManagerV3 hooks. DisplayAllWinLine dims
 * every reel symbol sprite to half alpha, then restores and reveals the symbol and line object
 * indexed by each winning line number. LineSlotAnimation cycles through the winning lines one at a
 * time, and DisableAllLines undoes the dimming between steps. Winning icons are pushed forward in
 * local z, and StopAllAdditionalIconAnimation puts them back. Awake registers with LanguageManager
 * so ChangeLanguage can switch English and Chinese objects; it also hides the five-of-a-kind
 * banner and resets the pay-line indicators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.ReelSetupManager;

namespace ValbeTia.SlotMachine
{
    public class Room5100LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage leaves only the objects matching the current locale active, so a locale
        /// that is neither EN nor CN hides both groups.
        /// </summary>
        [Space(10)] public GameObject[] englishObject;

        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber activates every idle object and deactivates every win object in these
        /// arrays.
        /// </summary>
        [Space(10)] public GameObject[] payLineIdleObject;

        public GameObject[] payLineWinObject;

        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Runs OnCleanUp, then restores each reel symbol sprite to full alpha and hides the line
        /// object with the same index. The loop is bounded by reelsSymbols.Length, so reelsLine
        /// must be at least that long.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    // Alpha 1 undoes the 0.5 dimming applied in DisplayAllWinLine, keeping the
                    // sprite's RGB.
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        void ResetLineNumber()
        {
            foreach (GameObject lineObject in payLineIdleObject)
            {
                lineObject.SetActive(true);
            }

            foreach (GameObject lineObject in payLineWinObject)
            {
                lineObject.SetActive(false);
            }
        }

        /// <summary>
        /// base.Awake runs first so inherited setup is done before the banner and indicators are
        /// touched. The banner is hidden and placed at local z 60.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;


            List<SlotIconManager> slotSeq = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                slotSeq.Clear();
                int line = winningLine.Line;

                SetAllWinLineStatus(line);

                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    Color color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                slotSeq = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(slotSeq, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Coroutine that steps through winningLineList. Each step clears the previous highlight
        /// and icon offsets, waits 0.5 s (0.01 s in free-spin mode), and animates the hit icons. It
        /// then shows the line, fires the paytable event and shows payout text, holds for
        /// WinlineShowDelay, and stops the icons. After each full pass the callback runs, and the
        /// pass repeats until the coroutine is stopped unless playOnceOnly is true.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(
            List<WinningLine> winningLineList, bool playOnceOnly = false,
            ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The early exit tests the winLines field, not the winningLineList argument.
            if (winLines.Count == 0)
            {
                yield break;
            }

            // Declared outside the loops, so a line whose Metadata is null reuses the last
            // non-null metadata seen.
            string metadata = "";
            var isFirstIteration = true;
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log($"displaying animation for winline number:{line}, matched symbols count:{numberOfSymbolWon}");

                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    // When no winning icon is determined (-1), icon 1 is passed to PaytableEvent
                    // instead.
                    int winningIcon = DetermineWinningIcon(slotIconList);
                    if (winningIcon == -1)
                        winningIcon = 1;

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winningIcon);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only during the first pass, not on repeats.
                    if (isFirstIteration)
                    {
                        int soundIndex = -1;
                        foreach (SlotIconManager s in slotIconList)
                        {
                            // Icons 201 to 299 map to sound Icon - 201 (e.g. 203 gives 2) and end
                            // the scan. Wild or wolf set 5, jackpot 6 and freespin 7, but scanning
                            // continues, so a later icon can override. For example, [wild, 202]
                            // ends with 1.
                            if (s.Icon > 200 && s.Icon < 300)
                            {
                                soundIndex = s.Icon - 201;
                                break;
                            }
                            else if (s.Icon == (int)ReelSetupManager.IconType.wild || s.Icon == (int)ReelSetupManager.IconType.wolf)
                            {
                                soundIndex = 5;
                            }
                            else if (s.Icon == (int)ReelSetupManager.IconType.jackpot)
                            {
                                soundIndex = 6;
                            }
                            else if (s.Icon == (int)ReelSetupManager.IconType.freespin)
                            {
                                soundIndex = 7;
                            }
                        }
                        if(soundIndex != -1)
                            GameAudioManager.GetInstance<Room5100AudioManager>().PlaySymbolSfx(soundIndex);
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if (callback != null)
                {
                    callback.Invoke();
                }
            } while (!playOnceOnly);
        }

        /// <summary>
        /// Ignores the list: the banner plays only when totalWinOfAKind is exactly 6 and fiveOfKind
        /// exists, returning its duration; otherwise 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 6 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// Returns 0 so callers wait no extra time after the lines are displayed.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n" + "<color=lime><b>Total Win of a Kind: " +
                      currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        /// <summary>
        /// The banner is hidden after 1.5 s while 2 s is reported as its duration.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
            yield break;
        }

        /// <summary>
        /// Skipped during a big win. Each call moves icons 0.6 units further toward negative local
        /// z, so StopAllAdditionalIconAnimation must reset them to OriginalPosition before they are
        /// pushed again.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line,
            bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (SlotIconManager icon in iconList)
            {
                icon.transform.localPosition += new Vector3(0f, 0f, -0.6f);
            }
        }

        /// <summary>
        /// Each position[i][j] is a row counted from the bottom of column j and is converted to an
        /// index from the top. With 3 rows, row 0 becomes index 2. Columns are capped at the
        /// machine's column count, and the method returns true on the first wild found.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder positionText = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int symbolRow = position[i][j];
                    positionText.Append(symbolRow);
                    int rowIndex = currentSlotMachine.Rows() - 1 - symbolRow;
                    var manager = reels[j][rowIndex].GetComponent<SymbolManager>(); //get specific reel array for winning icon
                    if (manager.Icon == (int) ReelSetupManager.IconType.wild)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches the whole scene rather than only this manager's reels, resetting every
        /// SlotIconManager and hiding a child named "WinFrame" when present.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] icons = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager icon in icons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform glowObject = icon.transform.Find("WinFrame");
                if (glowObject != null)
                {
                    glowObject.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the line objects only; unlike DisableAllLines it leaves symbol alpha and OnCleanUp
        /// untouched.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        #region Interface implement

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var temp in englishObject)
            {
                temp.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var temp in chineseObject)
            {
                temp.SetActive(data.localeCode == LocaleCode.CN);
            }
        }

        #endregion
    }
}
