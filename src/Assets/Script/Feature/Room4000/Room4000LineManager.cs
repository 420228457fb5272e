/*
 * Drives the win-line presentation for one slot room: dimming and restoring line-number sprites,
 * showing line objects, nudging and resetting winning icons, playing symbol sounds and a
 * five-of-a-kind banner, and switching language-specific objects. ShowAllWinLines shows every
 * winning line at once, while the LineSlotAnimation coroutine steps through the lines one at a
 * time. Each step clears the previous line with DisableAllLines and StopAllAdditionalIconAnimation
 * before drawing the next, so the order of those calls matters. The sprite alpha set by
 * DisplayAllWinLine stays at 0.5 until DisableAllLines puts it back to 1.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using System.Text;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room4000LineManager : LineManagerV3, ILanguageManager
    {

        /// <summary>
        /// Objects shown only while the English locale is active; ChangeLanguage toggles them.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;

        public GameObject[] chineseObject;

        /// <summary>
        /// Idle and win variants of the pay-line number display; ResetLineNumber shows every idle
        /// object and hides every win object.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;


        #region Basic Line Functions

        /// <summary>
        /// Puts every line-number sprite back to full opacity and hides every line object, after
        /// the base cleanup in OnCleanUp. It walks reelsSymbols.Length entries, so reelsLine needs
        /// at least that many.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    var color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (var item in payLineIdleObject)
            {
                item.SetActive(true);
            }
            foreach (var item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }


        /// <summary>
        /// Registers for language changes, hides the five-of-a-kind banner at local z 60, and puts
        /// the pay-line numbers into their idle state.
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
            {
                return;
            }
            var slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    var color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }

            }

            foreach (WinningLine winningLine in winningLineList)
            {
                slotIconList.Clear();
                var line = winningLine.Line;
                SetAllWinLineStatus(line);
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    var color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                    reelsLine[line].SetActive(true);
                }
                var numberOfSymbolWon = winningLine.NumberOfSymbol;
                // The icon list for each line is replaced here, so the Clear at the top of the
                // loop only matters if this call is skipped.
                slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, winningLine.Direction);
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }


        /// <summary>
        /// Adds the payout text for the current line on top of the base line animation.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Shows each winning line in turn: clear the previous one, wait 0.5 s (0.01 s in free-spin
        /// mode), animate that line's icons, show the line and its payout, then hold for
        /// WinlineShowDelay (2.1 s). The callback runs after each full pass. The whole list repeats
        /// until the coroutine is stopped, unless playOnceOnly is true.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList,
            bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            var slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            if (winLines.Count == 0)
            {
                yield break;
            }

            string metadata = "";
            bool isFirstIteration = true;
            do
            {

                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;

                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // A line without metadata reuses the last non-null metadata seen in earlier
                    // lines.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line
                        + ", matched symbols count:" + numberOfSymbolWon);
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

                    int winningIcon = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);

                    PaytableEvent(winningLineObj, winningIcon);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    // Symbol sounds play only on the first pass through the list, so looping
                    // passes stay silent.
                    if (isFirstIteration)
                    {
                        var sfxIndex = -1;
                        // An icon from 201 to 299 maps to sound index Icon − 201 (icon 203 gives
                        // 2) and ends the search. A wild sets index 4 but the search goes on, so a
                        // later 2xx icon overrides it.
                        foreach (var item in slotIconList)
                        {
                            if (item.Icon > 200 && item.Icon < 300)
                            {
                                sfxIndex = item.Icon - 201;
                                break;
                            }
                            else if (item.Icon == (int)IconList.SndeWild)
                            {
                                sfxIndex = 4;
                            }
                        }
                        if (sfxIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room4000AudioManager>().PlaySymbolSfx(sfxIndex);
                        }
                    }
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }
                // Set only after a full pass, never partway through the list.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (null != callback)
                {
                    callback();
                }

            } while (!playOnceOnly);
        }


        /// <summary>
        /// Returns how long the caller should wait: 2 seconds when the of-a-kind count is exactly 5
        /// and the banner exists, otherwise 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5
                            && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Always reports 0 seconds, because DisplayAllWinLine only changes the display state and
        /// starts nothing timed.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY"
                + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// Hides the banner after 1.5 s but reports 2 s to the caller, so the hide finishes before
        /// the caller's wait ends.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Returns true for symbols 1, 2, 5 and 201 to 204; every other value returns false.
        /// </summary>
        bool NoFrameSymbols(int symbol)
        {
            bool noFrame = false;
            if ((symbol >= 1 && symbol <= 2) || symbol == 5 || (symbol >= 201 && symbol <= 204))
            {
                noFrame = true;
            }
            else
            {
                noFrame = false;
            }
            return noFrame;
        }
        #endregion


        #region Additional Effect

        /// <summary>
        /// Moves each winning icon 0.6 units toward the camera on z. StopAllAdditionalIconAnimation
        /// undoes this by resetting OriginalPosition. Nothing moves during a big win.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {

            if (currentSlotMachine.spinManager.inBigWin)
                return;

            foreach (var item in iconList)
            {
                item.transform.localPosition += new Vector3(0, 0, -0.6f);
            }

        }
        #endregion

        /// <summary>
        /// Each inner array is one line path, holding one row value per column, counted from the
        /// bottom. With 3 rows, r = 0 reads reel row 2. Only the first Min(path length, Cols())
        /// columns are checked, and the method returns true at the first wild found.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int lineArrayIndex = 0; lineArrayIndex < position.Length; ++lineArrayIndex)
            {
                StringBuilder letter = new StringBuilder();
                var loopCount = Mathf.Min(position[lineArrayIndex].Length, currentSlotMachine.Cols());

                for (int colArrayIndex = 0; colArrayIndex < loopCount; ++colArrayIndex)
                {
                    int r = position[lineArrayIndex][colArrayIndex];
                    letter.Append(r);

                    int reelsRow = currentSlotMachine.Rows() - 1 - r;

                    if (reels[colArrayIndex][reelsRow].GetComponent<SymbolManager>().Icon == (int)IconList.SndeWild)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Acts on every SlotIconManager in the scene, not just this line's icons: it restores
        /// their positions, hides any child "WinFrame", and stops their animation.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var iconList = FindObjectsOfType<SlotIconManager>();

            foreach (var item in iconList)
            {
                item.transform.localPosition = item.OriginalPosition;
                var frame = item.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
                item.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides the line objects but, unlike DisableAllLines, leaves sprite alpha and the base
        /// cleanup untouched.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null) reelsLine[i].SetActive(false);
            }
        }

        /// <summary>
        /// Any locale other than EN or CN hides both the English and the Chinese object sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in englishObject)
            {
                item.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var item in chineseObject)
            {
                item.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
