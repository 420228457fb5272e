/*
 * Runs a slot room's spin cycle from the reel stop to the end of result presentation. Once the
 * reels stop, OnReelStopped waits while inSpinning, sends the display update and starts
 * ResultPresentation. That coroutine either hands control to a jackpot sequence or presents line
 * wins. Line wins go through five-of-a-kind, dimming, big win or coin count-up, and scatter
 * animation, then a win-line replay or the finish callback. ProcessServerSpinData reads the
 * WinningScatter array before the base parse and stores the scatter symbol, coin win and count in
 * fields that ResetSpinStatus later zeroes. GetSpinInfo stops the win-line and result coroutines
 * before each new spin, and timing mixes coroutines with LeanTween delayed calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room1500SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// BigWinRatio returns this value of 10.
        /// </summary>
        private int bigWinRatioRoom1500 = 10; // ratio used to determine once total has exceeded, it becomes a big win
        protected int scatterSymbol;
        /// <summary>
        /// Set from the last WinningScatter entry. ResultPresentation runs the scatter animation
        /// when it is 2 or more.
        /// </summary>
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;
        /// <summary>
        /// Holds the running StopReelAnimation enumerator so InstantStopReelsSpin can stop that
        /// same instance.
        /// </summary>
        protected IEnumerator stopReelCo;
        /// <summary>
        /// When true, the win-line replay branch runs even if a respin or auto-spin is still
        /// pending.
        /// </summary>
        public bool isDemoMode;
        public float winLineShowDelay;

        /// <summary>
        /// Subscribers receive the jackpot type, the amount and OnFinishPlayWinLineAnimation as the
        /// callback to run when they are done.
        /// </summary>
        new
      public static event JackpotTriggerAction OnTriggerJackpotEventRoom1500;

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            SpecialEventChecking(spinType);
            // All three conditions must hold. With no subscriber, a jackpot result falls through
            // to the normal win path.
            if (OnTriggerJackpotEventRoom1500 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) //has Jackpot
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                // The jackpot path ends here without calling OnFinishPlayWinLineAnimation. That
                // callback is passed to the event handler instead.
                yield break;
            }
            if (totalCoinsWin > 0) //has any win line
            {
                // The returned value is how long to wait before the big win or coin count-up
                // starts. When the line manager finds no five of a kind, the wait is 0.
                float duration = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins();
                DimNotWinningIcon();

                float currentWinlineFxTime = 0;
                // Decided before the wait, from the game mode and total coins.
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);

                // The out value is filled only when the machine implements ICustomAudio. Otherwise
                // it stays 0.
                if (currentSlotMachine is ICustomAudio)//Play Big Sfx audio            
                    ((ICustomAudio)currentSlotMachine).WinLineSfx(out currentWinlineFxTime);
                if (numberOfScatterSymbolsInLine >= 2)
                {
                    DoScatterTriggerEvent();
                }
                yield return new WaitForSeconds(duration);

                // A big win shows the big-win screen instead of the coin loop. totalWin is stored
                // first so that screen can read it.
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    inBigWin = true;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else
                {
                    // UpdateCoinLoop gets 1 for five of a kind and 0 otherwise.
                    if (slotdata.totalWinOfAKind == 5)
                        StartCoroutine(UpdateCoinLoop(1));
                    else
                        StartCoroutine(UpdateCoinLoop(0));
                }

                // For example, a normal spin with reSpin 0 and auto-spin off passes this test. So
                // does any Spin in demo mode. Other spin types finish immediately.
                if (spinType == Type.Spin && ((reSpin <= 0 && !IsAutoSpinAvailable()) || isDemoMode))
                {
                    // The spin button comes back only in the base game with no free spins counted.
                    if (currentMode == GameMode.BaseGame && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton();
                    }

                    if (slotdata.winLineCount > 0)
                    {
                        // Waits winLineShowDelay, stops every icon animation, then replays the
                        // lines. The replay calls OnFinishPlayWinLineAnimation when it ends.
                        yield return new WaitForSeconds(winLineShowDelay);
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                    else
                        OnFinishPlayWinLineAnimation();
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }
        #region Jackpot Handling
        protected override void DoJackpotTriggerEvent()
        {
            // Starts 1 after the call. Its inner sound comes 3 later, at 4 from the start.
            LeanTween.delayedCall(1f, () =>
            {
                LeanTween.delayedCall(3f, () =>
                {
                    audioMixerManager.EnvironmentSfx(audioMixerManager.clip.enterJackpotSfx, false);
                });

                for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
                {
                    for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                    {
                        ReelManager reel = slotReelsObject[colIndex].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);
                        // Icons are matched on the first digit of their number as text. Icon 503
                        // gives "503" and matches; icon 45 does not.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);

                            // The icon scales to 1.2 over 0.5 with an elastic ease, then plays
                            // "5-Animate" and its sound. After another 2.5 it scales back to 1,
                            // around 4 after the call.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    audioMixerManager.JackpotSymbolAnimationSfx(audioMixerManager.clip.jackpotIconSfx);
                                }

                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f);
                                    }
                                });
                            });
                        }
                        else
                        {
                            // Every non-matching icon gets its "symbol" child tinted half grey and
                            // fully opaque.
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        }
                    }
                }
            });
            // Fires at 3, while matching icons are still enlarged, because they only shrink back
            // at about 4.
            LeanTween.delayedCall(3.0f, () =>
            {
                Debug.Log("in jackpot room 1500!!!!");
                OnTriggerJackpotEventRoom1500(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        #endregion

        #region Scatter Handling
        private void DoScatterTriggerEvent()
        {
            // Called after DimNotWinningIcon, so setting the colour to opaque white here puts the
            // scatter icons back in full colour.
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[colIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);

                    // Same first-digit test as the jackpot scan, here matching icons whose number
                    // starts with "4". The sound plays once for each matching icon.
                    if (slotIcon.Icon.ToString().StartsWith("4"))
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1);
                        slotIcon.GetSpriteAnimator().Play("4-Animate");
                        audioMixerManager.ScatterSymbolAnimationSfx(audioMixerManager.clip.freeSpinSlotSfx);
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    }
                }
            }
        }
        #endregion

        //no wait time for 1500
        protected override float InstantReelStopTime()
        {
            return 0f;
        }


        public override void ResetDisplay()
        {
            // The base reset is delayed by 0.5, so code that runs right after this call still sees
            // the old display.
            LeanTween.delayedCall(.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        #region InstantStop
        private void InstantStopReelsSpin(Type spinType)
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            // Stops the pending stop animation and icon processing so they cannot act on reels
            // that are being stopped now.
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }
            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
            audioMixerManager.StopAudioSourceSFX();
            if (currentSlotMachine is ICustomEffect)
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

            for (int reelIndex = 0; reelIndex < currentSlotMachine.Cols(); reelIndex++)
            {
                // The first-reel event fires only once, on column 0. Only LastCol is marked as the
                // last reel.
                if (reelIndex == 0)
                {
                    TriggerFirstReelStopEvent();
                }

                bool isLastReel = (reelIndex == currentSlotMachine.LastCol());
                slotReelsObject[reelIndex].GetComponent<ReelManager>().StopSpinningReel(reelIndex, true, isLastReel, true);
                OnThisReelStop(slotReelsObject[reelIndex], reelIndex);
            }
            // Continues into the same OnReelStopped path that a normal stop uses.
            StartCoroutine(OnReelStopped(spinType));
        }
        #endregion

        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            // The check includes 0.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            // Kept in stopReelCo so that InstantStopReelsSpin can stop this same enumerator.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            // Started rather than awaited, so this coroutine ends while result handling goes on.
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override IEnumerator OnReelStopped(Type spinType)
        {
            audioMixerManager.baseAudio.asSfx.loop = false;
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            // inSpinning is cleared here only in the base game with no jackpot and no auto-spin.
            // In every other case the loop below waits, one frame per pass, until other code
            // clears it.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == GameMode.BaseGame && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            // Stored so GetSpinInfo can stop the presentation if a new spin starts.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0)
        {
            // Earlier win lines and result presentation are stopped before the base class requests
            // the next spin.
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        #region Room1500 Additional Handling
        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Runs before the base parse, so the winningLineList clear inside it happens before
            // base processing and not after it.
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);//base class process middle 3x3 info
        }
        private void ProcessWinningScatterData(string rawJsonData)
        {
            var jsonData = SimpleJSON.JSON.Parse(rawJsonData);
            var winningScatterArr = jsonData["WinningScatter"].AsArray;

            winningLineList.Clear();

            // Every entry overwrites the three fields and appends its coin win to coinsWin. Two
            // entries with CoinsWin 50 and 20 add both to coinsWin, and sCoinWin ends at 20.
            foreach (SimpleJSON.JSONNode winningScatter in winningScatterArr)
            {
                scatterSymbol = winningScatter["Symbol"].AsInt;
                sCoinWin = winningScatter["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningScatter["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        #endregion
        public override void ResetSpinStatus()
        {
            // jackpotType is set to -1 and the scatter fields are zeroed before the base reset
            // runs.
            jackpotType = -1;
            ResetSymbolFramePos();
            ResetWinningScatter();
            base.ResetSpinStatus();
        }
        private void ResetSymbolFramePos()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[colIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);
                    // Only the frame's z is zeroed; x and y are kept.
                    slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x, slotIcon.transform.Find("frame").transform.localPosition.y, 0);
                }
            }
        }

        private void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }


        protected override void CleanFreeSpinCoinWin()
        {
            // The free-spin coin win is cleared after a 0.5 delay.
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        public override void ExitFreeSpinMode()
        {
            // Zeroed before the base exit runs.
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        #region Play icon animations
        private void StopIconAnimate()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[colIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);

                    slotIcon.StopAnimateIcon();
                }
            }
        }
        #endregion

        #region  Dim unwon icon handling
        protected override void DimNotWinningIcon()
        {
            for (int colIndex = 0; colIndex < slotReelsObject.Length; colIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[colIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);

                    // Each icon decides its own highlight or dimming.
                    slotIcon.HighLightWinAndSpecialSymbol();
                }
            }
        }
        #endregion

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // True only with at least two jackpot icons at reel index 3. Two icons seen at reel 2
            // return false.
            if (totalJackpotIcon >= 2 && currentReelIndex == 3)
            {
                return true;
            }
            return false;
        }
        public override int BigWinRatio()
        {
            return bigWinRatioRoom1500;
        }
    }
}
