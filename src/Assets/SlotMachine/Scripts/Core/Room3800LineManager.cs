/*
 * Runs the win presentation for a five-column slot room. It raises winning symbols toward the
 * camera, animates them, plays per-symbol sounds and shows a five-of-a-kind banner.
 * ShowWinningSymbolsBySequence walks the winning list over and over, calling StopIconAnimate and
 * then ShowWinAtPosition for each entry, so each win is highlighted alone for delayTime seconds.
 * Raised symbols go back to their OriginalPosition in StopAllAdditionalIconAnimation. Grid lookups
 * turn a server row index into a reel index with Rows() - 1 - row, and language and pay-line
 * indicator objects are toggled through Inspector-assigned arrays.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Object = UnityEngine.Object;


namespace ValbeTia.SlotMachine
{
    public class Room3800LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Objects shown only when the locale is EN; ChangeLanguage hides them for every other
        /// locale.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        /// <summary>
        /// Objects shown only when the locale is CN.
        /// </summary>
        public GameObject[] chineseObject;
        
        /// <summary>
        /// Pay-line indicator objects; ResetLineNumber shows every idle object and hides every win
        /// object.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Added to 0.5 to form the delay that FiveOfKindAnimation returns, 2.5 seconds by default;
        /// the banner itself is hidden by a separate fixed 2-second timer.
        /// </summary>
        public float fiveOfKindStopTime = 2f;

        /// <summary>
        /// Restores every symbol sprite to full opacity and hides each line object. reelsLine is
        /// read at the same index as reelsSymbols, so it must be at least as long as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    // Only alpha is changed; the red, green and blue values are copied from the
                    // current tint.
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }
        
        private void ResetLineNumber()
        {
           foreach (var lineIdleObject in payLineIdleObject)
           {
               lineIdleObject.SetActive(true);
           }
           
           foreach (var lineWinObject in payLineWinObject)
           {
               lineWinObject.SetActive(false);
           }
        }
        
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);

            // The banner starts hidden at a fixed local position; FiveOfKindAnimation only shows
            // it and resets its scale.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            
            ResetLineNumber();
        }

        /// <summary>
        /// Marks each cell on every winning line as a winning symbol and pulls it to z = -0.6
        /// without animating it. It always returns 0, so the caller adds no delay for this step.
        /// </summary>
        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                for (int j = 0; j < winningSymbolList[i].Position.Length; j++)
                {
                    StringBuilder positionBuilder = new StringBuilder();
                    // Position[j][k] is the row for column k; entries beyond Cols() are ignored.
                    for (int k = 0;
                        k < Mathf.Min(winningSymbolList[i].Position[j].Length, currentSlotMachine.Cols());
                        k++)
                    {
                        int row = winningSymbolList[i].Position[j][k];
                        positionBuilder.Append(row);
                        // The reel array is indexed from the opposite end: with Rows() = 4, row 0
                        // maps to reels[k][3] and row 3 maps to reels[k][0].
                        int finalRow = currentSlotMachine.Rows() - 1 - row;
                        Slot3800SymbolManager symbol = reels[k][finalRow].GetComponent<Slot3800SymbolManager>();
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x,
                            symbol.transform.localPosition.y, -0.6f);
                        symbol.isWinningSymbol = true;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Does the same marking as ShowWinningSymbols for a single win, and also animates. Symbols
        /// that DisplaySpecialSlotIcon handles are left to it, and all others run AnimateIcon.
        /// </summary>
        protected override void ShowWinAtPosition(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder positionBuilder = new StringBuilder();
                for (int j = 0;
                    j < Mathf.Min(position[i].Length, currentSlotMachine.Cols());
                    j++)
                {
                    int row = position[i][j];
                    positionBuilder.Append(row);
                    int finalRow = currentSlotMachine.Rows() - 1 - row;
                    Slot3800SymbolManager symbol = reels[j][finalRow].GetComponent<Slot3800SymbolManager>();
                    symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x,
                        symbol.transform.localPosition.y, -0.6f);
                    symbol.isWinningSymbol = true;
                    
                    if (!DisplaySpecialSlotIcon(symbol))
                    {
                        symbol.AnimateIcon();
                    }
                }
            }
        }

        /// <summary>
        /// Coroutine with no exit of its own. Each pass shows the wins one at a time, broadcasts
        /// each through SlotMachineEvent and waits delayTime seconds before the next. Sounds play
        /// only during the first pass.
        /// </summary>
        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime,
            List<WinningSymbol> winningSymbolList)
        {
            var isFirstTime = true;
            while (true)
            {
                var i = 0;
                while (i < winningSymbolList.Count)
                {
                    // Clears the previous entry's animation so only the current win is animated.
                    StopIconAnimate();
                    ShowWinAtPosition(winningSymbolList[i].Position);

                    // Only flags five of a kind in slotdata; the banner is shown by
                    // CheckFiveOfAKind.
                    if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null)
                    {
                        currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                    }
                    
                    if (isFirstTime)
                    {
                        // Symbols above 200 map to Symbol - 201, so 203 gives 2. A win that has
                        // icon 21 on its cells gives 4, and anything else gives 10. The switch
                        // then overrides 211 to 215 with 5 to 9, so 212 gives 6 rather than 11.
                        int soundSet = 10;
                        if (winningSymbolList[i].Symbol > 200)
                        {
                            soundSet =  winningSymbolList[i].Symbol - 201;
                        }
                        else if (HaveWildInWinningSymbol(winningSymbolList[i].Position))
                        {
                            soundSet = 4;
                        }

                        switch (winningSymbolList[i].Symbol)
                        {
                            case 211:
                                soundSet = 5;
                                break;
                            case 212:
                                soundSet = 6;
                                break;
                            case 213:
                                soundSet = 7;
                                break;
                            case 214:
                                soundSet = 8;
                                break;
                            case 215:
                                soundSet = 9;
                                break;
                        }

                        if (soundSet != -1)
                        {
                            GameAudioManager.GetInstance<Room3800AudioManager>().PlaySymbolSfx(soundSet);
                        }
                    }
                    
                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);
                    yield return new WaitForSeconds(delayTime);
                    i++;
                }

                isFirstTime = false;
            }
        }

        /// <summary>
        /// Reports whether any cell on the given lines holds icon 21, using the same row flip as
        /// ShowWinAtPosition, and returns at the first hit.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder positionBuilder = new StringBuilder();
                for (int j = 0;
                    j < Mathf.Min(position[i].Length, currentSlotMachine.Cols());
                    j++)
                {
                    int row = position[i][j];
                    positionBuilder.Append(row);
                    int finalRow = currentSlotMachine.Rows() - 1 - row;
                    if (reels[j][finalRow].GetComponent<SymbolManager>().Icon == 21)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // The base line animation runs first, then the payout display for the same line.
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine, null); // fancy payout display
        }

        /// <summary>
        /// For the first entry with five of a kind, it sets slotdata.totalWinOfAKind and returns
        /// the banner duration. It returns 0 when there is no such entry or fiveOfKind is unset.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            for (int x = 0; x < winningSymbolList.Count; x++)
            {
                if (winningSymbolList[x].TotalWinOfAKind == 5 && fiveOfKind != null)
                {
                    currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;

                    if (fiveOfKind != null)
                    {
                        return FiveOfKindAnimation();
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Fixed delay of 2.1 seconds, overriding the base value.
        /// </summary>
        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            // Hides the banner after 2 seconds whatever fiveOfKindStopTime is; callers wait on the
            // returned value instead.
            StartCoroutine(StopFiveAnimation(2)); 
            return fiveOfKindStopTime + 0.5f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }
        
        /// <summary>
        /// Moves each icon a further 0.6 units toward negative z. The offset adds up over repeated
        /// calls and is undone only when StopAllAdditionalIconAnimation restores OriginalPosition.
        /// Nothing moves during a big win.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            foreach (var symbol in iconList)
            {
                symbol.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }
        
        /// <summary>
        /// Resets every SlotIconManager found in the scene, not only this manager's reels. Each one
        /// returns to OriginalPosition, has its child named WinFrame hidden if present, and stops
        /// animating.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var reelIcons = Object.FindObjectsOfType<SlotIconManager>();
            foreach (var symbol in reelIcons)
            {
                symbol.transform.localPosition = symbol.OriginalPosition;
                Transform winFrame = symbol.transform.Find("WinFrame");
               
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
                
                symbol.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Each object is active only when the locale matches its group, so a locale other than EN
        /// or CN hides both groups.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var eng in englishObject)
            {
                eng.SetActive(data.localeCode == LocaleCode.EN);
            }
            
            foreach (var chi in chineseObject)
            {
                chi.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
