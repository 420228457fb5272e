/*
 * Presents the wins of one slot room's spin. It dims every line's symbol sprite, restores full
 * opacity on the winning lines, and moves the hit icons forward. It then cycles through the
 * winning lines one at a time, waiting two seconds on each and playing a symbol sound on the first
 * pass only. It also shows a five-of-a-kind banner and switches English and Chinese objects when
 * the language changes. The reelsSymbols and reelsLine arrays are indexed by line number, and
 * icons moved forward by AdditionalIconAnimation are put back by StopAllAdditionalIconAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine
{
    public class Room6300LineManager : LineManagerV3,ILanguageManager
    {
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;
        /// <summary>
        /// Calls the base OnCleanUp, then restores alpha 1 on every line's symbol sprite and hides
        /// every line object. The loop is bounded by reelsSymbols.Length, so reelsLine must be at
        /// least that long.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0)
                {
                    if (reelsSymbols[i] != null)
                    {
                        var color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                        reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                    }
                }
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }
        /// <summary>
        /// Turns every idle pay-line marker on and every win marker off.
        /// </summary>
        private void ResetLineNumber()
        {
            foreach (var lineIdle in payLineIdleObject)
            {
                lineIdle.SetActive(true);
            }
            foreach (var lineWin in payLineWinObject)
            {
                lineWin.SetActive(false);
            }
        }

        /// <summary>
        /// Registering with LanguageManager is what makes ChangeLanguage get called later. The
        /// five-of-a-kind object starts hidden at local z 60 and the pay-line markers start in
        /// their idle state.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f,0f,60f);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;
            
            List<SlotIconManager> slotIcons = new List<SlotIconManager>();
            Debug.Log("Total Win line count: "+winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0)
                {
                    if (reelsSymbols[i] != null)
                    {
                        var color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                        reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                    }
                }
            }
            foreach (var line in winningLineList)
            {
                slotIcons.Clear();
                int lineNumber = line.Line;
                
                SetAllWinLineStatus(lineNumber);
                
                if (UseNumberGlow)
                {
                    if (reelsSymbols.Length > 0)
                    {
                        if (reelsSymbols[lineNumber] != null)
                        {
                            var color = reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color;
                            reelsSymbols[lineNumber].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                            reelsLine[lineNumber].SetActive(true);
                        }
                    }
                }
                
                slotIcons = GetHitSymbolsToAnimate(line.Line, line.NumberOfSymbol, line.Direction);
                AdditionalIconAnimation(slotIcons, lineNumber, true);
                
            }
        }
        /// <summary>
        /// Runs the base line animation first, then shows the payout text for this line.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }
        /// <summary>
        /// Coroutine. Each pass walks the winning lines in order: it clears the previous line's
        /// highlight and icon offsets, moves this line's hit icons forward, shows the line, fires
        /// the paytable event and payout, then waits WinlineShowDelay before stopping the icons.
        /// With playOnceOnly false, passes repeat until the coroutine is stopped from outside.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The check uses the winLines field, not the winningLineList parameter, so an empty
            // field ends the coroutine at once.
            if (winLines.Count == 0)
                yield break;
            // Declared outside the loop, so a line with null Metadata reuses the last non-null
            // value seen.
            string metadata = "";
            bool isFirstIteration = true;
            do
            {
                foreach (var line in winningLineList)
                {
                    int lineNumber = line.Line;
                    int lineCount = line.NumberOfSymbol;
                    if(line.Metadata != null)
                        metadata = line.Metadata;
                    Debug.Log("displaying animation for winline number:" + lineNumber + ", matched symbols count:" + lineCount);
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    slotIconList = GetHitSymbolsToAnimate(lineNumber, lineCount, metadata, line.Direction);

                    AdditionalIconAnimation(slotIconList, lineNumber);
                    
                    int winIcon = DetermineWinningIcon(slotIconList);
                    // -1 means every hit icon is 1 or 61, so icon 1 is used for the paytable
                    // event.
                    if(winIcon == -1)
                        winIcon = 1;
                    ShowCurrentWinLine(lineNumber);
                    
                    PaytableEvent(line, winIcon);
                    AdditionalLineAnimation(lineReference, line);
                    if (isFirstIteration)
                    {
                        // Icons 201 to 299 map to sound index icon minus 201, so 203 gives 2, and
                        // the first such icon ends the search. Icons 1 or 61 set index 5 without
                        // breaking, so a later 2xx icon replaces it. No sound plays when neither
                        // kind is present.
                        int soundIndex = -1;
                        foreach (var slotIcon in slotIconList)
                        {
                            if (slotIcon.Icon > 200 && slotIcon.Icon < 300)
                            {
                                soundIndex = slotIcon.Icon - 201;
                                break;
                            }
                    
                            if (slotIcon.Icon == 1 || slotIcon.Icon == 61)
                            {
                                soundIndex = 5;
                            }
                        }
                        Debug.LogWarning("symbolSoundIndex: " + soundIndex);
                        if(soundIndex != -1)
                            GameAudioManager.GetInstance<Room6300AudioManager>().PlaySymbolSfx(soundIndex);  
                    }
                    
                    
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }
                // Both flags and the callback are updated once per full pass, not once per line.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }
            } while (!playOnceOnly);
        }
        /// <summary>
        /// Returns the banner duration (2 seconds) only when totalWinOfAKind is exactly 5 and
        /// fiveOfKind is set; otherwise returns 0 and shows nothing.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 &&
                fiveOfKind != null)
                return FiveOfKindAnimation();
            return 0;
        }
        /// <summary>
        /// Returns 0, so the caller adds no wait for the all-lines display.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log($"Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: {currentSlotMachine.spinManager.slotdata.totalWinOfAKind}</b></color>");

            DisplayAllWinLine(winningLineList);
            return 0;
        }

        /// <summary>
        /// Each winning line stays on screen for 2 seconds before the next one is shown.
        /// </summary>
        protected override float WinlineShowDelay()
        {
            return 2f;
        }
        /// <summary>
        /// Reports 2 seconds but hides the banner after 1.5, leaving 0.5 seconds with the banner
        /// gone.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            float animationLength = 2f;
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(animationLength - 0.5f));
            return animationLength;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }
        /// <summary>
        /// Returns the first hit icon that is not 1 or 61, or -1 if every icon is one of those (or
        /// the list is empty).
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (var icon in slotIcons)
            {
                if (icon.Icon == 1 || icon.Icon == 61)
                    continue;
                return icon.Icon;
            }

            return -1;
        }

        /// <summary>
        /// Returns the first hit icon that is 1 or 61, or -1 if none is.
        /// </summary>
        protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            foreach (var icon in slotIcons)
            {
                if (icon.Icon == 1 ||  icon.Icon == 61)
                    return icon.Icon;
            }

            return -1;
        }
        /// <summary>
        /// Skipped during a big win. Each call moves every icon 0.6 further toward the camera on z,
        /// so repeated calls add up until StopAllAdditionalIconAnimation restores OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (var slotIcon in iconList)
            {
                slotIcon.transform.localPosition += new Vector3(0, 0, -.6f);
            }
            
            
        }
        /// <summary>
        /// position holds one row value per column, counted from the bottom. It is turned into a
        /// visible index as Rows() - 1 - row, so with 3 rows a value of 0 reads reels[col][2].
        /// Columns are capped at Cols(), and the method returns true at the first icon 1 found.
        /// </summary>
        bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++) // rows
            {
                StringBuilder strLine = new StringBuilder();
                for (int ii = 0; ii < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); ii++) // columns
                {
                    int row = position[i][ii];
                    strLine.Append(row);
                    int visibleIndex = currentSlotMachine.Rows() - 1 - row;
                    if (reels[ii][visibleIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Acts on every SlotIconManager in the scene, not just this line's icons. Each one gets
        /// its position restored, its child "WinFrame" hidden if present, and its animation
        /// stopped.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var slotIcons = GameObject.FindObjectsOfType<SlotIconManager>();
            foreach (var icon in slotIcons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                var frame = icon.transform.Find("WinFrame");
                if (frame != null) frame.gameObject.SetActive(false);
                
                icon.StopAnimateIcon();
            }
        }
        /// <summary>
        /// Hides the line objects but leaves symbol alpha as it is, unlike DisableAllLines.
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
        /// English objects are active only for EN and Chinese objects only for CN, so any other
        /// locale hides both sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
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
