/*
 * Drives the win-line presentation: it dims and highlights line sprites, lifts winning icons
 * forward, cycles through each winning line with payout text and symbol sounds, and plays a timed
 * five-of-a-kind banner. LineSlotAnimation is the per-line loop. For each line it first calls
 * DisableAllLines and StopAllAdditionalIconAnimation to undo the previous line, then
 * AdditionalIconAnimation, ShowCurrentWinLine and AdditionalLineAnimation set up the next one.
 * DisplayAllWinLine shows every line at once instead. Both paths skip icon lifting while the spin
 * manager reports a big win. State is shared through the inherited reelsSymbols and reelsLine
 * arrays, indexed by line number, and through the fiveOfKind object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine;
using System.Text;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
    public class Room4300LineManager : LineManagerV3 {
        /// <summary>
        /// Runs OnCleanUp, then restores every line sprite to full opacity and hides every line
        /// object, undoing the 0.5 alpha dimming applied by DisplayAllWinLine.
        /// </summary>
        protected override void DisableAllLines() {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    Color temp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 1f);
                }
                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// The five-of-a-kind object starts hidden at local z 60, and only FiveOfKindAnimation
        /// shows it later.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            fiveOfKind.SetActive(false);
            fiveOfKind.gameObject.transform.localPosition = new Vector3(0f, 0f, 60f);
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList) {
            // Nothing is drawn when no of-a-kind win was counted or a big win is showing, so the
            // line sprites stay undimmed.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) {
                return;
            }
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            // Every line sprite is dimmed to half alpha first, and the loop below raises each
            // winning line back to 1 so the winners stand out.
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    Color temp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 0.5f);
                }
            }
            foreach (WinningLine winningLineObj in winningLineList) {
                slotIconList.Clear();

                int lineNumber = winningLineObj.Line;
                SetAllWinLineStatus(lineNumber);

                // Highlighting needs UseNumberGlow; without it SetAllWinLineStatus still runs and
                // icons are still lifted, but no sprite or line object changes.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[lineNumber] != null) {
                    Color temp = reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color;
                    reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 1);

                    reelsLine[lineNumber].SetActive(true);
                }

                slotIconList = GetHitSymbolsToAnimate(lineNumber, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                // The true flag marks the show-all call, but this override ignores it and lifts
                // icons the same way.
                AdditionalIconAnimation(slotIconList, lineNumber, true);
            }
        }

        /// <summary>
        /// Adds the payout figure for the line on top of whatever the base line animation draws.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Each line costs a 0.5 s pause (0.01 s when entering free spins) plus the 2.1 s display,
        /// so three lines take about 7.8 s per pass. With playOnceOnly false, the do-while repeats
        /// passes until the coroutine is stopped, calling callback after each pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList,
                                                         bool playOnceOnly = false,
                                                         CallbackFunction callback = null) {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The guard checks the inherited winLines count, not the winningLineList argument.
            if (winLines.Count <= 0) {
                yield break;
            }

            string metadata = "";
            bool isFirstIteration = true;
            do {
                foreach (WinningLine winningLineObj in winningLineList) {
                    int lineNumber = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    // A null Metadata keeps the last non-null value, so a line without metadata
                    // reuses the one before it.
                    if (winningLineObj.Metadata != null) {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + lineNumber+ ", matched symbols count:" + numberOfSymbolWon);

                    // Clearing happens before the wait, so the previous line's highlight and
                    // lifted icons are already gone during the pause.
                    DisableAllLines();

                    StopAllAdditionalIconAnimation();


                    if (currentSlotMachine.spinManager.enterFreeSpinMode == false)
                        yield return new WaitForSeconds(0.5f);
                    else
                        yield return new WaitForSeconds(0.01f);


                    slotIconList = GetHitSymbolsToAnimate(lineNumber, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, lineNumber);
                    

                    int symbolWon = DetermineWinningIcon(slotIconList);
                    // When DetermineWinningIcon finds nothing (-1), icon 1 is passed to
                    // PaytableEvent instead.
                    if (symbolWon == -1) {
                        symbolWon = 1;
                    }

                    ShowCurrentWinLine(lineNumber);
                    PaytableEvent(winningLineObj, symbolWon);
                    AdditionalLineAnimation(this.lineReference, winningLineObj);
                    // Symbol sounds play only on the first pass. An icon from 201 to 299 maps to
                    // index icon-201 and stops the search, e.g. 203 gives 2. Icon 1 gives 5, but a
                    // later 2xx icon still overrides it, so icons [1, 203] play index 2.
                    if (isFirstIteration) {
                        int iconPlusIndex = -1;
                        foreach (SlotIconManager slotIcon in slotIconList) {
                            if (slotIcon.Icon > 200 && slotIcon.Icon < 300) {
                                iconPlusIndex = slotIcon.Icon - 201;
                                break;
                            }
                            else if (slotIcon.Icon == 1) {
                                iconPlusIndex = 5;
                            }
                        }
                        if (iconPlusIndex != -1) {
                            GameAudioManager.GetInstance<Room4300AudioManager>().PlaySymbolSfx(iconPlusIndex);
                        }
                    }
                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                // Set after every pass; isFirstIteration turns false here, so later passes play no
                // symbol sound.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                    callback();

            } while (!playOnceOnly);
        }

        /// <summary>
        /// Returns how long the caller should wait: 2.0 s when the kind count is exactly five and
        /// the banner exists, otherwise 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        /// <summary>
        /// Returns 0, so the caller does not wait for the static all-lines display.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList) {
            Debug.Log("Show All Win Lines ONLY\n" +
                      "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay() {
            return 2.1f;
        }

        #region Additional Features
        protected override float FiveOfKindAnimation() {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            // The banner hides after 1.5 s while the caller is told 2.0 s, leaving 0.5 s after it
            // disappears.
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2.0f;
        }

        IEnumerator StopFiveAnimation(float time) {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList,
                                                        int line,
                                                        bool isDisplayingAll = false) {

            if (currentSlotMachine.spinManager.inBigWin) {
                return;
            }

            // Each icon moves 0.6 units lower on z relative to where it is.
            // StopAllAdditionalIconAnimation undoes this by restoring OriginalPosition, so the
            // reset must run before an icon is lifted again.
            foreach (SlotIconManager item in iconList) {
                item.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        bool HaveWildInWinningSymbol(int[][] position) {
            for (int i = 0; i < position.Length; i++) {
                StringBuilder temp = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, this.currentSlotMachine.Cols()); j++) {
                    int positionReferenceIndex = position[i][j];
                    temp.Append(positionReferenceIndex);

                    int positionReferenceIndexReverse =
                        this.currentSlotMachine.Rows() - 1 - positionReferenceIndex;

                    int icon = reels[j][positionReferenceIndexReverse].GetComponent<SymbolManager>().Icon;
                    if (icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        protected override void StopAllAdditionalIconAnimation() {
            // Searches the whole scene, so every SlotIconManager is reset, not only those from the
            // last line, and each also has its WinFrame child hidden and its animation stopped.
            SlotIconManager[] iconAnims = FindObjectsOfType<SlotIconManager>();

            foreach (var icon in iconAnims) {
                icon.transform.localPosition = icon.OriginalPosition;

                Transform winFrameObj = icon.transform.Find("WinFrame");
                if (winFrameObj != null) {
                    winFrameObj.gameObject.SetActive(false);
                }

                icon.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides the line objects but leaves sprite alpha untouched, unlike DisableAllLines.
        /// </summary>
        public override void ClearLine() {
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }
        }
    }
}
