/*
 * Drives one room's slot spin cycle on top of ReelSpinManagerV2: stopping the reels, presenting
 * the result, and running big-win, jackpot and free-spin flows. PreparingReelStop waits briefly
 * and then runs StopReelAnimation, which stops the reels column by column while tallying special
 * symbols and playing climax effects. It then starts OnReelStopped, which waits for inSpinning to
 * clear and the last reel to settle before starting ResultPresentation. ResultPresentation ends in
 * OnFinishPlayWinLineAnimation or hands off to the big-win display, and OnBigWinFinish resumes the
 * win display when that display closes. The reelManager cache and the saved coroutine handles are
 * shared across methods, and GetSpinInfo, GetFreeSpinInfo and PrepareInstantStop cancel those
 * handles so work left from one spin cannot run into the next.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Net;
using static ValbeTia.Net.SlotFreeSpinConnector;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using SimpleJSON;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{

    /// <summary>
    /// Overrides the base spin hooks with this room's timings, symbol ids, audio and free-spin
    /// request data.
    /// </summary>
    public class Room3800SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// BigWinRatio returns this value in place of the base ratio.
        /// </summary>
        private int room3800BigWinRatio = 10;
        public bool debugMode;
        public float expandRespinWaitTime = 6f;
        /// <summary>
        /// Base per-reel stop delay used by ReelWaitTime. In quick spin, deductReelWaitTime is
        /// subtracted from it, so with the defaults each reel stops 0.3 - 0.1 = 0.2 s after the
        /// previous one.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// GetWaitTimeIfQuickSpin returns this, and PreparingReelStop waits this long before the
        /// reels start stopping.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Pause after the big-win alert sound and before the coin count-up starts in
        /// ResultPresentation.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// Base delay before ShowExtraFreeSpin hides the retrigger banner. Half a second is added
        /// when the win is not a big win, so the default gives 1.5 s in that case.
        /// </summary>
        public float freespinRetriggerDelayTime = 1f;
        /// <summary>
        /// Used both as the wait before choosing the follow-up animation and as the duration passed
        /// to PlayWinSymbolAnimation.
        /// </summary>
        private float symbolAnimationTime = 2f;
        /// <summary>
        /// Kept so PrepareInstantStop can cancel the column-by-column stop sequence partway
        /// through.
        /// </summary>
        protected IEnumerator stopReelCo;
        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;
        [Space(10)]
        public EasyFontTextMesh totalWinTxt;
        public GameObject lastFreeSpinPopup;
        /// <summary>
        /// These three handles are stored so that a new spin, a free spin or an instant stop can
        /// cancel the pending win animation, the result hand-off and the retrigger icon animation.
        /// </summary>
        private Coroutine completeActionCO;
        private Coroutine onReelStoppedCo;
        private Coroutine onAnimateExtraFreeSpinCo;
        /// <summary>
        /// Zeroed in Start and returned by DelayForEnableSpinButton.
        /// </summary>
        private float delayEnableSpinTime;
        private int totalWinLeanTweenId;
        /// <summary>
        /// Sent as FreeType in FreeSpinRequestData and reset to 0 in ExitFreeSpinMode.
        /// </summary>
        private int freeSpinType;
        private Room3800PlayController playController;
        /// <summary>
        /// Holds one ReelManagerV3 per entry of slotReelsObject in the same order, so index i is
        /// column i in every loop that walks the grid.
        /// </summary>
        private ReelManagerV3[] reelManager;
        public GameObject[] StickyWildAnimation;

        /// <summary>
        /// These three fields are overwritten for each WinningScatter entry, so after parsing they
        /// hold the last entry's values. ResetSpinStatus zeroes them.
        /// </summary>
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;
        /// <summary>
        /// ResultPresentation starts the jackpot flow only when this event has a subscriber.
        /// DoJackpotTriggerEvent invokes it with OnFinishPlayWinLineAnimation as the callback that
        /// resumes the spin cycle.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3800;

        protected override void Start()
        {
            // base.Start runs first, and the room-specific setup below follows it.
            base.Start();
            delayEnableSpinTime = 0;
            playController = FindObjectOfType<Room3800PlayController> ();
            // Quick spin always starts off, and the settings toggle is synced to match.
            // GetWaitTimeIfQuickSpin may switch it on later.
            IsQuickSpin = false;
            if (extraFreeSpin != null)
                extraFreeSpin.SetActive(false);

            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            // Caches each reel's ReelManagerV3 once, so later grid loops index by column instead
            // of calling GetComponent every time.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3> ();
            }
            // Stays hidden until ContinueNextFreeSpin reaches the last free spin.
            lastFreeSpinPopup.SetActive(false);
        }

        private void OnEnable()
        {
            // Subscriptions are added here and removed in OnDisable, so a disabled instance
            // receives neither the big-win nor the reel-complete callbacks.
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs when the big-win display changes state and acts only when it closes (isShow false).
        /// Outside free-spin mode, with coins won, it waits 0.1 s and shows the wins and dimming.
        /// After symbolAnimationTime more it either loops the win-symbol animation (no free spins)
        /// or finishes the result, and the spin button is scheduled right after the first 0.1 s
        /// wait. In free-spin mode it only redisplays the wins, and the free-spin flow continues
        /// elsewhere.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (isShow == false && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                    if (currentSlotMachine is ISupportCustomAudioV2)
                    {                        
                        ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();
                    }

                    StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        ShowAllWins();
                        if(!inBigWin)
                        {
                            PlayHighSymbolSfx();
                        }
                        DimNotWinningIcon();
                        // Stored so GetSpinInfo and GetFreeSpinInfo can cancel this follow-up if
                        // the player spins again before it fires.
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
                            if (slotdata.freeSpinTotalCount == 0)
                                PlayWinSymbolAnimation(symbolAnimationTime);
                            else
                                OnFinishPlayWinLineAnimation();
                        }));

                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }));
            }   
            else if (isShow == false && enterFreeSpinMode)
            {
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    if(!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }
                    DimNotWinningIcon();
                }));
            }
        }

        private void PlayHighSymbolSfx()
        {
            // Scans every visible cell and sets the flag when it finds a winning icon with id 21.
            // The wild sound therefore plays at most once per call, however many such icons win.
            bool hasFreespinWild = false;

            for (int ri = 0; ri < reelManager.Length; ri++)
            {
                for (int rj = 0; rj < currentSlotMachine.Rows(); rj++)
                {
                    var iconManager = reelManager[ri].GetSlotIconManagerOnRow(rj);

                    if (!hasFreespinWild && (iconManager.Icon == 21) && iconManager.isWinningSymbol)
                    {
                        hasFreespinWild = true;
                    }
                }
            }

            if (hasFreespinWild)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Branches three ways: jackpot, coin win, or nothing. A jackpot needs a subscriber, a
        /// jackpot type other than NONE and a positive amount, and otherwise any win falls through
        /// to the coin-win path. Every path ends in OnFinishPlayWinLineAnimation, either directly,
        /// through a callback, or after the big-win display via OnBigWinFinish.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {

            // Runs before any branch, so special events are checked even when nothing is won.
            SpecialEventChecking(spinType);

            if (OnTriggerJackpotEventRoom3800 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    // inBigWin is set before ShowAllWins and DimNotWinningIcon are reached, so
                    // both are skipped and the big-win display owns the screen.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                // The coin count-up is passed 2.5 when the result has five of a kind and 0
                // otherwise.
                if (slotdata.totalWinOfAKind == 5)
                    StartCoroutine(UpdateCoinLoop(2.5f));
                else
                    StartCoroutine(UpdateCoinLoop(0));


                // A positive delay from CheckFiveOfAKind is padded by half a second. For example,
                // 1.0 becomes a 1.5 s wait before the general win sound and the line display.
                float delayBetween = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                // FiveOfAKindSfx is invoked whenever the slot supports custom audio, whatever
                // delayBetween returned.
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (delayBetween > 0)
                    yield return new WaitForSeconds(delayBetween + 0.5f);

                if (currentSlotMachine is ISupportCustomAudioV2 && inBigWin == false)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                if (inBigWin == false)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();
                if (isBigWin)
                {
                    if (debugMode)
                        Debug.Log("BIG WIN");
                    // totalCoinsWin is copied into slotdata.totalWin before the big-win event is
                    // raised and the big-win display is shown.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                // Covers a manual spin with no respin left and no auto spin running. The spin
                // button returns immediately only in normal mode without free spins. After
                // symbolAnimationTime a non-big win picks its follow-up, while a big win waits for
                // OnBigWinFinish instead.
                if (spinType == SpinManager.Type.Spin && (reSpin <= 0 && !IsAutoSpinAvailable()))
                {
                    if (currentMode == SpinManager.NormalMode && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton();
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);

                    if (!isBigWin)
                    {
                        if (slotdata.freeSpinTotalCount > 0)
                            OnFinishPlayWinLineAnimation();
                        else
                            PlayWinSymbolAnimation(symbolAnimationTime);
                    }
                }
                else
                {
                    // Covers a free spin, respin or auto spin. When free spins were added, the
                    // retrigger icons animate for 6 s before finishing, and a coin win first holds
                    // 2 s so the win display is seen before the icons take over.
                    if (addFreeSpins > 0 && slotdata.totalWin > 0)
                    {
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
					
            }
            else
            {
                // No jackpot and no coins: the result finishes immediately.
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override IEnumerator CheckFreeSpinNextMove()
        {
            // inChecking works as a lock, so overlapping calls queue frame by frame until the
            // previous run, or ContinueNextFreeSpin, clears it.
            while (inChecking)
            {
                yield return true;
            }
            inChecking = true;
            // When free spins were added, the banner shows "+ " and the count (5 gives "+ 5"), and
            // the background fades to alpha 0.5 over 1 s. ShowExtraFreeSpin then schedules
            // PrepareNextFreeSpin, so this branch does not call it directly.
            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ "+ addFreeSpins;
                }
                ShowExtraFreeSpin();
                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }
            }
            else if (remainingFreeSpin >= 0)
            {
                // The pause before the next free spin comes from the slot's custom options:
                // resultWaitWin after a win, resultWaitNormal otherwise.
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
            // Released on every path, including the retrigger path, whose next step is already
            // scheduled by ShowExtraFreeSpin.
            inChecking = false;
        }


        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            // The broadcast count is FreeSpinRemains - 1, so listeners see the value after the
            // spin about to start.
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            if (remainingFreeSpin == 1)
            {
                // Show popup Last free spin
                lastFreeSpinPopup.SetActive(false);
                // The popup is deactivated before being activated, so the activation takes effect
                // even if it was left active. After 3 s it is hidden and the final free spin is
                // requested.
                lastFreeSpinPopup.SetActive(true);
                CommonFunction.DelayCall(this, 3f, () => {
                    lastFreeSpinPopup.SetActive(false);
                    StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
                });
            }
            else if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            {
                // Zero remaining ends free spins. The flags are flipped, the normal spin button
                // returns, the free-spin popup is played and input is re-enabled, which undoes the
                // disable in EnterFreeSpinEffect.
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;
                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        protected override void EnableFreeSpinButton()
        {
            // The free-spin button is shown only during active free spins with no retrigger
            // pending, and only while the current count differs from the total. At 10 of 10 it
            // stays hidden.
            if (slotdata.freeSpinTotalCount > 0 && currentMode == SpinManager.FreeSpinActiveMode && addFreeSpins == 0)
            {
                if (slotdata.freeSpinCurrentCount != slotdata.freeSpinTotalCount)
                    SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Highlights every visible icon with id 24 or 21, restarting its animation and moving it
        /// to z -0.8. The free-spin sound plays, a fixed 6 s wait follows, and then the callback
        /// continues the flow.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(System.Action callBackFunction)
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon == 24 || slotIcon.Icon == 21)
                    {
                        slotIcon.GetSpriteAnimator().StopAndResetFrame();
                        slotIcon.AnimateFreeSpinIcon();
                        slotIcon.HighLightWinAndSpecialSymbol();
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                        slotIcon.transform.localPosition.y,
                        -0.8f);
                    }

                }
            }
            PlayFreeSpinWinSFX();
            yield return new WaitForSeconds(6f);
            callBackFunction();

        }

        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);

            // The delayed call is bound to the banner object. The delay is
            // freespinRetriggerDelayTime for a big win and half a second longer otherwise. When it
            // fires, the banner is hidden and the next free spin is prepared.
            LeanTween.delayedCall(
                extraFreeSpin,
                freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0f : 0.5f),
                () =>
                {
                    HideExtraFreeSpin();
                    PrepareNextFreeSpin();
                });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        protected override void DoJackpotTriggerEvent()
        {
            // Two independent timers run here. At 1 s the jackpot icons are highlighted and
            // animated, and at 5.5 s the room jackpot event fires. The event is not chained to the
            // icon tweens.
            LeanTween.delayedCall(gameObject, 1f, () => {

                DimNotWinningIcon();

                for (int x = 0; x < reelManager.Length; x++)
                {
                    for (int y = 0; y < currentSlotMachine.Rows(); y++)
                    {
                        SlotIconManager slotIcon = reelManager[x].GetSlotIconManagerOnRow(y);

                        // The match is on the icon id's decimal text, so any id whose digits begin
                        // with 5 (5, 50 or 512) is treated as a jackpot icon.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                slotIcon.transform.localPosition.y,
                                -0.8f);
                            }
                            // The jackpot icon sound plays once per matching icon.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            // Each icon pops to 1.2 scale over 0.5 s and then plays its
                            // "5-Animate" clip. It returns to normal scale 2.5 s after the pop
                            // completes.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");

                                }
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () => {
                                    if (slotIcon != null)
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                });

                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () => {
                                });
                            });
                        }
                    }
                }
            });
            // Invokes the static event without its own null check. ResultPresentation reaches this
            // method only after confirming a subscriber.
            LeanTween.delayedCall(gameObject, 5.5f, () => {
                OnTriggerJackpotEventRoom3800(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        private void StopIconAnimate()
        {
            // Clears the drawn win lines, then returns every icon to a resting state: its
            // animation stopped, its original position restored, and its WinFrame child hidden
            // when present.
            reelsLineManager.ClearLine();
            for (int x = 0; x < reelManager.Length; x++)
            {
                for (int y = 0; y < currentSlotMachine.Rows(); y++)
                {
                    SlotIconManager slotIcon = reelManager[x].GetSlotIconManagerOnRow(y);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                    Transform winframe = slotIcon.transform.Find("WinFrame");
                    if (winframe != null)
                        winframe.gameObject.SetActive(false);
                }
            }
        }

        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            // After syncing the toggle, the play controller's buttons are reset to their normal
            // state.
            if (playController != null)
                playController.NormalStateButton();
        }

        public override int BigWinRatio()
        {
            return room3800BigWinRatio;
        }

        protected override float InstantReelStopTime()
        {
            // Resets the first reel's stats and any custom climax effect. The returned 0 means no
            // extra wait for an instant stop.
            reelManager[0].ResetStats();
            if(currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            return 0;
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
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            // Coin totals and the free-spin type are cleared before base.ExitFreeSpinMode runs.
            // audioMixerManager must be a Room3800AudioManager here and in EnterFreeSpinMode, or
            // the cast throws InvalidCastException.
            SM_FreeSpinControllerManager.Instance.ShowSpinButton (false);
            ((Room3800AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm,true);
            base.ExitFreeSpinMode();
        }

        public override void EnterFreeSpinMode()
        {
            ((Room3800AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm,true);
            base.EnterFreeSpinMode();
        }

        protected override FreeSpinRequest FreeSpinRequestData()
        {
            // int.Parse throws FormatException if GameId is not a plain integer. freeSpinType
            // travels to the server as FreeType.
            return new FreeSpinRequestOcean
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Shell.Data.Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float initWaitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(initWaitTime);

            // Yielding on the stop sequence means OnReelStopped starts only after every column has
            // been processed. Both handles are stored for PrepareInstantStop.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            // The stop sequence, the reel-stopped hand-off and the icon-processing coroutine are
            // cancelled before the base instant stop, so none of them later acts on reels that are
            // already stopped.
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);

            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);

            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }

        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            int climaxStageIndex = 0;
            bool canDoReelClimaxEffect = false;
            bool isLastReel = false;
            float climaxWaitTime = 0;
            // The symbol tallies are reset only here. SumSymbolsInThisReel adds to them reel by
            // reel, so they are cumulative counts across columns already processed.
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (reelManager[i].isReelLocked)
                {
                    // A locked reel is not stopped again. If it is the last column, the sequence
                    // waits 1 s and clears inSpinning itself, because no StopReelSpinning call
                    // follows.
                    if (i == currentSlotMachine.LastCol())
                    {
                        yield return new WaitForSeconds(1f);
                        inSpinning = false;
                    }
                }
                else
                {
                    float currentReelStopTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                    climaxWaitTime = 0;

                    // canDoReelClimaxEffect is false until one column has been processed, so
                    // reelManager[i - 1] is never read at i = 0. The wait for the previous reel is
                    // measured and later subtracted from this reel's delay.
                    while (canDoReelClimaxEffect && reelManager[i - 1].isSpinning)
                    {
                        climaxWaitTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    // Any climax sound from the previous reel is stopped before this reel's climax
                    // starts, through the SoundManager fade or through GameAudioManager, whichever
                    // audio system is available.
                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));

                    if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                    {
                        // The climax length extends this reel's delay. For example, 0.3 + 2.0 =
                        // 2.3 s, and if the previous reel took 0.5 s to settle, the remaining wait
                        // is 1.8 s.
                        currentReelStopTime += PlayReelClimaxEffect(climaxStageIndex, i);
                        // The stage index cycles through the available climax sequences. With
                        // three sequences it goes 0, 1, 2, 0.
                        climaxStageIndex = (climaxStageIndex + 1) % (audioMixerManager != null
                            ? audioMixerManager.clip.reelClimaxSequences.Length
                            : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                    }

                    yield return new WaitForSeconds(currentReelStopTime - climaxWaitTime);

                    isLastReel = (i == currentSlotMachine.LastCol());
                    StopReelSpinning(i, isLastReel, true);
                    OnThisReelStop(slotReelsObject[i], i);
                }

                // The first-reel-stop event is fired for every column, locked or not.
                FireFirstReelStopEvent(i);

                if (i != currentSlotMachine.LastCol())
                {
                    // Evaluated after each column except the last, so the decision always applies
                    // to the following reel.
                    canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                    Debug.Log("canDoReelClimaxEffect: " + canDoReelClimaxEffect);
                }
            }

            // Waits for the last measured climax wait, then re-enables the settings and help
            // buttons and tears down any remaining climax visuals and sound.
            yield return new WaitForSeconds(climaxWaitTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (index == currentSlotMachine.LastCol())
            {
                // When the last column is locked during free-spin mode, inSpinning is cleared here
                // so OnReelStopped can proceed.
                if (reelManager[index].isReelLocked && enterFreeSpinMode)
                {
                    inSpinning = false;
                }
            }
        }

        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float climaxWaitTime = 0;

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);

                AudioClip climaxSfxClip = null;
                // On reel index 2, when exactly three jackpot icons have been tallied, the final
                // clip in the climax sequence list is used. Every other climax uses the stage clip
                // from the slot.
                if (reelIndex == 2 && totalJackpotIcon == 3)
                {
                    climaxSfxClip = audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1];
                }
                else
                {
                    climaxSfxClip = ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);
                }

                if (AudioManager.IsAvailable)
                {
                    // With GameAudioManager available, the wait is 80% of the value PlayClimaxSfx
                    // returns, so 2.5 becomes 2.0. Otherwise the clip is played directly, and its
                    // source is kept so StopReelAnimation can fade it out later.
                    climaxWaitTime = FindObjectOfType<GameAudioManager>().PlayClimaxSfx(climaxSfxClip) * 0.8f;
                }
                else
                {
                    AudioSource player = climaxSfxClip.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    audioSourceClimaxSfx = player;

                    climaxWaitTime = DefineReelWaitTime(climaxWaitTime, climaxSfxClip);
                }
            }

            return climaxWaitTime;
        }

        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                // Reads the queued result for each row rather than the visible icon, so the count
                // is known before the reel finishes spinning.
                int finalIconIndex = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                switch (finalIconIndex)
                {
                    // Freespin
                    case 24:
                    case 21:
                        freespinIconCount++;
                        break;
                    // Jackpot
                    case 5:
                        jackpotIcon++;
                        break;
                    // Bonus
                    case 3:
                        bonusIconCount++;
                        break;
                }
            }
        }

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();

            // In normal mode with no jackpot and no auto spin, this coroutine clears inSpinning
            // itself. In every other case it waits for another path, such as the locked last reel,
            // to clear it.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SpinManager.NormalMode && IsAutoSpinAvailable() == false)
            {
                inSpinning = false;
            }

            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            // Display updates go out first, and the result is presented only after the last column
            // has actually stopped spinning.
            while (reelManager[currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            // The handle is saved so the next GetSpinInfo or GetFreeSpinInfo can stop an
            // unfinished presentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// index is the column that just finished spinning. Earlier columns containing each tracked
        /// id are counted, and the current column is added. Only the first id found in the current
        /// column is checked, in the order 5, 24, 21. For example, if reels 0, 1 and 2 all contain
        /// 5 and index is 2, index5 is 3 and the scheme check receives (2, 3, 3). Ids 5 and 21 use
        /// R5_234 with false, and id 24 uses R5_12345 with true.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int index5 = 0;
            int index24 = 0;
            int index21 = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                    index5++;
                if (reelManager[i].IsReelContains(24))
                    index24++;
                if (reelManager[i].IsReelContains(21))
                    index21++;
            }

            if (reelManager[index].IsReelContains(5))
            {
                index5++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, index5, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(24))
            {
                index24++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, index24, 3, ReelPattern.R5_12345, true))
                {
                    reelManager[index].ZoomSymbolOfType(24);
                }
            }
            else if (reelManager[index].IsReelContains(21))
            {
                index21++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, index21, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(21);
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();

            // Any pending win follow-up, symbol animation, retrigger animation and result
            // presentation are cancelled before the new spin starts, so no old callback acts on
            // the new reels.
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            
            StopWinSymbolAnimation();

            if (onAnimateExtraFreeSpinCo != null)
                StopCoroutine(onAnimateExtraFreeSpinCo);

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            ((SlotRoom3800India)currentSlotMachine).CancelCoinBgm();
            // Called for its side effect of possibly switching quick spin on. The returned wait is
            // ignored here.
            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            // Hides the free-spin button and cancels any pending win follow-up and result
            // presentation before requesting the next free spin.
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            StopWinSymbolAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // && binds tighter than ||, so quick spin is forced when (GameId >= 400 and auto spin
            // is running) or when free spins are active. For example, GameId 380 forces it only
            // during free spins. This method never switches quick spin off, and it returns
            // getQuickSpinWaitTime either way.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() == true || currentMode == SpinManager.FreeSpinActiveMode)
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

        protected override void DimNotWinningIcon()
        {
            // Does nothing during a big win. Otherwise every icon is highlighted by its own rules,
            // and winning icons move to z -0.6, while feature icons elsewhere use -0.8.
            if (inBigWin)
                return;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    iconManager.HighLightWinAndSpecialSymbol();

                    if (iconManager.isWinningSymbol)
                    {
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x,
                                                                            iconManager.transform.localPosition.y,
                                                                            -0.6f);
                    }
                }
            }
        }
        protected override float FreeSpinTimeDelay()
        {
            // Fixed free-spin delay for this room.
            return 6.5f;
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // currentReelIndex + 1 is the number of reels processed so far. The jackpot tally uses
            // R5_234 with false and the free-spin tally uses R5_12345 with true, both with a
            // threshold of 3. The bonus tally does not affect the result.
            if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalJackpotIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalFreeSpinIcon, 3, ReelPattern.R5_12345, true))
            {
                return true;
            }

            return false;
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Input is disabled at the start and stays off through this sequence.
            // ContinueNextFreeSpin re-enables it once the remaining free spins reach zero.
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            if (currentSlotMachine is SlotMachineFrozen)
                currentAudioCore.RestoreBGMStateAccordingly(true);

            // Fixed timeline: wait REEL_WAIT_TIME, run the free-spin symbol animation for 2 s,
            // then play the popup for 4.5 s. After that the play controller is hidden, auto spin
            // is stopped and free-spin mode is flagged.
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(2.0f);

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            yield return new WaitForSeconds(4.5f);
            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            Debug.Log("freespin is active!");
        }

        protected override void ProcessResult(string jsonData)
        {
            // Winning symbols are processed before the general spin result.
            ProcessWinSymbols(jsonData);
            ProcessSpinResult(jsonData);
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // The scatter data is parsed before the base processing of the same JSON.
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        private void ProcessWinningScatterData(string rawJsonData)
        {
            // Reads the "WinningScatter" array and clears winningLineList. Each entry's CoinsWin
            // is appended to coinsWin. An empty array adds nothing and leaves the scatter fields
            // as they were.
            JSONArray winningScatters = JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
            winningLineList.Clear();

            foreach (KeyValuePair<string, JSONNode> winningScatterObj in winningScatters)
            {
                JSONNode winningScatter = (JSONNode)winningScatterObj;
                scatterSymbol = winningScatter["Symbol"].AsInt;
                sCoinWin = winningScatter["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningScatter["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }


        private void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        // Reset spin result info
        public override void ResetSpinStatus()
        {
            // jackpotType is set to -1 and the scatter fields are zeroed before the base reset.
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();
        }

        protected override float ShowAllWins()
        {
            Debug.Log("Show All Winning Symbols");

            // Raises the all-win-line update before drawing, and returns the value from
            // reelsLineManager.ShowWinningSymbols.
            SlotMachineEvent.DoUpdateAllWinLine();

            return reelsLineManager.ShowWinningSymbols(winningSymbolsList);

        }

        private void DoScatterTriggerEvent()
        {
            // Plays the icon animation on every visible cell whose id is 2.
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                    if (slotIcon.Icon == 2)
                        slotIcon.AnimateIcon();

                }
            }
        }
    }
}
