/*
 * Highlights winning paylines for a slot room by dimming reel-symbol sprites, showing line
 * overlays, rewriting the line-number labels and hiding or swapping localized line captions, and
 * it shows a timed five-of-a-kind banner. Awake caches the rest positions of the first two number
 * labels before base setup. ShowCurrentWinLine moves those labels and hides the captions, and
 * DisableAllLines undoes this through ResetLineNumber. Registering with LanguageManager lets
 * ChangeLanguage swap caption sprites when the locale changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room1800LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Read only in ResetLineNumber, to show the total line count.
        /// </summary>
        private SlotMachineCore slotMachine;
        /// <summary>
        /// Set in Awake, so lineNumberObject needs at least two entries.
        /// </summary>
        private Vector3 defaultLinePos1;
        private Vector3 defaultLinePos2;

        public GameObject[] lineNumberObject;
        public SpriteRenderer[] lineLanguageObject;

        /// <summary>
        /// Indexed by the numeric locale code, so there must be one sprite per locale in the enum's
        /// order.
        /// </summary>
        public Sprite[] lineLangSprite;

        /// <summary>
        /// Restores the idle state: number labels go back to their rest positions, every symbol
        /// gets full alpha and every overlay is hidden. The loop runs over reelsSymbols but also
        /// indexes reelsLine with the same i, so reelsLine must be at least as long.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            ResetLineNumber();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 &&
                    reelsSymbols[i] != null)
                {
                    var c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }


        protected override void Awake()
        {
            slotMachine = FindObjectOfType<SlotMachineCore>();
            // Captured before base.Awake runs, while the labels still sit at their scene
            // positions.
            defaultLinePos1 = lineNumberObject[0].transform.localPosition;
            defaultLinePos2 = lineNumberObject[1].transform.localPosition;

            base.Awake();

            fiveOfKind.SetActive(false);
            // The banner starts hidden and is shown only by FiveOfKindAnimation.
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);

            LanguageManager.Register(this);
        }

        /// <summary>
        /// Puts the labels back after ShowCurrentWinLine. Every number label shows TotalLines and
        /// every caption becomes visible again.
        /// </summary>
        private void ResetLineNumber()
        {
            lineNumberObject[0].transform.localPosition = defaultLinePos1;
            lineNumberObject[1].transform.localPosition = defaultLinePos2;

            foreach (var obj in lineNumberObject)
            {
                obj.GetComponent<EasyFontTextMesh>().Text = this.slotMachine.TotalLines().ToString();
            }

            foreach (var obj in lineLanguageObject)
            {
                obj.gameObject.SetActive(true);
            }
        }

        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 &&
                    reelsSymbols[j] != null &&
                    j != i)
                {
                    var c = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }

                if (reelsLine != null && reelsLine.Length != 0)
                {
                    reelsLine[i].SetActive(true);

                    foreach (var obj in lineNumberObject)
                    {
                        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, 0.268f, obj.transform.localPosition.z);
                        obj.GetComponent<EasyFontTextMesh>().Text = (i + 1).ToString();
                    }

                    foreach (var obj in lineLanguageObject)
                    {
                        obj.gameObject.SetActive(false);
                    }
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // When no symbols of a kind won, nothing is dimmed or shown.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
            {
                return;
            }

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            // Dims everything first, so only the winning lines restored below stand out.
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 &&
                    reelsSymbols[j] != null)
                {
                    var c = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }
            foreach (WinningLine winningLine in winningLineList)
            {
                iconList.Clear();
                int line = winningLine.Line;
                // The symbol alpha and the line overlay come back only when UseNumberGlow is set,
                // but the hit icons are offset either way.
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                {
                    var c = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                iconList = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (var icon in iconList)
            {
                // The offset is measured from OriginalPosition, so repeated calls do not add up,
                // and StopAllAdditionalIconAnimation sets it back.
                float zOffset = -1;

                icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * zOffset;
            }
        }

        /// <summary>
        /// Searches the whole scene, so icons outside this manager's reels are also reset.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            foreach (SlotIconManager icon in FindObjectsOfType<SlotIconManager>())
            {
                icon.transform.localPosition = icon.OriginalPosition;
            }
        }

        /// <summary>
        /// Transform.Find returns null when a cell has no child named "frame", and that makes this
        /// throw.
        /// </summary>
        public override void ResetWinningSymbols()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    reels[i][j].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // Runs after the base line animation, with the same line reference and win.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Plays only when exactly five symbols of a kind won, and returns how many seconds the
        /// banner takes.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 to signal no wait time for showing all lines.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" +
                      "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            // Fixed wait of 2.2 seconds for each win line.
            return 2.2f;
        }

        /// <summary>
        /// The banner is hidden after 1.5 s, but 2 s is returned, which leaves a 0.5 s gap after it
        /// disappears.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Every caption gets the same sprite for the new locale.
            foreach (var line in lineLanguageObject)
            {
                line.sprite = lineLangSprite[(int)data.localeCode];
            }
        }
    }
}
