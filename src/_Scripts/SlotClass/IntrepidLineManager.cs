/*
 * Highlights a spin's winning lines one at a time on a repeating timer. ShowWinningSymbols pairs
 * each winning position array with its share of the coins won. ShowWinAtPosition then shows the
 * first line at once and cycles through the rest every 1.5 seconds. Each display clears lit
 * frames, animates the icons on the line, switches on the matching child line under masterLine,
 * tints the frames and shows the payout in that line's colour. The id of the repeating call is
 * kept so ResetWinInfo and OnCleanUp can stop the cycle.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class IntrepidLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public List<string> spinHitCodes;
        private int hitAnimationLt = 0;
        List<GameObject> previousLitFrames = new List<GameObject>();
        /// <summary>
        /// Keys are compared by array reference, so equal position arrays from different objects
        /// stay separate entries.
        /// </summary>
        protected Dictionary<int[], double> positionsInfoDic;

        public override void ResetWinInfo()
        {
            // Stop the cycle first so a pending callback cannot relight a line after the lines and
            // frames below are cleared.
            LeanTween.cancel(hitAnimationLt);
            spinHitCodes.Clear();
            DisableAllLines();
            ClearPreviousFrames();
            base.ResetWinInfo();
        }

        protected override void OnCleanUp()
        {
            Debug.Log("clean up this leantween");
            LeanTween.cancel(hitAnimationLt);
            base.OnCleanUp();
        }

        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            positionsInfoDic = new Dictionary<int[], double>();
            foreach (var item in winningSymbolList)
            {
                for (int i = 0; i < item.Position.Length; i++)
                {
                    // Each array in Position gets CoinWon divided by the number of arrays; a later
                    // entry with the same array reference overwrites the earlier value.
                    positionsInfoDic[item.Position[i]] = item.CoinWon / item.Position.Length;
                }
            }
            // The keys are copied into the jagged-array form that ShowWinAtPosition takes, in the
            // dictionary's enumeration order.
            var positions = new int[positionsInfoDic.Keys.Count][];
            positionsInfoDic.Keys.CopyTo(positions, 0);
            ShowWinAtPosition(positions);
            return 1f;
        }

        public override void ShowWinAtPosition(int[][] position)
        {
            int numOfPositions = 0;

            DisplayHitAnimationOneByOne(position, numOfPositions);

            // The first line is shown immediately, so the timer starts from index 1; with a single
            // line it stays at 0 and repeats that line. For three lines, index 0 shows now, then
            // 1, 2, 0, 1… every 1.5 s.
            if (numOfPositions < position.Length - 1)
            {
                numOfPositions++;
            }

            hitAnimationLt = LeanTween.delayedCall(1.5f, () =>
            {
                DisplayHitAnimationOneByOne(position, numOfPositions);
                var tempNum = numOfPositions + 1;
                numOfPositions = tempNum;
                // Wrap to index 0 after the last line so the cycle repeats until it is cancelled.
                tempNum %= position.Length;
                numOfPositions = tempNum;
            }).setRepeat(-1).id;
        }

        private void DisplayHitAnimationOneByOne(int[][] position, int i)
        {
            ClearPreviousFrames();
            var strBld = new StringBuilder();
            // Entry j is the row hit on reel j, counted from the bottom; no more entries are read
            // than the machine has columns.
            for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
            {
                var row = position[i][j];
                strBld.Append(row);

                // Flip to the reel's top-down index: with 3 rows, row 0 maps to reels[j][2].
                var lineRow = currentSlotMachine.Rows() - 1 - row;
                var iconManager = reels[j][lineRow].GetComponent<SlotIconManager>();
                iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x,
                    iconManager.transform.localPosition.y, -0.6f);
                iconManager.isWinningSymbol = true;
                if (!DisplaySpecialSlotIcon(iconManager))
                {
                    iconManager.AnimateIcon();
                }

                AnimateWinningIcon(iconManager);

            }

            Debug.Log("WL:we have line with coordinates: " + strBld.ToString());

            // The joined rows, e.g. "102" for rows 1, 0, 2, select the child "Line102" in
            // ActivatePayLine and SetFramesColour.
            spinHitCodes.Add(strBld.ToString());

            var lineColorInHex = ColorUtility.ToHtmlStringRGBA(ActivatePayLine(strBld.ToString()));

            SetFramesColour(strBld.ToString());

            // The payout is the value stored for this exact array, cast to int, and is drawn in
            // the line's colour.
            payout.DisplayPayoutAt(payout.GetRowPosition(position[i], 0), (int)positionsInfoDic[position[i]], lineColorInHex);
        }

        private void ClearPreviousFrames()
        {
            if (previousLitFrames != null)
            {
                foreach (var item in previousLitFrames)
                {
                    item.SetActive(false);
                }
            }
        }

        private Color ActivatePayLine(string code)
        {
            // Every line is hidden first so only the current one is visible.
            DisableAllLines();
            var chosenLine = masterLine.transform.Find("Line" + code).gameObject;
            chosenLine.SetActive(true);

            var lineObj = chosenLine.transform.Find("line_01").gameObject;
            Color lineColor;
            if (lineObj != null)
            {
                lineColor = lineObj.GetComponent<SpriteRenderer>().color;
            }
            else
            {
                lineColor = new Color(1, 1, 1);
            }

            return lineColor;

        }

        private void SetFramesColour(string code)
        {
            var lineObj = masterLine.transform.Find("Line" + code).Find("line_01").GetComponent<SpriteRenderer>();
            Color lineColor = lineObj.color;

            if (previousLitFrames != null)
            {
                foreach (var previousFrame in previousLitFrames)
                {
                    // Frames take the colour of the current line's line_01 sprite.
                    previousFrame.GetComponent<tk2dSprite>().color = lineColor;
                }
            }

        }

        private void AnimateWinningIcon(SlotIconManager slotIcon)
        {
            if (slotIcon.isWinningSymbol)
            {
                // Cancel earlier tweens and reset the scale so repeated highlights start from the
                // same size.
                LeanTween.cancel(slotIcon.gameObject);
                Debug.Log("it's a winning symbols: " + slotIcon.Icon);
                slotIcon.transform.localScale = Vector3.one;

                // Icons 802101 and 802102 spin once about the y axis over one second; all others
                // grow to 1.1 in 0.2 s and shrink back after a 1 s delay.
                if (slotIcon.Icon == 802101 || slotIcon.Icon == 802102)
                {
                    LeanTween.rotateAround(slotIcon.gameObject, Vector3.up, 360, 1f);
                }
                else
                {
                    Debug.Log("scale the winning symbols");
                    LeanTween.scale(slotIcon.gameObject, new Vector2(1.1f, 1.1f), 0.2f).setEase(LeanTweenType.easeInBack)
                       .setOnComplete(() =>
                       {
                           LeanTween.scale(slotIcon.gameObject, new Vector2(1f, 1f), 0.1f).setDelay(1f);
                       });
                }


            }
        }


    }
}
