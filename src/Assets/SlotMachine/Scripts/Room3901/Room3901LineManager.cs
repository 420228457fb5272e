/*
 * Drives the win presentation for this room's slot machine on top of LineManagerV3. It hides or
 * restores line visuals, lifts and animates winning symbols, shows the largest multiplier, plays
 * the five-of-a-kind banner, and cycles through winning combinations with sound. Winning positions
 * arrive as per-column row indices and are turned into reel cells by flipping the row (Rows() - 1
 * - row); the wild check uses the same mapping. The multiplier object is hidden in Awake and
 * DisableAllLines, shown again by ShowWinningSymbols, and its text is cleared by ResetWinInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room3901LineManager : LineManagerV3 {

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;
        public GameObject multiplierObj;
        public GameObject multiplierText;
        /// <summary>
        /// Seconds reported to the caller by FiveOfKindAnimation (plus 0.5); the banner itself is
        /// hidden by StopFiveAnimation after a fixed 2 seconds.
        /// </summary>
        public float fiveOfKindStopTime = 2f;

        protected override void DisableAllLines()
        {
            OnCleanUp();

            // reelsLine is read with the same index as reelsSymbols, so it must hold at least as
            // many entries.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    // Puts alpha back to 1 and keeps the sprite's own RGB.
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }

            // The multiplier panel stays hidden until ShowWinningSymbols turns it on again.
            multiplierObj.SetActive(false);
        }

        public override void ResetWinInfo()
        {
            multiplierText.GetComponent<TextMeshProUGUI>().text = "";
            base.ResetWinInfo();
        }

        /// <summary>
        /// Returns every pay line marker to its idle look: idle objects shown, win objects hidden.
        /// </summary>
        void ResetLineNumber()
        {
            foreach (var obj in payLineIdleObject)
            {
                obj.SetActive(true);
            }
            foreach (var obj in payLineWinObject)
            {
                obj.SetActive(false);
            }
        }

        protected override void Awake() {
            base.Awake();
            fiveOfKind.SetActive(false);
            // The banner starts hidden at z 60; FiveOfKindAnimation only activates and rescales it
            // and does not move it.
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            multiplierObj.SetActive(false);
            ResetLineNumber();
        }

        /// <summary>
        /// Marks and animates every cell of every winning combination at once, tracks the highest
        /// multiplier among them, and always returns 0.
        /// </summary>
        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList) {
            int biggestMultiplier = 1; //init input multiplier make all win have multi is 1
            for (int i = 0; i < winningSymbolList.Count; i++) { //loop all wining line
                for (int j = 0; j < winningSymbolList[i].Position.Length; j++) { //loop all position each winning line
                    StringBuilder sb = new StringBuilder();
                    // Only the first Cols() entries of a position are used, so longer arrays are
                    // cut to the machine's width.
                    for (int k = 0; k < Mathf.Min(winningSymbolList[i].Position[j].Length, currentSlotMachine.Cols()); k++) { //loop all col in reel to check num win symbol
                        int row = winningSymbolList[i].Position[j][k];
                        sb.Append(row);
                        // Row indices count from the opposite end to the reel array: with 3 rows,
                        // row 0 maps to displayRow 2.
                        int displayRow = currentSlotMachine.Rows() - 1 - row;
                        var s = reels[k][displayRow].GetComponent<Slot3901SymbolManager>(); //get real win syymbol
                        // Setting z to -0.6 is undone when StopAllAdditionalIconAnimation restores
                        // OriginalPosition.
                        s.transform.localPosition = new Vector3(s.transform.localPosition.x, s.transform.localPosition.y, -0.6f);
                        s.isWinningSymbol = true;
                        s.AnimateIcon();
                    }
                }
                if (biggestMultiplier < winningSymbolList[i].HighestMultiplier) {
                    biggestMultiplier = winningSymbolList[i].HighestMultiplier;
                }
            }

            // Because the value starts at 1, the shown multiplier is at least x1; with line
            // multipliers 2 and 3 it shows x3.
            if (biggestMultiplier > 0) {
                multiplierObj.SetActive(true);
                // The "<sprite name=x>" tag is TextMeshPro rich text that draws a sprite before
                // the number.
                multiplierText.GetComponent<TextMeshProUGUI>().text = $"<sprite name=x>{CommonFunction.TranslateNumberToText(biggestMultiplier)}";
                GameAudioManager.GetInstance<Room3901AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3901AudioManager>().multiplySfx);
            }

            return 0;
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Returns the banner duration for the first entry with five of a kind and writes that
        /// count to slotdata first; with no such entry, or no banner object, it returns 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null)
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

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// With the default fiveOfKindStopTime of 2, the caller waits 2.5 seconds.
        /// </summary>
        protected override float FiveOfKindAnimation() {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(2f));
            
            return fiveOfKindStopTime + 0.5f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {

            // Icons are left in place while a big win is running.
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (SlotIconManager slotIconManager in iconList)
            {
                // The shift is relative to the current position; StopAllAdditionalIconAnimation
                // puts each icon back at its OriginalPosition.
                slotIconManager.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene for active SlotIconManager objects, not only this machine's
            // reels.
            foreach (var slotIconManager in FindObjectsOfType<SlotIconManager>())
            {
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;

                var winFrame = slotIconManager.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

                slotIconManager.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Shows each combination for delayTime seconds, then starts over; the loop has no exit, so
        /// the caller has to stop the coroutine.
        /// </summary>
        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<WinningSymbol> winningSymbolList) {
            bool isFirstTime = true;
            while (true) { // loop forever
                for (int i = 0; i < winningSymbolList.Count; ++i)
                {
                    StopIconAnimate();
                    ShowWinAtPosition(winningSymbolList[i].Position);
                    if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null)
                    {
                        currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                    }

                    //Play sfx
                    if (isFirstTime)
                    {
                        // -1 means no symbol sound for this combination.
                        var playJackpotSfx = -1;
                        //In case of winning JP symbol
                        if (winningSymbolList[i].Symbol > 200 && winningSymbolList[i].Symbol < 206)
                        {
                            // Symbols 201 to 205 map to sound indices 0 to 4, so symbol 203 plays
                            // index 2.
                            playJackpotSfx = winningSymbolList[i].Symbol - 201;
                        }
                        else if (HaveWildInWinningSymbol(winningSymbolList[i].Position))
                        {
                            // Index 5 is used for combinations that hold a wild but no jackpot
                            // symbol.
                            playJackpotSfx = 5;
                        }

                        if (playJackpotSfx != -1)
                        {
                            GameAudioManager.GetInstance<Room3901AudioManager>().PlaySymbolSfx(playJackpotSfx);
                        }
                            
                    }
                    
                    //Event to inher manager detect specify winning symbol to play
                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);
                    yield return new WaitForSeconds(delayTime);
                }

                // Runs after each full pass. Symbol sounds above only play on the first pass, and
                // this line sound plays at the end of every pass.
                var lineSfx = GameAudioManager.GetInstance<Room3901AudioManager>().clip.lineSfx[0];

                GameAudioManager.GetInstance<Room3901AudioManager>().asWinLine.clip = lineSfx;
                GameAudioManager.GetInstance<Room3901AudioManager>().asWinLine.Play();
                isFirstTime = false;
            }
        }

        /// <summary>
        /// Returns true as soon as any covered cell holds icon 1 or an icon from 10 to 19, which
        /// includes the 10 to 16 icons that the reel manager puts in place of icon 1 during free
        /// spins.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            { //loop all position each winning line
                StringBuilder sb = new StringBuilder();
                for (int k = 0; k < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); k++)
                { //loop all col in reel to check num win symbol
                    int row = position[i][k];
                    sb.Append(row);
                    int displayRow = currentSlotMachine.Rows() - 1 - row;
                    var s = reels[k][displayRow].GetComponent<SymbolManager>();

                    if (s.Icon == 1 || (s.Icon >= 10 && s.Icon < 20))
                        return true;
                }
            }
            return false;
        }
    }
}
