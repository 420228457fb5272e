/*
 * Shows winning pay lines for a room 5200 slot machine and adds this room's symbol effects. Line
 * highlighting, symbol dimming, pay-line number glow, a five-of-a-kind banner and per-symbol win
 * sounds are layered on LineManagerV3. Wins are shown in two ways: all lines at once with dimmed
 * symbols (DisplayAllWinLine), or a coroutine that cycles through the lines one at a time
 * (LineSlotAnimation). Each pass of that coroutine clears lines, resets raised icons and waits
 * before highlighting the next line. reelsSymbols and reelsLine are indexed by pay-line number,
 * and language switching toggles English and Chinese objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room5200LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;
        
        [Space(10)] 
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        protected override void DisableAllLines()
        {
            OnCleanUp();

            // reelsLine is indexed with the same counter, so it must be at least as long as
            // reelsSymbols; each number sprite returns to full alpha and each line is hidden.
            for(int lineIndex = 0; lineIndex < reelsSymbols.Length; lineIndex++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[lineIndex] != null)
                {
                    var symbolColorFull = reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color;
                    reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color = new Color(symbolColorFull.r, symbolColorFull.g,
                        symbolColorFull.b,
                        1f);
                }
                if (reelsLine[lineIndex] != null) reelsLine[lineIndex].SetActive(false);
            }
        }

        private void ResetLineNumber()
        {
            // Puts every pay-line number into its idle look: idle objects on, win objects off.
            foreach (var o in payLineIdleObject)
            {
                o.SetActive(true);
            }

            foreach (var o in payLineWinObject)
            {
                o.SetActive(false);
            }
        }
        
        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);
            // Registers for language changes, hides the five-of-a-kind banner and starts with the
            // pay-line numbers idle.
            fiveOfKind.SetActive(false);
            
            ResetLineNumber();
        }
        
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when no of-a-kind count was won or while a big win is showing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            // All numbers are first dimmed to half alpha; the loop below restores full alpha only
            // for lines that won.
            for(int lineIndex = 0; lineIndex < reelsSymbols.Length; lineIndex++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[lineIndex] != null)
                {
                    var symbolColorFull = reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color;
                    reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color = new Color(symbolColorFull.r, symbolColorFull.g,
                        symbolColorFull.b, .5f);
                }
            }

            foreach (var winningLineObj in winningLineList)
            {
                slotIconList.Clear();

                int line = winningLineObj.Line;
                int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                
                // The line number comes straight from the winning-line data and is used as the
                // index into reelsSymbols and reelsLine.
                SetAllWinLineStatus(line);

                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    var symbolColorFull = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(symbolColorFull.r, symbolColorFull.g,
                        symbolColorFull.b, 1f);
                    
                    reelsLine[line].SetActive(true);
                }

                slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, winningLineObj.Direction);
                // isDisplayingAll is true here, but the override below raises icons the same way
                // whatever its value.
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // After the base animation, the payout text is placed on the current line.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            
            // The check uses the inherited winLines field, not the winningLineList parameter.
            if(winLines.Count == 0)
                yield break;
            
            string metadata = "";
            bool isFirstIteration = true;

            // Repeats the whole list forever unless playOnceOnly is set; callers stop the
            // coroutine to end it, and callback fires after each full pass.
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null)
                    {
                        // A non-null Metadata is kept and reused for later lines that carry none.
                        metadata = winningLineObj.Metadata;
                    } 

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Each line starts from a clean state: lines hidden, numbers at full alpha,
                    // and every raised icon in the scene put back.
                    DisableAllLines();

                    StopAllAdditionalIconAnimation();

                    // Free spins use a near-zero 0.01 s gap instead of 0.5 s, so line cycling
                    // barely stalls the spin sequence.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(.01f);
                    }

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);

                    int winningIcon = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winningIcon);

                    AdditionalLineAnimation(lineReference, winningLineObj);
                    
                    // Win sounds play only on the first pass through the lines, not on repeats.
                    if (isFirstIteration == true)
                    {
                        int symbolId = -1;
                        foreach (var slotIconManager in slotIconList)
                        {
                            // An icon from 201 to 299 maps to icon minus 201 and ends the scan,
                            // for example 203 gives 2. Icons 1, 25 and 5 map to 4, 5 and 6 but the
                            // scan continues, so a later match overrides them. For example, icons
                            // [5, 1] give 4, while [1, 202] give 1.
                            if (slotIconManager.Icon > 200 && slotIconManager.Icon < 300)
                            {
                                symbolId = slotIconManager.Icon - 201;
                                break;
                            }
                            else if (slotIconManager.Icon == 1)
                            {
                                symbolId = 4;
                            }
                            else if (slotIconManager.Icon == 25)
                            {
                                symbolId = 5;
                            }
                            else if (slotIconManager.Icon == 5)
                            {
                                symbolId = 6;
                            }
                        }

                        if (symbolId != -1)
                        {
                           GameAudioManager.GetInstance<Room5200AudioManager>().PlaySymbolSfx(symbolId);
                        }
                    }
                    
                    
                    // The line stays shown for WinlineShowDelay (2 s) before its icons are stopped
                    // and the next line begins.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    
                    StopIconOnTheLine(slotIconList);
                }
                
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if(callback != null)
                    callback.Invoke();
            }
            while (!playOnceOnly);
        }
        
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Plays the banner only when exactly five of a kind were won and the banner exists;
            // the returned float is the time to wait.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                              
                return FiveOfKindAnimation();
            }
            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            // Returns 0 because the all-lines display needs no extra wait.
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // A custom option can skip the banner and return its own wait time instead.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }

            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // The banner hides after 1.5 s while 2 s is returned, so the caller's wait outlasts
            // the banner.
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
            
            // During a big win icons are not raised.
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            
            foreach (SlotIconManager iconManager in iconList)
            {
                // The offset is added, not set, so calling this twice without
                // StopAllAdditionalIconAnimation moves an icon by -1.2.
                iconManager.transform.localPosition += new Vector3(0.0f, 0.0f, -0.6f);
            }
        }

        private bool HaveWildInWinningSymbol(int[][] position)
        {
            // Returns true as soon as any listed position holds icon 1. The inner counter is the
            // column, limited to Cols().
            for (int reelNumber = 0; reelNumber <  position.Length; reelNumber++) 
            {
                System.Text.StringBuilder str = new System.Text.StringBuilder();

                for (int index = 0; index < Mathf.Min(position[reelNumber].Length, currentSlotMachine.Cols()); index++) 
                {
                    int iconPosition = position[reelNumber][index];
                    str.Append(iconPosition);
                    
                    // Rows are read flipped: with Rows() = 4, row 0 checks reels[column][3].
                    int reverseIconPosition = currentSlotMachine.Rows() - 1 - iconPosition;

                    if (reels[index][reverseIconPosition].GetComponent<SymbolManager>().Icon == 1)
                        {
                            return true;
                        }
                }
            }

            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, so every SlotIconManager is reset, not only icons on the
            // current line.
            var slotIconManagers = FindObjectsOfType<SlotIconManager>();
            foreach (var iconManager in slotIconManagers)
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition;

			    // The child is found by the exact name "WinFrame"; icons without that child are
			    // simply moved back.
			    var winFrameObj = iconManager.transform.Find("WinFrame");
                if(winFrameObj != null)
                    winFrameObj.gameObject.SetActive(false);
            }
        }
        
        public override void ClearLine()
        {
            // Only hides the line objects; unlike DisableAllLines, number alpha is left as it is.
            for(int lineIndex = 0; lineIndex < reelsSymbols.Length; lineIndex++)
            {
                if (reelsLine[lineIndex] != null) reelsLine[lineIndex].SetActive(false);
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var o in englishObject)
            {
                // Any locale other than EN or CN hides both sets.
                o.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (var o in chineseObject)
            {
                o.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
