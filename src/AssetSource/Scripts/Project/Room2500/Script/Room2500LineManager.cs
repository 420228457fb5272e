/*
 * Highlights winning paylines for this room by showing all of them at once rather than one at a
 * time. It raises each winning icon along Z, turns on a "frame" child whose sprite is picked from
 * symbolSprite by icon code, and writes each line's coin win into payOutText. A five-of-a-kind
 * overlay is shown for a fixed time, and StopAllAdditionalIconAnimation undoes the icon changes
 * for every SlotIconManager in the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room2500LineManager : LineManagerV3
    {
        public GameObject payOutText;
        public GameObject[] paylineObj;
        Vector3 defaultLinePos1;
        Vector3 defaultLinePos2;
        public Sprite[] symbolSprite;

        //-------------------------------------------------------------------
        protected override void DisableAllLines()
        {
            // Clearing lines is handed to OnCleanUp, with no extra work here.
            OnCleanUp();
        }

        protected override void Awake()
        {
            base.Awake();
        }

        //-------------------------------------------------------------------
        protected override void ShowCurrentWinLine(int i)
        {
            // Only logs the index, so no single line gets its own visuals.
            Debug.Log("Show Current Win Line " + i);
        }

        //-------------------------------------------------------------------
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is highlighted when no of-a-kind win was recorded or while the big-win
            // sequence is running.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0
                || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            foreach (WinningLine winLine in winningLineList)
            {
                iconList.Clear();
                int line = winLine.Line;
                SetAllWinLineStatus(line);

                if (UseNumberGlow)
                {
                    // The line number doubles as an index into reelsSymbols and reelsLine, which
                    // makes the number sprite fully opaque and switches on that line's object.
                    if (reelsSymbols.Length > 0)
                    {
                        if (reelsSymbols[line] != null)
                        {
                            Color temp = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                            reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(temp.r, temp.g, temp.b, 1f);

                            reelsLine[line].SetActive(true);
                        }
                    }
                }
                // The icons come from the line's symbol count and direction and are always passed
                // on with isDisplayingAll set to true.
                iconList = GetHitSymbolsToAnimate(line, winLine.NumberOfSymbol, winLine.Direction);
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        //-------------------------------------------------------------------
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payOutText.SetActive(true);
            // The win is cast to int. Amounts above 1,000,000 are shown in thousands with a "K",
            // so 2,345,678 becomes 2345 and shows as "2,345K". Exactly 1,000,000 shows in full.
            // The format string adds group separators and shows 0 for a zero win.
            int nippan = (int)winningLine.CoinWon;
            if (nippan > 1000000)
            {
                long thousands = nippan / 1000;
                payOutText.GetComponent<EasyFontTextMesh>().Text = thousands.ToString("###,###,###,##0") + "K";
            }
            else
            {
                payOutText.GetComponent<EasyFontTextMesh>().Text = nippan.ToString("###,###,###,##0");
            }                
        }

        //------------------------------------------------------------------
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The overlay only plays when the of-a-kind count is exactly 5 and the fiveOfKind
            // object is assigned. Otherwise the reported duration is 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0;
        }

        //-------------------------------------------------------------------
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);

            // Reports a duration of 0 after displaying every line.
            return 0;
        }

        //------------------------------------------------------------------
        protected override float WinlineShowDelay()
        {
            // Fixed 2.2-second delay between win line displays.
            return 2.2f;
        }

        //-------------------------------------------------------------------
        protected override float FiveOfKindAnimation()
        {
            if (fiveOfKind == null)
                return 0;

            fiveOfKind.SetActive(true);
            // Scale is reset to 1 each time so the overlay always starts at full size.
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            // The overlay is hidden after 1.5 seconds, while the reported duration is 2 seconds.
            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        //-------------------------------------------------------------------
        System.Collections.IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);

            // Checked again because the object may have been destroyed during the wait.
            if (fiveOfKind != null)
                fiveOfKind.SetActive(false);
        }

        //-------------------------------------------------------------------
        protected override int GetRowFromWinningLine(int line, int col)
        {
            int row = base.GetRowFromWinningLine(line, col);
            // For example, a base row of 0 becomes 1.
            return row + 1; //row index will start at 1
        }

        //---------------------------------------------------------------
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager icon in iconList)
            {
                float ZVAL = -1f;
                // Each icon is offset by -1 on local Z from OriginalPosition.
                // StopAllAdditionalIconAnimation restores the exact OriginalPosition.
                icon.transform.localPosition = icon.OriginalPosition + (Vector3.forward * ZVAL);

                Transform frame = icon.transform.Find("frame");
                // Icons with code 8201 get no frame, and icons without a "frame" child are only
                // moved.
                if (frame != null && icon.Icon != 8201)
                {
                    frame.gameObject.SetActive(true);
                    setIcon(frame.gameObject, icon.Icon);
                }
            }
        }

        //-------------------------------------------------------------------
        protected override void StopAllAdditionalIconAnimation()
        {
            // The reset covers every SlotIconManager found in the scene, not only the ones moved
            // for the current lines.
            List<SlotIconManager> iconList = new List<SlotIconManager>(GameObject.FindObjectsOfType<SlotIconManager>());
            foreach (SlotIconManager icon in iconList)
            {
                icon.transform.localPosition = icon.OriginalPosition;

                Transform frame = icon.transform.Find("frame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        public void setIcon(GameObject temp, int iconcode)
        {
            // Known codes map to sprite indices 0–4, for example 70102 maps to 3. Any other code
            // falls back to index 0, the same sprite as code 3.
            int symbol = 0;
            switch (iconcode)
            {
                case 3: symbol = 0; break;
                case 201: symbol = 1; break;
                case 70101: symbol = 2; break;
                case 70102: symbol = 3; break;
                case 70103: symbol = 4; break;
            }
            temp.GetComponent<SpriteRenderer>().sprite = symbolSprite[symbol];
        }
    }
}
