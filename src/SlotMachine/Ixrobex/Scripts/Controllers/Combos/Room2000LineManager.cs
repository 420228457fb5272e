/*
 * Runs the win presentation for this machine. It dims and restores the sprites in reelsSymbols,
 * which are indexed by line number, toggles the matching reelsLine objects, and lifts and frames
 * the icons that hit. It also shows a timed five-of-a-kind banner and swaps the line label sprites
 * when the language changes. Awake registers the instance with LanguageManager so that
 * ChangeLanguage can be called on it. DisplayAllWinLine dims every entry, then restores and
 * animates each winning line. StopAllAdditionalIconAnimation and ResetLineChecking put the icons
 * back and hide the frames.
 */
using ValbeTia.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room2000LineManager : LineManagerV3, ILanguageManager
    {
        public GameObject[] lineNumberObject;
        public SpriteRenderer[] lineLanguageObject;
        public Sprite[] lineLangSprite;

        Vector3 defaultLinePos1, defaultLinePos2;

        /// <summary>
        /// Restores every entry to full alpha and hides its line. reelsLine is read with the same
        /// index, so it needs at least as many entries as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            ResetLineNumber();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) //by default all of symbols are normal !
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                }

                if (reelsLine[i] != null) //turn off all lines
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // The banner starts hidden and centred on its parent, and FiveOfKindAnimation later
            // shows it from there.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = Vector3.zero;
            LanguageManager.Register(this);
        }

        void ResetLineNumber()
        {
        }

        /// <summary>
        /// Every entry except line i is dimmed to alpha 0.5, and line i's object is switched on.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++) //display all icons 
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i)
                {
                    Color color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f); //set lower transparency for uninvolved symbols
                }

                if (reelsLine != null && reelsLine.Length > 0)
                    reelsLine[i].SetActive(true);
            }
        }


        protected override void DisplayAllWinLine(List<Model.WinningLine> winningLineList)
        {
            // When totalWinOfAKind is 0, the method returns before any sprite is dimmed.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
                return;
            
            List<SlotIconManager> iconManagerList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            for (int j = 0; j < reelsSymbols.Length; j++) //display all icons 
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null)
                {
                    Color color = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f); //set lower transparency for uninvolved symbols
                }
            }

            foreach (var winningLine in winningLineList)
            {
                iconManagerList.Clear();
                var currentModX = winningLine.Line;
                
                // Only with UseNumberGlow is the winning line's entry set back to alpha 1 and its
                // line object shown; otherwise it stays dimmed.
                if (UseNumberGlow)
                    if (reelsSymbols.Length > 0 && reelsSymbols[currentModX] != null)
                    {
                        Color color = reelsSymbols[currentModX].GetComponent<tk2dSprite>().color;
                        reelsSymbols[currentModX].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1); //display line glow 
                        reelsLine[currentModX].SetActive(true);
                    }

                // The symbols that hit are chosen by line, symbol count and direction, and then
                // handed to AdditionalIconAnimation.
                iconManagerList = GetHitSymbolsToAnimate(currentModX, winningLine.NumberOfSymbol, winningLine.Direction);

                AdditionalIconAnimation(iconManagerList, currentModX, true);
            }
        }

        /// <summary>
        /// Nothing is animated during a big win. Otherwise each icon moves one unit along negative
        /// z from its OriginalPosition, and its symbolFrame animation restarts at frame 0 unless
        /// the symbol is in the no-frame list.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            foreach (var iconScript in iconList)
            {
                float displacementZ = -1f;
                iconScript.transform.localPosition = iconScript.OriginalPosition + Vector3.forward * displacementZ;
                Transform animFrameTrans = iconScript.transform.Find("symbolFrame");
                if (animFrameTrans != null && !NoFrameSymbols(iconScript.Icon))
                {
                    animFrameTrans.gameObject.SetActive(true);
                    animFrameTrans.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
                }

            }
        }

        /// <summary>
        /// The listed symbol ids get no frame animation; every other id gets one.
        /// </summary>
        private bool NoFrameSymbols(int symbol)
        {
            bool isNoFrame = false;
            switch (symbol)
            {
                case 1:
                case 2:
                case 5:
                case 201:
                case 202:
                case 8021:
                    isNoFrame = true;
                    break;
                default:
                    isNoFrame = false;
                    break;
            }
            return isNoFrame;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // FindObjectsOfType searches the whole scene, so icons of any machine loaded alongside
            // this one are reset too.
            foreach (var iconScript in UnityEngine.Object.FindObjectsOfType<SlotIconManager>())
            {
                iconScript.transform.localPosition = iconScript.OriginalPosition;
                Transform animFrameTrans = iconScript.transform.Find("symbolFrame");
                if (animFrameTrans != null)
                {
                    animFrameTrans.gameObject.SetActive(false);
                }
            }
        }

        public override void ResetLineChecking()
        {
            // Every visible cell must have a child named symbolFrame. The frames are hidden before
            // the base reset runs.
            for (int k = 0; k < currentSlotMachine.Cols(); k++)
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    reels[k][j].transform.Find("symbolFrame").gameObject.SetActive(false);

            base.ResetLineChecking();
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, Model.WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        #region Room 2000 Special 1 feature (Five of a Kind)

        /// <summary>
        /// Returns the banner's duration of 1.5 seconds only when totalWinOfAKind is 5 and a banner
        /// is assigned; otherwise it returns 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<Model.WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 //five of a kind
                && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        /// <summary>
        /// Always returns 0 after drawing all winning lines at once.
        /// </summary>
        public override float ShowAllWinLines(List<Model.WinningLine> winningLineList)
        {
            Debug.Log($"Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: {currentSlotMachine.spinManager.slotdata.totalWinOfAKind}</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.2f; //delay till winline displays
        }

        /// <summary>
        /// The coroutine hides the banner after the same 1.5 seconds this method returns.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 1.5f;//its just for animation
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        #endregion

        /// <summary>
        /// The locale code, cast to int, indexes lineLangSprite, so that array needs one sprite per
        /// locale. The same sprite goes onto every line label.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var lineLangObject in lineLanguageObject)
            {
                lineLangObject.sprite = lineLangSprite[(int)data.localeCode];
            }
        }
    }

}
