/*
 * Drives win line display for this slot room on top of a base line manager. One path shows every
 * winning line at once by dimming all line number sprites and lifting the winning symbols. The
 * other path steps through the winning lines one at a time, with a pause, a highlight and payout
 * text for each, and a symbol sound on the first cycle only. Shown symbols are pushed in Z and
 * restored by StopAllAdditionalIconAnimation before the next line. The class also shows a five of
 * a kind banner for a fixed time and, as a registered language listener, switches English and
 * Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room4700LineManager : LineManagerV3, ILanguageManager {

        /// <summary>
        /// Shown only when the locale matches in ChangeLanguage.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber turns every idle object on and every win object off.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;

        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Restores full alpha on every line number sprite and hides every line object, undoing the
        /// dimming in DisplayAllWinLine. reelsLine must be at least as long as reelsSymbols, since
        /// both use the same index.
        /// </summary>
        protected override void DisableAllLines() {
            OnCleanUp();
            for (int i = 0; i < this.reelsSymbols.Length; i++) {
                if (this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null) {
                    Color color = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }
                if (this.reelsLine[i] != null) {
                    this.reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber() {
            foreach (GameObject obj in payLineIdleObject) {
                obj.SetActive(true);
            }

            foreach (GameObject obj in payLineWinObject) {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// Registers for language changes, then hides the five of a kind banner at Z 60 and puts
        /// all line numbers in their idle state.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            LanguageManager.Register(this);
            
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            ResetLineNumber();
        }

        /// <summary>
        /// Returns with no change when there is no win of a kind or a big win is showing. Otherwise
        /// it dims all line number sprites to half alpha, then for each line restores that line's
        /// sprite to full alpha and shows its line when UseNumberGlow is on. reelsSymbols and
        /// reelsLine are indexed by line number here.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList) {
            //if win is for free game or bonus game, no need to call this method
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) {
                return;
            }
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < this.reelsSymbols.Length; i++) {
                if (this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null) {
                    Color color = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, .5f);
                }
            }

            foreach (WinningLine winningLineObj in winningLineList) {
                slotIconList.Clear();
                int line = winningLineObj.Line;
                SetAllWinLineStatus(line);
                if (UseNumberGlow && this.reelsSymbols.Length > 0 && this.reelsSymbols[line] != null) {
                    Color color = this.reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                    this.reelsLine[line].SetActive(true);
                }
                slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Shows each winning line for a 0.5 second pause plus WinlineShowDelay; in free spin mode
        /// the pause is 0.01 seconds. When playOnceOnly is false it repeats the whole list without
        /// end, and the callback runs after every full cycle. Nothing runs when winLines is empty.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null) {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            if (this.winLines.Count == 0) {
                yield break;
            }
            string metadata = "";
            bool isFirstIteration = true;
            do {
                foreach (WinningLine winningLineObj in winningLineList) {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // A line without metadata reuses the last non-null metadata from an earlier
                    // line in this coroutine.
                    if (winningLineObj.Metadata != null) {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Clears the previous line's highlight and raised symbols before the pause, so
                    // only one line shows at a time.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode) {
                        yield return new WaitForSeconds(0.5f);
                    } else {
                        yield return new WaitForSeconds(0.01f);
                    }

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);
                    int winningSymbol = DetermineWinningIcon(slotIconList);

                    // When the line holds only wild icons, icon 1 is used for the paytable event.
                    if (winningSymbol == -1) {
                        winningSymbol = 1;
                    }
                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winningSymbol);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only on the first pass through the list. The first
                    // icon from 201 to 299 decides it as icon - 201, so 205 gives 4; 212 is
                    // rewritten to 202 on the icon itself and gives 1. Icon 1 or 61 sets 5, but a
                    // later 2xx icon on the same line still overrides it.
                    if (isFirstIteration) {
                        int iconSound = -1;
                        foreach (SlotIconManager icon in slotIconList) {
                            if (icon.Icon > 200 && icon.Icon < 300) {
                                if (icon.Icon == 212) {
                                    icon.Icon = 202;
                                }
                                iconSound = icon.Icon - 201;
                                break;
                            }
                            else if (icon.Icon == 1 || icon.Icon == 61) {
                                iconSound = 5;
                            }
                        }
                        if (iconSound != -1) {
                            GameAudioManager.GetInstance<Room4700AudioManager>().PlaySymbolSfx(iconSound);
                        }
                    }
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if (callback != null) {
                    callback();
                }
            } while (!playOnceOnly);
        }

        /// <summary>
        /// Check the win of a kind and if is 5 of a kind, then run the whole 5 of a kind process. Return the time of whole process
        /// </summary>
        /// <param name="winningSymbolList">The winning symbols in the non-winning line </param>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
            // Only totalWinOfAKind from the spin manager decides: a value of 5 returns the banner
            // time of 2 seconds, and anything else returns 0, so the caller adds no wait.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && this.fiveOfKind != null) {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        /// <summary>
        /// Returns 0, so callers add no extra wait for the all lines display.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList) {
            Debug.Log("Show All Win Lines ONLY" +
                "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        /// <summary>
        /// Time each line stays shown in LineSlotAnimation before its icons stop.
        /// </summary>
        protected override float WinlineShowDelay() {
            return 2.1f;
        }

        /// <summary>
        /// The banner hides after 1.5 seconds but 2 is returned, leaving half a second before the
        /// caller goes on.
        /// </summary>
        protected override float FiveOfKindAnimation() {
            fiveOfKind.SetActive(true);
            this.fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time) {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Returns the first icon outside the wild set of 1, 8021, 8031 and 801301, or -1 when
        /// every icon is in that set or the list is empty. An icon of 212 is rewritten to 202 on
        /// the symbol itself before it is returned.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons) {
            foreach (SlotIconManager c in slotIcons) {
                if (c.Icon != 1 && c.Icon != 8021 && c.Icon != 8031 && c.Icon != 801301) {
                    if (c.Icon == 212) {
                        c.Icon = 202;
                    }
                    return c.Icon;
                }
            }
            return -1;
        }

        /// <summary>
        /// Counterpart of DetermineWinningIcon: returns the first icon in the same wild set, or -1.
        /// </summary>
        protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons) {
            foreach (SlotIconManager c in slotIcons) {
                if (c.Icon == 1 || c.Icon == 8021 || c.Icon == 8031 || c.Icon == 801301) {
                    return c.Icon;
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves each icon by -0.6 in local Z. Repeated calls add up until
        /// StopAllAdditionalIconAnimation resets the icons to OriginalPosition. Skipped while a big
        /// win is showing.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
            if (currentSlotMachine.spinManager.inBigWin) {
                return;
            }
            foreach (SlotIconManager slotIcon in iconList) {
                slotIcon.transform.localPosition += new Vector3(0f, 0f, -0.6f);
            }
        }

        /// <summary>
        /// Looks for icon 1 on any given line. position[i][j] is the row reference for column j,
        /// turned into a reel index counted from the other end; with 3 rows, reference 0 reads
        /// reels[j][2]. Columns beyond Cols() are ignored.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position) {
            for (int i = 0; i < position.Length; i++) {
                System.Text.StringBuilder lineformation = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); ++j) {
                    int reference = position[i][j];
                    lineformation.Append(reference);
                    int symbolHeight = currentSlotMachine.Rows() - 1 - reference;
                    if (this.reels[j][symbolHeight].GetComponent<SymbolManager>().Icon == 1) {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void StopAllAdditionalIconAnimation() {
            // Searches the whole scene, so every SlotIconManager is reset: its position goes back
            // to OriginalPosition, its WinFrame child is hidden if present, and its animation
            // stops.
            List<SlotIconManager> symbolsList = new List<SlotIconManager>(FindObjectsOfType<SlotIconManager>());

            foreach (SlotIconManager symbol in symbolsList) {
                symbol.transform.localPosition = symbol.OriginalPosition;
                Transform frame = symbol.transform.Find("WinFrame");
                if (frame != null) {
                    frame.gameObject.SetActive(false);
                }
                symbol.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides line objects only; unlike DisableAllLines, it leaves sprite alpha alone and does
        /// not call OnCleanUp.
        /// </summary>
        public override void ClearLine() {
            for (int i = 0; i < this.reelsSymbols.Length; i++) {
                if (this.reelsLine[i] != null) {
                    this.reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Any locale other than EN or CN hides both sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data) {
            foreach(GameObject obj in englishObject) {
                obj.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (GameObject obj in chineseObject) {
                obj.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
