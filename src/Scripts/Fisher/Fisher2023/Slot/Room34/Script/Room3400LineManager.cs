/*
 * Highlights winning paylines on the slot board by dimming or restoring the number symbols in
 * reelsSymbols, toggling the line objects in reelsLine, and pushing winning icons forward with a
 * frame while the room audio manager plays symbol sounds. DisplayAllWinLine shows every winning
 * line at once. The LineSlotAnimation and LoopAllWinLine coroutines instead step through lines one
 * at a time, calling DisableAllLines before each ShowCurrentWinLine. winLineCount is reset by
 * DisplayAllWinLine and incremented by ShowCurrentWinLine, and it gates the sounds in
 * AdditionalIconAnimation. A separate five-of-a-kind object is shown and then hidden on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using UnityEngine;
using System.Linq;

namespace ValbeTia.SlotMachine
{
    public class Room3400LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Counts lines shown since DisplayAllWinLine last set it to 0; ShowCurrentWinLine adds one
        /// per call, and AdditionalIconAnimation plays symbol sounds only while it is below the
        /// spin data's winLineCount.
        /// </summary>
        int winLineCount;
        private ValbeTia.SlotMachine.Sound.Room3400AudioManager audioManager3400;


        /// <summary>
        /// Runs OnCleanUp, then restores every number symbol to full alpha and hides every line
        /// object; reelsLine is indexed with the same j as reelsSymbols, so the two arrays are read
        /// as parallel.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null)
                {
                    var color1 = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color1.r, color1.g, color1.b, 1);
                }


                if (reelsLine[j] != null)
                {
                    reelsLine[j].SetActive(false);
                }
            }

        }

        /// <summary>
        /// Looks up the room audio manager once, which every sound call below depends on, and
        /// starts the five-of-a-kind object hidden at local z -500 before registering for language
        /// changes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            audioManager3400 = FindObjectOfType<ValbeTia.SlotMachine.Sound.Room3400AudioManager>();
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, -500);

            LanguageManager.Register(this);
        }


        /// <summary>
        /// Dims every number symbol except index i to half alpha and turns on line object i; i is
        /// the line number and must be a valid index into reelsLine, which is read here without a
        /// null check.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            winLineCount++;

            Debug.Log("Show Current Win Line " + i);

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null && j != i)
                {
                    //hide non-winning symbol
                    var color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }

                if (reelsLine != null && reelsLine.Length != 0)
                {
                    reelsLine[i].SetActive(true);
                }
            }
        }
        /// <summary>
        /// Shows all winning lines together: every number symbol is first dimmed to half alpha,
        /// then for each winning line its number is restored to full alpha and its line object
        /// enabled (only when UseNumberGlow is set), and its hit symbols are animated.
        /// </summary>
        protected override void DisplayAllWinLine(List<ValbeTia.SlotMachine.Model.WinningLine> winningLineList)
        {
            winLineCount = 0;

            //hide all symbols at first
            //show only the winning pattern
            //have glow to show the ones that won

            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
            {
                // Nothing is shown when the spin data reports zero totalWinOfAKind, even if
                // winningLineList has entries.
                return;
            }
            List<SlotIconManager> slotIcons = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                //hide non-winning symbol
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null)
                {
                    var color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (ValbeTia.SlotMachine.Model.WinningLine winLine in winningLineList)
            {
                // slotIcons is replaced by GetHitSymbolsToAnimate below, so this only drops the
                // previous line's icons.
                slotIcons.Clear();

                int lineNumer = winLine.Line;
                SetAllWinLineStatus(lineNumer);

                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[lineNumer] != null)
                {
                    //light up numbers
                    var color = reelsSymbols[lineNumer].GetComponent<tk2dSprite>().color;
                    reelsSymbols[lineNumer].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);

                    reelsLine[lineNumer].SetActive(true);
                }

                slotIcons = GetHitSymbolsToAnimate(lineNumer, winLine.NumberOfSymbol, winLine.Direction);
                AdditionalIconAnimation(slotIcons, lineNumer, true);
            }
        }

        /// <summary>
        /// Moves each icon 0.5 units toward negative z from its OriginalPosition and shows the
        /// symbol_frame child on icons 101 to 199; StopAllAdditionalIconAnimation undoes both
        /// changes.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            bool isWildCard = false;
            foreach (var item in iconList)
            {
                float animationMinimumDepth = -0.5f;
                item.transform.localPosition = item.OriginalPosition + (Vector3.forward * animationMinimumDepth);

                if (item.Icon < 200 && item.Icon > 100)
                {
                    item.transform.Find("symbol_frame").gameObject.SetActive(true);
                }
            }
            // The first icon above 200 other than 801301 picks the clip index by subtracting 201,
            // so icon 203 gives index 2; any icon 21 in the list sets isWildCard and also plays
            // clip 4, so both sounds can play for one line.
            if (winLineCount < (currentSlotMachine.spinManager.slotdata.winLineCount))
            {
                int activeIcon = -1;

                for (int i = 0; i < iconList.Count; i++)
                {
                    if (iconList[i].Icon == 21)
                        isWildCard = true;

                    if (activeIcon == -1 && iconList[i].Icon > 200 && iconList[i].Icon != 801301)
                        activeIcon = (iconList[i].Icon - 201);

                }
                if (activeIcon != -1)
                    audioManager3400.PlaySymbolSfx(activeIcon);

                if (isWildCard)
                    audioManager3400.PlaySymbolSfx(4);
            }

        }

        /// <summary>
        /// Resets every SlotIconManager in the scene, not only the animated ones, to its
        /// OriginalPosition and hides its symbol_frame when that child exists.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] icons = FindObjectsOfType<SlotIconManager>();
            foreach (var item in icons)
            {
                item.transform.localPosition = item.OriginalPosition;

                Transform irs = item.transform.Find("symbol_frame");
                if (irs != null)
                    irs.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides symbol_frame on every cell of the Cols by Rows grid; unlike
        /// StopAllAdditionalIconAnimation it expects the child to exist on every cell.
        /// </summary>
        public override void ResetWinningSymbols()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); ++i)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); ++j)
                {
                    reels[i][j].transform.Find("symbol_frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference,ValbeTia.SlotMachine.Model.WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference,winningLine);
            // The base line animation runs first, then the payout text is placed for this line
            // with no callback.
            payout.DisplayPayoutAt(lineReference,winningLine, null);
        }

        /// <summary>
        /// Plays the five-of-a-kind animation only when the spin data's totalWinOfAKind is exactly
        /// 5, returning its 2 second duration, and otherwise returns 0 so callers add no wait;
        /// winningSymbolList is not read.
        /// </summary>
        public override float CheckFiveOfAKind(List<ValbeTia.SlotMachine.Model.WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        /// <summary>
        /// Returns 0, so callers add no wait after all lines are drawn.
        /// </summary>
        public override float ShowAllWinLines(List<ValbeTia.SlotMachine.Model.WinningLine> winningLineList)
        {
            Debug.Log($"Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: {currentSlotMachine.spinManager.slotdata.totalWinOfAKind}</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        /// <summary>
        /// Returns the first icon that is not 21, or -1 when every icon is 21 or the list is empty;
        /// for example, icons 21, 21, 7 give 7.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (var item in slotIcons)
            {
                if (item.Icon != 21)
                {
                    return item.Icon;
                }
            }
            return -1;
        }

        /// <summary>
        /// Collects one SlotIconManager per matched column along a line, and GetRowFromWinningLine
        /// supplies each column's row. direction 1 walks rightward from column 0, and -1 walks
        /// leftward from the last column.
        /// </summary>
        protected List<SlotIconManager> GetSymbolList(int line, int numberOfSymbolWon, int direction = 1) //1-Left -1-Right
        {
            if (direction == -1){Debug.Log("winning direction from the right");}
            List<SlotIconManager> resultList = new List<SlotIconManager>();
            resultList.Clear();

            int startingIndex = (direction == 1) ? 0 : currentSlotMachine.Cols() - 1;
            // With 5 columns, direction -1 and 3 symbols won, startingIndex is 4 and endIndex is 4
            // + 2 * -1 = 2, so columns 4, 3 and 2 are read.
            int endIndex = startingIndex + ((numberOfSymbolWon - 1) * direction );
            Debug.Log($"Winning Symbols On Line, from :{startingIndex} -- {endIndex}, number of symbol won: {numberOfSymbolWon}");

            int i = startingIndex;
            // The body always runs at least once, and the loop ends when i steps one column past
            // endIndex in the walking direction.
            do
            {
                int r = GetRowFromWinningLine(line, i);
                var iconManager = reels[i][r].GetComponent<SlotIconManager>();

                resultList.Add(iconManager);
                i += direction;
            }
            while (i != endIndex + (1 * direction));

            return resultList;
        }

        /// <summary>
        /// For each winning line in turn, the previous line is cleared, the matched icons are
        /// collected and the winning icon picked, then the line is highlighted, the paytable event
        /// raised and the payout shown before a WinLineDelay wait. After each full pass
        /// hasPlayFeaturedIcon is set and callback runs, and unless playOnceOnly is true the passes
        /// repeat until the coroutine is stopped.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<ValbeTia.SlotMachine.Model.WinningLine> winningLineList,bool playOnceOnly = false,ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> iconList = new List<SlotIconManager>();
            // Iterates over a copy, so the caller changing its list during the waits cannot break
            // the foreach.
            List<ValbeTia.SlotMachine.Model.WinningLine> tempWinList = new List<ValbeTia.SlotMachine.Model.WinningLine>(winningLineList);
            Debug.Log($"<color=cyan>Total winlines: </color>{winLines.Count}");
            // The early exit checks the inherited winLines rather than winningLineList, so an
            // empty winLines skips the animation even when the argument has lines.
            if (winLines.Count == 0) { yield break; }

            do
            {
                foreach (var winningLine in tempWinList)
                {
                    int winningLineNumer = winningLine.Line;
                    int matchedSymbolCount = winningLine.NumberOfSymbol;
                    Debug.Log($"displaying animation for winline number:{winningLineNumer}, matched symbols count:{matchedSymbolCount}");
                    DisableAllLines();

                    iconList = GetSymbolList(winningLineNumer, matchedSymbolCount,winningLine.Direction);
                    int winningIcon = DetermineWinningIcon(iconList);
                    ShowCurrentWinLine(winningLineNumer);

                    PaytableEvent(winningLine, winningIcon);
                    AdditionalLineAnimation(lineReference,winningLine);

                    yield return new WaitForSeconds(WinLineDelay(iconList));
                }
                hasPlayFeaturedIcon = true;
                if (callback != null)
                    callback();
            }
            while (!playOnceOnly);
        }

        /// <summary>
        /// Each line gets a fixed 1 second; slotIcons is not read.
        /// </summary>
        protected float WinLineDelay(List<SlotIconManager> slotIcons)
        {
            return 1.0f;

        }
        /// <summary>
        /// Shows the object at unit scale and hides it after 1.5 seconds, but reports 2 seconds as
        /// the time callers should wait.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale= new Vector3(1f,1f,1f);
            StartCoroutine(StopFiveAnimation(1.5f));

            return 2.0f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        public IEnumerator LoopAllWinLine(System.Action onCompleteAction = null, bool playOnceOnly = false)
        {
            do
            { 
                for (int i = 0; i < 15; i++)
                { 
                    int lineNumber = i;
                    DisableAllLines();
                    ShowCurrentWinLine(lineNumber);

                    audioManager3400.PlayLineLoopSfx();
                    yield return new WaitForSeconds(0.15f);
                }
                hasPlayFeaturedIcon = true;
                DisableAllLines();
                yield return new WaitForSeconds(2.0f);
                if(onCompleteAction != null) { onCompleteAction(); }
            }
            while (!playOnceOnly);
        }

        /// <summary>
        /// Hides every line object without restoring symbol alpha or calling OnCleanUp, unlike
        /// DisableAllLines.
        /// </summary>
        public override void ClearLine()
        {
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsLine[j] != null)
                {
                    reelsLine[j].SetActive(false);
                }
            }
        }

        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
        }
    }
}
