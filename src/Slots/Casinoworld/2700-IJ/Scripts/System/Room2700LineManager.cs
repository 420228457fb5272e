/*
 * Drives the win-line display for this room. Showing one winning line dims every other symbol
 * sprite to half opacity, swaps the pay-line markers from idle to win, and writes the line number.
 * Showing all lines dims every sprite, then re-lights and animates the hit icons of each winning
 * line. DisableAllLines and StopAllAdditionalIconAnimation undo these changes by restoring full
 * opacity, idle markers, icon positions and hidden win frames. A five-of-a-kind win shows a banner
 * object for 1.5 seconds, and the language callback toggles the English and Chinese object groups.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Registers itself with LanguageManager in Awake as the ILanguageManager whose ChangeLanguage
    /// switches the two text groups.
    /// </summary>
    public class Room2700LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Lines manager for this room.
        /// </summary>

        [Space(10)]
        public GameObject[] englishObject;
        /// <summary>
        /// Like englishObject, this group is active only when ChangeLanguage receives its matching
        /// locale.
        /// </summary>
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        /// <summary>
        /// Every text mesh gets the same 1-based number of the shown line, so line index 0 reads
        /// "1".
        /// </summary>
        public tk2dTextMesh[] payLineNumberText;


        /// <summary>
        /// Clears a line display in three steps: it runs OnCleanUp, returns the markers to idle,
        /// and sets every non-null symbol sprite back to alpha 1. This undoes the 0.5 dimming
        /// applied by ShowCurrentWinLine and DisplayAllWinLine.
        /// </summary>
        protected override void DisableAllLines()
        {
            this.OnCleanUp();
            this.ResetLineNumber();
            for (int i = 0; i < this.reelsSymbols.Length; i++)
            {
                if (this.reelsSymbols.Length != 0 &&  this.reelsSymbols[i] != null)
                {
                    //  Clear all symbol from previous line.
                    Color c = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (var v in this.payLineIdleObject)
            {
                v.SetActive(true);
            }
            foreach (var v in this.payLineWinObject)
            {
                v.SetActive(false);
            }
        }

        /// <summary>
        /// The five-of-a-kind banner starts hidden at local z 60, and the markers start idle, which
        /// is the same state DisableAllLines returns to.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            this.fiveOfKind.SetActive(false);
            this.fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            this.ResetLineNumber();
        }

        /// <summary>
        /// Dims every sprite except the one at index i to alpha 0.5 and leaves that sprite's alpha
        /// unchanged. The marker swap and number text run inside the same loop, so they happen only
        /// when reelsSymbols has entries and reelsLine is non-empty. For i = 2 the text reads "3".
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < this.reelsSymbols.Length; j++)
            {
                if (this.reelsSymbols.Length != 0 && this.reelsSymbols[j] != null && j != i)
                {
                    //  Clear all symbol from previous line.
                    Color c = this.reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(c.r,
                        c.g, c.b, 0.5f);
                }
                if (this.reelsLine != null && this.reelsLine.Length != 0)
                {
                    foreach (var v in this.payLineIdleObject)
                    {
                        v.SetActive(false);
                    }
                    foreach (var v in this.payLineWinObject)
                    {
                        v.SetActive(true);
                    }
                    foreach (var v in this.payLineNumberText)
                    {
                        v.text = (i + 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the spin's of-a-kind count is 0 or a big win is in progress.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0
                || this.currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + this.winLines.Count);
            // Every sprite is dimmed first so that only the winning lines re-lit below stand out.
            for (int j = 0; j < this.reelsSymbols.Length; j++)
            {
                if (this.reelsSymbols.Length != 0 && this.reelsSymbols[j] != null)
                {
                    //  Clear all symbol with low opacity.
                    Color c = this.reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }
            foreach (var item in winningLineList)
            {
                iconList.Clear();

                int i = item.Line;

                this.SetAllWinLineStatus(i);

                // With UseNumberGlow, the sprite at the winning line's index returns to full
                // opacity, so each of several winning lines re-lights its own entry.
                if (this.UseNumberGlow)
                {
                    if (this.reelsSymbols.Length != 0 && this.reelsSymbols[i] != null)
                    {
                        Color c = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                        this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                    }
                }

                // The icons hit on this line are animated with isDisplayingAll set, once per
                // winning line.
                iconList = this.GetHitSymbolsToAnimate(i, item.NumberOfSymbol, item.Direction);
                this.AdditionalIconAnimation(iconList, i, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // The payout text is drawn after the base line animation.
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Returns the banner's 2 seconds only when the of-a-kind count is exactly 5 and a banner
        /// object exists. Otherwise it returns 0, so a four-of-a-kind shows nothing here.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && this.fiveOfKind != null)
            {
                return this.FiveOfKindAnimation();
            }

            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            this.DisplayAllWinLine(winningLineList);
            // Reports no delay for showing all lines at once.
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 3.2f;
        }

        /// <summary>
        /// The coroutine hides the banner after 1.5 seconds. The returned value of 2 seconds is 0.5
        /// seconds longer than the banner stays visible.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            this.fiveOfKind.SetActive(true);
            this.fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            this.StartCoroutine(this.StopFiveAnimation(1.5f));

            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            this.fiveOfKind.SetActive(false);
        }

        //  No frame in these symbols.
        private bool NoFrameSymbols(int symbol)
        {
            bool b = false;
            // Returns true for symbol ids 1, 2 and 5 and for 201 through 204, and false for any
            // other value.
            switch (symbol)
            {
                case 1:
                case 2:
                case 5:
                case 201:
                case 202:
                case 203:
                case 204:
                    {
                        b = true;
                        break;
                    }
                default:
                    {
                        b = false;
                        break;
                    }

            }
            return b;
        }

        /// <summary>
        /// Skips everything during a big win. Otherwise each icon moves one unit toward negative z
        /// from its OriginalPosition, and its child named WinFrame, if present, is shown;
        /// StopAllAdditionalIconAnimation reverses both.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (this.currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            foreach (SlotIconManager icon in iconList)
            {
                float f = -1f;

                icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * f;
                
                Transform frame = icon.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(true);
                }
            }
            // The sound depends only on the first icon, so iconList must hold at least one icon.
            // Id 201 plays effect 0, any other id above 100 plays id minus 100 (105 plays 5, 202
            // plays 102), and ids of 100 or less play nothing.
            if (iconList[0].Icon == 201)
            {
                GameAudioManager.GetInstance<Room2700AudioManager>().PlaySymbolSfx(0);
            }
            else if (iconList[0].Icon > 100)
            {
                GameAudioManager.GetInstance<Room2700AudioManager>().PlaySymbolSfx(iconList[0].Icon - 100);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the scene for every active SlotIconManager, not just the icons last
            // animated, so each moved icon and shown frame is reset.
            SlotIconManager[] iconList = GameObject.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager icon in iconList)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform frame = icon.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Any locale other than EN or CN deactivates both groups.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach(var gameObject in this.englishObject)
            {
                gameObject.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach(var gameObject in this.chineseObject)
            {
                gameObject.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }

}
