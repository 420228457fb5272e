/*
 * Customizes the base line manager for room 2300. It hides reel lines on cleanup, lights winning
 * lines and their symbols, animates the hit icons and shows payout text for each line. It also
 * plays a short five-of-a-kind overlay. ShowAllWinLines drives DisplayAllWinLine, which does
 * nothing when the spin data reports no of-a-kind win or a big win is playing.
 */
namespace ValbeTia.SlotMachine
{
    using Controller;
    using Model;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class Room2300LineManager : LineManagerV3
    {
        Vector3 defaultLinePos1;
        Vector3 defaultLinePos2;

        /// <summary>
        /// Runs cleanup first, then deactivates each non-null entry in reelsLine; null slots are
        /// skipped so a sparse array does not throw.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
			for (int i = 0; i < reelsLine.Length; i++) 
            {
				if (reelsLine[i] != null)
                {
					reelsLine[i].SetActive(false);
				}
			}
		}

        protected override void Awake()
        {
            base.Awake();

            // The overlay starts hidden at local z 60 and stays that way until FiveOfKindAnimation
            // shows it.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0,0, 60);
        }

        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
					 
            for(int cnt=0; cnt<reelsLine.Length; cnt++)
            {
                if(reelsLine != null && reelsLine.Length > 0)
                {
                    reelsLine[i].SetActive(true);    
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // A totalWinOfAKind of 0 or an active big win means no lines are drawn at all.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;

            List<SlotIconManager> icons = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            foreach (var win in winningLineList)
            {
                // The list is reused for each winning line and is replaced below by the result of
                // GetHitSymbolsToAnimate.
                icons.Clear();

                int lineNo = win.Line;
                SetAllWinLineStatus(lineNo);
           
                // With number glow on, the line's symbol sprite keeps its RGB but gets alpha 1,
                // making it fully opaque, and that line's object is activated.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[lineNo] != null)
                {
                     Color temColor = reelsSymbols[lineNo].GetComponent<tk2dSprite>().color;
                     
                     reelsSymbols[lineNo].GetComponent<tk2dSprite>().color = new Color(temColor.r, temColor.g, temColor.b, 1);
                     
                     reelsLine[lineNo].SetActive(true);
                }

                icons = GetHitSymbolsToAnimate(lineNo, win.NumberOfSymbol, win.Direction);
                AdditionalIconAnimation(icons, lineNo);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // Payout text is shown at the line's reference positions after the base line animation
            // has run.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {       
            // Only an of-a-kind count of exactly 5 triggers the overlay; any other count, or a
            // null fiveOfKind, returns 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5)
            {
                if (fiveOfKind != null) return FiveOfKindAnimation();  
            }

            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
                
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));

            // Returns 2, although StopFiveAnimation hides the overlay after 1.5 seconds.
            return 2;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);

        }
    }
}
