/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV2. Scatter wins are parsed first, then
 * the base data; PreparingReelStop runs StopReelAnimation to halt the reels one by one with
 * optional climax pauses, and OnReelStopped waits for the last reel before handing off to
 * ResultPresentation. ResultPresentation animates any wild reel locked this spin, then sends the
 * spin to a jackpot hand-off, to an empty-win finish, or to win display with coin counting, big
 * win and win-line loops. During free spins a reel showing symbol 61 is locked and skipped by
 * later stops until ExitFreeSpinMode unlocks every reel. Shared flags such as inSpinning,
 * inChecking and hasWildReel link these steps, and the stored coroutines are stopped before a new
 * spin or an instant stop so the old presentation does not overlap it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shell.Data;
using SlotFreeSpinConnector = ValbeTia.Net.SlotFreeSpinConnector;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;


namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// reelManager is filled from slotReelsObject in the same order, so a column number, a reel
    /// object and its ReelManagerV3 all refer to the same reel in every method below.
    /// </summary>
    public class Room3600SpinManager : ReelSpinManagerV2
    {
        #region Properties
        /// <summary>
        /// Holds the running StopReelAnimation enumerator so PrepareInstantStop can halt it; null
        /// until the first staged stop.
        /// </summary>
        protected System.Collections.IEnumerator stopReelCo = null;
        /// <summary>
        /// Returned unchanged by BigWinRatio in place of the base ratio.
        /// </summary>
        private int room2700BigWinRatio = 10;
        public float expandRespinWaitTime = 6f;
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        public float freespinRetriggerDelayTime = 1f;
        [Space(10)]
        public EasyFontTextMesh totalWinTxt;
        /// <summary>
        /// Pending delayed win-line start from OnBigWinFinish; GetSpinInfo and GetFreeSpinInfo stop
        /// it so an old win-line loop cannot start after a new spin has begun.
        /// </summary>
        private Coroutine completeActionCO = null;
        /// <summary>
        /// OnReelStopped coroutine started by PreparingReelStop, kept so PrepareInstantStop can
        /// stop it.
        /// </summary>
        private Coroutine onReelStoppedCo = null;
        /// <summary>
        /// Only ever set to 0 in this class, so DelayForEnableSpinButton asks for no delay.
        /// </summary>
        private float delayEnableSpinTime = 0f;
        private int totalWinLeanTweenId = 0;
        /// <summary>
        /// Seconds that the won symbols animate before the win-line loop or the finish step runs,
        /// used both after a big win closes and in ResultPresentation.
        /// </summary>
        private float symbolAnimationTime = 2.0f;
        /// <summary>
        /// Column locked by ReelSpinCompleteAction during this spin, or -1 for none; if several
        /// reels lock in one spin, only the last column is kept. ResultPresentation animates that
        /// column and then resets this to -1.
        /// </summary>
        private int hasWildReel = -1;
        /// <summary>
        /// Sent as FreeType in the free spin request; ExitFreeSpinMode sets it back to 0.
        /// </summary>
        private int freeSpinType = 0;
        ValbeTia.SlotMachine.Controller.Room3300PlayController playController;

        //For checking whose symbol is locked
        private ReelManagerV3[] reelManager;
        public GameObject[] StickyWildAnimation;

        //For Retrigger Scatter symbol
        protected int scatterSymbol = 0;
        /// <summary>
        /// ProcessWinningScatterData fills these fields and ResetWinningScatter zeroes them at each
        /// spin reset. sCoinWin &gt; 0 turns on the scatter animation in ShowAllWins and the
        /// full-colour scatter icons in DimNotWinningIcon.
        /// </summary>
        protected int numberOfScatterSymbolsInLine = 0;
        protected int sCoinWin = 0;
        #endregion

        #region Overriding Controller
        /// <summary>
        /// ResultPresentation takes the jackpot path only when this static event has a subscriber;
        /// DoJackpotTriggerEvent later invokes it with the finish callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3600;
        #endregion

        #region Unity Lifecylce
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0f;

            playController = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Controller.Room3300PlayController>();

            // Quick spin starts off and the settings toggle is synced to match;
            // GetWaitTimeIfQuickSpin can switch it on later.
            IsQuickSpin = false;
            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            // One ReelManagerV3 per reel object, in the same order, so reelManager[i] is column i.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (var i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// OnEnable and OnDisable pair the subscriptions, so a re-enabled object does not receive
        /// each big win or reel stop event twice.
        /// </summary>
        void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }
        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs when the big win display reports isShow false. If coins were won and free spin
        /// entry is not pending, it waits 0.1 s, shows and dims the wins, shows the spin button,
        /// and after symbolAnimationTime either starts the win-line loop (only when there are no
        /// free spins) or finishes directly. If free spin entry is pending, it only shows and dims
        /// the wins and leaves the next step to the free spin flow.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }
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

                    //Show Spin Button
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }
                    DimNotWinningIcon();
                }));
            }

        }

        /// <summary>
        /// Plays wildSlotSfx at most once per call, when any cell holds icon 1 and is marked as
        /// winning; once the flag is set, later matches change nothing.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            bool isWildIconHighlighted = false;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!isWildIconHighlighted && slotIcon.Icon == 1 && slotIcon.isWinningSymbol)
                    {
                        isWildIconHighlighted = true;
                    }
                }
            }

            if (isWildIconHighlighted)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }
        /// <summary>
        /// Left empty so the base bonus icon animation does not play in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

		#endregion        
        /// <summary>
        /// The order of steps matters. The locked wild reel animates first, then special events are
        /// checked. The jackpot check returns before any coin counting, and a zero win finishes at
        /// once. Any other result is counted, shown and dimmed, with the big win display on top
        /// when the win is big.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Each row of the locked reel plays the symbol sound and a frameless animation,
            // followed by a fixed 2 s pause. hasWildReel is then cleared so the next spin starts
            // with no locked reel to show.
            if (hasWildReel >= 0)
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    GameAudioManager.GetInstance<Room3600AudioManager>().PlaySymbolSfx(4);
                    (reelManager[hasWildReel].GetSymbol(i) as Slot3600SymbolManager).AnimateIconWithoutFrame();
                }
                yield return new WaitForSeconds(2.0f);
                hasWildReel = -1;
            }

            SpecialEventChecking(spinType);

            // All three conditions must hold; a jackpot type with a zero amount falls through to
            // the normal win handling.
            if (OnTriggerJackpotEventRoom3600 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                yield break;
            }

            if (totalCoinsWin <= 0)
            {
                OnFinishPlayWinLineAnimation();
                yield break;
            }

            // A big win sets inBigWin, which makes DimNotWinningIcon return early and skips
            // ShowAllWins below, then holds for bigWinHoldTime. Five of a kind instead counts
            // coins with a 2.5 s argument, and any other win with 0.
            bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
            if (isBigWin)
            {
                inBigWin = true;
                audioMixerManager.PlaySfx(alertSfx);
                yield return new WaitForSeconds(bigWinHoldTime);
            }
            else if (slotdata.totalWinOfAKind == 5)
            {
                StartCoroutine(UpdateCoinLoop(2.5f));
            }
            else
            {
                StartCoroutine(UpdateCoinLoop(0f));
            }

            // The wait is the returned five-of-a-kind time plus 0.5 s; for example 2 s gives 2.5
            // s, and a return of 0 skips the wait.
            float fiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
            if (currentSlotMachine is ICustomAudioV2)
            {
                (currentSlotMachine as ICustomAudioV2).FiveOfAKindSfx();
            }
            if (fiveOfAKindTime > 0f)
            {
                yield return new WaitForSeconds(fiveOfAKindTime + 0.5f);
            }

            if (currentSlotMachine is ICustomAudioV2)
            {
                (currentSlotMachine as ICustomAudioV2).GeneralWinSfx();
            }

            if (!inBigWin)
            {
                ShowAllWins();
                PlayHighSymbolSfx();
            }
            DimNotWinningIcon();

            if (isBigWin)
            {
                Debug.Log("BIG WIN");
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                currentSlotMachine.ShowBigWin();
            }

            // Only a manual spin with no respin and no auto spin waits out symbolAnimationTime
            // here; respins and auto spins go straight to the finish step. The spin button returns
            // after 0.3 s only in normal mode with no free spins.
            if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
            {
                if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                {
                    SM_PlayControllerManager.ShowSpinButton(0.3f);
                }
                yield return new WaitForSeconds(symbolAnimationTime);

                // After a big win nothing starts here, because OnBigWinFinish runs the follow-up
                // when the big win closes. Pending free spins or a bonus skip the win-line loop.
                if (!isBigWin)
                {
                    if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                    else
                    {
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        // Check the scatter condition before continue next spin
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            // Waits one frame at a time until another check releases the flag, then claims it, so
            // overlapping checks run one after another.
            while (inChecking)
            {
                yield return true;
            }
            inChecking = true;

            // Added free spins show a "+ N" banner, for example "+ 5". ShowExtraFreeSpin schedules
            // PrepareNextFreeSpin itself, so this branch does not call it, and inChecking is
            // released at the end while the banner is still up.
            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();
                // Check Next spin
                inChecking = true;

                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();

                // free spin background fade
                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1.0f);
                }
            }
            else if (remainingFreeSpin >= 0)
            {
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
            inChecking = false;
        }

        /// <summary>
        /// Any non-zero remaining count, negative included, requests the next free spin. Only
        /// exactly 0 ends free spin mode, shows the spin button, plays the closing popup and
        /// re-enables input. The count event reports one less than slotdata.FreeSpinRemains.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo());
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
        /// The free spin button appears only while free spins exist, the mode is FREE and no added
        /// spins are waiting on the banner flow.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == SlotMachineCore.GameMode.FREE && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Hiding the banner and calling PrepareNextFreeSpin happen after
        /// freespinRetriggerDelayTime, plus 0.5 s when the win is not big. With the default 1 s
        /// that is 1.5 s, or 1 s on a big win. The delayed call is tied to extraFreeSpin.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0 : 0.5f), () =>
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
        /// At 1 s, every cell whose icon id, read as text, starts with '5' (for example 5 or 51) is
        /// pulled forward, scaled to 1.2 over 0.5 s, plays '5-Animate' and scales back between 4 s
        /// and 4.5 s. At 5.5 s the jackpot event receives the type, the amount and the finish
        /// callback, so the icons are back to size before the hand-off.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(this.gameObject, 1.0f, () =>
            {

                DimNotWinningIcon();
                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                // A z of -0.8 sits in front of the -0.6 that DimNotWinningIcon
                                // gives winning symbols.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                 {
                                     if (slotIcon != null)
                                     {
                                         LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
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

            LeanTween.delayedCall(this.gameObject, 5.5f, () =>
            {
                OnTriggerJackpotEventRoom3600(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Undoes the win display on every cell. It clears lines through the Room3500LineManager
        /// cast, stops animation, returns each icon to OriginalPosition (dropping any z offsets
        /// from dimming or the jackpot) and hides a child named WinFrame if one exists.
        /// </summary>
        private void StopIconAnimate()
        {
            (reelsLineManager as Room3500LineManager).ClearLine();

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;

                    Transform winFrame = slotIcon.transform.Find("WinFrame");
                    if (winFrame != null)
                    {
                        winFrame.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Called after IsQuickSpin changes so the settings toggle and the play controller buttons
        /// match it; a missing target is skipped.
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
            return room2700BigWinRatio;
        }

        /// <summary>
        /// Returns the shared row result when every row of the reel holds the same value of at
        /// least 200, after removing an 800000 offset; otherwise returns -1. For example, 800250,
        /// 250, 250 gives 250, while 250, 251, 250 or any row below 200 gives -1.
        /// </summary>
        private int ValidateReelForColossal(ReelManager targetReel)
        {
            int iconCheckResult = -1;

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int result = targetReel.GetQueuedIconResult(i) > 800000 ? targetReel.GetQueuedIconResult(i) - 800000 : targetReel.GetQueuedIconResult(i);
                if (result < 200)
                {
                    return -1;
                }

                if (iconCheckResult == -1)
                {
                    iconCheckResult = result;
                }
                else
                {
                    if (iconCheckResult != result)
                    {
                        return -1;
                    }
                }
            }

            return iconCheckResult;
        }

        /// <summary>
        /// Resets the first reel's stats and the custom climax, and returns 0 so an instant stop
        /// adds no wait.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if (currentSlotMachine is ValbeTia.SlotMachine.Extra.ICustomEffect)
            {
                (currentSlotMachine as ValbeTia.SlotMachine.Extra.ICustomEffect).ResetCustomReelClimax();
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

        /// <summary>
        /// Clears the running total and the free type, hides the free spin button and unlocks every
        /// reel before the base teardown, so no reel stays locked into normal play.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            //V2
            for (int i = 0; i < reelManager.Length; i++)
            {
                SetReelLock(reelManager[i]);
            }

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// GameId must parse as an integer; int.Parse throws FormatException otherwise.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            return new SlotFreeSpinConnector.FreeSpinRequestOcean()
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };
        }

        /// <summary>
        /// Each coroutine is stored before it is awaited, so PrepareInstantStop can stop whichever
        /// stage is running. The first wait comes from GetWaitTimeIfQuickSpin, which can also
        /// switch quick spin on.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float deductWaitTime = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(deductWaitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops the staged stop, the post-stop coroutine and icon selection before the base
        /// instant stop, so the staged path does not keep running alongside it.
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
        /// Stops unlocked reels from left to right. Each reel waits reelWaitTime, minus
        /// deductReelWaitTime under quick spin (0.3 - 0.1 = 0.2 s by default), plus any climax
        /// sound time. Symbol counts come from queued results, so the climax decision for reel i+1
        /// is made right after reel i is told to stop.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            // Read once so that toggling quick spin during the sequence does not change the timing
            // midway.
            bool isQuickSpin = IsQuickSpin;

            float waitTime = 0f;
            float waitTimeCount = 0f;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            bool canDoReelClimaxEffect = false;
            int reelClimaxStageIndex = 0;


            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // Locked reels are neither stopped nor counted. If the last column is locked, the
                // sequence waits 1 s and clears inSpinning itself.
                if (reelManager[i].isReelLocked) // reel lock => not stopping, skip animating
                {
                    if (i == currentSlotMachine.LastCol())
                    {
                        yield return new WaitForSeconds(1f);
                        inSpinning = false;
                    }
                }
                else
                {
                    waitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);

                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    waitTimeCount = 0;

                    // canDoReelClimaxEffect is only set after reel 0, so i - 1 is valid here.
                    // During a climax, the next reel waits for the previous one to finish
                    // spinning, and that time is subtracted from its own wait below.
                    while (canDoReelClimaxEffect && reelManager[i - 1].isSpinning)
                    {
                        waitTimeCount += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }



                    // The previous climax sound is stopped before this reel continues: by a 0.2 s
                    // fade when no AudioManager is available, or through GameAudioManager when it
                    // is.
                    if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    else if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && canDoReelClimaxEffect)
                    {
                        FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>().StopAudioSourceSFX();
                    }

                    UnityEngine.Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ValbeTia.SlotMachine.Extra.ICustomEffect ? "true" : "false"));

                    //Play Reel Climax Effect
                    if (currentSlotMachine is ValbeTia.SlotMachine.Extra.ICustomEffect && canDoReelClimaxEffect)
                    {
                        waitTime += PlayReelClimaxEffect(reelClimaxStageIndex, i);
                        // The stage index wraps over the configured climax sequences; with 3
                        // sequences it goes 0, 1, 2, 0.
                        reelClimaxStageIndex = (reelClimaxStageIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : ValbeTia.SlotMachine.Sound.SoundBox.Instance.reelClimaxSequences.Length);
                    }

                    // For example, a 0.2 s wait plus a 2 s climax, with 0.5 s already spent
                    // waiting for the previous reel, leaves 1.7 s.
                    yield return new WaitForSeconds(waitTime - waitTimeCount);

                    bool isLastReel = false;

                    if (i == currentSlotMachine.LastCol()) isLastReel = true;
                    StopReelSpinning(i, isLastReel, true);
                    OnThisReelStop(slotReelsObject[i], i);
                }

                // Runs for locked reels as well.
                FireFirstReelStopEvent(i);

                //If not last reel -> one more time check Reel Climax Effect Condition

                if (i != currentSlotMachine.LastCol())
                {
                    // Skipped for the last column, since no reel follows it.
                    canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                    UnityEngine.Debug.Log("canDoReelClimaxEffect: " + canDoReelClimaxEffect);
                }


            }

            // Waits once more for the last waitTimeCount, then re-enables the settings and help
            // buttons and clears any climax effect and sound still playing.
            yield return new WaitForSeconds(waitTimeCount);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ValbeTia.SlotMachine.Extra.ICustomEffect)
            {
                (currentSlotMachine as ValbeTia.SlotMachine.Extra.ICustomEffect).ResetCustomReelClimax();
            }

            if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable && canDoReelClimaxEffect)
            {
                FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>().StopAudioSourceSFX();
            }

        }
        /// <summary>
        /// Clears inSpinning when the last column is locked while free spin mode is on; other reels
        /// need nothing here.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (index == currentSlotMachine.LastCol() && reelManager[index].isReelLocked && enterFreeSpinMode)
            {
                inSpinning = false;
            }
        }

        /// <summary>
        /// On reel 2 with exactly 3 jackpot icons counted so far, the last climax sequence is used;
        /// otherwise the slot's sound for this stage plays. The wait is 80% of what
        /// GameAudioManager returns (2.5 gives 2.0), or without it whatever DefineReelWaitTime
        /// derives from the clip. Slots without ICustomEffect get 0.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float reelClimaxWaitTime = 0f;
            if (currentSlotMachine is ValbeTia.SlotMachine.Extra.ICustomEffect)
            {
                (currentSlotMachine as ValbeTia.SlotMachine.Extra.ICustomEffect).PlayCustomReelClimax(reelIndex);
                AudioClip clip = reelIndex == 2 && totalJackpotIcon == 3 ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1] : (currentSlotMachine as ValbeTia.SlotMachine.Extra.ICustomEffect).GetClimaxSoundSet(reelClimaxStageIndex);
                if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
                {
                    reelClimaxWaitTime = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>().PlayClimaxSfx(clip) * 0.8f;
                }
                else
                {
                    audioSourceClimaxSfx = ValbeTia.SlotMachine.Sound.AudioClipExtension.PlaySfx(clip, null, SoundDuckingSetting.DoNotDuck);
                    reelClimaxWaitTime = DefineReelWaitTime(reelClimaxWaitTime, clip);
                }
            }

            return reelClimaxWaitTime;
        }

        /// <summary>
        /// Counts each row from queued results, so it works before the reel visually stops: 3 goes
        /// into bonusIconCount, 2 into freespinIconCount and 5 into jackpotIcon; other values are
        /// ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
                {
                    case 3:
                        bonusIconCount++;
                        break;
                    case 2:
                        freespinIconCount++;
                        break;
                    case 5:
                        jackpotIcon++;
                        break;
                }
            }
        }

        /// <summary>
        /// In normal mode with no jackpot and no auto spin, inSpinning is cleared here; otherwise
        /// this waits for the stop sequence to clear it. It then waits for the last reel to stop
        /// before starting ResultPresentation, which is kept in coResultPresentation so the next
        /// spin can stop it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL)
            {
                if (!IsAutoSpinAvailable())
                {
                    inSpinning = false;
                }
            }

            // waiting reel stop
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            while ((reelManager[currentSlotMachine.LastCol()]).isSpinning)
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

            coResultPresentation = StartCoroutine(ResultPresentation(spinType));

        }

        /// <summary>
        /// Handles each reel stop event. It counts the reels before index that hold 5 and those
        /// that hold 2 separately, then adds the stopped reel. 5 is checked first, so a reel
        /// holding both counts and zooms only 5. A zoom happens when the 3-symbol R5_234 scheme
        /// allows it for that count. In free spin mode, a reel not yet locked that holds 61 is
        /// locked and remembered for ResultPresentation.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int reel5Counter = 0;
            int reel2Counter = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    reel5Counter++;
                }

                if (reelManager[i].IsReelContains(2))
                {
                    reel2Counter++;
                }
            }

            if (reelManager[index].IsReelContains(5))
            {
                reel5Counter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, reel5Counter, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                reel2Counter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, reel2Counter, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }

            if (enterFreeSpinMode && reelManager[index].IsReelContains(61) && !reelManager[index].isReelLocked)//Wild 61
            {
                hasWildReel = index;

                SetReelLock(reelManager[index], true);
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before the base spin request, stops everything still running from the previous result:
        /// the win line sound, the delayed win-line start, the line coroutine, the win animation
        /// and the result presentation. GetWaitTimeIfQuickSpin is called for its effect on
        /// IsQuickSpin.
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

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            float waitTime = GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        //V2
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            // Does the same clean-up as GetSpinInfo for free spins, and also resets locked reel
            // symbols to white and hides the free spin button before the request.
            ResetReelSymbolColor();
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();

            StopWinLineAnimation();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            float waitTime = GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        //V2
        private void ResetWildReelSymbol()
        {
            // Sets every symbol on locked reels back to white, reading them through the slot icon
            // managers.
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (reelManager[i].isReelLocked)
                    {
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                    }
                }
            }
        }

        /// <summary>
        /// Forces quick spin on in free mode, or when GameId is 400 or more and auto spin is on
        /// (&amp;&amp; binds before ||). In every case it returns getQuickSpinWaitTime, so the wait
        /// does not depend on the state.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SlotMachineCore.GameMode.FREE)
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
        /// Does nothing during a big win. Otherwise each cell is highlighted by its own rule,
        /// scatter icon 2 is shown at full white when there is a scatter win, and winning symbols
        /// move to z -0.6 in front of the rest; StopIconAnimate restores the positions.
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
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2 && sCoinWin > 0)
                    {
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    }
                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// Seconds that EnterFreeSpinEffect waits after the trigger animation before hiding the
        /// play controller.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Called with the number of reels stopped so far (index + 1). Either 3-symbol R5_234
        /// check, on the jackpot count or the free spin count, turns the climax on; bonus counts
        /// are ignored.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_234, false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reels already holding 61 lock before anything else, so they stay fixed for the first
        /// free spin. Input is disabled; after REEL_WAIT_TIME the trigger sound and animation play,
        /// and after FreeSpinTimeDelay the controls hide, auto spin stops and free spin mode begins
        /// with its popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].IsReelContains(61))//Wild 61
                {
                    SetReelLock(reelManager[i], true);
                }
            }

            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);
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

            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);

            Debug.Log("freespin is active!");
        }


        /// <summary>
        /// Scatter data is parsed first so it is ready for base processing and for the win display.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

		/// <summary>
		/// Clears winningLineList, then for each WinningScatter entry stores its symbol, coin win
		/// and count, and appends the coins to coinsWin. With several entries the fields keep the
		/// last one; with none they keep the zeros from ResetWinningScatter.
		/// </summary>
		private void ProcessWinningScatterData(string rawJsonData)
        {
            SimpleJSON.JSONNode rawData = SimpleJSON.JSON.Parse(rawJsonData);
            SimpleJSON.JSONArray scatterDataArray = rawData["WinningScatter"].AsArray;
            winningLineList.Clear();

            foreach (KeyValuePair<string, SimpleJSON.JSONNode> kvp in scatterDataArray)
            {
                SimpleJSON.JSONNode data = (SimpleJSON.JSONNode)kvp;
                scatterSymbol = data["Symbol"].AsInt;
                sCoinWin = data["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = data["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }
        private void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        /// <summary>
        /// The jackpot type goes back to -1 and the scatter fields to 0 before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Scatter icons animate before the base win display only when the scatter paid coins.
        /// </summary>
        protected override float ShowAllWins()
        {

            if (sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }
            return base.ShowAllWins();
        }

        /// <summary>
        /// Animates every cell holding icon 2 on all reels, whether or not that cell formed part of
        /// a win line.
        /// </summary>
        private void DoScatterTriggerEvent()
        {

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager SlotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (SlotIcon.Icon == 2)
                    {
                        SlotIcon.AnimateIcon();
                    }   
                }
            }
        }

        /// <summary>
        /// The default isLock of false unlocks, so callers pass true to lock.
        /// </summary>
        private void SetReelLock(ReelManagerV3 reelManager, bool isLock = false)
        {
            if (isLock)
            {
                reelManager.isReelLocked = true;
            }
            else
            {
                reelManager.isReelLocked = false;
            }
        }

        /// <summary>
        /// Only locked reels are touched; their symbols stay in place across free spins, so their
        /// colour is set back to white before each free spin request.
        /// </summary>
        private void ResetReelSymbolColor()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].isReelLocked)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        reelManager[i].GetSymbol(j).GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                    }
                }
            }
        }
    }
}
