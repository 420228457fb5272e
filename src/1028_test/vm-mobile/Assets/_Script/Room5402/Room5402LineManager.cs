/*
 * Presents spin results for this room on top of LineManagerV3. ShowAllWinLines first resets the
 * line visuals, then dims every reel number sprite and highlights all winning lines' icons at
 * once. LineSlotAnimation instead cycles through the winning lines one by one: it dims all icons,
 * animates the hit icons, shows the line and its payout, and plays a per-line sound chosen by a
 * running counter. Highlighting shifts hit icons on z and turns on their WinFrame child, and
 * StopAllAdditionalIconAnimation undoes both for every icon in the scene. Awake registers the
 * class with LanguageManager so that ChangeLanguage can switch between the English and Chinese
 * objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5402LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Shown only for the EN locale; ChangeLanguage toggles these against chineseObject.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Runs the base OnCleanUp, then restores each reel number sprite to full alpha and hides
        /// its line object, undoing the 0.5 alpha set by DisplayAllWinLine. reelsLine is indexed
        /// with the bound of reelsSymbols, so it must be at least as long.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; ++i)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    // Only alpha is replaced; the sprite's RGB tint is kept.
                    var colorB = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(colorB.r, colorB.g, colorB.b, 1);
                }
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (var item in payLineIdleObject)
                item.SetActive(true);
            foreach (var item in payLineWinObject)
                item.SetActive(false);
        }

        protected override void Awake()
        {
            base.Awake();

            // Registering lets LanguageManager call ChangeLanguage, and fiveOfKind starts hidden
            // so it appears only through FiveOfKindAnimation.
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        /// <summary>
        /// Shows nothing when the spin reports no of-a-kind win or a big win is playing. Otherwise
        /// it dims all number sprites to half alpha. For each winning line it restores that line's
        /// sprite and line object when UseNumberGlow is set, then highlights the hit icons with the
        /// display-all flag. Last, it plays the general win sound if the machine supports custom
        /// audio V2.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            ((Room5402SpinManager)currentSlotMachine.spinManager).ResetExpandleWild();

            for (int i = 0; i < reelsSymbols.Length; ++i)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    var colorB = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(colorB.r, colorB.g, colorB.b, 0.5f);
                }
            }
            var order = new List<int>{104, 103, 102, 101, 204, 203, 202, 201, 1};
            var prevHighestIndex = -1;
            var highestIndex = order[0];
            var symbolConn = 0;

            foreach (var winningLineObj in winningLineList)
            {
                iconList.Clear();

                var line = winningLineObj.Line;
                SetAllWinLineStatus(line);

                if (UseNumberGlow)
                    if (reelsSymbols.Length != 0 && reelsSymbols[line] != null)
                    {
                        var colorB = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                        reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(colorB.r, colorB.g, colorB.b, 1);

                        reelsLine[line].SetActive(true);
                    }

                iconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

                // FindIndex gives -1 for a symbol not in the list. Example: symbols 103 then 1
                // give indices 1 then 8, and both pass the comparison.
                var currentIndex = order.FindIndex(x => x == winningLineObj.Symbol);
                if (currentIndex >= prevHighestIndex)
                {
                    prevHighestIndex = currentIndex;

                    var symbol = winningLineObj.Symbol;
                    var numberOfSymbol = winningLineObj.NumberOfSymbol;
                    if (numberOfSymbol > symbolConn)
                        symbolConn = numberOfSymbol;
                }

                AdditionalIconAnimation(iconList, line, true);
            }

            StartCoroutine(AllWinLineAnimation(winningLineList));

            if (currentSlotMachine is ISupportCustomAudioV2)
            {
                ((ISupportCustomAudioV2) currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
            }
        }

        IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            foreach (var winningLineObj in winningLineList)
            {
                yield return new WaitForSeconds(0.001f);
                var line = winningLineObj.Line;
            }
        }

        /// <summary>
        /// Runs the base line animation first, then has payout place this line's payout text using
        /// lineReference.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");

            base.AdditionalLineAnimation(lineReference, winningLine);

            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Each pass over the list resets the lines and waits 0.01 s before clearing old highlights
        /// and dimming all icons. It then animates the current line's icons, shows the line and
        /// payout, plays the line sound, holds for WinlineShowDelay (0.3 s) and stops that line's
        /// icons. After each pass it sets hasPlayFeaturedIcon and runs callback. Unless
        /// playOnceOnly is true, it repeats until the coroutine is stopped. The emptiness check
        /// reads winLines, not the argument.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> iconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            if (winLines.Count == 0)
            {
            }
            else
            {
                int count = 0;
                do
                {
                    foreach (var winningLineObj in winningLineList)
                    {
                        var line = winningLineObj.Line;
                        var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                        var winningLineMetadata = winningLineObj.Metadata;

                        Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                        DisableAllLines();

                        yield return new WaitForSeconds(0.01f);

                        StopAllAdditionalIconAnimation();

                        PlayDimSymbol();

                        //get icon from reel & animate icon
                        iconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, winningLineObj.Direction);

                        AdditionalIconAnimation(iconList, line);

                        ShowCurrentWinLine(line);
                        AdditionalLineAnimation(lineReference, winningLineObj);

                        // count keeps rising across passes, so with three lines the third line of
                        // the second pass gets index 5, not 2.
                        GameAudioManager.GetInstance<Room5402AudioManager>().PlayLineWinSfx(count);
                        yield return new WaitForSeconds(WinlineShowDelay());
                        count++;
                        StopIconOnTheLine(iconList);
                    }

                    hasPlayFeaturedIcon = true;
                    if (callback != null)
                        callback();
                } while (!playOnceOnly);
                
            }
        }

        /// <summary>
        /// Returns seconds to wait: FiveOfKindAnimation's value when totalWinOfAKind is exactly 5
        /// and the banner exists, else 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5)
            {
                if (fiveOfKind != null)
                    return FiveOfKindAnimation();
            }

            return 0;
        }

        /// <summary>
        /// Returns 0, so callers get no wait from this path while DisplayAllWinLine starts the
        /// visuals.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisableAllLines();

            DisplayAllWinLine(winningLineList);

            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 0.3f;
        }

        /// <summary>
        /// With noFiveOfKindAnimation set, it only returns the configured wait. Otherwise it shows
        /// the banner at unit scale, hides it after 1.5 s, and returns 2 s, so the caller's wait
        /// outlasts the banner by 0.5 s.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }
            else
            {
                fiveOfKind.SetActive(true);
                fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
                StartCoroutine(StopFiveAnimation(1.5f));

                return 2f;
            }
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Walks reels from one end by direction: 1 starts at reel 0, -1 at the last column.
        /// Example: 5 columns, direction -1, 3 symbols gives first 4 and last 2, so it visits 4, 3,
        /// 2 and stops when reelIndex reaches 1. Each icon must be a Room5402SymbolManager; it is
        /// marked winning and set idle-animating. The do-while expects numberOfSymbolWon of at
        /// least 1.
        /// </summary>
        protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
        {
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }

            var iconList = new List<SlotIconManager>();
            iconList.Clear();
            var firstReelIndex = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            var lastReelIndex = (firstReelIndex + (numberOfSymbolWon - 1) * direction);

            var reelIndex = firstReelIndex;
            do
            {
                var rowIndex = GetRowFromWinningLine(line, reelIndex);
                var icon = reels[reelIndex][rowIndex].GetComponent<SlotIconManager>();
                icon.isWinningSymbol = true;
                ((Room5402SymbolManager) icon).AnimateIdleIcon();
                iconList.Add(icon);

                reelIndex += direction;
            }
            while (reelIndex != (lastReelIndex + direction));

            return iconList;
        }

        /// <summary>
        /// Does nothing during a big win. Otherwise it shifts each icon -0.6 on local z and shows
        /// its WinFrame child if present.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            
            foreach (var icon in iconList)
            {
                UnityEngine.Component c = icon;
                // The shift is additive, so two calls without a reset move an icon by -1.2.
                c.transform.localPosition += new Vector3(0, 0, -0.6f);

                var frame = c.transform.Find("WinFrame");
                if (frame != null)
                    frame.gameObject.SetActive(true);
            }
        }

        void PlayDimSymbol()
        {
            // Searches the whole scene, so every SlotIconManager present must be a
            // Room5402SymbolManager or the cast throws.
            var ico = FindObjectsOfType<SlotIconManager>(); 
            foreach (var i in ico) 
                ((Room5402SymbolManager)i).AnimateDimIcon();
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Covers every icon in the scene, not just the last line's, resetting position to
            // OriginalPosition and hiding WinFrame.
            var iconList = FindObjectsOfType<SlotIconManager>();
            foreach (var icon in iconList)
            {
                UnityEngine.Component c = icon;

                c.transform.localPosition = icon.OriginalPosition;

                var frame = c.transform.Find("WinFrame");
                if (frame != null)
                    frame.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides line objects only, leaving sprite alpha and the base cleanup untouched, unlike
        /// DisableAllLines.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; ++i)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            // For a locale other than EN or CN, both groups end up hidden.
            foreach (var item in englishObject)
                item.SetActive(data.localeCode == LocaleCode.EN);
            foreach (var item in chineseObject)
                item.SetActive(data.localeCode == LocaleCode.CN);
        }
    }
}
