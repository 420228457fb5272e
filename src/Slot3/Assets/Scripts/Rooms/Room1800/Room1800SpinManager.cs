/*
 * Runs one room's slot presentation on top of ReelSpinManagerV2 by overriding its timing, result,
 * jackpot and free-spin hooks. PreparingReelStop waits a quick-spin-dependent delay and runs
 * StopReelAnimation. OnReelStopped then clears the previous win, waits until inSpinning is false
 * and starts ResultPresentation. That presentation either hands off to DoJackpotTriggerEvent,
 * which animates icons and later raises a static event, or counts coins, highlights wins and plays
 * win lines. GetSpinInfo and GetFreeSpinInfo cancel the stored presentation coroutines
 * (completeActionCO, coResultPresentation) so a new spin never overlaps leftover animation from
 * the last one.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room1800SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Raised by DoJackpotTriggerEvent after a delay with no null check, which is why
        /// ResultPresentation only takes the jackpot path when something is subscribed.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1800;

        private ValbeTia.SlotMachine.Controller.PlayControllerManagerV4 playController;
        /// <summary>
        /// Handle of the delayed win-line step started in OnBigWinFinish; the spin-info methods
        /// stop it so old win lines don't play over a new spin.
        /// </summary>
        private Coroutine completeActionCO;
        private int room1800BigWinRatio = 10;
        /// <summary>
        /// Seconds winning symbols animate before StopIconAnimate runs and win-line playback
        /// begins.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
        /// <summary>
        /// Stays zero here, so DelayForEnableSpinButton adds no wait before the spin button is
        /// re-enabled.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Holds the running StopReelAnimation enumerator so InstantReelStopTime can stop it
        /// mid-way.
        /// </summary>
        protected IEnumerator stopReelCo;
        public GameObject particle;
        public GameObject whiteshine;
        public AudioClip particleSfx;
        protected override void Start()
        {
            base.Start();
            playController = FindObjectOfType<ValbeTia.SlotMachine.Controller.PlayControllerManagerV4>();
            // Quick spin always starts off when this manager starts, and the settings toggle is
            // redrawn to match.
            IsQuickSpin = false;
            delayEnableSpinTime = 0f;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }
        
        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable so a disabled manager no longer reacts to
            // big-win events.
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        private void OnDisable()
        {
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        private void OnBigWinFinish(bool isShow)
        {
            // Acts only when the big-win display reports isShow false and there is a win outside
            // free spin mode: after 0.1s all wins are shown and dimmed, then after
            // symbolAnimationTime icon animation stops and win lines play.
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is Sound.ICustomAudioV2)
                {
                    ((Sound.ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    // Only this inner coroutine is stored, so a following spin can cancel the
                    // pending win-line playback.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }));
                }));
            }

            // In free spin mode the wins are re-shown and dimmed but no win-line playback is
            // started here.
            if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is Sound.ICustomAudioV2)
                {
                    ((Sound.ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                }));
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Order matters: special events are checked first, then the jackpot hand-off, then coin
        /// counting, highlighting, an optional big win and finally win lines or the finish
        /// callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            // All three must hold: a subscriber, a jackpot type other than NONE, and a positive
            // jackpot amount. The yield break skips coin presentation, and
            // OnFinishPlayWinLineAnimation reaches the event as its callback instead.
            if (OnTriggerJackpotEventRoom1800 != null
                && jackpotType != (int)JACKPOT_TYPE.NONE
                && slotdata.jackpotAmount > 0)
            {
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent();

                DoJackpotTriggerEvent();
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    // Setting inBigWin makes DimNotWinningIcon return early, so a big win is shown
                    // without dimming.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(audioMixerManager.clip.reelWildSFX[audioMixerManager.clip.reelWildSFX.Length - 1]);
                    yield return new WaitForSeconds(1);
                }

                // A five-symbol win passes 2.5 to UpdateCoinLoop instead of its default argument;
                // both run alongside this coroutine rather than being awaited.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop());
                }

                // A positive delay pauses 0.5s longer than returned, e.g. 1.5 waits 2.0s, before
                // the general win sound and highlighting.
                float delay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is Sound.ICustomAudioV2)
                {
                    ((Sound.ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }

                if (delay > 0)
                {
                    yield return new WaitForSeconds(delay + 0.5f);
                }

                if (currentSlotMachine is Sound.ICustomAudioV2)
                {
                    ((Sound.ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }
                ShowAllWins();
                DimNotWinningIcon();

                if (isBigWin)
                {
                    Debug.Log("BIG WIN");

                    // totalWin is copied into slotdata before the event fires so listeners read
                    // the current amount.
                    slotdata.totalWin = totalCoinsWin;
                    ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent();
                    currentSlotMachine.ShowBigWin();
                }

                // Only a manual spin with no respin pending and no autospin shows the spin button
                // (normal mode, no free spins pending) and plays win lines itself; every other
                // case calls OnFinishPlayWinLineAnimation at once so the automatic flow continues.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL)
                    {
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            SM_PlayControllerManager.ShowSpinButton();
                        }
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);
                    StopIconAnimate();
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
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

        /// <summary>
        /// Two independent timers: after 1s every icon whose value text starts with "5" is brought
        /// to z -0.8, plays a sound, bounces to 1.2 scale, plays "5-Animate", and 2.5s later
        /// bounces back. The pop ends at 1 + 0.5 + 2.5 + 0.5 = 4.5s, before the event fires at
        /// 5.5s.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                DimNotWinningIcon();

                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);

                        // Matching is by the text of Icon, so any value whose digits begin with 5
                        // qualifies, not just 5 itself.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                // The slotIcon null checks run after slotIcon has already been
                                // dereferenced on the line above.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce);
                                    }
                                });

                            });
                        }
                    }
                }
            });

            float delay = 5.5f;
            LeanTween.delayedCall(delay, () =>
            {
                OnTriggerJackpotEventRoom1800(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Walks every reel and every row the machine reports and stops each icon's animation.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    var spinObj = reelManager.GetSlotIconManagerOnRow(j);
                    spinObj.StopAnimateIcon();
                }
            }
        }

        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (playController != null)
            {
                // Resets the play controller's buttons to their normal state after the quick-spin
                // toggle changes.
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return room1800BigWinRatio;
        }

        /// <summary>
        /// Stops the reel-stop and icon-selection coroutines, resets the first reel's stats and any
        /// custom reel climax; returning 0 adds no extra wait.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

            if (currentSlotMachine is Extra.ICustomEffect)
            {
                ((Extra.ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            return 0f;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        public override void ExitFreeSpinMode()
        {
            // Win total is zeroed before base.ExitFreeSpinMode runs so the exit starts from no
            // carried-over win.
            totalCoinsWin = 0;

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            base.ExitFreeSpinMode();
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            // variable for stop reelManager time
            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);

            // Stored before starting so InstantReelStopTime can interrupt it; OnReelStopped starts
            // only after it completes.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            StartCoroutine(OnReelStopped(spinType));
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // GameId must parse as an integer or int.Parse throws. Game id 400 or above with
            // autospin, or free mode, switches quick spin on and returns 0.2s; otherwise 0.5s when
            // quick spin is off and 0.2s when on.
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();

                return 0.2f;
            }
            else if (!IsQuickSpin == true)
            {
                return 0.5f;
            }
            else
            {
                return 0.2f;
            }
        }

        protected override float ReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }

        /// <summary>
        /// Fixed 0.15s taken off reel wait time when quick spin is on.
        /// </summary>
        protected override float DeductQuickSpinReelWaitTime()
        {
            // deduct one reel wait time
            return 0.15f;
        }

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            // The previous win is cleared from both controllers before presentation, so coin text
            // never shows a stale amount.
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            // stop sfx audiosource
            audioMixerManager.StopAudioSourceSFX();

            // inSpinning is cleared here only for a manual normal-mode spin without a jackpot;
            // otherwise the loop below waits, one frame per iteration, until other code clears it.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();
            // Stored so GetSpinInfo and GetFreeSpinInfo can stop it if a new spin starts first.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Stops win-line audio, the pending OnBigWinFinish step, win-line coroutines and the
        /// running presentation before requesting the next spin from the base class.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            // If reels are still spinning, the cleanup above still happens but no new free spin is
            // requested.
            if (!inSpinning)
            {
                yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
            }
        }

        /// <summary>
        /// During a big win nothing is changed. Otherwise each icon gets
        /// HighLightWinAndSpecialSymbol and winning icons are set to z -0.6, while jackpot and
        /// free-spin highlights elsewhere use -0.8.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }

            float winZ = -0.6f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager spinObj = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    spinObj.HighLightWinAndSpecialSymbol();
                    if (spinObj.isWinningSymbol)
                    {

                        spinObj.transform.localPosition = new Vector3(spinObj.transform.localPosition.x, spinObj.transform.localPosition.y, winZ);
                    }
                }
            }
        }
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Highlighting runs first; the base enumerator is returned unstarted, so the caller
            // drives it.
            HighLightFreeSpinSymbol();
            return base.EnterFreeSpinEffect(callFromLogin);
        }
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager spinObj = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    spinObj.GetSpriteAnimator().StopAndResetFrame();
                    spinObj.HighLightWinAndSpecialSymbol();
                    // Icons with value 2 are set to z -0.8 after every icon's animation frame is
                    // reset.
                    if (spinObj.Icon == 2)
                    {
                        spinObj.transform.localPosition = new Vector3(spinObj.transform.localPosition.x, spinObj.transform.localPosition.y, -0.8f);
                    }
                }
            }

        }
        /// <summary>
        /// Needs a reel at currentReelIndex + 1 and only fires while that reel still spins: two or
        /// more jackpot icons exactly at reel index 1, or two or more free-spin icons at index 1 or
        /// above. For example, index 2 with 2 free-spin icons and reel 3 spinning returns true.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (slotReelsObject[currentReelIndex + 1].GetComponent<ReelManagerV3>().isSpinning)
            {
                if (totalJackpotIcon >= 2 && currentReelIndex==1)
                {
                    return true;
                }

                if (totalFreeSpinIcon >= 2 && currentReelIndex>=1)
                {
                    return true;
                }
            }
            return false;
        }
        public override void ChangeIntoFreeSpin()
        {
            float delay = 0f;

            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }
            // Only the first free spin plays the transformation: every symbol is grayed, and reels
            // 1 and 3 convert row by row, one second apart; the panel then opens after 4s instead
            // of immediately.
            if (slotdata.freeSpinCurrentCount == 1)
            {
                audioMixerManager.PlaySfx(particleSfx);
                delay = 4f;
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    // Rows are fixed at five here instead of using currentSlotMachine.Rows(), so a
                    // reel must expose rows 0 to 4.
                    for (int j = 0; j < 5; j++)
                    {
                        SlotIconManager spinObj = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                        spinObj.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                        if (i == 1 || i == 3)
                        {
                            StartCoroutine(delayfunction(j * 1.0f, spinObj.GetSymbolObject(), spinObj, j));

                        }
                    }
                }
            }

            LeanTween.delayedCall(base.gameObject, delay, () =>
            {
                if (SM_FreeSpinControllerManager.Instance != null)
                {
                    SM_FreeSpinControllerManager.Instance.ShowPanel(true);
                }
            });
            
        }

        /// <summary>
        /// Row 4 is restored and set to icon 1 at once without a particle. Rows 0 to 3 wait their
        /// delay, spawn a particle beside the symbol, shrink it over 0.5s, restore color and set
        /// icon 1, then regrow over 0.2s. Row 3 finishes at 3 + 0.2 + 0.5 + 0.8 = 4.5s, just after
        /// the 4s panel delay.
        /// </summary>
        IEnumerator delayfunction(float time, GameObject symbol, SlotIconManager sloticon, int i)
        {
            if (i == 4)
            {
                symbol.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1f);
                sloticon.Icon = 1;
            }
            else
            {
                yield return new WaitForSeconds(time);
                GameObject particleObject = Instantiate(particle);
                particleObject.transform.SetParent(symbol.transform.parent);
                particleObject.transform.localPosition = new Vector3(0, 0, 0);


                yield return new WaitForSeconds(0.2f);
                LeanTween.scale(symbol, new Vector2(0, 0), 0.5f);
                yield return new WaitForSeconds(0.5f);
                symbol.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                sloticon.Icon = 1;
                yield return new WaitForSeconds(0.8f);
                LeanTween.scale(symbol, new Vector2(1, 1), 0.2f);
                
                // The particle is destroyed as soon as the regrow tween starts, without waiting
                // for the tween to finish.
                Destroy(particleObject);
            }
        }
    }
}
