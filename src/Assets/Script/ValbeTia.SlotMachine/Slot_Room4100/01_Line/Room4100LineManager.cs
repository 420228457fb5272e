/*
 * Presents win lines for this slot room: it highlights paylines and hit symbols, cycles through
 * winning lines one at a time with sound and payout text, and shows a timed five-of-a-kind banner.
 * DisplayAllWinLine dims every line-indexed symbol and restores only the winning ones.
 * LineSlotAnimation walks the lines in turn, resetting each time with DisableAllLines and
 * StopAllAdditionalIconAnimation. Hit icons are raised by shifting their local z and are put back
 * at OriginalPosition when stopped. Which language objects are visible follows the language
 * manager this instance registers with in Awake.
 */
namespace ValbeTia.SlotMachine
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    using ValbeTia.SlotMachine.Model;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class Room4100LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Only one of these two groups is active at a time; ChangeLanguage switches them for EN
        /// and CN locales.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber makes every idle object visible and hides every win object.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Undoes DisplayAllWinLine: it runs the base cleanup, puts each line-indexed symbol back
        /// to full alpha and hides its line object. reelsLine is read with the same index as
        /// reelsSymbols, so it must be at least as long.
        /// </summary>
        protected override void DisableAllLines()
        {
            base.OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    // Only alpha changes; the RGB tint of the sprite is kept.
                    Color col = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(col.r, col.g, col.b, 1);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (GameObject go in payLineIdleObject)
            {
                go.SetActive(true);
            }

            foreach (GameObject go in payLineWinObject)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// base.Awake runs first so inherited references such as fiveOfKind are set up before they
        /// are used here.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);

            fiveOfKind.SetActive(false);
            // The banner starts hidden at z 60; FiveOfKindAnimation shows it and resets its scale.
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);

            this.ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> SlotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && null != reelsSymbols[i])
                {
                    Color col = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(col.r, col.g, col.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                SlotIconList.Clear();

                int line = winningLine.Line;

                this.SetAllWinLineStatus(line);

                // reelsSymbols and reelsLine are indexed by the winning line number here, not by
                // reel.
                if (UseNumberGlow) // Special Line Number Glow Up
                {
                    if (reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                    {
                        Color col = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                        reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(col.r, col.g, col.b, 1);
                        reelsLine[line].SetActive(true);
                    }
                }

                SlotIconList = this.GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);

                // isDisplayingAll is true here; in this override it only skips the work during a
                // big win and shifts each hit icon toward the camera.
                this.AdditionalIconAnimation(SlotIconList, line, true);
            }
        }

        /// <summary>
        /// The payout text is placed after the base line animation for the same line reference.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");

            base.AdditionalLineAnimation(lineReference, winningLine);

            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Line slot animation normal condition
        /// </summary>
        /// <param name="callback"> Can be used to add function after the finish of animation</param>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            // The early exit checks the winLines field, while the loop walks the winningLineList
            // argument. With playOnceOnly false, the do-while repeats the whole list until the
            // coroutine is stopped from outside, and callback runs after every pass. One line
            // outside free spins takes 0.5 s plus the 2.1 s WinlineShowDelay, so 2.6 s.
            List<SlotIconManager> SlotIconList = new List<SlotIconManager>();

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

                    // metadata carries over: a line without its own metadata reuses the last
                    // non-null value from an earlier line.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    // Clears the previous line's highlight and icon offsets before the next line
                    // is drawn, so effects do not pile up.
                    DisableAllLines();
                    this.StopAllAdditionalIconAnimation();
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    SlotIconList = this.GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    this.AdditionalIconAnimation(SlotIconList, line);

                    // When DetermineWinningIcon reports no icon (-1), index 1 is passed to the
                    // paytable event.
                    int tempIndex = DetermineWinningIcon(SlotIconList);

                    if (tempIndex == -1)
                    {
                        tempIndex = 1;
                    }

                    this.ShowCurrentWinLine(line);

                    this.PaytableEvent(winningLineObj, tempIndex);

                    this.AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only on the first pass through the list, not on
                    // repeats.
                    if (isFirstIteration)
                    {
                        int symbolSfxIndex = -1;
                        foreach (SlotIconManager symbol in SlotIconList)
                        {
                            // The first icon in 201–299 maps to icon minus 201 and ends the
                            // search; for example, 203 gives sound 2. Icons 401 and 1 set 2 and 3,
                            // and a later icon in the list can overwrite that value.
                            if (symbol.Icon > 200 && symbol.Icon < 300)
                            {
                                symbolSfxIndex = symbol.Icon - 201;
                                break;
                            }
                            else if (symbol.Icon == 401)
                            {
                                symbolSfxIndex = 2;
                            }
                            else if (symbol.Icon == 1)
                            {
                                symbolSfxIndex = 3;
                            }
                        }
                        if (symbolSfxIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room4100AudioManager>().PlaySymbolSfx(symbolSfxIndex);
                        }
                    }

                    yield return new WaitForSeconds(this.WinlineShowDelay());

                    this.StopIconOnTheLine(SlotIconList);
                }

                // Set after each full pass over the list, together with the end of the first
                // iteration.
                hasPlayFeaturedIcon = true;

                isFirstIteration = false;

                if (callback != null)
                {
                    callback.Invoke();
                }
            }
            while (!playOnceOnly);
        }

        /// <summary>
        /// Returns the seconds the caller should wait before the line animation: 2 when the round
        /// is a five-of-a-kind and the banner object exists, otherwise 0. The spin manager adds 0.5
        /// s, so it waits 2.5 s.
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
        /// Returns 0, so callers add no delay for this display.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            this.DisplayAllWinLine(winningLineList);

            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// The banner is hidden after 1.5 s, but 2 s is returned, so the caller waits beyond the
        /// time the banner is visible.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);

            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);

            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);

            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Each call moves every icon 0.6 toward negative z relative to where it is, so repeated
        /// calls add up; StopAllAdditionalIconAnimation resets the icons to OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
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
        /// Each position value counts rows from the bottom and is turned into a top-based row
        /// index. With 3 rows, value 0 reads reels[j][2]. Columns beyond Cols() are ignored.
        /// Returns true as soon as any listed cell holds icon 1.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    var positionValue = position[i][j];

                    sb.Append(positionValue);

                    int rowIndex = currentSlotMachine.Rows() - 1 - positionValue;

                    if (reels[j][rowIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, so every active SlotIconManager is reset, not just those
            // on this machine's reels.
            SlotIconManager[] symbols = GameObject.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager symbol in symbols)
            {
                symbol.transform.localPosition = symbol.OriginalPosition;

                // The WinFrame child is optional; icons without it are just reset and stopped.
                Transform highlightObject = symbol.transform.Find("WinFrame");

                if (highlightObject != null)
                {
                    highlightObject.gameObject.SetActive(false);
                }

                symbol.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Only hides the line objects; unlike DisableAllLines it leaves symbol alpha unchanged and
        /// does not run the base cleanup.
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
        /// Any locale other than EN or CN hides both groups.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            for (int i = 0; i < englishObject.Length; i++)
            {
                englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
            }

            for (int i = 0; i < chineseObject.Length; i++)
            {
                chineseObject[i].SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
