/*
 * Runs the spin cycle for one slot room on top of ReelSpinManagerV2: it stops reels one at a time
 * with scatter-driven suspense effects, presents wins, big wins and jackpots, and moves play into
 * and out of the free-spin and bonus modes. A spin flows from GetSpinInfo or GetFreeSpinInfo
 * through PreparingReelStop, StopReelAnimation and OnReelStopped into ResultPresentation. From
 * there it goes to OnFinishPlayWinLineAnimation, the jackpot event, or the free-spin steps.
 * Coroutine handles are kept so that a new spin or an instant stop can cancel the earlier
 * sequence. The free-spin variant is held in freeSpinType, which is set by the player's pick or by
 * the login data and is sent with each free-spin request.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.Net;
using SRDebugger;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Mostly swaps base hooks for room-specific timings, icon effects and audio. It relies on the
    /// inherited slotdata, mode flags and coroutine fields, which these overrides read and change
    /// in a set order.
    /// </summary>
    public class Room3500SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Returned by BigWinRatio, which the inherited IsBigWin logic can use to decide whether
        /// totalCoinsWin counts as a big win.
        /// </summary>
        private const int room3500BigWinRatio = 10;
        /// <summary>
        /// Timing values in seconds, editable in the inspector. reelWaitTime, deductReelWaitTime,
        /// getQuickSpinWaitTime and bonusTransitionWaitTime feed the overrides below.
        /// bigWinHoldTime is the pause after the big-win alert, and freespinRetriggerDelayTime is
        /// the base delay before a retrigger banner hides.
        /// </summary>
        public float expandRespinWaitTime = 6f;
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        public float freespinRetriggerDelayTime = 1f;

        /// <summary>
        /// Kept so PrepareInstantStop can halt the staged reel stop that PreparingReelStop started.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Handles for running sequences. GetSpinInfo, GetFreeSpinInfo and PrepareInstantStop stop
        /// them so a stale sequence cannot fire its callbacks into the next spin.
        /// </summary>
        private Coroutine completeActionCO;
        private Coroutine onReelStoppedCo;
        private Coroutine onAnimateExtraFreeSpinCo;

        [Space(10)]
        public SM_BaseBonusManager bonusGame;

        public AudioClip bonusTransitionSfx;
        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;

        [Space(10)]
        public EasyFontTextMesh totalWinTxt;

        /// <summary>
        /// Seconds that winning symbols animate before the win-line step or the finish callback
        /// runs.
        /// </summary>
        private float symbolAnimationTime = 2f;

        /// <summary>
        /// Value returned by DelayForEnableSpinButton. Start sets it to zero, so the base applies
        /// no extra delay.
        /// </summary>
        private float delayEnableSpinTime;

        private int totalWinLeanTweenId;

        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3500;

        /// <summary>
        /// Zero means no variant has been chosen yet, and EnterFreeSpinEffect then opens the
        /// selection popup. PlayerSideChoose sets 5 to 7, ProcessFreeSpinType copies the server
        /// value, and ExitFreeSpinMode resets it to zero.
        /// </summary>
        private int freeSpinType = 0;
        Room3500PlayController playController;
        /// <summary>
        /// Cached ReelManagerV3 components in the same order as slotReelsObject. Most loops here
        /// index this array with the reel index.
        /// </summary>
        ReelManagerV3[] reelManager;
        public Room3500ChooseFreeSpin freeSpinSelection;
        /// <summary>
        /// Quick spin is forced off at start, and the settings toggle is synced to match. The reel
        /// cache is built once here, so slotReelsObject must already be filled and each reel object
        /// must carry a ReelManagerV3.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0f;

            playController = GameObject.FindObjectOfType<Room3500PlayController>();

            IsQuickSpin = false;

            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Unity calls OnEnable before Start, so freeSpinSelection must already be assigned when
        /// the object is enabled. Each subscription is undone in OnDisable to avoid duplicate
        /// handlers when the object is re-enabled.
        /// </summary>
        private void OnEnable()
        {
            freeSpinSelection.SelectFreeSpin += PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            freeSpinSelection.SelectFreeSpin -= PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs on the big-win event. It acts only when isShow is false, meaning the big-win
        /// display has closed. With a win and no pending free-spin entry, it replays the win
        /// display and then moves on to the next step. When free-spin entry is pending, it only
        /// redraws the wins, because EnterFreeSpinEffect drives what happens next.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                // The 0.1 s delay lets the big-win display finish closing first. After
                // symbolAnimationTime (2 s by default), win lines animate only when no free spins
                // are pending. Otherwise the finish callback runs at once.
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    if (!inBigWin) //Highsymbol
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if(!isShow && enterFreeSpinMode)
            {
                // Free-spin entry branch: sound and win highlight only, with no follow-up step and
                // no spin-button change.
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    if (!inBigWin) //Highsymbol
                        PlayHighSymbolSfx();
                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Scans every cell of the visible grid for icon id 1 that is marked as winning. The wild
        /// symbol sound plays at most once, however many such cells are found.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            bool hasHighSymbol = false;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var tempSIM = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!hasHighSymbol && tempSIM.Icon == 1 && tempSIM.isWinningSymbol)
                    {
                        hasHighSymbol = true;
                    }
                }
            }

            if (hasHighSymbol) audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
        }

        /// <summary>
        /// Overridden with an empty body, so this hook does nothing for this class.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Chooses one of three paths after the reels settle. A jackpot with a listener goes to
        /// DoJackpotTriggerEvent. A coin win runs the win display, with an optional big-win hold.
        /// No win goes straight to OnFinishPlayWinLineAnimation. Every path eventually reaches
        /// OnFinishPlayWinLineAnimation, either directly or through a callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // In free-spin mode with no chosen variant and no pending entry, the total count is
            // forced to 1. This keeps freeSpinTotalCount from being zero during this presentation.
            if (currentMode == (int)SM_BaseSpinManager.GameMode.FreeSpin && freeSpinType == 0 && !enterFreeSpinMode)
            {
                slotdata.freeSpinTotalCount = 1;
            }

            // Runs before the jackpot check. The jackpot path is taken only when a listener
            // exists, a jackpot type is set and the amount is positive. Without a listener, a
            // jackpot spin with coins falls through to the normal win path.
            SpecialEventChecking(spinType);

            // Start BIG WIN Effect
            if (Room3500SpinManager.OnTriggerJackpotEventRoom3500 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // On a big win, the alert plays and the routine pauses for bigWinHoldTime (1.5 s
                // by default) before the coin count-up starts. inBigWin stays true, which
                // suppresses the general win sound, ShowAllWins and the dimming below.
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isBigWin)
                {
                    inBigWin = true;

                    audioMixerManager.PlaySfx(alertSfx, null, false);

                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // A five-of-a-kind result starts the coin count-up 2.5 s late, so it follows the
                // five-of-a-kind effect. Otherwise it starts at once.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }
                
                // A positive return from the line manager is waited out with an extra 0.5 s. For
                // example, 2 s becomes a 2.5 s pause before the general win sound.
                float waitSeconds = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }
                
                if (waitSeconds > 0)
                {
                    yield return new WaitForSeconds(waitSeconds + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2 && !inBigWin)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }

                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                   
                DimNotWinningIcon();

                // The big-win popup is raised after the coin count-up has started.
                // slotdata.totalWin is filled first so the popup has the amount to show.
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // A manual spin with no respins and no autospin waits symbolAnimationTime and then
                // finishes. The spin button is shown 0.3 s early, but only in normal mode with no
                // free spins pending.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == (int)SM_BaseSpinManager.GameMode.Normal && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);

                    OnFinishPlayWinLineAnimation();
                }
                else if(addFreeSpins > 0 && slotdata.totalWin > 0)
                {
                    // Retrigger during free spins: when there was also a coin win, the scatter
                    // animation waits 2 s so the win display can play first. With no coin win, it
                    // starts immediately.
                    yield return new WaitForSeconds(2f);

                    onAnimateExtraFreeSpinCo = StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                }
                else if (addFreeSpins > 0 && slotdata.totalWin == 0)
    			{
                    onAnimateExtraFreeSpinCo = StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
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
        /// Decides the next free-spin step once a free spin has been presented. A retrigger shows
        /// the extra-spin banner, which later calls PrepareNextFreeSpin through ShowExtraFreeSpin.
        /// Otherwise the routine pauses for the slot's win or no-win wait and then prepares the
        /// next spin itself.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            // yield return of a plain value resumes on the next frame in Unity, so overlapping
            // calls queue frame by frame until the running one clears inChecking.
            while (inChecking)
            {
                yield return true;
            }

            inChecking = true;

            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();

                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();
                
                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }
            }
            else if(remainingFreeSpin >= 0)
            {
                // The pause length comes from the slot's customOption: resultWaitWin when
                // slotdata.totalWin is positive, resultWaitNormal otherwise.
                if (slotdata.totalWin > 0)
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
                }
                else
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                }
                PrepareNextFreeSpin();
            }
            else
            {
                PrepareNextFreeSpin();
            }

            // Also cleared right away on the retrigger path, even though the banner's delayed
            // PrepareNextFreeSpin call is still pending.
            inChecking = false;
        }

        /// <summary>
        /// Either asks the server for the next free spin or, when remainingFreeSpin is zero, closes
        /// free-spin play. Closing clears the spinning and entry flags, marks the exit, shows the
        /// spin button, opens the free-spin popup and re-enables input.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            // Announces the count one below FreeSpinRemains before the next request is made. For
            // example, 5 remaining is reported as 4.
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            {
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;
                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        /// <summary>
        /// The button stays hidden while a retrigger is pending, because ShowExtraFreeSpin moves
        /// play forward on its own.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == (int)SM_SpinManager.GameMode.FreeSpin && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Restarts the animation of every free-spin scatter on the grid, plays the free-spin win
        /// sound, waits 2.2 s, and then runs the callback. ResultPresentation passes
        /// OnFinishPlayWinLineAnimation as that callback.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(System.Action callBackFunction)
    	{
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager currentIconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                    if (currentIconManager.Icon.Equals((int)IconSymbol.Scatter_Freespin))
    				{
    					currentIconManager.GetSpriteAnimator().StopAndResetFrame();
    					currentIconManager.AnimateFreeSpinIcon();
    					currentIconManager.HighLightWinAndSpecialSymbol();
    					// z of -0.8 is nearer than the -0.6 that DimNotWinningIcon gives winning
    					// icons, so scatters layer over them.
    					currentIconManager.transform.localPosition = new Vector3(currentIconManager.transform.localPosition.x, currentIconManager.transform.localPosition.y, -0.8f);
    				}
                }
            }

    		PlayFreeSpinWinSFX();

    		yield return new WaitForSeconds(2.2f); // Wait for the animation to play

            callBackFunction();
    	}

        /// <summary>
        /// Shows the retrigger banner and then hides it after a delay, followed by
        /// PrepareNextFreeSpin. The delay is freespinRetriggerDelayTime plus 0.5 s when the spin
        /// was not a big win. With the defaults, that is 1.5 s normally and 1 s after a big win.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);

            // The delayed call is tied to the extraFreeSpin object, so LeanTween can cancel it by
            // that object.
            LeanTween.delayedCall(extraFreeSpin, (freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0f : 0.5f)), () =>
            {
                HideExtraFreeSpin();
                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// Plays the jackpot icon showcase and raises the room jackpot event 5.5 s later. The event
        /// receives the jackpot type, the amount and OnFinishPlayWinLineAnimation as the
        /// continuation.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            // At 1 s: dim, then for each matching icon scale it to 1.2 over 0.5 s, play its
            // animation, and scale it back after another 2.5 s.
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                DimNotWinningIcon();

                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                        // Matches icons whose id, written as decimal text, begins with the digit
                        // 5.
                        if (slotIcon.Icon.ToString().StartsWith("5")) // Play jp icon animation
                        {
                            if(slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });

                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () =>
                                {

                                });
                            });
                        }
                    }
                }
            });

            // This timer is separate from the icon timers and fires at 5.5 s from the call,
            // whether or not the icon tweens have finished. ResultPresentation checks for a
            // listener before calling, not at this point.
            LeanTween.delayedCall(5.5f, () =>
            {
                Room3500SpinManager.OnTriggerJackpotEventRoom3500(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

    	/// <summary>
    	/// Clears drawn lines, then returns every grid icon to its stored position with its
    	/// animation stopped and any "WinFrame" child hidden. Used before the bonus entry effect.
    	/// </summary>
    	private void StopIconAnimate()
    	{
            ((Room3500LineManager)reelsLineManager).ClearLine();

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager currentIconManager = reelManager[i].GetSlotIconManagerOnRow(j);

                    currentIconManager.StopAnimateIcon();
                    currentIconManager.transform.localPosition = currentIconManager.OriginalPosition;

                    Transform frame = currentIconManager.transform.Find("WinFrame");

                    if (frame != null)
                    {
                        frame.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the settings toggle and the play controller so both reflect the current
        /// IsQuickSpin value.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (playController != null)
            {
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return room3500BigWinRatio;
        }

        /// <summary>
        /// Switches the win music to the free-spin track before the base entry runs.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((Room3500AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Used for the instant-stop path: it resets the first reel's stats and any custom climax.
        /// Returning 0 adds no extra stop delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            return 0f;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        /// <summary>
        /// The coin reset runs as a coroutine, so it finishes over later frames rather than before
        /// this method returns.
        /// </summary>
        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears the round total and the chosen variant before the base exit. The next free-spin
        /// entry therefore starts with freeSpinType 0 and shows the selection again.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((Room3500AudioManager)this.audioMixerManager).ChangeWinBgm(this.audioMixerManager.clip.normalWinBgm, true);

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Uses the FreeSpinRequestOcean subtype because only it carries FreeType, which sends the
        /// chosen variant with each request.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            SlotFreeSpinConnector.FreeSpinRequest request = new SlotFreeSpinConnector.FreeSpinRequestOcean();
            request.ProtocolVersion = currentSlotMachine.protocolVersion;
            request.SessionId = sessionId;
            request.Client = (int)Shell.Data.Configuration.Instance.ClientPlatform;
            // int.Parse throws FormatException if GameId is not a whole number.
            request.SlotId = int.Parse(GameId);
            ((SlotFreeSpinConnector.FreeSpinRequestOcean)request).FreeType = freeSpinType;

            return request;
        }

        /// <summary>
        /// Waits the quick-spin wait (0.2 s by default), runs the reel stop to completion, and then
        /// starts result handling. Both coroutines are stored so PrepareInstantStop can stop them.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitForSeconds = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(waitForSeconds);

            stopReelCo = StopReelAnimation();

            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));

        }

        /// <summary>
        /// Stops the staged stop, the result handler and any selected-icon processing before the
        /// base instant stop, so the staged sequence does not keep running alongside it.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops unlocked reels left to right. Before each reel it counts that reel's scatters, and
        /// while suspense is active it waits for the previous reel to stop, then plays a climax
        /// effect that lengthens the wait. Locked reels are skipped, but the first-reel-stop event
        /// and the climax check still run for them.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            int climaxStageIndex = 0;
            bool canDoClimax = false;
            float currentCount = 0f;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            // canDoClimax starts false and is only set after a reel has been handled. That
            // guarantees i is at least 1 whenever reelManager[i - 1] is read.
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (reelManager[i].isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol()) //the last reel reelLocked
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    // With the defaults, a reel waits 0.3 s, or 0.2 s in quick spin (0.3 minus
                    // 0.1).
                    float delayTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);

                    // Check the symbol on this reel
                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    // currentCount measures time already spent waiting on the previous reel. It is
                    // subtracted from the wait below so the total gap stays close to delayTime.
                    currentCount = 0;

                    while (canDoClimax && reelManager[i - 1].isSpinning)
                    {
                        currentCount += Time.deltaTime;

                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () => audioSourceClimaxSfx.Stop());
                    }
                    else if (AudioManager.IsAvailable && canDoClimax)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoClimax.ToString() + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                    // Custom Reel Climax
                    if (currentSlotMachine is ICustomEffect && canDoClimax)
                    {
                        if (!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () => audioSourceClimaxSfx.Stop());
                        }

                        // The climax delay adds to the base wait. The stage index then advances
                        // modulo the number of climax sequences; with three sequences it goes 0,
                        // 1, 2, 0.
                        delayTime += PlayReelClimaxEffect(climaxStageIndex, i);

                        climaxStageIndex = (climaxStageIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                    }

                    // For example, a 0.2 s delay with 0.05 s already spent waiting on the previous
                    // reel leaves 0.15 s. A negative or zero value waits for a minimal duration in
                    // Unity.
                    yield return new WaitForSeconds(delayTime - currentCount);

                    bool isLastReel = false;

                    if (i == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            SoundManager.CrossOut(isQuickSpin ? 0.1f : (audioSourceSpinningSfx.clip.length * 0.3f), audioSourceSpinningSfx, () => audioSourceSpinningSfx.Stop());
                        }

                        isLastReel = true;
                    }

                    StopReelSpinning(i, isLastReel, true);

                    OnThisReelStop(slotReelsObject[i], i);
                }

                FireFirstReelStopEvent(i);

                // The check is skipped after the last column because no reel follows to build
                // suspense on.
                if (!(i == currentSlotMachine.LastCol()))
                {
                    canDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                    Debug.Log("canDoReelClimaxEffect: " + canDoClimax.ToString());
                }
            }

            // Waits out the time spent on the final previous-reel wait before restoring the
            // buttons and stopping any climax sound.
            yield return new WaitForSeconds(currentCount);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () => audioSourceClimaxSfx.Stop());
            }
            else if (AudioManager.IsAvailable && canDoClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Starts the slot's custom climax visuals and sound for one reel and returns how long the
        /// reel should hold for it. The result is 0 when the slot does not implement ICustomEffect.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float delayTime = 0f;

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);

                // When reel index 2 starts suspense with exactly three jackpot scatters counted so
                // far, the last clip in the sequence list is used. Otherwise the clip for the
                // current stage comes from the slot.
                AudioClip reelClimaxSfx = (reelIndex == 2) && totalJackpotIcon == 3 ?
                    audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1]
                    : ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);


                // With the audio manager available, the hold is 80% of the length value it
                // returns. For example, 2.5 s becomes 2 s. Otherwise the clip plays directly
                // without ducking, and DefineReelWaitTime derives the hold.
                if (AudioManager.IsAvailable)
                {
                    delayTime = FindObjectOfType<GameAudioManager>().PlayClimaxSfx(reelClimaxSfx) * 0.8f;
                }
                else
                {
                    audioSourceClimaxSfx = reelClimaxSfx.PlaySfx(duck : SoundDuckingSetting.DoNotDuck);

                    delayTime = DefineReelWaitTime(delayTime, reelClimaxSfx);
                }
            }

            return delayTime;
        }

        /// <summary>
        /// Reads the queued results, the symbols the reel will land on, so counts are known before
        /// the reel visibly stops. Symbols other than the three scatters are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case (int)IconSymbol.Scatter_Freespin:
                        freespinIconCount++;
                        break;
                    case (int)IconSymbol.Scatter_Pot:
                        jackpotIcon++;
                        break;
                    case (int)IconSymbol.Scatter_Bonus:
                        bonusIconCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the previous win display, waits until spinning ends, dispatches the display
        /// update, and waits for the last reel to stop. It then locks the spin controls and starts
        /// ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();

            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            // A normal spin with no jackpot and no autospin clears inSpinning here, so the wait
            // below passes at once. In any other case it waits until inSpinning becomes false.
            if (jackpotType == (int)JACKPOT_TYPE.NONE &&
                currentMode == (int)SM_SpinManager.GameMode.Normal &&
                (IsAutoSpinAvailable()) == false) // Stop spin while not entering jp mode
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            while (reelManager[currentSlotMachine.LastCol()].isSpinning) // Last reel is not finish
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            // Stored so GetSpinInfo and GetFreeSpinInfo can stop a presentation still running when
            // the next spin begins.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }
        /// <summary>
        /// Handler for a single reel finishing. It counts how many earlier reels hold each scatter
        /// type, then checks this reel in the order pot, free spin, bonus. At most one scatter type
        /// is zoomed per reel, and only when CheckCanPlaySoundScheme allows it for that running
        /// count.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int bonus_SC = 0;
            int freespin_SC = 0;
            int jp_SC = 0;
            // Counts reels, not symbols: a reel holding two pot scatters adds 1.
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains((int)IconSymbol.Scatter_Pot))
                {
                    jp_SC += 1;
                }
                if (reelManager[i].IsReelContains((int)IconSymbol.Scatter_Freespin))
                {
                    freespin_SC += 1;
                }
                if (reelManager[i].IsReelContains((int)IconSymbol.Scatter_Bonus))
                {
                    bonus_SC += 1;
                }
            }
            if (reelManager[index].IsReelContains((int)IconSymbol.Scatter_Pot))
            {
                jp_SC += 1;

                var checkCanPlaySoundResult = CommonFunction.CheckCanPlaySoundScheme(index, jp_SC, 3, ReelPattern.R5_123, false);

                if (checkCanPlaySoundResult)
                {
                    reelManager[index].ZoomSymbolOfType((int)IconSymbol.Scatter_Pot);
                }
            }
            else if (reelManager[index].IsReelContains((int)IconSymbol.Scatter_Freespin))
            {
                freespin_SC += 1;
                
                var checkCanPlaySoundResult = CommonFunction.CheckCanPlaySoundScheme(index, freespin_SC, 3, ReelPattern.R5_123, false);

                if (checkCanPlaySoundResult)
                {
                    reelManager[index].ZoomSymbolOfType((int)IconSymbol.Scatter_Freespin);
                }
            }
            else if (reelManager[index].IsReelContains((int)IconSymbol.Scatter_Bonus))
            {
                bonus_SC += 1;

                // Bonus scatters use ReelPattern.R5_12345, while the other two use R5_123, each
                // with a minimum of 3.
                var checkCanPlaySoundResult = CommonFunction.CheckCanPlaySoundScheme(index, bonus_SC, 3, ReelPattern.R5_12345, false);

                if (checkCanPlaySoundResult)
                {
                    reelManager[index].ZoomSymbolOfType((int)IconSymbol.Scatter_Bonus);
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Cancels everything left from the previous result before the base spin request: win
        /// sounds, the delayed completion step, win lines, the coin music and the result
        /// presentation.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();
            ((SlotRoom3500Mulan)currentSlotMachine).CancelCoinBgm();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            // Called for its side effect of forcing quick spin when the rule applies. The returned
            // wait time is not used here.
            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }
        /// <summary>
        /// Reads the integer "FreeType" from the JSON payload into freeSpinType.
        /// </summary>
        public void ProcessFreeSpinType(string jsonData)
        {
            var jsonNode = SimpleJSON.JSON.Parse(jsonData);
            freeSpinType = jsonNode["FreeType"].AsInt;
        }
        /// <summary>
        /// The free-spin variant is read before base processing, so freeSpinType is already set
        /// while the base handles the login result.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessFreeSpinType(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }
        /// <summary>
        /// Same cleanup as GetSpinInfo, plus two steps. It hides the free-spin button and stops a
        /// pending retrigger scatter animation that would otherwise call
        /// OnFinishPlayWinLineAnimation during the new spin.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            if (onAnimateExtraFreeSpinCo != null)
            {
                StopCoroutine(onAnimateExtraFreeSpinCo);
            }

            ((SlotRoom3500Mulan)currentSlotMachine).CancelCoinBgm();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Forces quick spin on in free-spin mode, or during autospin when GameId parses to 400 or
        /// more. It never turns quick spin off. The return value is always getQuickSpinWaitTime,
        /// whether or not quick spin is on.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == (int)SM_SpinManager.GameMode.FreeSpin)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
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
        /// Does nothing during a big win. Otherwise it applies each icon's highlight state and
        /// pulls winning icons to z -0.6.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var currentIconManager = reelManager[i].GetSlotIconManagerOnRow(j);

                    currentIconManager.HighLightWinAndSpecialSymbol();

                    if (currentIconManager.isWinningSymbol)
                    {
                        currentIconManager.transform.localPosition = new Vector3(currentIconManager.transform.localPosition.x, currentIconManager.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// First resets every SlotIconManager in the scene, not only the grid icons. Then each
        /// bonus scatter is pulled forward and pulsed: after 0.5 s it grows to 1.2 over 0.5 s,
        /// holds 1.5 s, and shrinks back over 0.5 s.
        /// </summary>
        private void HighLightBonusSymbol()
        {
            foreach (SlotIconManager currentIconManager in FindObjectsOfType<SlotIconManager>())
            {
                currentIconManager.transform.localPosition = currentIconManager.OriginalPosition;

                Transform frame = currentIconManager.transform.Find("WinFrame");

                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == (int)IconSymbol.Scatter_Bonus)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);

                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });

                        });
                    }
                }
            }
        }

        /// <summary>
        /// The 4 s pause EnterFreeSpinEffect waits while the free-spin symbols animate.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// reel is the 1-based count of reels stopped, so index 1 gives 2. Suspense is allowed if
        /// any of the jackpot, free-spin or bonus scatter counts passes CheckCanDoClimax with a
        /// minimum of 3. The first match returns.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            var reel = currentReelIndex + 1;

            var jpMinSymbol = 3;

            var isCheckJACanDoClimax = CommonFunction.CheckCanDoClimax(reel, totalJackpotIcon, jpMinSymbol, ReelPattern.R5_123, false);

            if (isCheckJACanDoClimax) return true;

            var faMinSymbol = 3;

            var isCheckFSCAnDoClimax = CommonFunction.CheckCanDoClimax(reel, totalFreeSpinIcon, faMinSymbol, ReelPattern.R5_123, false);

            if (isCheckFSCAnDoClimax) return true;

            var jbMinSymbol = 3;

            var isCheckJBCAnDoClimax = CommonFunction.CheckCanDoClimax(reel, totalBonusIcon, jbMinSymbol, ReelPattern.R5_12345, false);

            if (isCheckJBCAnDoClimax) return true;

            return false;
        }

        protected override float BonusTimeDelay()
        {
            return bonusTransitionWaitTime;
        }

        /// <summary>
        /// Bonus entry timeline with input disabled. At 0 s icons are reset; at 1.5 s bonus
        /// scatters are highlighted; at 2 s lines are cancelled and the bonus sound and animation
        /// play; at 3.5 s autospin stops, the bonus flag is set and the bonus popup opens.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            StopIconAnimate();

            // 1.5 s plus 0.5 s plus 1.5 s totals 3.5 s, the same as the default
            // bonusTransitionWaitTime that BonusTimeDelay returns.
            yield return new WaitForSeconds(1.5f);

            HighLightBonusSymbol();

            yield return new WaitForSeconds(0.5f);

            reelsLineManager.CancelWinLineCoroutine();

            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

            yield return new WaitForSeconds(1.5f);

            AutoSpinStopFunction();
            enterBonusMode = true;

            audioMixerManager.EnterBonus();

            PopUpManagerV2.GetInstance().PlayBonusPopup(false);

            Debug.Log("bonus is active!");
        }

        /// <summary>
        /// Free-spin entry: input is disabled, and after REEL_WAIT_TIME the scatters are
        /// highlighted and animated. After FreeSpinTimeDelay the main controls hide, autospin stops
        /// and the entry flag is set. isFreeSpinFromLogin records whether this entry came from
        /// login data.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            CheckFreeSpinSymbolToHighlight();



            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp((int)SM_BaseSpinManager.GameMode.FreeSpin);

            // With no variant chosen yet, the player is shown the selection popup, whose choice
            // arrives through PlayerSideChoose. A variant already known, for example from login
            // data, skips straight to the free-spin popup.
            if (freeSpinType == 0)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Returns at the first free-spin scatter found, so HighLightFreeSpinSymbol, which handles
        /// the whole grid, runs at most once per call. With no scatter on the grid, nothing is
        /// highlighted.
        /// </summary>
        private void CheckFreeSpinSymbolToHighlight()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).Icon == (int)IconSymbol.Scatter_Freespin)
                    {
                        HighLightFreeSpinSymbol();

                        return;
                    }
                }
            }
        }

        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == (int)IconSymbol.Scatter_Freespin)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        public int GetFreeSpinType()
        {
            return freeSpinType;
        }
        /// <summary>
        /// Maps the player's pick to a variant number and a spin total, counting from the first
        /// spin. Choice 0 gives type 5 with 12 spins, 1 gives type 6 with 8, and 2 gives type 7
        /// with 5.
        /// </summary>
        private void PlayerSideChoose(int choice)
        {
            freeSpinType = choice + 5;

            var freeNumber = new int[] { 12, 8, 5 };

            slotdata.freeSpinCurrentCount = 1;
            // A choice outside 0 to 2 throws IndexOutOfRangeException here, after freeSpinType and
            // the current count have already changed.
            slotdata.freeSpinTotalCount = freeNumber[choice];
        }
    }
}
