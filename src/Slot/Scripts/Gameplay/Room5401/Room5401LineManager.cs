/*
 * Shows Room5401's winning paylines: it dims reel line numbers, pushes winning symbols forward in
 * depth, cycles through win lines in a coroutine, and switches English or Chinese art when the
 * language changes. ShowAllWinLines and DisplayAllWinLine highlight every line at once.
 * LineSlotAnimation shows one line at a time with delays and keeps looping unless told to play
 * once. Before each line, DisableAllLines and StopAllAdditionalIconAnimation restore alpha, depth
 * and frames, and both display paths depend on those resets. Icon 801301 keeps animating through
 * stops and is animated through the middle symbol of its reel instead of itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room5401LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage toggles these; each object is active only when the locale matches its
        /// group.
        /// </summary>
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber activates every idle object and deactivates every win object.
        /// </summary>
        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Restores full alpha on every line-number sprite and hides every line graphic. reelsLine
        /// is indexed with reelsSymbols' indices, so it needs at least as many entries.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                }

                if (reelsLine[i] != null)
                    reelsLine[i].SetActive(false);
            }
        }

        void ResetLineNumber()
        {
            foreach (var line in payLineIdleObject) line.SetActive(true);
            foreach (var line in payLineWinObject) line.SetActive(false);
        }

        protected override void Awake()
        {
            // Registers for language changes and hides the five-of-a-kind object, so it appears
            // only through FiveOfKindAnimation.
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is highlighted when there is no win of a kind or while a big win is showing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> iconsToAnimate = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            // Extra 5401
            ((Room5401SpinManager)currentSlotMachine.spinManager).ResetExpandleWild();

            // First every line number drops to half alpha. The loop below then raises each winning
            // line's number back to full alpha and shows its line, so only winning lines stand
            // out.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (WinningLine lineObject in winningLineList)
            {
                iconsToAnimate.Clear();

                int line = lineObject.Line;

                SetAllWinLineStatus(line);

                // The number is raised only when UseNumberGlow is set; the line's symbols are
                // still collected and pushed forward either way.
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    Color color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                    reelsLine[line].SetActive(true);
                }

                iconsToAnimate = GetHitSymbolsToAnimate(line, lineObject.NumberOfSymbol, lineObject.Direction);
                // This passes true for isDisplayingAll, but this class's override moves icons the
                // same way in either case.
                AdditionalIconAnimation(iconsToAnimate, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);

            // The payout text is placed after the base line animation, using the line's positions.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        // (Coroutine) Display a specific win line for a period of time
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The early exit tests the stored winLines, while the loop walks the winningLineList
            // argument.
            if (winLines.Count == 0)
                yield break;

            // metadata keeps the last non-null value, so a line without metadata reuses the
            // previous line's.
            string metadata = "";
            bool isFirstIteration = true; // can't be a fire and forget because of delayed animations

            do
            {
                // For all different kind of patterns in the same iteration of the display
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null) metadata = winningLineObj.Metadata;

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    // After the reset, each line waits half a second outside free spins and only
                    // 0.01 seconds inside them.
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

                    int soundIndex = DetermineWinningIcon(slotIconList);
                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, soundIndex);

                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The sound index comes from the line's icons. An icon from 201 to 299 maps to
                    // icon - 201 and ends the search, so 203 gives 2. Icon 1 sets 4 but the search
                    // goes on, so a later 2xx icon overrides it. With neither, no sound plays.
                    if (isFirstIteration)
                    {
                        // only play match sound for first iteration
                        int gainSymbolIndex = -1;

                        foreach (var iconData in slotIconList)
                        {
                            if (iconData.Icon > 200 && iconData.Icon < 300)
                            {
                                gainSymbolIndex = iconData.Icon - 201;
                                break;
                            }
                            else if (iconData.Icon == 1)
                            {
                                gainSymbolIndex = 4;
                            }
                        }

                        if (gainSymbolIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room5401AudioManager>().PlaySymbolSfx(gainSymbolIndex);
                        }
                    }

                    // Each line stays up for WinlineShowDelay, 2 seconds here, before its icons
                    // are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                // The callback runs after each full pass. With playOnceOnly false, the do-while
                // repeats the pass until the coroutine is stopped from outside.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                    callback();

            }
            while (!playOnceOnly);
        }

        // Stop all the icon animation on a win line
        protected override void StopIconOnTheLine(List<SlotIconManager> slotSymbolsList)
        {
            // Icon 801301 is skipped so its animation keeps running across line changes.
            foreach (SlotIconManager symbol in slotSymbolsList)
            {
                if (symbol.Icon != 801301)
                {
                    symbol.StopAnimateIcon();
                }
            }

            Debug.Log("Successfully stop " + slotSymbolsList.Count + " icons animation");
        }

        protected override void PlayCurrentSymbolAnimation(SlotIconManager tempIcon)
        {
            // For 801301, the symbol at row index 1 of the same reel is animated instead; the reel
            // is found through the parent's reelNumber. That symbol moves to Z -0.6 until
            // StopAllAdditionalIconAnimation returns it to OriginalPosition.
            if (tempIcon.Icon == 801301)
            {
                int augmentedReelIndex = tempIcon.GetComponentInParent<ReelManagerV3>().reelNumber;

                SlotIconManager augmentedWild = reels[augmentedReelIndex][1].GetComponent<SlotIconManager>(); // is the middle symbol only
                augmentedWild.isWinningSymbol = true;
                augmentedWild.GetSpriteAnimator().Play(augmentedWild.Icon + "-Animate");

                augmentedWild.transform.localPosition = new Vector3(
                    augmentedWild.transform.localPosition.x, augmentedWild.transform.localPosition.y,
                    -0.6f);
            }
            else
            {
                tempIcon.isWinningSymbol = true;
                tempIcon.AnimateIcon();
            }
        }

        // 5401 case no award animation, does not cut off normal WinlinesAnimation
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // For 5401, don't stop the winlines animation here
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                // Five of a kind returns FiveOfKindAnimation's delay. Any other count returns 0,
                // so callers do not wait.
                return FiveOfKindAnimation();
            }

            return 0;
        }

        /// <summary>
        /// Highlights every win line at once and returns 0, leaving no delay for the caller.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" +
                "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2;
        }

        protected override float FiveOfKindAnimation()
        {
            // When disabled, only the configured wait time is returned and the object stays
            // hidden. Otherwise the object shows for 1.5 seconds while the caller is told to wait
            // 2 seconds.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }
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

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // When bigwin animation is going on we must not change position.
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            // Z is added to, not set: a second call without a reset in between moves icons from
            // -0.6 to -1.2.
            foreach (var item in iconList)
            {
                item.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        // ==============
        // EXTRA FOR 5401
        // ==============
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            // Returns true as soon as any position on any given line holds icon 1. Columns are
            // capped at the machine's column count.
            for (int i = 0; i < position.Length; i++)
            {
                System.Text.StringBuilder symbolPosition = new System.Text.StringBuilder();

                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); ++j)
                {
                    int row = position[i][j];

                    symbolPosition.Append(row);

                    /* 
                    
                       0   1   2
            LINE 1     x   x  [x] wild
            LINE 2    [x] [x] [x] wild
            LINE 3     x   x  [x] wild
                                  ^
                                career manager position j 
                                    
                    */
                    int careetIndex = (currentSlotMachine.Rows() - 1) - row;
                    // The row is counted from the bottom: with 3 rows, row 0 reads slot 2 of the
                    // reel and row 2 reads slot 0.
                    var symbol = reels[j][careetIndex].GetComponent<SymbolManager>();
                    if (symbol.Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Every active SlotIconManager in the scene goes back to OriginalPosition and has its
            // WinFrame child hidden; all except 801301 also stop animating.
            SlotIconManager[] slotsIcons = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager symbol in slotsIcons)
            {
                symbol.transform.localPosition = symbol.OriginalPosition;
                Transform winFrame = symbol.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

                if (symbol.Icon != 801301)
                {
                    symbol.StopAnimateIcon();
                }

            }
        }

        public override void ClearLine()
        {
            // Hides each line graphic but leaves line-number alpha alone, unlike DisableAllLines.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }
        // EXTRA FOR 5401

        public void ChangeLanguage(LanguageData data)
        {
            // English objects are active only for EN and Chinese objects only for CN, so any other
            // locale hides both groups.
            foreach (var obj in englishObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var obj in chineseObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
