/*
 * Drives the win-line presentation for this room. DisplayAllWinLine dims every symbol, then
 * brightens and raises the symbols on the winning lines all at once. The LineSlotAnimation
 * coroutine instead steps through the winning lines one at a time: it clears the previous state,
 * waits, highlights one line, fires the paytable event and payout display, and plays a symbol
 * sound on the first pass only. Raising an icon is a z offset that StopAllAdditionalIconAnimation
 * undoes by restoring every icon's OriginalPosition, so the two must stay paired. The
 * five-of-a-kind banner is shown by CheckFiveOfAKind and hidden by its own timer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Debug = UnityEngine.Debug;

namespace ValbeTia.SlotMachine
{
    public class Room4200LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Shown only when the locale is EN; ChangeLanguage hides these for any other locale.
        /// </summary>
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// After Awake the idle markers are active and the win markers inactive.
        /// </summary>
        [Space(10f)] public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Runs OnCleanUp first. It then puts every symbol sprite back to alpha 1, undoing the 0.5
        /// dim from DisplayAllWinLine, and hides every line object. The loop is bounded by
        /// reelsSymbols.Length and indexes reelsLine with the same i, so reelsLine must be at least
        /// as long.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color currentColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(currentColor.r, currentColor.g, currentColor.b, 1f);
                }
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }

        }

        private void ResetLineNumber()
        {
            foreach (var idleObject in payLineIdleObject)
            {
                idleObject.SetActive(true);
            }
            foreach (var winObject in payLineWinObject)
            {
                winObject.SetActive(false);
            }
        }

        /// <summary>
        /// Registering with LanguageManager is what lets ChangeLanguage receive locale changes. The
        /// banner is hidden and set to local z 60, so it starts from a known state before
        /// CheckFiveOfAKind first shows it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);
            ResetLineNumber();
        }

        /// <summary>
        /// Returns without changing anything when totalWinOfAKind is 0 or a big win is playing.
        /// Otherwise it dims all symbols to alpha 0.5. For each winning line it then restores alpha
        /// 1 and shows the line object at index Line (only when UseNumberGlow is set), and raises
        /// that line's hit icons through AdditionalIconAnimation.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0
                || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            var reelIcons = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color currentColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(currentColor.r, currentColor.g, currentColor.b, 0.5f);
                }
            }

            foreach (var eachWinLine in winningLineList)
            {
                reelIcons.Clear();
                var currentLine = eachWinLine.Line;
                SetAllWinLineStatus(currentLine);

                if (UseNumberGlow)
                {
                    // reelsSymbols and reelsLine are indexed here by the winning line number, so
                    // entry n belongs to line n.
                    if (reelsSymbols.Length > 0 && reelsSymbols[currentLine] != null)
                    {
                        Color currentColor = reelsSymbols[currentLine].GetComponent<tk2dSprite>().color;
                        reelsSymbols[currentLine].GetComponent<tk2dSprite>().color = new Color(currentColor.r, currentColor.g, currentColor.b, 1f);
                        reelsLine[currentLine].SetActive(true);
                    }
                }

                //clear the existing slot list and repopulate it with the gameobject that have matching icon
                reelIcons = GetHitSymbolsToAnimate(currentLine, eachWinLine.NumberOfSymbol, eachWinLine.Direction);
                //perform additional animation
                AdditionalIconAnimation(reelIcons, currentLine, true);
            }
        }

        /// <summary>
        /// The base line animation runs first; payout then places the line's payout figure using
        /// the line definitions.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Exits at once if the inherited winLines list is empty; the count checked is that list,
        /// not the argument. Each do-while pass plays every line in order, and callback is invoked
        /// after every pass. With playOnceOnly false the loop never ends on its own and runs until
        /// the coroutine is stopped. Outside free spin mode each line takes 0.5 s plus the 2.1 s
        /// show delay, so three lines take 7.8 s per pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            var reelIcons = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            if (winLines.Count == 0)
            {
                yield break;
            }

            // Keeps its value across lines: a line whose Metadata is null reuses the last non-null
            // value seen so far, or the initial value if none has appeared yet.
            string metadata = "";
            // Limits the symbol sound to the first pass, so repeated cycles stay silent.
            bool isFirstIteration = true;
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    var line = winningLineObj.Line;
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Clearing before the wait resets the dimmed symbols, line objects and raised
                    // icons left by the previous line or by DisplayAllWinLine.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    // Free spins use a 0.01 s gap instead of 0.5 s so the lines cycle faster.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    //clear the existing slot list and repopulate it with the gameobject that have matching icon
                    reelIcons = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(reelIcons, line);
                    // DetermineWinningIcon returns -1 only when every hit icon is 8201 or the list
                    // is empty; in that case 8201 itself is passed to PaytableEvent.
                    int winningIcon = DetermineWinningIcon(reelIcons);
                    if (winningIcon == -1)
                    {
                        winningIcon = 8201;
                    }

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winningIcon);
                    AdditionalLineAnimation(lineReference, winningLineObj);



                    // Scans the hit icons in order. The first icon from 201 to 299 gives sound
                    // index Icon - 201 (icon 204 gives 3) and stops the scan. An 8201 icon sets
                    // index 2 but the scan continues, so a later 201–299 icon still takes over.
                    // With neither, no sound plays.
                    if (isFirstIteration)
                    {
                        var iconForCalculateLineSound = -1;
                        foreach (SlotIconManager iconManager in reelIcons)
                        {
                            if (iconManager.Icon > 200 && iconManager.Icon < 300)
                            {
                                iconForCalculateLineSound = iconManager.Icon - 201;
                                break;
                            }
                            else if (iconManager.Icon == 8201)
                            {
                                iconForCalculateLineSound = 2;
                            }
                        }

                        if (iconForCalculateLineSound != -1)
                            GameAudioManager.GetInstance<Room4200AudioManager>().PlaySymbolSfx(iconForCalculateLineSound);
                    }



                    // StopIconOnTheLine runs only after the full show delay, ending this line's
                    // icon animation before the next line starts.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(reelIcons);
                }

                // Set after the first complete pass over all lines.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if (callback != null)
                {
                    callback.Invoke();
                }
            } while (!playOnceOnly);
        }


        /// <summary>
        /// Returns the banner duration (2) only when totalWinOfAKind is exactly 5 and the banner
        /// exists; any other count returns 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5
                && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        /// <summary>
        /// Always reports 0, whether or not DisplayAllWinLine returned early.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// StopFiveAnimation hides the banner after 1.5 s while 2 is returned, so the reported time
        /// outlasts the visible banner by 0.5 s.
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
        }

        /// <summary>
        /// Returns the first hit icon that is not 8201; for example, [8201, 203, 205] gives 203.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (var icon in slotIcons)
            {
                if (icon.Icon != 8201)
                {
                    return icon.Icon;
                }
            }

            return -1;
        }

        /// <summary>
        /// The reverse of DetermineWinningIcon: returns 8201 if any hit icon is 8201, otherwise -1.
        /// </summary>
        protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            foreach (var icon in slotIcons)
            {
                if (icon.Icon == 8201)
                {
                    return icon.Icon;
                }
            }

            return -1;
        }

        /// <summary>
        /// Shifts each icon 0.6 toward negative z relative to its current position, so an icon
        /// raised for two lines in DisplayAllWinLine ends up 1.2 back. Nothing moves while a big
        /// win is playing.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line,
            bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            foreach (var icon in iconList)
            {
                icon.transform.localPosition += new Vector3(0f, 0f, -0.6f);
            }
        }

        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int p = 0; p < position.Length; p++)
            {
                StringBuilder sb = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[p].Length, currentSlotMachine.Cols()); j++)
                {
                    int i = position[p][j];
                    sb.Append(i);
                    int reelIdx = currentSlotMachine.Rows() - 1 - i;
                    if(reels[j][reelIdx].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resets every SlotIconManager in the scene, not only those on the current line. Each goes
        /// back to OriginalPosition, which undoes any z shifts; its WinFrame child is hidden if
        /// present, and its animation is stopped.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var icons = FindObjectsOfType<SlotIconManager>();
            foreach (var icon in icons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform frameTf = icon.transform.Find("WinFrame");
                if (frameTf != null)
                {
                    frameTf.gameObject.SetActive(false);
                }

                icon.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides only the line objects; unlike DisableAllLines it neither calls OnCleanUp nor
        /// restores symbol alpha.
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

        #region I18n
        /// <summary>
        /// EN shows only englishObject and CN shows only chineseObject; any other locale hides both
        /// sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var t in englishObject)
            {
                t.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (var t in chineseObject)
            {
                t.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
        #endregion
    }
}
