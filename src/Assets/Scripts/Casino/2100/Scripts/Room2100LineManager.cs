/*
 * Runs the win display for this slot room. It dims reel symbols to half alpha, returns winning
 * ones to full alpha, switches the matching line objects on and off, and shows a timed
 * five-of-a-kind banner. ShowAllWinLines hands off to DisplayAllWinLine, which only draws when the
 * spin's totalWinOfAKind is nonzero and no big win is playing. CheckFiveOfAKind plays the banner
 * only when that count is exactly 5. reelsSymbols and reelsLine share one index, the winning line
 * number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
 
namespace ValbeTia.SlotMachine 
{
    public class Room2100LineManager : LineManagerV3 
    {
        private Vector3 defaultLinePos1;
        private Vector3 defaultLinePos2;
        
        /// <summary>
        /// Restores every symbol to full alpha and hides each line object after the base cleanup.
        /// The loop runs to reelsSymbols.Length and indexes reelsLine too, so reelsLine must be at
        /// least that long.
        /// </summary>
        protected override void DisableAllLines() 
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; ++i) 
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    var spriteColourState = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    // Only the alpha changes. The red, green and blue of the current tint are
                    // kept.
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(spriteColourState.r,spriteColourState.g, spriteColourState.b, 1f);
                }              

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// After base setup, the banner starts hidden at local z 60 until FiveOfKindAnimation shows
        /// it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f,0f,60f);
        }

        //Show the current index i in the winline
        protected override void ShowCurrentWinLine(int i) 
        {
            Debug.Log("Show Current Win Line " + i);

            // Every symbol except index i drops to 0.5 alpha, and symbol i keeps whatever alpha it
            // had. Line i is switched on once per pass, which has the same effect as doing it
            // once.
            for (int j = 0; j < reelsSymbols.Length; ++j) 
             {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i) {
                    var spriteColourState = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(spriteColourState.r,spriteColourState.g, spriteColourState.b,0.5f);
                }              

                if (reelsLine != null && reelsLine.Length > 0) 
                {
                    reelsLine[i].SetActive(true);
                }
             }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when no of-a-kind win was recorded or while the big-win sequence is
            // running.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

             // Everything is dimmed first, so that only the winners are raised back to full alpha
             // below.
             for (int i = 0; i < reelsSymbols.Length; ++i) 
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    var spriteColourState = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(spriteColourState.r,spriteColourState.g, spriteColourState.b,0.5f);
                }              
            }
            foreach (WinningLine winningLogic in winningLineList) 
            {
                iconList.Clear();

                int i = winningLogic.Line;
                SetAllWinLineStatus(i);

                // The highlight only happens when UseNumberGlow is set. Otherwise the symbols stay
                // dimmed, but their icons are still animated.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    var spriteColourState = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(spriteColourState.r,spriteColourState.g, spriteColourState.b,1f);
                    reelsLine[i].SetActive(true);
                }

                // The icons come from the line index, symbol count and direction, and then go to
                // AdditionalIconAnimation.
                iconList = GetHitSymbolsToAnimate(i, winningLogic.NumberOfSymbol, winningLogic.Direction);

                AdditionalIconAnimation(iconList, i, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // After the base animation runs, the payout text is shown for this line.
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Returns the banner's 2 second wait on exactly five of a kind, and 0 in every other case
        /// so the caller does not wait.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
                return FiveOfKindAnimation();
            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" +
                      "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind +
                      "</b></color>");

            DisplayAllWinLine(winningLineList);
            // Returning 0 means the caller adds no extra wait after drawing.
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f;
        }

        /// <summary>
        /// The coroutine hides the banner after 1.5 s, but the caller is told to wait 2 s, which
        /// leaves 0.5 s after the banner disappears.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f,1f,1f);
            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }
    }
}
