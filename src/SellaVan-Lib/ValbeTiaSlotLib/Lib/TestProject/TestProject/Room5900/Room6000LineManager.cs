/*
 * Presents winning lines on the reels. The all-lines view dims every line's symbols to half alpha
 * and restores full alpha on winning lines. It also nudges hit symbols forward in Z and starts
 * number animations through Room6000_WinLineGenerator, returning the symbol sound's length as a
 * delay. LineSlotAnimation shows lines one at a time, clearing the previous line, waiting,
 * animating the next line and playing sounds, and repeats until playOnceOnly is set.
 * StopAllAdditionalIconAnimation undoes the Z nudge and hides frames. ChangeLanguage toggles
 * English or Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /*
        This line manager will not follow the 5900 machine pay line standard
        Meaning the line will displayed on separate numbers.

        This line manager will not use the pay line progression.
    */
    public class Room6000LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10)]
        public GameObject[] englishObject;

        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;

        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Found in Awake and used without null checks, so the scene needs a
        /// Room6000_WinLineGenerator for any line display to work.
        /// </summary>
        private Room6000_WinLineGenerator lineGenerator;
        private Coroutine coShowAll;

        /*
            Cancel coroutine of the animation
            on the parent of this class.
        */
        protected override void DisableAllLines()
        {
            // OnCleanUp runs first. Then each line's symbols go back to full alpha and its line
            // object is hidden.
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color tempSpriteColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempSpriteColor.r, tempSpriteColor.g, tempSpriteColor.b, 1f);
                }

                // reelsLine is read with the same index i, so it needs at least as many entries as
                // reelsSymbols.
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            // Idle numbers on and win numbers off is the resting state before any win is shown.
            foreach (GameObject item in payLineIdleObject)
                item.SetActive(true);

            foreach (GameObject item in payLineWinObject)
                item.SetActive(false);
        }

        protected override void Awake()
        {
            base.Awake();
            lineGenerator = FindObjectOfType<Room6000_WinLineGenerator>();
            // Registration is how ChangeLanguage gets called when the language switches.
            LanguageManager.Register(this);

            // The five-of-a-kind banner starts hidden and is only shown by FiveOfKindAnimation.
            fiveOfKind.SetActive(false);

            ResetLineNumber();
        }

        /*
            This function can handle
            multiple winning animation on one
            reel.

            We'll not check for counter clockwise
            winning, because that is handled by
            the math not math is not producing
            this type of win.
        */
        protected float DisplayAllWinLineForRoom6000(List<WinningLine> winningLineList)
        {
            // Nothing is shown and a zero delay is returned when there is no of-a-kind win or a
            // big win is on screen.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return 0;

            List<SlotIconManager> hitSymbolsToAnimate = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            //Dim the icon on reel
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color tempSpriteColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    // Alpha 0.5 dims every line's symbols. Winning lines are set back to 1 in the
                    // loop below when UseNumberGlow is on.
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempSpriteColor.r, tempSpriteColor.g, tempSpriteColor.b, 0.5f);
                }
            }

            //Glow all the win on all reels
            foreach (WinningLine winningLineObj in winningLineList)
            {
                hitSymbolsToAnimate.Clear();
                int line = winningLineObj.Line;

                //glow the reel
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    Color tempSpriteColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tempSpriteColor.r, tempSpriteColor.g, tempSpriteColor.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                // Each winning line animates its hit symbols in turn, so symbols on several lines
                // are processed once per line.
                hitSymbolsToAnimate = this.GetHitSymbolsToAnimateRoom6000(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                this.AdditionalIconAnimation(hitSymbolsToAnimate, line, true);
            }

            int iconForNormalWin = -1;
            // A win below five times the total bet selects sound 9, otherwise sound 10. For
            // example, with a bet of 100, a win of 499 gives 9 and a win of 500 gives 10.
            if (currentSlotMachine.spinManager.slotdata.totalWin >= 0 && currentSlotMachine.spinManager.slotdata.totalWin < currentSlotMachine.spinManager.slotdata.totalBet * 5)
            {
                iconForNormalWin = 9;
            }
            else
            {
                iconForNormalWin = 10;
            }

            float delayTime = 1f;
            if (iconForNormalWin != -1)
            {
                // The length returned by PlaySymbolSfx becomes the delay handed back to the
                // caller.
                delayTime = GameAudioManager.GetInstance<Room6000AudioManager>().PlaySymbolSfx(iconForNormalWin);
            }

            // Running number animations are stopped and lines undimmed before AllWinLineAnimation
            // dims again and starts one animation per line.
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);
            StartCoroutine(AllWinLineAnimation(winningLineList));

            return delayTime;
        }

        protected List<SlotIconManager> GetHitSymbolsToAnimateRoom6000(int line, int numberOfSymbolWon, int direction = 1)
        {
            /*
                Direction = 1: Left to Right
                Direction = -1: Right to Left
            */
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }

            List<SlotIconManager> hitSymbolsToAnimate = new List<SlotIconManager>();
            hitSymbolsToAnimate.Clear();

            // With 5 columns, direction 1 and 3 symbols walks reels 0, 1, 2. Direction -1 and 3
            // symbols walks reels 4, 3, 2.
            int startReelIndex = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            int endReelIndex = startReelIndex + (numberOfSymbolWon - 1) * direction;

            Debug.Log("Winning Symbols On Line, from :" + startReelIndex + " -- " + endReelIndex + ", number of symbol won: " + numberOfSymbolWon);
            int reelIndex = startReelIndex;
            // The loop ends when reelIndex steps one past endReelIndex in the walking direction.
            do
            {
                // For each reel, the symbol on this line's row plays its animation, takes the
                // all-lines frame colour and is collected.
                int row = GetRowFromWinningLine(line, reelIndex);
                SlotIconManager dummySymbol = reels[reelIndex][row].GetComponent<SlotIconManager>();
                this.PlayCurrentSymbolAnimation(dummySymbol);
                this.AssignAllLineWinFrameColor(dummySymbol);
                hitSymbolsToAnimate.Add(dummySymbol);
                reelIndex = reelIndex + direction;

            } while (reelIndex != endReelIndex + direction);

            return hitSymbolsToAnimate;
        }

        IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            // Lines stay dimmed while each winning line's number animation starts. The near-zero
            // wait between lines spreads the starts over consecutive frames.
            lineGenerator.DimLine(true);
            foreach (WinningLine winningLineObj in winningLineList)
            {
                yield return new WaitForSeconds(0.001f);

                int line = winningLineObj.Line;
                lineGenerator.PlayLineNumberAnimation(line);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // After the base line animation, the payout text is placed using the line's positions.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> hitSymbolsToAnimate = new List<SlotIconManager>();
            
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The emptiness check uses winLines rather than winningLineList. An empty winLines
            // ends the coroutine before anything is shown.
            if (winLines.Count == 0)
            {
                yield break;
            }

            // Kept across lines, so a line with null Metadata reuses the last non-null value seen.
            string metadata = "";
            bool isFirstIteration = true; //for play sfx

            int lineSfxCount = 0;

            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // The previous line's glow, Z nudge, frame and number animation are cleared
                    // before the next line is shown.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    lineGenerator.DimLine(true); //dim all
                    
                    // Waits half a second between lines outside free spins and almost nothing
                    // inside them.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    hitSymbolsToAnimate = this.GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    this.AdditionalIconAnimation(hitSymbolsToAnimate, line);

                    lineGenerator.PlayLineNumberAnimation(line);

                    // lineSfxCount cycles through sfxLineWin. With 3 clips, successive lines play
                    // clips 0, 1, 2, 0, 1, and so on.
                    if (lineSfxCount < GameAudioManager.GetInstance<Room6000AudioManager>().sfxLineWin.Length)
                    {
                        GameAudioManager.GetInstance<Room6000AudioManager>().PlayLineWinSfx(lineSfxCount);
                    }

                    lineSfxCount++;
                    if (lineSfxCount >= GameAudioManager.GetInstance<Room6000AudioManager>().sfxLineWin.Length)
                    {
                        lineSfxCount = 0;
                    }

                    // play win symbol animation.

                    int iconForNormalWin = DetermineWinningIcon(hitSymbolsToAnimate);
                    ShowCurrentWinLine(line);

                    // DetermineWinningIcon returns -1 when every hit symbol is 8201 or the list is
                    // empty; 8201 is then reported to the paytable.
                    if (iconForNormalWin == -1)
                    {
                        iconForNormalWin = 8201;
                    }

                    PaytableEvent(winningLineObj, iconForNormalWin);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    float iconDelayTime = 2f;

                    // Symbol sounds and their length-based wait play only on the first pass. Later
                    // passes play sound 11 and wait WinlineShowDelay, which is 1 second per line.
                    if (isFirstIteration == true)
                    {
                        int soundTypeIcon = -1;
                        int soundWildIcon = -1;
                        bool isWild = false;

                        // soundTypeIcon is overwritten per symbol, so the last matching symbol
                        // largely decides. Once 8201 has set 5, later ordinary symbols no longer
                        // change it to 8.
                        foreach (SlotIconManager symbol in hitSymbolsToAnimate)
                        {
                            if (symbol.Icon > 200 && symbol.Icon < 300) //jackpot
                            {
                                // Icons 201 to 299 map to sound index Icon minus 201, so icon 203
                                // gives 2. The value is also saved in soundWildIcon.
                                soundTypeIcon = symbol.Icon - 201;
                                soundWildIcon = soundTypeIcon;
                                isWild = true;
                            }
                            else if(symbol.Icon == 25)
                            {
                                soundTypeIcon = 4;
                            }
                            else if(symbol.Icon == 5)
                            {
                                soundTypeIcon = 6;
                            }
                            else
                            {
                                if(soundTypeIcon != 5) //not wild!
                                    soundTypeIcon = 8;

                                if(symbol.Icon == 8201)
                                {
                                    soundTypeIcon = 5;
                                }
                            }
                        }

                        // If 8201 ended at 5 and a 201 to 299 icon was seen, that icon's index is
                        // used. For example, icons 203 then 8201 end at 5 and become 2.
                        if (soundTypeIcon == 5 && isWild == true)
                        {
                            soundTypeIcon = soundWildIcon;
                        }

                        if (soundTypeIcon != -1)
                        {
                            iconDelayTime = GameAudioManager.GetInstance<Room6000AudioManager>().PlaySymbolSfx(soundTypeIcon);
                            // Sound 8 always waits 2 seconds, whatever length the clip reports.
                            if (soundTypeIcon == 8)
                            {
                                iconDelayTime = 2f;
                            }
                        }
                        yield return new WaitForSeconds(iconDelayTime);
                    }

                    if (isFirstIteration == false)
                    {
                        GameAudioManager.GetInstance<Room6000AudioManager>().PlaySymbolSfx(11);
                        yield return new WaitForSeconds(WinlineShowDelay());
                    }
                }

                // hasPlayFeaturedIcon is set after the first full pass; the callback runs after
                // every pass.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                    callback();
            }
            while (playOnceOnly == false);
        }

        /// <summary>
        /// The cast means every hit symbol has to be a Room6000SymbolManager, or an
        /// InvalidCastException is thrown.
        /// </summary>
        protected void AssignAllLineWinFrameColor(SlotIconManager tempIcon)
        {
            ((Room6000SymbolManager)tempIcon).SetAllFrameColor();
        }

        protected override void AssignLineForSymbolWinFrameColor(int line, SlotIconManager tempIcon)
        {
            ((Room6000SymbolManager)tempIcon).SetFrameColor(line);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The animation plays only when totalWinOfAKind is exactly 5 and the banner is
            // assigned; otherwise there is no extra delay.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            return DisplayAllWinLineForRoom6000(winningLineList);
        }

        public void CancelShowAllWinLineCoroutine()
        {
        }

        protected override float WinlineShowDelay()
        {
            return 1f;
        }

        protected override float FiveOfKindAnimation()
        {
            // With the animation turned off, the configured wait time is returned instead of 2
            // seconds.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation == true)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }
            else
            {
                fiveOfKind.SetActive(true);
                fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
                // The banner hides after 1.5 seconds, while the caller is told to wait 2.
                StartCoroutine(StopFiveAnimation(1.5f));
            }
                
            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager item in slotIcons)
            {
                if (item.Icon != 8201)
                    return item.Icon;
            }
            //Is impossible to get to here since we always want the No Full Scatter for 4 scatters win.
            return -1;
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // During a big win the symbols stay at their current depth.
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            //adjust reel symbol z position to fix ZTEST
            foreach (SlotIconManager iconManager in iconList)
            {
                // Each call shifts the symbol by another -0.6 in local Z. Only
                // StopAllAdditionalIconAnimation restores OriginalPosition, so repeated calls
                // without it add up.
                iconManager.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (var i = 0; i < position.Length; i++)
            {
                System.Text.StringBuilder res = new System.Text.StringBuilder();
                // Walks each position row across at most Cols() reels and returns true at the
                // first symbol whose Icon is 1.
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int index = position[i][j];
                    res.Append(index);

                    // Positions count rows from the bottom. With 3 rows, index 0 maps to reel row
                    // 2 and index 2 maps to row 0.
                    int realRowIndex = currentSlotMachine.Rows() - 1 - index;

                    if (reels[j][realRowIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        protected override void StopAllAdditionalIconAnimation()
        {
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);

            // Every SlotIconManager found in the scene is reset, not only those on the line just
            // shown.
            SlotIconManager[] temp = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager item in temp)
            {
                item.transform.localPosition = item.OriginalPosition;
                Transform frame = item.transform.Find("WinFrame");

                if (frame != null)
                    frame.gameObject.SetActive(false);
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var item in englishObject)
            {
                // Each group is active only for its own locale, so any other locale hides both
                // groups.
                item.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var item in chineseObject)
            {
                item.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
