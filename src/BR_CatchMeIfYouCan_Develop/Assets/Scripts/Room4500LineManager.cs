/*
 * Presents slot wins for one room on top of LineManagerV3. It dims reel symbol sprites and
 * re-brightens the ones tied to winning lines, shifts winning icons on local z, cycles per-line
 * animations with payout text and a symbol sound, shows a timed five-of-a-kind object, and
 * switches English and Chinese objects. DisplayAllWinLine shows every winning line at once. The
 * LineSlotAnimation coroutine shows lines one after another, and before each line it calls
 * DisableAllLines and StopAllAdditionalIconAnimation to undo the previous line's alpha, line
 * object and z offset.
 */
namespace ValbeTia.SlotMachine
{
    using System.Collections;
    using System.Collections.Generic;
    using Model;
    using UnityEngine;
    using ValbeTia.Utils;

    using ValbeTia.SlotMachine.Sound;

    public class Room4500LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage switches these groups, so each object is active only while the locale
        /// matches its group.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber puts every idle indicator on and every win indicator off.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject = null;
        public GameObject[] payLineWinObject = null;
        public tk2dTextMesh[] payLineNumberText = null;

        /// <summary>
        /// Calls OnCleanUp, puts every symbol sprite back to full alpha and hides every line
        /// object. reelsLine is read with the same index as reelsSymbols, so it needs at least as
        /// many entries.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int z = 0; z < reelsSymbols.Length; z++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[z] != null)
                {
                    Color tmpColor = reelsSymbols[z].GetComponent<tk2dSprite>().color;
                    reelsSymbols[z].GetComponent<tk2dSprite>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 1.0f);
                }

                if (reelsLine[z] != null)
                {
                    reelsLine[z].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Called from Awake, so the idle state is the starting state of the indicators.
        /// </summary>
        void ResetLineNumber()
        {
            foreach (GameObject obj in payLineIdleObject) obj.SetActive(true);
            foreach (GameObject obj in payLineWinObject) obj.SetActive(false);
        }

        /// <summary>
        /// The base class sets up first. Registering with LanguageManager lets ChangeLanguage run
        /// later, and the five-of-a-kind object starts hidden at local z 60.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when there is no of-a-kind win or while a big win is playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            // Every symbol sprite is set to half alpha, so only the lines re-brightened below
            // stand out.
            for (int z = 0; z < reelsSymbols.Length; z++)
            {
                // Dim sprite
                if (reelsSymbols.Length > 0 && reelsSymbols[z] != null)
                {
                    Color tmpColor = reelsSymbols[z].GetComponent<tk2dSprite>().color;
                    reelsSymbols[z].GetComponent<tk2dSprite>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0.5f);
                }
            }
            foreach (WinningLine wl in winningLineList)
            {
                slotIconList.Clear();
                int winLine = wl.Line;

                SetAllWinLineStatus(winLine);
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[winLine] != null)
                {
                    // Highlight sprite
                    Color tmpColor = reelsSymbols[winLine].GetComponent<tk2dSprite>().color;
                    reelsSymbols[winLine].GetComponent<tk2dSprite>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 1.0f);

                    reelsLine[winLine].SetActive(true);
                }

                slotIconList = GetHitSymbolsToAnimate(winLine, wl.NumberOfSymbol, wl.Direction);
                // Passing true marks this as the all-lines display.
                AdditionalIconAnimation(slotIconList, winLine, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // Show pay out text
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Coroutine that steps through winningLineList. The early exit checks the winLines field
        /// rather than the list parameter, and on that exit the callback is never called. With
        /// playOnceOnly false the do-while repeats without end and calls the callback after every
        /// full pass.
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
            bool isFirstIteration = true;
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int winLine = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // A line with null Metadata reuses the metadata of the last line that had one.
                    if (winningLineObj.Metadata != null) metadata = winningLineObj.Metadata;

                    Debug.Log("displaying animation for winline number:" + winLine + ", matched symbols count:" + numberOfSymbolWon);

                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    // Outside free spins each line costs 0.5 s plus WinlineShowDelay's 2.1 s, so
                    // 2.6 s per line; three lines take 7.8 s per pass.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                        yield return new WaitForSeconds(0.5f);
                    else
                        yield return new WaitForSeconds(0.01f);


                    slotIconList = GetHitSymbolsToAnimate(winLine, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, winLine, false);

                    // Picks the first non-wild icon on the line. If every icon is wild the result
                    // is -1, and 1 is then passed to PaytableEvent instead.
                    int winningWildIcon = DetermineWinningIcon(slotIconList);

                    if (winningWildIcon == -1)
                    {
                        winningWildIcon = 1;
                    }

                    ShowCurrentWinLine(winLine);
                    PaytableEvent(winningLineObj, winningWildIcon);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only during the first pass, not on repeats.
                    if (isFirstIteration)
                    {
                        int soundNumber = -1;
                        foreach (SlotIconManager iconManager in slotIconList)
                        {
                            // Icons 201 to 299 map to sound 0 to 98, so icon 203 plays sound 2 and
                            // stops the search. A wild only sets 5 and the loop goes on, so a
                            // later 2xx icon still overrides it.
                            if (iconManager.Icon > 200 && iconManager.Icon < 300)
                            {
                                soundNumber = iconManager.Icon - 201;
                                break;
                            }
                            else if (iconManager.Icon == (int)ICON.WILD ||
                                iconManager.Icon == (int)ICON.WILD_ONLY_REEL2 ||
                                iconManager.Icon == (int)ICON.WILD_ONLY_REEL3 ||
                                iconManager.Icon == (int)ICON.WILD_ONLY_REEL1_REEL2)
                                soundNumber = 5;
                        }
                        if (soundNumber != -1) GameAudioManager.GetInstance<Room4500AudioManager>().PlaySymbolSfx(soundNumber);
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                // Set only after a full pass over every line.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }
            } while (playOnceOnly == false);
        }

        /// <summary>
        /// The symbol list is not read. The check uses totalWinOfAKind == 5 and a present
        /// fiveOfKind object, and it returns the animation duration, or 0 when there is none.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return this.FiveOfKindAnimation();
            }
            return 0.0f;
        }

        /// <summary>
        /// Returns 0, so the caller gets no extra wait from the all-lines display.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0.0f;
        }

        /// <summary>
        /// Seconds each line stays on screen in LineSlotAnimation.
        /// </summary>
        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }


        /// <summary>
        /// The object is hidden after 1.5 s, but 2.0 s is returned as the duration, so a caller
        /// waiting on it stays 0.5 s longer.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            this.fiveOfKind.SetActive(true);
            this.fiveOfKind.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            StartCoroutine(this.StopFiveAnimation(1.5f));
            return 2.0f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            this.fiveOfKind.SetActive(false);

        }

        /// <summary>
        /// Returns the first icon that is none of the four wild kinds, or -1 when the list is empty
        /// or all wild.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager icons in slotIcons)
            {
                if (icons.Icon != (int)ICON.WILD &&
                    icons.Icon != (int)ICON.WILD_ONLY_REEL2 &&
                    icons.Icon != (int)ICON.WILD_ONLY_REEL3 &&
                    icons.Icon != (int)ICON.WILD_ONLY_REEL1_REEL2)
                {
                    return icons.Icon;
                }
            }
            return -1;
        }

        /// <summary>
        /// Mirror of DetermineWinningIcon: returns the first icon that is any of the four wild
        /// kinds, or -1.
        /// </summary>
        protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager icons in slotIcons)
            {
                if (icons.Icon == (int)ICON.WILD ||
                    icons.Icon == (int)ICON.WILD_ONLY_REEL2 ||
                    icons.Icon == (int)ICON.WILD_ONLY_REEL3 ||
                    icons.Icon == (int)ICON.WILD_ONLY_REEL1_REEL2)
                    return icons.Icon;
            }
            return -1;
        }

        /// <summary>
        /// Skipped during a big win. Each call adds another -0.6 on z, so repeated calls build up
        /// until StopAllAdditionalIconAnimation restores OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (SlotIconManager icon in iconList)
            {
                icon.transform.localPosition = icon.transform.localPosition + new UnityEngine.Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Each inner array lists, per column, a row counted from the bottom. It is turned into a
        /// top-based index with row = Rows() - 1 - grid, so with 3 rows grid 0 is row 2. Columns
        /// past Cols() are ignored, and only plain ICON.WILD counts, not the reel-limited wild
        /// kinds.
        /// </summary>
        bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int z = 0; z < position.Length; z++)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[z].Length, currentSlotMachine.Cols()); j++)
                {
                    int grid = position[z][j];
                    sb.Append(grid);
                    int row = currentSlotMachine.Rows() - 1 - grid;
                    if (reels[j][row].GetComponent<SymbolManager>().Icon == (int)ICON.WILD)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Scans every SlotIconManager in the scene, not just this reel set. It restores each one's
        /// OriginalPosition, hides any child named WinFrame and stops its animation.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            foreach (SlotIconManager iconmanager in FindObjectsOfType<SlotIconManager>())
            {
                iconmanager.transform.localPosition = iconmanager.OriginalPosition;
                Transform frame = iconmanager.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
                iconmanager.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides line objects only. Unlike DisableAllLines, it leaves sprite alpha as it is and
        /// does not call OnCleanUp.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; ++i)
            {

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// A locale other than EN or CN turns off both groups.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var obj in englishObject) obj.SetActive(data.localeCode == LocaleCode.EN);
            foreach (var obj in chineseObject) obj.SetActive(data.localeCode == LocaleCode.CN);
        }
    }
}
