/*
 * Draws win highlights for Room 3200 on top of LineManagerV3. Highlighting dims the reelsSymbols
 * sprites, indexed by line number like reelsLine, to half alpha. It then brings winning lines back
 * to full alpha with their line objects, and moves each hit symbol 0.5 toward negative z, with a
 * frame for icon ids 101 to 199. DisplayAllWinLine and ShowCurrentWinLine set these highlights,
 * while DisableAllLines, StopAllAdditionalIconAnimation and ResetWinningSymbols undo them. Both
 * the all-lines display and five-of-a-kind detection gate on totalWinOfAKind from the spin data,
 * and the fiveOfKind banner hides itself on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    using ValbeTia.SlotMachine.Model;

    public class Room3200LineManager : LineManagerV3, ILanguageManager
    {
        #region Inherit Member
        protected override void DisableAllLines()
        {
            OnCleanUp();

            // reelsSymbols and reelsLine share the index i, so reelsLine needs at least as many
            // entries as reelsSymbols. Every entry goes back to full alpha and every line object
            // is hidden.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;

                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(
                        symbolColor.r,
                        symbolColor.g,
                        symbolColor.b,
                        1
                    );
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }

            }
        }

        protected override void Awake()
        {
            base.Awake();
            fiveOfKind.SetActive(false);
            // Parks the banner at z -500. FiveOfKindAnimation only turns it on and resets its
            // scale, so this position is kept.
            fiveOfKind.transform.localPosition = new Vector3(0, 0, -500);

            // The manager is registered for language changes, but ChangeLanguage below ignores the
            // data.
            LanguageManager.Register(this);
        }

        int winLineCount = 0;

        protected override void ShowCurrentWinLine(int i)
        {
            // Counts lines shown one by one since DisplayAllWinLine last reset the count to 0.
            winLineCount++;
            Debug.Log("Show Current Win Line " + i.ToString());

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                // Dims every entry except line i to half alpha. Entry i keeps whatever alpha it
                // already had, for example full after DisableAllLines.
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i)
                {
                    Color symbolColor = reelsSymbols[j].GetComponent<tk2dSprite>().color;

                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(
                        symbolColor.r,
                        symbolColor.g,
                        symbolColor.b,
                        0.5f
                    );
                }

                // This runs on every loop pass but only ever enables reelsLine[i], so the outcome
                // equals a single call.
                if(reelsLine != null && reelsLine.Length > 0)
                {
                    reelsLine[i].SetActive(true);
                }
            }
        }

        protected override void DisplayAllWinLine(List<ValbeTia.SlotMachine.Model.WinningLine> winningLineList)
        {
            winLineCount = 0;
            
            // With no win of a kind, nothing is dimmed or highlighted and no icon animation
            // starts.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
                return;

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;

                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(
                        symbolColor.r,
                        symbolColor.g,
                        symbolColor.b,
                        0.5f
                    );
                }
            }

            foreach (WinningLine iterator in winningLineList)
            {
                iconList.Clear();
                int i = iterator.Line;

                // Full alpha and the line object return only when UseNumberGlow is on. Otherwise
                // the line's sprite stays dimmed, but its hit symbols are still animated below.
                if (UseNumberGlow == true && reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;

                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(
                        symbolColor.r,
                        symbolColor.g,
                        symbolColor.b,
                        1
                    );

                    reelsLine[i].SetActive(true);
                }

                iconList = GetHitSymbolsToAnimate(i, iterator.NumberOfSymbol, iterator.Direction);
                AdditionalIconAnimation(iconList, i, true); 
            }
        }

      
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager symbol in iconList)
            {
                float zOffset = -0.5f;
                // The offset is applied from OriginalPosition rather than the current position, so
                // a symbol on several winning lines stays at -0.5 instead of moving further each
                // time.
                symbol.transform.localPosition = symbol.OriginalPosition + Vector3.forward * zOffset;

                // Play Marking at symbol
                if (symbol.Icon < 200 && symbol.Icon > 100)
                    symbol.transform.Find("symbol_frame").gameObject.SetActive(true);
            }

        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Scans for every active SlotIconManager rather than a hit list, so any symbol moved
            // forward or framed earlier is restored.
            SlotIconManager[] symbols = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager symbol in symbols)
            {
                symbol.transform.localPosition = symbol.OriginalPosition;
                Transform frameTransform = symbol.transform.Find("symbol_frame");

                // Unlike AdditionalIconAnimation and ResetWinningSymbols, this method tolerates
                // symbols without a symbol_frame child.
                if (frameTransform != null)
                    frameTransform.gameObject.SetActive(false);
            }
        }

        public override void ResetWinningSymbols()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // reels is indexed column first, then row. Each cell needs a symbol_frame
                    // child because the Find result is used directly.
                    reels[i][j].transform.Find("symbol_frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            
            // Shows the payout text for this line after the base line animation has started.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The decision rests on totalWinOfAKind being 5, and winningSymbolList is not read.
            // The return value is a delay: 2 seconds when the banner plays, 0 otherwise.
            if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" +
                "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);

            // Returns no extra delay, since every line is highlighted in one pass.
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f;
        }

        protected override float FiveOfKindAnimation(){
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));

            // Reports 2 seconds while the banner hides after 1.5, so the reported time outlasts
            // the banner by half a second.
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time){
            yield return new WaitForSeconds(time);

            fiveOfKind.SetActive(false);
        }
        #endregion

        #region ILanguageManager
        public void ChangeLanguage(LanguageData data)
        {
            // Do nothing
        }
        #endregion
    }
}
