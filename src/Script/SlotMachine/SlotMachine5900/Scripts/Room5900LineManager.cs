/*
 * Drives the win-line presentation for this slot room by dimming reel symbols, highlighting
 * winning lines, playing line-number animations through a WinLineGenerator, and choosing one
 * symbol sound per spin. ShowAllWinLines clears the previous state and then calls
 * DisplayAllWinLine, which lights every winning line at once. LineSlotAnimation is the other path:
 * it steps through the lines one at a time, repeating until playOnceOnly stops it. Hit icons are
 * shifted in z by AdditionalIconAnimation and put back at their OriginalPosition by
 * StopAllAdditionalIconAnimation. Awake has to run first, because it finds the lineGenerator that
 * most of these methods call into.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The ChangeLanguage method is the ILanguageManager part, and Awake registers this instance
    /// for it with LanguageManager.
    /// </summary>
    public class Room5900LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10)]
        public GameObject[] englishObject;
        /// <summary>
        /// ChangeLanguage turns these on only while the locale is CN.
        /// </summary>
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Set in Awake from the first WinLineGenerator in the scene; every line-number animation
        /// call goes through it.
        /// </summary>
        private WinLineGenerator lineGenerator;

        /// <summary>
        /// Experimental: using sprite's color to make special effects
        /// </summary>
        protected override void DisableAllLines()
        {
            // Undoes the dimming from DisplayAllWinLine, restoring full alpha and hiding the line
            // objects after the base cleanup runs.
            OnCleanUp();

            // reelsLine is indexed by the same counter as reelsSymbols, so it needs at least as
            // many entries.
            for (int reel = 0; reel < reelsSymbols.Length; reel++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[reel] != null)
                {
                    Color c = reelsSymbols[reel].GetComponent<tk2dSprite>().color;
                    reelsSymbols[reel].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                }
                if (reelsLine[reel] != null)
                    reelsLine[reel].SetActive(false);
            }
        }

        private void ResetLineNumber()
        {
            // Puts every pay line number back into its idle look.
            foreach (GameObject go in payLineIdleObject)
                go.SetActive(true);
            foreach (GameObject go in payLineWinObject)
                go.SetActive(false);
        }

        protected override void Awake()
        {
            // The base Awake runs first; after it, the generator is found and this instance is
            // registered for language changes before the default visuals are set.
            base.Awake();
            lineGenerator = FindObjectOfType<WinLineGenerator>();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        /// <summary>
        /// Experimental: using sprite's color to make special effects
        /// </summary>
        [SerializeField]
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Does nothing when the spin has no of-a-kind win or a big win is on screen, so the
            // reels are neither dimmed nor highlighted in those cases.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;
            
            List<SlotIconManager> theHitSymbols = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            // Dimming all the reels symbols
            for (int reel = 0; reel < reelsSymbols.Length; reel++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[reel] != null)
                {
                    Color c = reelsSymbols[reel].GetComponent<tk2dSprite>().color;
                    // Every reel entry drops to half alpha, and the loop below brings winning
                    // lines back to full alpha.
                    reelsSymbols[reel].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }

            // This is the order used to pick one sound symbol, and a later position beats an
            // earlier one.
            List<int> ranking = new List<int> { 104, 103, 102, 101, 204, 203, 202, 201, 1 };
            int rank = -1;
            int baseSymbol = ranking[0];
            int maxSymbolMatches = 0;

            foreach (WinningLine winningLineObj in winningLineList)
            {
                theHitSymbols.Clear();
                int line = winningLineObj.Line;
                // Highlight the win symbol positions
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    Color c = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);

                    // Here reelsSymbols and reelsLine are indexed by line number and not by reel.
                    reelsLine[line].SetActive(true);
                }

                // Get symbols that win
                theHitSymbols = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

                // FindIndex gives -1 for a symbol that is not in ranking, and such a symbol is
                // accepted only while rank is still -1. Because of >=, equal ranks let the later
                // line win. Example: line A has symbol 104 (index 0, 3 symbols) and line B has
                // symbol 1 (index 8, 4 symbols); A sets rank 0, then B sets rank 8, baseSymbol 1
                // and maxSymbolMatches 4.
                int currentRank = ranking.FindIndex(x => x == winningLineObj.Symbol);
                if (currentRank >= rank)
                {
                    rank = currentRank;
                    baseSymbol = winningLineObj.Symbol;
                    // maxSymbolMatches is not reset when a higher rank takes over, so it holds the
                    // largest count among all accepted lines, not only the final one.
                    if (winningLineObj.NumberOfSymbol > maxSymbolMatches)
                        maxSymbolMatches = winningLineObj.NumberOfSymbol;
                }

                // Use additional + symbol icon animations
                AdditionalIconAnimation(theHitSymbols, line, true);
            }
            
            // Line numbers animations
            lineGenerator.StopLineNumberAnimation();
            this.StartCoroutine(AllWinLineAnimation(winningLineList));            

            // baseSymbol starts as ranking[0], so after at least one winning line it holds the
            // symbol of the last accepted line.
            if (baseSymbol != -1)
            {
                GameAudioManager.GetInstance<Room5900AudioManager>().PlaySymbolSfx(baseSymbol, maxSymbolMatches);
            }
        }

        private IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            foreach (WinningLine winningLineObj in winningLineList)
            {
                // WaitForSeconds cannot resume before the next frame, so each line-number
                // animation starts at least one frame after the one before it.
                yield return new WaitForSeconds(0.001f);

                int line = winningLineObj.Line;
                lineGenerator.PlayLineNumberAnimation(line);
            }
        }


        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // After the base behavior, the payout for this line is drawn at the positions in
            // lineReference.
            base.AdditionalLineAnimation(lineReference, winningLine);

            // Use normal pay out by default
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }
        
        protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
        {
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }

            List<SlotIconManager> theHitSymbols = new List<SlotIconManager>();
            theHitSymbols.Clear();

            // A direction of 1 counts from the leftmost reel and -1 from the rightmost.
            int firstReelIndex = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
    
            // Example: with 5 columns, direction -1 and 3 symbols won, firstReelIndex is 4 and
            // lastReelIndex is 4 + 2 × -1 = 2.
            int lastReelIndex = firstReelIndex + (numberOfSymbolWon - 1) * direction;

            SlotIconManager icon;
            int reel = firstReelIndex;
            // The exit check comes after each step, and the loop stops once reel passes
            // lastReelIndex (4, 3, 2 in the example). numberOfSymbolWon is therefore expected to
            // be at least 1.
            do
            {
                int row = GetRowFromWinningLine(line, reel);
                icon = reels[reel][row].GetComponent<SlotIconManager>();
                // The cast below requires every reel icon to be a Room5900SymbolManager.
                icon.isWinningSymbol = true;

                // Use the idle animation
                ((Room5900SymbolManager)icon).AnimateIdleIcon();
                
                theHitSymbols.Add(icon);
                reel += direction;
            } while (reel != lastReelIndex + direction);
            return theHitSymbols;
        }
        
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // winLines is checked here, but the loop walks the winningLineList argument.
            if (winLines.Count == 0)
            {
                yield break;
            }

            int lineSfxCount = 0;
            // Without playOnceOnly the cycle through all lines repeats for as long as the
            // coroutine runs.
            do
            {
                foreach (WinningLine item in winningLineList)
                {
                    int line = item.Line;
                    int numberOfSymbolWon = item.NumberOfSymbol;
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    DisableAllLines();
                    // The short wait gives one cleared frame before the next line appears.
                    yield return new WaitForSeconds(0.01f);//give it a clear frame time to showing the line

                    // Before this line's hit icons are animated, the previous line's icons return
                    // to their original positions and dim state.
                    StopAllAdditionalIconAnimation();                    

                    slotIconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, item.Direction);

                    AdditionalIconAnimation(slotIconList, line);

                    lineGenerator.PlayLineNumberAnimation(line);
                    ShowCurrentWinLine(line);

                    //To play in every line showing
                    if (lineSfxCount < GameAudioManager.GetInstance<Room5900AudioManager>().sfxLineWin.Length)
                        GameAudioManager.GetInstance<Room5900AudioManager>().PlayLineWinSfx(lineSfxCount);

                    // The line sound index cycles through the clip array. Example: with 3 clips,
                    // successive lines play 0, 1, 2, 0.
                    lineSfxCount++;
                    if (lineSfxCount >= GameAudioManager.GetInstance<Room5900AudioManager>().sfxLineWin.Length)
                        lineSfxCount = 0;

                    AdditionalLineAnimation(lineReference, item);

                    // Each line stays on screen for WinlineShowDelay (0.5 s) before its icons are
                    // stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                hasPlayFeaturedIcon = true;

                // The callback fires after every full pass, not only after the first.
                if (callback != null)
                    callback();

            } while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Currently only using slot data instead of high / non-high symbol distinction
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                if (fiveOfKind != null)
                    return FiveOfKindAnimation();
            }

            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisableAllLines();

            DisplayAllWinLine(winningLineList);
            // Returning 0 means the caller does not wait for this display.
            return 0;   // No delay
        }

        /// <summary>
        /// Creates a small delay between winning line shows
        /// </summary>
        protected override float WinlineShowDelay()
        {
            return 0.5f;
        }

        #region + Symbol display

        protected override float FiveOfKindAnimation()
        {
            // With the animation turned off, the configured wait time is returned in its place.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }

            // 1 - Game objects on and animation
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            // The object hides after 2 s, but 2.5 s is returned, so the caller waits half a second
            // after it disappears.
            this.StartCoroutine(StopFiveAnimation(2f));

            // 2 - stop 5of kind animation after 2 seconds
            return 2.5f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Additional + icon animations
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // During a big win the icons are not moved, so their original positions stay intact.
            if (currentSlotMachine.spinManager.inBigWin) //Do not play additional symbol anim while BIG win. This will destroy the original positions of the symbols.
                return;

            foreach (SlotIconManager iconObj in iconList)
            {
                // Each call moves an icon another 0.6 units along negative z, and the shift stacks
                // until StopAllAdditionalIconAnimation restores OriginalPosition.
                iconObj.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Resume original poistions on symbol icons
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            lineGenerator.StopLineNumberAnimation();
            // This searches the whole scene and affects every SlotIconManager, each of which must
            // be a Room5900SymbolManager for the cast.
            SlotIconManager[] symbolList = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager symbolObj in symbolList)
            {
                symbolObj.transform.localPosition = symbolObj.OriginalPosition;

                Transform winFrame = symbolObj.transform.Find("WinFrame");
                ((Room5900SymbolManager)symbolObj).AnimateDimIcon();

                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }
        }

        #endregion

        public override void ClearLine()
        {
            // Unlike DisableAllLines, this only hides the line objects and leaves symbol alpha and
            // base cleanup alone.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }


        public void ChangeLanguage(LanguageData data)
        {
            // Any locale other than EN or CN hides both sets.
            foreach (GameObject go in englishObject)
                go.SetActive(data.localeCode == LocaleCode.EN);

            foreach (GameObject go in chineseObject)
                go.SetActive(data.localeCode == LocaleCode.CN);
        }
    }
}
