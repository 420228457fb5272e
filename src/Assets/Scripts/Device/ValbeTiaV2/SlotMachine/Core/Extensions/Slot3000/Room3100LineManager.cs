/*
 * Drives win presentation for room 3100: it highlights winning symbols on the reel grid, cycles
 * through winning groups with their sounds, shows a timed five-of-a-kind banner and toggles
 * payline and locale objects. Winning positions give a row per column, and that row is flipped
 * with Rows() - 1 - row before indexing reels[column][row]. Highlighting moves a symbol to local z
 * -0.6 and marks it winning. StopAllAdditionalIconAnimation later restores each icon's
 * OriginalPosition and hides its WinFrame.
 */
using System.Collections;

using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3100LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// englishObject entries are active only for LocaleCode.EN and chineseObject entries only
        /// for LocaleCode.CN, so a locale that is neither hides both sets.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber shows every idle marker and hides every win marker, both in Awake and
        /// whenever lines are cleared.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Clears line visuals through OnCleanUp, puts the markers back to idle, then forces alpha
        /// 1 on every non-null reelsSymbols sprite while keeping its red, green and blue values.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            ResetLineNumber();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (GameObject i in payLineIdleObject)
            {
                i.SetActive(true);
            }
            foreach (GameObject i in payLineWinObject)
            {
                i.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            // The banner starts hidden at local z 60; FiveOfKindAnimation only activates and
            // rescales it, so it keeps the position set here.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);
            ResetLineNumber();
        }

        /// <summary>
        /// Highlights every position of every winning group at once and frame-animates those that
        /// DisplaySpecialSlotIcon does not handle; returning 0 adds no delay for the caller.
        /// </summary>
        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; ++i)
            {
                for (int j = 0; j < winningSymbolList[i].Position.Length; ++j)
                {
                    StringBuilder lineReference = new StringBuilder();

                    // Columns beyond Cols() are ignored: a position array of 6 entries on a
                    // 5-column machine uses only the first 5.
                    for (int k = 0; k < Mathf.Min(winningSymbolList[i].Position[j].Length, this.currentSlotMachine.Cols()); ++k)
                    {
                        int row = winningSymbolList[i].Position[j][k];
                        lineReference.Append(row);

                        // Position rows count from the opposite end of the reel array: with Rows()
                        // = 3, row 0 maps to index 2 and row 2 maps to index 0.
                        int convertedRow = this.currentSlotMachine.Rows() - 1 - row;

                        Slot3100SymbolManager symbolManager = reels[k][convertedRow].GetComponent<Slot3100SymbolManager>();
                        symbolManager.transform.localPosition = new Vector3(symbolManager.transform.localPosition.x, symbolManager.transform.localPosition.y, -0.6f);
                        symbolManager.isWinningSymbol = true;

                        if (!this.DisplaySpecialSlotIcon(symbolManager))
                            symbolManager.PlayFrameAnimation();
                    }
                }

            }

            return 0f;
        }

        /// <summary>
        /// Highlights one winning group; unlike ShowWinningSymbols, it calls AnimateIcon on
        /// non-special symbols and may then also play the frame animation.
        /// </summary>
        protected override void ShowWinAtPosition(int[][] position)
        {
            for (int i = 0; i < position.Length; ++i)
            {
                StringBuilder lineReference = new StringBuilder();

                for (int j = 0; j < Mathf.Min(position[i].Length, this.currentSlotMachine.Cols()); ++j)
                {
                    int row = position[i][j];
                    lineReference.Append(row);

                    int convertedRow = this.currentSlotMachine.Rows() - 1 - row;

                    Slot3100SymbolManager symbolManager = reels[j][convertedRow].GetComponent<Slot3100SymbolManager>();
                    symbolManager.transform.localPosition = new Vector3(symbolManager.transform.localPosition.x, symbolManager.transform.localPosition.y, -0.6f);
                    symbolManager.isWinningSymbol = true;

                    if (!this.DisplaySpecialSlotIcon(symbolManager))
                        symbolManager.AnimateIcon();

                    // Icons numbered 200 or more get no frame animation: icon 203 skips it, while
                    // icon 5 plays it.
                    if (symbolManager.Icon < 200)
                        symbolManager.PlayFrameAnimation();
                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Returns the banner duration for the first group with five of a kind and records 5 in
        /// slotdata.totalWinOfAKind; it returns 0 when no group qualifies or when fiveOfKind is
        /// unset.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; ++i)
            {
                if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null)
                {
                    this.currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                    if (fiveOfKind != null)
                    {
                        return this.FiveOfKindAnimation();
                    }
                }
            }

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 3.2f;
        }

        /// <summary>
        /// The banner hides after 1.5 seconds through StopFiveAnimation, but callers receive 2
        /// seconds as the animation length.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        private bool NoFrameSymbols(int symbol)
        {
            bool isNoFrameSymbol = false;

            if (symbol == 1 || symbol == 2 || symbol == 5 || (symbol >= 201 && symbol <= 204))
            {
                isNoFrameSymbol = true;
            }
            else
            {
                isNoFrameSymbol = false;
            }
            return isNoFrameSymbol;
        }

        /// <summary>
        /// Endless coroutine that keeps cycling through the groups, stopping the previous animation
        /// and showing each group for delayTime seconds, until it is stopped from outside. Symbol
        /// sounds play only on the first pass.
        /// </summary>
        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<WinningSymbol> winningSymbolList)
        {
            bool isFirstTime = true;

            while (true)
            {
                for (int i = 0; i < winningSymbolList.Count; i++)
                {
                    StopIconAnimate();
                    ShowWinAtPosition(winningSymbolList[i].Position);
                    if (winningSymbolList[i].TotalWinOfAKind == 5)
                    {
                        if (fiveOfKind != null)
                            currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;    // for slot 3100
                    }

                    if (isFirstTime)
                    {
                        int soundIndex = -1;

                        // Symbols above 200 map to sound index Symbol - 201, so 201 gives 0 and
                        // 204 gives 3. Otherwise a group containing a wild (icon 1) uses index 5,
                        // and any other group plays no symbol sound.
                        if (winningSymbolList[i].Symbol > 200)
                        {
                            soundIndex = winningSymbolList[i].Symbol - 201;
                        }
                        else if (HaveWildInWinningSymbol(winningSymbolList[i].Position))
                        {
                            soundIndex = 5;
                        }

                        if (soundIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room3100AudioManager>().PlaySymbolSfx(soundIndex);
                        }
                    }

                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);
                    yield return new WaitForSeconds(delayTime);
                }

                isFirstTime = false;
            }
        }

        /// <summary>
        /// Checks the symbols at the group's positions, using the same row flip and column limit as
        /// ShowWinAtPosition, and returns as soon as one has icon 1.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; ++i)
            {
                StringBuilder lineReference = new StringBuilder();

                for (int j = 0; j < Mathf.Min(position[i].Length, this.currentSlotMachine.Cols()); ++j)
                {
                    int row = position[i][j];
                    lineReference.Append(row);

                    int convertedRow = this.currentSlotMachine.Rows() - 1 - row;
                    if (reels[j][convertedRow].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds every SlotIconManager in the scene, not just the winning ones, moves each back to
        /// its OriginalPosition and hides a child named WinFrame when one exists.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] symbolManagerArray = GameObject.FindObjectsOfType<SlotIconManager>();
            for (int i = 0; i < symbolManagerArray.Length; i++)
            {
                symbolManagerArray[i].transform.localPosition = symbolManagerArray[i].OriginalPosition;
                var winFrame = symbolManagerArray[i].transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (GameObject i in englishObject)
            {
                i.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (GameObject i in chineseObject)
            {
                i.SetActive(data.localeCode == LocaleCode.CN);
            }
        }

    }
}
