/*
 * Shows wins on the reels for this room. DisplayAllWinLine dims every symbol and lights up all
 * winning lines at once. The LineSlotAnimation coroutine instead cycles through the winning lines
 * one at a time, pausing, raising the hit icons, sending a paytable event, playing a symbol sound
 * on the first pass and waiting a delay based on the icons. DisableAllLines and
 * StopAllAdditionalIconAnimation undo the highlight between lines. The inherited reelsSymbols and
 * reelsLine arrays are indexed by line number. Awake registers the object with LanguageManager so
 * that ChangeLanguage can switch the language-specific objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room3700LineManager : LineManagerV3, ILanguageManager
    {

        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// In Awake, each idle object is shown and each win object is hidden.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Calls OnCleanUp, then restores full alpha on every line symbol and hides every line
        /// object. The loop bound is reelsSymbols.Length, but it also indexes reelsLine, so
        /// reelsLine needs at least as many entries.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color tmpColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 1);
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
        /// base.Awake runs first. fiveOfKind then starts hidden at z = 60 until FiveOfKindAnimation
        /// shows it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            ResetLineNumber();
        }

        /// <summary>
        /// Returns without drawing anything when no of-a-kind count is set or a big win is playing.
        /// Otherwise every symbol is dimmed to alpha 0.5 and each winning line's icons are raised.
        /// The line's own symbol is set back to alpha 1 and its line object is shown only when
        /// UseNumberGlow is set.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> winIcons = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int a = 0; a < reelsSymbols.Length; a++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[a] != null)
                {
                    Color tmpColor = reelsSymbols[a].GetComponent<tk2dSprite>().color;
                    reelsSymbols[a].GetComponent<tk2dSprite>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                winIcons.Clear();

                int line = winningLine.Line;

                SetAllWinLineStatus(line);

                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    Color tmpColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 1);
                    reelsLine[line].SetActive(true);
                }

                winIcons = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(winIcons, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Returns at once when the inherited winLines is empty, even if the list passed in has
        /// entries. When playOnceOnly is false, the do-while repeats the passes until the coroutine
        /// is stopped, and the callback runs after every full pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            if (winLines.Count == 0)
            {
                yield break;
            }
            string metadata = "";

            var isFirstIteration = true;

            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    var line = winningLineObj.Line;
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // A line whose Metadata is null reuses the metadata of the previous line.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    // Clears the previous line's highlight and raised icons before the pause. The
                    // pause is 0.5 s normally and 0.01 s in free spin.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                        yield return new WaitForSeconds(0.5f);
                    else
                        yield return new WaitForSeconds(0.01f);

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    var iconToDisplay = DetermineWinningIcon(slotIconList);
                    // In free spin, when every icon is 1, 8211 or 61, the paytable is given 61.
                    if (currentSlotMachine.spinManager.enterFreeSpinMode && iconToDisplay == -1) iconToDisplay = 61;

                    // The ids 6201 to 6203 map to 201 to 203, so the paytable receives the base
                    // ids.
                    switch (iconToDisplay)
                    {
                        case 6201:
                            iconToDisplay = 201;
                            break;
                        case 6202:
                            iconToDisplay = 202;
                            break;
                        case 6203:
                            iconToDisplay = 203;
                            break;
                        default:
                            break;
                    }

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, iconToDisplay);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // Sound plays on the first pass only. Icons 201 to 203 and 6201 to 6203 both
                    // give indices 0 to 2 and end the scan. Icon 1 gives 3 but lets the scan
                    // continue, so icons [1, 202] give 1, and icons [202, 1] also give 1.
                    if (isFirstIteration)
                    {
                        int soundIndex = -1;
                        foreach (var item in slotIconList)
                        {
                            if (item.Icon > 200 && item.Icon < 204)
                            {
                                soundIndex = item.Icon - 201;
                                break;
                            }

                            if (item.Icon > 6200 && item.Icon < 6204)
                            {
                                soundIndex = item.Icon - 6201;
                                break;
                            }

                            if (item.Icon == 1)
                            {
                                soundIndex = 3;
                            }
                        }
                        if (soundIndex != -1) GameAudioManager.GetInstance<Room3700AudioManager>().PlaySymbolSfx(soundIndex);
                    }

                    // Holds the line for WinLineDelay, then stops the icon animations before the
                    // next line.
                    yield return new WaitForSeconds(WinLineDelay(slotIconList));
                    StopIconOnTheLine(slotIconList);
                }
                // Set after each complete pass through the list.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                    callback();
            } while (!playOnceOnly);
        }

        /// <summary>
        /// Returns the first icon that is not 1, 8211 or 61. It returns -1 when the list is empty
        /// or holds only those ids.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            for (int i = 0; i < slotIcons.Count; i++)
            {
                if (slotIcons[i].Icon != 1 && slotIcons[i].Icon != 8211 && slotIcons[i].Icon != 61)
                {
                    return slotIcons[i].Icon;
                }
            }
            return -1;
        }

        /// <summary>
        /// Decides from slotdata.totalWinOfAKind and ignores the list passed in. It returns 1
        /// through FiveOfKindAnimation when the count is 5, and 0 otherwise.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }


        /// <summary>
        /// Always returns 0, after drawing every line through DisplayAllWinLine.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n" + "<color=lime><b>" + "Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        /// <summary>
        /// The default is 1.5 s. A 201 icon gives 3 s, and a 202 or 203 icon gives 2.5 s. The last
        /// matching icon decides the delay, so icons [201, 202] give 2.5. Free spin overrides all
        /// of this with 0.15 s.
        /// </summary>
        protected float WinLineDelay(List<SlotIconManager> slotIcons)
        {
            float delayTime = 1.5f;
            for (int i = 0; i < slotIcons.Count; i++)
            {
                if (slotIcons[i].Icon == 201)
                {
                    delayTime = 3;
                }
                else if (slotIcons[i].Icon == 202 || slotIcons[i].Icon == 203)
                {
                    delayTime = 2.5f;
                }
            }

            if (currentSlotMachine.spinManager.enterFreeSpinMode)
            {
                delayTime = 0.15f;
            }

            return delayTime;
        }

        /// <summary>
        /// Shows the effect at scale 1 and hides it again 1.5 s later through a coroutine.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 1;
        }
        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Returns true only for ids 1, 2, 5 and 201 to 204.
        /// </summary>
        private bool NoFrameSymbols(int symbol)
        {
            bool check = false;
            if (symbol == 1
                || symbol == 2
                || symbol == 5
                || symbol == 201
                || symbol == 202
                || symbol == 203
                || symbol == 204
            )
            {
                check = true;
            }
            else
            {
                check = false;
            }
            return check;
        }

        /// <summary>
        /// Does nothing during a big win. Otherwise each icon moves 0.6 toward the camera on z. The
        /// offset builds up with each call until StopAllAdditionalIconAnimation restores
        /// OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin) return;

            foreach (var icon in iconList)
            {
                icon.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }
        /// <summary>
        /// Returns true as soon as any listed position holds icon 1. Row values are flipped before
        /// indexing: with 4 rows, a value of 0 reads reels[j][3]. Only the first min(row length,
        /// Cols()) columns are checked.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder left = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    var rowValue = position[i][j];
                    left.Append(rowValue);
                    int rowIndex = (currentSlotMachine.Rows() - 1) - rowValue;

                    var symbolChecking = reels[j][rowIndex].GetComponent<SymbolManager>();
                    if (symbolChecking.Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the whole scene for SlotIconManager objects, so icons that are not on the
        /// current line are reset as well. Outside free spin, the WinFrame child is also hidden.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var icons = FindObjectsOfType<SlotIconManager>();
            foreach (var animIcon in icons)
            {
                animIcon.transform.localPosition = animIcon.OriginalPosition;

                var frameSpr = animIcon.transform.Find("WinFrame");
                if (frameSpr != null && !currentSlotMachine.spinManager.enterFreeSpinMode)
                    frameSpr.gameObject.SetActive(false);

                animIcon.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides the line objects only and leaves symbol alpha as it is, unlike DisableAllLines.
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

        /// <summary>
        /// English objects show only for EN, and Chinese objects only for CN. Any other locale
        /// hides both groups.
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
