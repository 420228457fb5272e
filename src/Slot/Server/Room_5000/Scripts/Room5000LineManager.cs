/*
 * Drives the payline win display for a tk2d-based slot room on top of LineManagerV3: it dims and
 * restores symbol alpha, turns line objects on and off, cycles through winning lines with sound
 * and payout text, and shows a five-of-a-kind banner. ShowAllWinLines shows every winning line at
 * once. The LineSlotAnimation coroutine instead visits each line in turn, and clears the previous
 * one through DisableAllLines and StopAllAdditionalIconAnimation before it highlights the next.
 * Highlighting moves icons forward on z, and the reset puts every SlotIconManager in the scene
 * back at its OriginalPosition. Language changes switch English and Chinese object sets on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tk2dRuntime.TileMap;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5000LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Shown only for the EN locale; ChangeLanguage hides both sets for any locale other than
        /// EN or CN.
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

        protected override void DisableAllLines()
        {
            // After OnCleanUp, restores full alpha on each symbol highlight and hides each line
            // object. reelsSymbols and reelsLine are walked by the same index, so reelsLine must
            // be at least as long as reelsSymbols.
            OnCleanUp();

            for(int i=0;i< reelsSymbols.Length;i++)
            {
                if (reelsSymbols.Length > 0)
                    if (reelsSymbols[i] != null)
                    {
                        Color flash = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                        reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(flash.r, flash.g, flash.b, 1f);
                    }

                if (reelsLine[i] != null)
                    reelsLine[i].SetActive(false);
            }
        }

        void ResetLineNumber()
        {
            foreach(var i in payLineIdleObject)
            {
                i.SetActive(true);
            }
            foreach(var i in payLineWinObject)
            {
                i.SetActive(false);
            }
        }


        protected override void Awake()
        {           
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            // The banner starts hidden, at z 60, before it is first used.
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60f);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Does nothing when the of-a-kind win count is zero or a big win is on screen.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            // Dims every highlight to half alpha first; the loop below then brings back full alpha
            // only for the entries of winning lines.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0)
                    if (reelsSymbols[i] != null)
                    {
                        Color flash = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                        reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(flash.r, flash.g, flash.b, 0.5f);
                    }
            }

            foreach (WinningLine winningLineObj in winningLineList)
            {
                slotIconList.Clear();
                int line = winningLineObj.Line; //get the pay table line
                
                SetAllWinLineStatus(line);

                // With number glow on, the line number is used as an index into reelsSymbols and
                // reelsLine, so that line's highlight returns to full alpha and its line object is
                // shown.
                if (UseNumberGlow)
                {
                    if (reelsSymbols.Length > 0)
                        if (reelsSymbols[line] != null)
                        {
                            Color flash = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                            reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(flash.r, flash.g, flash.b, 1f);

                            reelsLine[line].SetActive(true);
                        }
                }

                //Show the icon on line animation
                slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                AdditionalIconAnimation(slotIconList, line, true);
            }

        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");

            base.AdditionalLineAnimation(lineReference, winningLine);

            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log($"<color=cyan>Total winlines: </color>{winLines.Count}");
            // Ends at once when the inherited winLines list is empty, whatever winningLineList
            // holds.
            if (winLines.Count == 0)
                yield break;

            // Carries over between lines: a line whose Metadata is null reuses the last value that
            // was not null.
            string metadata = "";
            bool isFirstIteration = true;

            // Without playOnceOnly, the loop repeats until the coroutine is stopped, and the
            // callback fires after every full pass.
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line; //get the pay table line
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol; //get the pay table number of symbol 

                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Clears the previous line's alpha, line objects and icon offsets before this
                    // line is shown.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();//stop the animation of specific symbol

                    // Waits 0.5 s between lines normally and 0.01 s once free spin mode has been
                    // entered.
                    if (currentSlotMachine.spinManager.enterFreeSpinMode == false)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    //Show the icon on line animation
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line, false);

                    //step 1:
                    //determine the winning icon to show the specific audio
                    var winningIcon = DetermineWinningIcon(slotIconList);
                    //if winning icon failed to identify, just trigger the single
                    if (winningIcon == -1)
                    {
                        winningIcon = 1;
                    }

                    ShowCurrentWinLine(line); //display the paylines         

                    PaytableEvent(winningLineObj, winningIcon);

                    AdditionalLineAnimation(lineReference, winningLineObj);


                    // Symbol sounds play only during the first pass over the lines.
                    if(isFirstIteration == true)
                    {
                        int i = -1;

                        // Maps icons to a sound index. An icon from 201 to 299 gives icon - 201
                        // (203 gives 2) and ends the search; otherwise icon 1 gives 5 and icon 5
                        // gives 6, with the last match winning. No match plays no sound.
                        foreach (var icon in slotIconList)
                        {
                            if(icon.Icon > 200 && icon.Icon < 300)
                            {
                                i = icon.Icon - 201;
                                break;
                            }
                            else
                            {
                                if(icon.Icon == 1)
                                {
                                    i = 5;
                                }
                                else if (icon.Icon == 5)
                                {
                                    i = 6;
                                }
                            }
                        }

                        if(i != -1)
                        {
                            GameAudioManager.GetInstance<Room5000AudioManager>().PlaySymbolSfx(i);
                        }
                    }

                    // Each line stays on screen for WinlineShowDelay, 2 s here, before its icons
                    // are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }
                // Set after the first full pass, along with clearing isFirstIteration.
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

            // Plays the banner only when totalWinOfAKind is exactly 6 and the banner exists,
            // returning its 2 s duration; otherwise returns 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 6 && fiveOfKind != null)
                return FiveOfKindAnimation();

            return 0.0f;

        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: "
                        + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList); //just to show all the win line

            // Returns 0, so callers get no wait time from this display.
            return 0.0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            // The banner hides after 1.5 s, while the caller is told 2 s.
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
            // Icons keep their positions while a big win is showing.
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            // Each icon moves 0.6 units toward negative z. StopAllAdditionalIconAnimation undoes
            // this by restoring OriginalPosition, so repeated calls without a reset push icons
            // further forward.
            foreach (SlotIconManager iconObject in iconList)
            {
                //show the animation aura
                iconObject.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, so every SlotIconManager is reset and its WinFrame child
            // hidden, including icons this manager did not move.
            SlotIconManager[] slotsIcon = UnityEngine.Object.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager iconObject in slotsIcon)
            {
                iconObject.transform.localPosition = iconObject.OriginalPosition;

                var winFrame = iconObject.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Hides the line objects only; unlike DisableAllLines, it leaves symbol alpha unchanged
        /// and skips OnCleanUp.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                    reelsLine[i].SetActive(false);
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var o in englishObject)
            {
                o.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var c in chineseObject)
            {
                c.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
