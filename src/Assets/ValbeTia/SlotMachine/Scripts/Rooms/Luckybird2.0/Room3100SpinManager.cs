/*
 * Runs the spin cycle for one slot room on top of ReelSpinManagerV2. It stops the reels column by
 * column, with optional climax effects, waits for the last reel, then presents the result as a
 * jackpot sequence, a big win, an ordinary win or no win. Free spins go through a side-choice
 * panel: PlayerSideChoose sets freeSpinType, which is sent back in FreeSpinRequestData and written
 * into each reel's randomFSIconPool, and ProcessFreeSpinData restores it from login data. Handles
 * to in-flight coroutines are kept so that an instant stop or a new spin request can cancel them
 * first. The reelManager array is filled in Start and indexed by column, and most methods rely on
 * it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

using ValbeTia.Net;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;

using SimpleJSON;
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Overrides base spin hooks to set this room's timing, win presentation, climax rules and
    /// free-spin side selection; much of the flow runs through coroutines and LeanTween delayed
    /// calls rather than direct returns.
    /// </summary>
    public class Room3100SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// The on trigger jackpot event room3100.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3100;

        /// <summary>
        /// The free spin selection.
        /// </summary>
        public Room3100ChooseFreeSpin freeSpinSelection;

        /// <summary>
        /// Audio resource
        /// </summary>
        [Space(10)]
        public AudioClip bonusTransitionSfx;
        /// <summary>
        /// Played when the delayed step of PlayerSideChoose runs, just before the free spin button
        /// is pressed.
        /// </summary>
        public AudioClip freespinTransitionSfx;
        /// <summary>
        /// Played when a big win is detected, before the bigWinHoldTime pause.
        /// </summary>
        public AudioClip alertSfx;

        /// <summary>
        /// Returned unchanged by BigWinRatio, so the ratio is 10 in every mode.
        /// </summary>
        private int room2700BigWinRatio = 10;

        [Space(10)]
        public EasyFontTextMesh totalWinTxt;

        #region coroutine stop
        /// <summary>
        /// Kept as an IEnumerator rather than a Coroutine because PreparingReelStop yields on it
        /// and PrepareInstantStop stops it through the same enumerator.
        /// </summary>
        protected IEnumerator stopReelCo;
        /// <summary>
        /// Set by the delayed step in OnBigWinFinish; GetSpinInfo and GetFreeSpinInfo stop it so a
        /// pending win animation does not start during the next spin.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// Started by PreparingReelStop once all reels have stopped; PrepareInstantStop stops it.
        /// </summary>
        private Coroutine onReelStoppedCo;
        #endregion

        /// <summary>
        /// The expand respin wait time.
        /// </summary>
        public float expandRespinWaitTime = 6.0f;
        /// <summary>
        /// Base gap between two reel stops; quick spin subtracts deductReelWaitTime, so with these
        /// defaults the gap is 0.3 s normally and 0.2 s in quick spin.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin whether or not quick spin is on, and used as the
        /// pause before the reels begin stopping.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Pause after the alert sound on a big win, before the five-of-a-kind check and the big
        /// win display.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        /// <summary>
        /// Returned by BonusTimeDelay.
        /// </summary>
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// How long the extra free spin banner stays up; ShowExtraFreeSpin adds 0.5 s when the win
        /// is not a big win, so 1.0 s becomes 1.5 s.
        /// </summary>
        public float freespinRetriggerDelayTime = 1.0f;
        /// <summary>
        /// Used both as the wait before win symbol animation starts and as the length passed to
        /// PlayWinSymbolAnimation.
        /// </summary>
        float symbolAnimationTime = 2f;
        /// <summary>
        /// Returned by DelayForEnableSpinButton; Start sets it to 0.
        /// </summary>
        private float delayEnableSpinTime = 0f;

        private int totalWinLeanTweenId;
        /// <summary>
        /// 0 means no free spin side chosen yet; PlayerSideChoose sets it to choice + 5,
        /// ProcessFreeSpinData loads it from the server's FreeType field, and ExitFreeSpinMode
        /// resets it to 0.
        /// </summary>
        private int freeSpinType;

        /// <summary>
        /// One entry per slotReelsObject, in the same order, so index i is column i.
        /// </summary>
        private ReelManagerV3[] reelManager;

        // Controller
        private Room3100PlayController playController;

        #region Unity
        /// <summary>
        /// base.Start runs first so inherited fields such as slotReelsObject and settingManager are
        /// ready before they are read here.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0.0f;

            playController = FindObjectOfType<Room3100PlayController>();

            // Quick spin always starts off; the settings toggle is then updated so it matches.
            IsQuickSpin = false;
            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            // preload reel manager components
            this.reelManager = new ReelManagerV3[this.slotReelsObject.Length];
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                this.reelManager[i] = this.slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Subscribes to the selection panel and to the big win and reel-complete events;
        /// freeSpinSelection is dereferenced without a check, so it has to be assigned before the
        /// object is enabled.
        /// </summary>
        private void OnEnable()
        {
            freeSpinSelection.ChooseSide += this.PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent += this.OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        /// <summary>
        /// Removes exactly the handlers added in OnEnable so the static events stop calling into a
        /// disabled instance.
        /// </summary>
        private void OnDisable()
        {
            freeSpinSelection.ChooseSide -= this.PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent -= this.OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }
        #endregion

        #region method
        /// <summary>
        /// Win symbols are processed before the spin result, so the winning symbol list is filled
        /// before the result handling that follows.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            this.ProcessWinSymbols(jsonData);
            this.ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// Handles the big win popup closing (isShow false) and ignores it opening. In the base
        /// game with a coin win it shows all wins after 0.1 s, then after symbolAnimationTime
        /// either plays symbol animation or, when free spins are pending, finishes the win line
        /// stage. When entering free spin mode it only shows and dims the wins; the free spin entry
        /// flow continues from there.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)this.currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(this.OnCompleteAction(0.1f, () =>
                {
                    this.ShowAllWins();

                    // The wild sound is skipped while inBigWin is still set.
                    if (!inBigWin) this.PlayHighSymbolSfx();
                    this.DimNotWinningIcon();

                    // Stored so that a new spin request can stop this second delayed step before
                    // it runs.
                    this.completeActionCO = StartCoroutine(this.OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            this.PlayWinSymbolAnimation(symbolAnimationTime);
                        }
                        else
                        {
                            this.OnFinishPlayWinLineAnimation();
                        }
                    }));

                    // The spin button comes back as soon as the wins are shown, not after the
                    // symbol animation.
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)this.currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(this.OnCompleteAction(0.1f, () =>
                {
                    this.ShowAllWins();

                    if (!inBigWin) this.PlayHighSymbolSfx();
                    this.DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Play win symbol sfx.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            // Scans every cell; the flag makes the wild sound play at most once, however many
            // winning wilds are on screen.
            bool isSFXPlayed = false;
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!isSFXPlayed && slotIcon.Icon == SlotSymbol.WILD && slotIcon.isWinningSymbol)
                    {
                        isSFXPlayed = true;
                    }
                }
            }

            if (isSFXPlayed)
            {
                this.audioMixerManager.WildSymbolAnimationSfx(this.audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Replaces the base bonus icon animation with nothing for this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
            // nothing at room3100
        }

        /// <summary>
        /// Results the presentation.
        /// </summary>
        /// <returns>The presentation.</returns>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Picks one presentation branch: jackpot, coin win (big or normal) or no win. In free
            // spin mode with no side chosen yet and not entering free spins, freeSpinTotalCount is
            // forced to 1, so the checks on it below take the free-spin path and call
            // OnFinishPlayWinLineAnimation instead of playing symbol animation.
            if (currentMode == SourceOfWin.FreeSpin && freeSpinType == 0 && !enterFreeSpinMode)
            {
                slotdata.freeSpinTotalCount = 1;
            }

            this.SpecialEventChecking(spinType);

            // All three conditions must hold; a jackpot with no event subscriber or a zero amount
            // falls through to the coin-win branch.
            if (OnTriggerJackpotEventRoom3100 != null && this.jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);

                this.DoJackpotTriggerEvent();

            }
            else if (totalCoinsWin > 0)
            {
                bool isItBigWin = this.IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    // Marks the big win early so that DimNotWinningIcon and the wild sound step
                    // aside for the big win display.
                    this.inBigWin = true;

                    audioMixerManager.PlaySfx(this.alertSfx);
                    yield return new WaitForSeconds(this.bigWinHoldTime);
                }
                else
                {
                    // The coin counter coroutine is started, not awaited, so it runs alongside the
                    // rest of this method; on a five-of-a-kind it is passed 2.5 instead of 0.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(this.UpdateCoinLoop(2.5f));
                    }
                    else
                    {
                        StartCoroutine(this.UpdateCoinLoop(0f));
                    }
                }

                // The returned duration controls an extra pause: for example 2 s becomes a 2.5 s
                // wait before the general win sound, and 0 means no pause.
                float fiveOfKindDuration = this.reelsLineManager.CheckFiveOfAKind(this.winningSymbolsList);
                if (this.currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)this.currentSlotMachine).FiveOfAKindSfx();
                }

                if (fiveOfKindDuration > 0)
                {
                    yield return new WaitForSeconds(fiveOfKindDuration + 0.5f);
                }

                if (this.currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)this.currentSlotMachine).GeneralWinSfx();
                }
                // For a normal win the lines and wild sound appear here; for a big win
                // OnBigWinFinish shows them after the popup closes.
                if (!inBigWin)
                {
                    this.ShowAllWins();
                    this.PlayHighSymbolSfx();
                }
                this.DimNotWinningIcon();

                // totalWin is written before the big win event fires, so handlers of that event
                // read this spin's amount.
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    this.currentSlotMachine.ShowBigWin();
                }

                // Only a manual spin with no respin left and no auto spin waits and plays symbol
                // animation; any other case finishes the win line stage at once so the next
                // automatic step can proceed.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !this.IsAutoSpinAvailable())
                {
                    // The spin button returns here only in paid mode with no free spins pending.
                    if (currentMode == SourceOfWin.Pay && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    yield return new WaitForSeconds(this.symbolAnimationTime);
                    // Big wins skip this step because OnBigWinFinish schedules their animation.
                    if (!isItBigWin)
                    {
                        if (slotdata.freeSpinTotalCount > 0)
                        {
                            this.OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            this.PlayWinSymbolAnimation(this.symbolAnimationTime);
                        }
                    }
                }
                else
                {
                    this.OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No jackpot and no coins: the win line stage finishes immediately.
                this.OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Shows all wins.
        /// </summary>
		protected override float ShowAllWins()
        {
            // Fires the all-win-line update event first, then returns the display duration
            // reported by reelsLineManager for the current winning symbol list.
            Debug.Log("Show All Winning Symbols");
            SlotMachineEvent.DoUpdateAllWinLine();
            return this.reelsLineManager.ShowWinningSymbols(this.winningSymbolsList);
        }

        /// <summary>
        /// Checks the free spin.
        /// </summary>
        /// <returns>The free spin.</returns>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            // inChecking works as a simple lock: a second run waits here, one frame at a time,
            // until the first clears it at the end.
            while (this.inChecking)
            {
                yield return true;
            }

            this.inChecking = true;
            // On a retrigger the banner is shown and PrepareNextFreeSpin is called later from
            // ShowExtraFreeSpin's delayed callback, not from this method; the lock is cleared
            // straight after this branch, while the banner is still up.
            if (this.addFreeSpins > 0)
            {
                // GameId "4" only: the puke animation starts and runs alongside the rest of this
                // branch.
                if (this.GameId == "4")
                {
                    SM_PukeAnimationManager pukeManager = FindObjectOfType<SM_PukeAnimationManager>();
                    StartCoroutine(pukeManager.PlayPukeAnimation());
                }

                this.PlayExtraFreeSpinSFX();
                this.inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();

                if (TextExtraFreeSpin() != null)
                {
                    // For example addFreeSpins of 3 shows "+ 3".
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + this.addFreeSpins;
                }

                this.ShowExtraFreeSpin();

                if (this.FadeBackground() != null)
                {
                    // Fades the background to half alpha over 1 s behind the banner.
                    LeanTween.alpha(this.FadeBackground(), 0.5f, 1.0f);
                }
            }
            else if (remainingFreeSpin >= 0)
            {
                // Without a retrigger, waits resultWaitWin after a winning spin or
                // resultWaitNormal otherwise, both read from the machine's customOption, before
                // preparing the next free spin.
                if (slotdata.totalWin > 0)
                {
                    yield return new WaitForSeconds(this.currentSlotMachine.customOption.resultWaitWin);
                }
                else
                {
                    yield return new WaitForSeconds(this.currentSlotMachine.customOption.resultWaitNormal);
                }

                this.PrepareNextFreeSpin();
            }
            else
            {
                // A negative remainingFreeSpin skips the wait and prepares the next free spin at
                // once.
                this.PrepareNextFreeSpin();
            }

            this.inChecking = false;
        }

        /// <summary>
        /// Enables the free spin button.
        /// </summary>
		protected override void EnableFreeSpinButton()
        {
            // The free spin button appears only in free spin mode with spins left and no retrigger
            // banner pending, since ShowExtraFreeSpin handles that case.
            if (this.slotdata.freeSpinTotalCount > 0 && this.currentMode == SourceOfWin.FreeSpin && this.addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        protected override void PlayExtraFreeSpinIconAnimation()
        {
            // Reuses the same left-to-right bonus and wild highlight as entering free spins.
            this.CheckFreeSpinSymbolToHighlight();
        }

        /// <summary>
        /// Shows the extra free spin.
        /// </summary>
		protected override void ShowExtraFreeSpin()
        {
            // The delayed call is attached to the banner object. Example: with
            // freespinRetriggerDelayTime 1.0 the banner closes after 1.5 s for a normal win and
            // after 1.0 s for a big win, then the next free spin is prepared.
            this.extraFreeSpin.SetActive(true);
            LeanTween.delayedCall(this.extraFreeSpin, this.freespinRetriggerDelayTime + (this.IsBigWin(currentMode, totalCoinsWin) ? 0f : 0.5f), delegate ()
            {
                this.HideExtraFreeSpin();
                this.PrepareNextFreeSpin();
            });
        }

        /// <summary>
        /// Hides the extra free spin.
        /// </summary>
		protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// Do the jackpot trigger event.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            // After 1 s, dims non-winning icons and plays the jackpot effect on every icon whose
            // Icon text starts with "5". The timeline for each such icon: pulled to z -0.8, scaled
            // to 1.2 by 1.5 s, "5-Animate" started, scaled back from 4.0 s to 4.5 s. A separate
            // 5.5 s timer raises OnTriggerJackpotEventRoom3100 after that.
            LeanTween.delayedCall(this.gameObject, 1, delegate ()
            {
                DimNotWinningIcon();

                for (int i = 0; i < this.reelManager.Length; i++)
                {
                    for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);

                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            // bring jackpot icon closer to the camera
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            // The jackpot icon sound plays once for each matching icon, so several
                            // jackpot icons start it several times in the same frame.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            // scale up jackpot icon + animation
                            LeanTween.scale(slotIcon.gameObject, new UnityEngine.Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
                                () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    }

                                    // return jackpot icon to its original scale
                                    LeanTween.delayedCall(slotIcon.gameObject, 2.5f, delegate ()
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new UnityEngine.Vector3(1.0f, 1.0f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                        }
                                    });

                                    LeanTween.delayedCall(slotIcon.gameObject, 3.5f, delegate ()
                                    {
                                    });
                                }
                            );
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, delegate ()
                {
                    // This timer runs independently of the per-icon tweens and fires whether or
                    // not any icon matched.
                    OnTriggerJackpotEventRoom3100(this.jackpotType, this.slotdata.jackpotAmount, this.OnFinishPlayWinLineAnimation);
                }
            );
        }

        /// <summary>
        /// Stop Jackpot icon animation
        /// </summary>
        void StopIconAnimate()
        {
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;

                    Transform winFrame = slotIcon.transform.Find("WinFrame");
                    if (winFrame != null)
                        winFrame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Updates the quick spin state.
        /// </summary>
		protected override void UpdateQuickSpinState()
        {
            // Both targets are optional; each is updated only when present, the controller by
            // resetting its buttons to the normal state.
            if (this.settingManager != null)
            {
                this.settingManager.UpdateToggleButton(this.IsQuickSpin, this.settingManager.toggleQuickSpinObject);
            }

            if (this.playController != null)
            {
                this.playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return room2700BigWinRatio;
        }

        /// <summary>
        /// Instants the reel stop time.
        /// </summary>
        /// <returns>The reel stop time.</returns>
		protected override float InstantReelStopTime()
        {
            // Resets the stats on the first reel's manager only, clears any custom reel climax,
            // and returns 0 as the stop time.
            reelManager[0].ResetStats();

            if (this.currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            return 0;
        }

        public override void ResetDisplay()
        {
            // Clearing runs as a coroutine, so the display is not yet reset when this method
            // returns.
            StartCoroutine(this.CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(this.CleanFreeSpinPlayControllerCoin());
        }

        public override void ExitFreeSpinMode()
        {
            // Resetting freeSpinType to 0 makes the next free spin entry show the side selection
            // panel again; audioMixerManager is cast to Room3100AudioManager, so it has to be that
            // type here.
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            audioMixerManager.PlaySfx(((Room3100AudioManager)this.audioMixerManager).enterBasespinSfx);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Gets the free spin request data.
        /// </summary>
        /// <returns>The free spin request data.</returns>
        protected override ValbeTia.Net.SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            // FreeType carries the chosen side to the server; GameId is parsed with int.Parse, so
            // it has to be a numeric string.
            return new SlotFreeSpinConnector.FreeSpinRequestOcean()
            {
                ProtocolVersion = this.currentSlotMachine.protocolVersion,
                SessionId = this.sessionId,
                Client = (int)Shell.Data.Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(this.GameId),
                FreeType = this.freeSpinType
            };
        }

        /// <summary>
        /// Preparings the reel stop.
        /// </summary>
        /// <returns>The reel stop.</returns>
		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            // Waits the quick spin delay, runs StopReelAnimation to the end, then starts
            // OnReelStopped; both handles are kept so PrepareInstantStop can cut either stage
            // short.
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitTime = this.GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);

            this.stopReelCo = this.StopReelAnimation();
            yield return this.StartCoroutine(this.stopReelCo);

            this.onReelStoppedCo = this.StartCoroutine(this.OnReelStopped(spinType));
        }

        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            // The three stop-related coroutines are halted before the base instant stop, so none
            // of their later steps run after the reels are forced to stop.
            if (this.stopReelCo != null)
            {
                this.StopCoroutine(this.stopReelCo);
            }

            if (this.onReelStoppedCo != null)
            {
                this.StopCoroutine(this.onReelStoppedCo);
            }

            if (this.coProcessSlotSelectedIcon != null)
            {
                this.StopCoroutine(this.coProcessSlotSelectedIcon);
            }

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops the reel animation.
        /// </summary>
        /// <returns>The reel animation.</returns>
		protected override IEnumerator StopReelAnimation()
        {
            // Stops reels one column at a time from left to right. Each stop waits
            // actualResultTime, which is reelWaitTime minus deductReelWaitTime in quick spin plus
            // any climax length, less the time already spent waiting on the previous reel.
            // Example: a 0.3 s gap with a 2.0 s climax clip, where the previous reel stopped after
            // 0.1 s, waits 2.3 − 0.1 = 2.2 s.
            bool isQuickspin = this.IsQuickSpin;
            int climaxStageIndex = 0;
            bool allowClimax = false;

            // Reset data
            this.totalBonusIcon = 0;
            this.totalJackpotIcon = 0;
            this.totalFreeSpinIcon = 0;

            float startTime = 0, actualResultTime;
            int currentReelIndex = 0;

            while (currentReelIndex < this.currentSlotMachine.Cols())
            {
                // Locked reels are skipped without a stop call; if the last column is locked,
                // inSpinning is cleared here instead.
                if (this.reelManager[currentReelIndex].isReelLocked)
                {
                    if (currentReelIndex == this.currentSlotMachine.LastCol())
                    {
                        this.inSpinning = false;
                    }

                    currentReelIndex++;
                    continue;
                }

                actualResultTime = this.ReelWaitTime() - (isQuickspin ? this.DeductQuickSpinReelWaitTime() : 0);

                // Counts the queued result symbols of this reel before it visibly stops, so the
                // climax check after the stop already includes them.
                this.SumSymbolsInThisReel(this.slotReelsObject[currentReelIndex], ref this.totalBonusIcon, ref this.totalFreeSpinIcon, ref this.totalJackpotIcon);
                startTime = 0;

                // Wait until previous reel is stopped & DoClimax
                while (allowClimax && startTime < actualResultTime && this.reelManager[currentReelIndex - 1].isSpinning)
                {
                    startTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                #region DoClimax

                // Climax sound from the previous reel is faded out over 0.2 s, or stopped through
                // GameAudioManager when AudioManager is available.
                if (!AudioManager.IsAvailable && allowClimax && this.audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(.2f, this.audioSourceClimaxSfx, this.audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && allowClimax)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                Debug.Log("<color>Climax!:</color> can DoClimax:" + allowClimax + " isSlotMachine implements ICustomEffect?: " + (this.currentSlotMachine is ICustomEffect ? "true" : "false"));

                // do climax effect when stop symbol
                if (this.currentSlotMachine is ICustomEffect && allowClimax)
                {
                    if (!AudioManager.IsAvailable && allowClimax)
                    {
                        if (this.audioSourceClimaxSfx != null)
                            SoundManager.CrossOut(.2f, this.audioSourceClimaxSfx, this.audioSourceClimaxSfx.Stop);
                    }

                    // The climax length extends this reel's wait, so the reel keeps spinning while
                    // the effect plays.
                    actualResultTime += this.PlayReelClimaxEffect(climaxStageIndex, currentReelIndex);
                    // The stage index cycles through the available climax clips; with three clips
                    // it goes 0, 1, 2, 0.
                    climaxStageIndex = ++climaxStageIndex % (this.audioMixerManager != null ? this.audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                }
                yield return new WaitForSeconds(actualResultTime - startTime);
                #endregion


                // Cleared before the stop call; set to true only for the last column, and then
                // kept after the loop, where it triggers the final climax audio stop.
                allowClimax = false;

                if (currentReelIndex == this.currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable && this.audioSourceSpinningSfx != null)
                    {
                        // The spinning sound fades out when the last reel stops: over 0.1 s in
                        // quick spin, otherwise over 30 % of the clip's length.
                        SoundManager.CrossOut(isQuickspin ? 0.1f : this.audioSourceSpinningSfx.clip.length * .3f,
                            this.audioSourceSpinningSfx, this.audioSourceSpinningSfx.Stop);
                    }

                    allowClimax = true;
                }

                this.StopReelSpinning(currentReelIndex, allowClimax);
                this.OnThisReelStop(this.slotReelsObject[currentReelIndex], currentReelIndex);
                this.FireFirstReelStopEvent(currentReelIndex);

                if (currentReelIndex != this.currentSlotMachine.LastCol())
                {
                    // The assignment to allowClimax happens inside the Debug.Log argument, so the
                    // log line cannot be removed without moving the assignment out of it.
                    Debug.Log("canDoReelClimaxEffect: " + (allowClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, currentReelIndex)));
                }

                currentReelIndex++;
            }

            // Waits once more for the time measured on the last reel's previous-reel wait, which
            // is 0 when no climax was active.
            yield return new WaitForSeconds(startTime);

            // Reset climax effect
            if (this.currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && allowClimax && this.audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(.2f, this.audioSourceClimaxSfx, this.audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && allowClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Starts the custom climax on the given reel and returns how long it adds to the reel's
        /// wait, or 0 when the machine does not implement ICustomEffect. On reel index 2 with
        /// exactly three jackpot icons counted so far, the last clip in reelClimaxSequences is used
        /// instead of the stage clip. Through GameAudioManager the returned length is scaled to 80
        /// %; otherwise DefineReelWaitTime turns the clip into a wait time.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float result = 0;
            if (this.currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);
                AudioClip climaxSfx = (reelIndex == 2 && this.totalJackpotIcon == 3) ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1] : ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);

                if (AudioManager.IsAvailable)
                {
                    result = FindObjectOfType<GameAudioManager>().PlayClimaxSfx(climaxSfx) * .8f; // reduce the length so that the music looped a bit faster
                }
                else
                {
                    this.audioSourceClimaxSfx = climaxSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    result = DefineReelWaitTime(result, climaxSfx);
                }
            }
            return result;
        }

        /// <summary>
        /// sum up symbols in current stopped reel and return the result improves performance of precondition checking for climax effect
        /// </summary>
        /// <returns>The members of current reel.</returns>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            // Reads the server result queued for each row through the ReelManager component and
            // adds to the running totals passed by reference: codes 1 and 24 count as free spin
            // icons, 5 as jackpot, 3 as bonus, and every other code is ignored. Example: a column
            // holding codes 1, 5 and 2 adds one free spin icon and one jackpot icon.
            for (int rowIndex = 0; rowIndex < this.currentSlotMachine.Rows(); rowIndex++)
            {
                int iconResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(rowIndex);
                switch (iconResult)
                {
                    case 2://SlotSymbol.LEFT:
                    case 4://SlotSymbol.RIGHT:
                        break;
                    case 1://SlotSymbol.WILD:
                    case 24: //SlotSymbol.BONUS:
                        ++freespinIconCount;
                        break;
                    case 5://SlotSymbol.JACKPOT:
                        ++jackpotIcon;
                        break;
                    case 3://SlotSymbol.MIDDLE:
                        ++bonusIconCount;
                        break;
                }
            }
        }

        /// <summary>
        /// Called when reel stops spinning.
        /// </summary>
        /// <returns>The reel stopped.</returns>
		protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            // Clears the previous win display and stops sound effects first. In paid mode with no
            // jackpot and no auto spin, inSpinning is cleared at once; otherwise the method waits
            // until inSpinning is cleared elsewhere. It then waits for the last column to finish
            // spinning before disabling buttons and starting ResultPresentation, whose handle is
            // kept so the next spin request can stop it.
            this.ResetTotalWin();

            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();

            if (this.jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SourceOfWin.Pay && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (this.inSpinning)
            {
                yield return true;
            }

            this.DispatchUpdateDisplayEvent();

            while (this.reelManager[this.currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            if (this.remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            this.coResultPresentation = StartCoroutine(this.ResultPresentation(spinType));
        }

        /// <summary>
        /// Called for each stopped reel with its column index. It counts earlier reels holding a
        /// jackpot (rBonus) or a bonus or wild (rFreeSpin), always zooms wilds on this reel, then
        /// zooms this reel's jackpot or bonus symbols only when CheckCanPlaySoundScheme accepts the
        /// updated count. Example: jackpots on reels 0, 1 and 2 give rBonus 3 when index is 2. A
        /// reel holding both a jackpot and a bonus is checked only for the jackpot.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int rBonus = 0;
            int rFreeSpin = 0;

            for (int i = 0; i < index; i++)
            {
                if (this.reelManager[i].IsReelContains(SlotSymbol.JACKPOT))
                    rBonus++;

                if (this.reelManager[i].IsReelContains(SlotSymbol.BONUS) || this.reelManager[i].IsReelContains(SlotSymbol.WILD))
                    rFreeSpin++;
            }

            this.reelManager[index].ZoomSymbolOfType(SlotSymbol.WILD);

            if (this.reelManager[index].IsReelContains(SlotSymbol.JACKPOT))
            {
                rBonus++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, rBonus, Constant.REEL_BONUS, ReelPattern.R5_123))
                {
                    this.reelManager[index].ZoomSymbolOfType(SlotSymbol.JACKPOT);
                }
            }
            else if (this.reelManager[index].IsReelContains(SlotSymbol.BONUS))
            {
                rFreeSpin++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, rFreeSpin, Constant.REEL_BONUS, ReelPattern.R5_12345, true))
                {
                    this.reelManager[index].ZoomSymbolOfType(SlotSymbol.BONUS);
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return this.delayEnableSpinTime;
        }

        /// <summary>
        /// Gets the spin info.
        /// </summary>
        /// <returns>The spin info.</returns>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            // Before a new spin request, cancels everything still running from the last result:
            // win line sound, the delayed complete action, win line and symbol animations, and the
            // result presentation.
            this.audioMixerManager.StopWinLineSFX();

            if (this.completeActionCO != null)
            {
                this.StopCoroutine(this.completeActionCO);
            }
            this.reelsLineManager.CancelWinLineCoroutine();
            this.StopWinSymbolAnimation();

            if (this.coResultPresentation != null)
            {
                this.StopCoroutine(this.coResultPresentation);
            }

            // Called only for its side effect of forcing quick spin on; the returned delay is
            // discarded.
            this.GetWaitTimeIfQuickSpin();
            yield return this.StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            // Free spin data is applied before the base login handling, so freeSpinType and the
            // reels' icon pool are set before the last result is replayed.
            ProcessFreeSpinData(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        /// <summary>
        /// Gets the free spin info.
        /// </summary>
        /// <returns>The free spin info.</returns>
		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            // Performs the same cleanup as GetSpinInfo and also hides the free spin button; if
            // reels are still spinning it exits afterwards without calling the base request,
            // leaving the button hidden.
            this.audioMixerManager.StopWinLineSFX();

            if (this.completeActionCO != null)
            {
                this.StopCoroutine(this.completeActionCO);
            }

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            this.reelsLineManager.CancelWinLineCoroutine();
            this.StopWinSymbolAnimation();

            if (this.coResultPresentation != null)
            {
                this.StopCoroutine(this.coResultPresentation);
            }

            this.GetWaitTimeIfQuickSpin();

            if (this.inSpinning)
            {
                yield break;
            }

            yield return this.StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Gets the wait time if quick spin.
        /// </summary>
        /// <returns>The wait time if quick spin.</returns>
        protected override float GetWaitTimeIfQuickSpin()
        {
            // Because && binds tighter than ||, quick spin is forced on either for GameId 400 or
            // above while auto spin is available, or in free spin mode; for example GameId "4"
            // with auto spin is forced only during free spins. This method never turns quick spin
            // off, and it returns getQuickSpinWaitTime in every case.
            if (int.Parse(this.GameId) >= 400 && this.IsAutoSpinAvailable() || currentMode == SourceOfWin.FreeSpin)
            {
                this.IsQuickSpin = true;
                this.UpdateQuickSpinState();
            }

            return this.getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Does nothing during a big win; otherwise refreshes every cell's highlight and pulls
        /// winning icons forward to z -0.6, slightly behind the -0.8 used for jackpot and free spin
        /// icon effects.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (this.inBigWin) return;
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// Highlights the bonus symbol.
        /// </summary>
        private void HighLightBonusSymbol()
        {
            foreach (SlotIconManager slotIcon in FindObjectsOfType<SlotIconManager>())
            {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;

                Transform winFrame = slotIcon.transform.Find("WinFrame");
                if (winFrame != null)
                    winFrame.gameObject.SetActive(false);
            }

            for (int i = 0; i < this.reelManager.Length; i++)
            {
                for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == SlotSymbol.MIDDLE)
                    {
                        slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -.8f);

                        // scale up icon
                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, delegate()
                        {
                            LeanTween.scale(slotIcon.gameObject, new UnityEngine.Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
                            () =>
                            {
                                // return icon to its original scale
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5f, delegate ()
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new UnityEngine.Vector3(1.0f, 1.0f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            }
                        );
                        });
                    }
                }
            }
        }

        protected override float FreeSpinTimeDelay()
        {
            // Used by EnterFreeSpinEffect as the pause after the free spin win sound.
            return 4.0f;
        }

        /// <summary>
        /// The column index becomes a 1-based count of stopped reels. The jackpot count is checked
        /// against the R5_123 pattern first, then the free spin icon count against R5_12345; the
        /// bonus icon count is not consulted.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, Constant.REEL_BONUS, ReelPattern.R5_123)) {
                return true;
            }
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, Constant.REEL_BONUS, ReelPattern.R5_12345, true)) {
                return true;
            }

            return false;
        }

        protected override float BonusTimeDelay()
        {
            return this.bonusTransitionWaitTime;
        }

        /// <summary>
        /// Enters the free spin effect.
        /// </summary>
        /// <returns>The free spin effect.</returns>
        /// <param name="callFromLogin">If set to <c>true</c> call from login.</param>
		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Disables input, waits 3 s unless resuming from login, highlights the triggering
            // symbols, plays the win sound and waits FreeSpinTimeDelay, so a normal entry takes 7
            // s before the panel or popup. With no side chosen yet (freeSpinType 0) it opens the
            // selection panel and PlayerSideChoose continues the flow; otherwise the free spin
            // popup opens directly.
            this.isFreeSpinFromLogin = callFromLogin;
            this.StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            if (!callFromLogin)
            {
                yield return new WaitForSeconds(3f);
            }

            this.CheckFreeSpinSymbolToHighlight();

            // Only a SlotMachineFrozen machine restores its background music state here.
            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            PlayFreeSpinWinSFX();
            yield return new WaitForSeconds(this.FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            this.AutoSpinStopFunction();
            // Set before the panel or popup opens; OnBigWinFinish and ResultPresentation read this
            // flag to change their behaviour.
            this.enterFreeSpinMode = true;
            if (this.freeSpinType == 0)
            {
                freeSpinSelection.OnSelectUI(true);
            }
            else
            {
                this.audioMixerManager.StopAudioSourceSFX();
                ShowFreePopUp();
                Debug.Log("freespin is active!");
            }
        }

        /// <summary>
        /// Highlights the extra free spin icon.
        /// </summary>
		private void CheckFreeSpinSymbolToHighlight()
        {
            // Runs only when the first reel shows a BONUS. Reels are walked left to right, and the
            // effect carries on to the next reel only while the current reel had a bonus or wild.
            // Example: bonus on reels 0 and 1, none on 2, bonus on 3 animates reels 0 and 1 only.
            // Every cell still gets HighLightWinAndSpecialSymbol.
            bool hightMiddle = true;
            bool hightMiddle2 = false;

            if (this.reelManager[0].IsReelContains(SlotSymbol.BONUS))
            {
                for (int i = 0; i < this.reelManager.Length; i++)
                {
                    hightMiddle2 = false;
                    for (int j = 0; j < this.currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = this.reelManager[i].GetSlotIconManagerOnRow(j);
                        slotIcon.HighLightWinAndSpecialSymbol();
                        if (hightMiddle)
                        {
                            if (slotIcon.Icon == SlotSymbol.BONUS || slotIcon.Icon == SlotSymbol.WILD)
                            {
                                // Highlighted icons are reset to white, pulled to z -0.8, scaled
                                // to 1.2 after 0.5 s, play "<Icon>-Animate", then scale back 2 s
                                // later.
                                slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;

                                slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -.8f);
                                // scale up icon + animation
                                LeanTween.delayedCall(slotIcon.gameObject, 0.5f, delegate()
                                {
                                    LeanTween.scale(slotIcon.gameObject, new UnityEngine.Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(
                                    () =>
                                    {
                                        slotIcon.GetSpriteAnimator().Play(slotIcon.Icon + "-Animate");

                                        // return icon to its original scale
                                        LeanTween.delayedCall(slotIcon.gameObject, 2f, delegate ()
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new UnityEngine.Vector3(1.0f, 1.0f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                        });
                                    }
                                );
                                });
                                hightMiddle2 = true;
                            }
                        }
                    }

                    // Carries this reel's result to the next reel, ending the chain at the first
                    // reel without a bonus or wild.
                    hightMiddle = hightMiddle2;
                }
            }
        }

        private void PlayerSideChoose(int choice)
        {
            // choice 0 gives freeSpinType 5 and choice 1 gives 6; slot 0 of each reel's random
            // free spin icon pool then becomes 196 + freeSpinType, for example 201 for type 5.
            freeSpinType = choice + 5;
            for (int i = 0; i < this.reelManager.Length; i++)
            {
                this.reelManager[i].randomFSIconPool[0] = 196 + freeSpinType;
            }

            // The free spin counters are set at once to 1 current of 6 total.
            slotdata.freeSpinCurrentCount = 1;
            slotdata.freeSpinTotalCount = 6;

            // After 3 s the panel closes, the transition sound plays and the free spin button is
            // pressed through PopUpManagerV1.
            CommonFunction.DelayCall(this, 3.0f, () =>
            {
                Debug.Log("<color=orange> Player Choice </color>" + choice);
                this.freeSpinSelection.OnSelectUI(false);

                audioMixerManager.PlaySfx(this.freespinTransitionSfx);
                PopUpManagerV1.GetInstance().PressFreeSpinButton();
            });
        }

        void ShowFreePopUp()
        {
            // Stops running effects, announces the free spin feature popup, then starts the popup
            // coroutine.
            this.audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(FeatureType.FreeSpin);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

        #region ProcessData
        private void ProcessFreeSpinData(string rawJsonData)
        {
            // Reset to 0 before the server's FreeType value is read.
            this.freeSpinType = 0;

            JSONNode jsonData = JSON.Parse(rawJsonData);
            this.freeSpinType = jsonData["FreeType"].AsInt;

            for (int i = 0; i < this.reelManager.Length; i++)
            {
                // Uses the same 196 + freeSpinType formula as PlayerSideChoose, so a restored
                // session fills the reels' icon pool the same way as a fresh choice.
                this.reelManager[i].randomFSIconPool[0] = 196 + this.freeSpinType;
            }

            Debug.Log("<color=blue> Free Spin Type : </color>" + freeSpinType);
        }
        #endregion
        #endregion
    }
}
