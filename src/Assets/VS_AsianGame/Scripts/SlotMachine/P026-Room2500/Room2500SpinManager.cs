/*
 * Runs the spin cycle for one slot room on top of ReelSpinManagerV2. Reels start on a short
 * stagger and stop through PreparingReelStop and OnReelStopped. ResultPresentation then shows the
 * result as a jackpot sequence, a big win or a normal win. Scatter win data is read from the
 * server JSON before the base processing and is held in three fields that ResetSpinStatus clears.
 * For a big win, the win-line cycle waits for OnBigWinFinish, which runs when the big-win display
 * closes. Coroutine and tween handles are kept so that a new spin or an instant stop can cancel
 * work left pending from the previous result.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room2500SpinManager : ReelSpinManagerV2
    {
        #region Variables

        #region Play Controller
        /// <summary>
        /// Looked up once in Start. UpdateQuickSpinState checks it for null before resetting the
        /// play buttons.
        /// </summary>
        private Room2500PlayController playController;
        /// <summary>
        /// Holds the LeanTween id of the last delayed reel start scheduled in StartReelAnimation,
        /// so InstantReelStopTime can cancel that start.
        /// </summary>
        private int startReelCount;
        private int bigwinRatio = 10;
        /// <summary>
        /// Holds the delayed win-line step started from OnBigWinFinish, so GetSpinInfo can stop it
        /// when a new spin begins.
        /// </summary>
        private Coroutine completeActionCO;
        public AudioClip alertSfx;
        #endregion

        #region Time Element
        /// <summary>
        /// Returned as-is by DelayForEnableSpinButton. It is kept at 0, so the spin button gets no
        /// extra delay.
        /// </summary>
        private float delayEnableSpinTime = 0;
        /// <summary>
        /// Seconds the all-wins symbol animation plays before the icons stop and the win-line
        /// animation begins.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
        #endregion

        #region ReelWait
        /// <summary>
        /// Seconds between reel stops, returned by ReelWaitTime.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Delay before every reel after the first starts spinning. It is one flat value, not added
        /// up per reel.
        /// </summary>
        public float startReelTime = 0.1f;
        /// <summary>
        /// Seconds PreparingReelStop waits before stopping the reels, returned by
        /// GetWaitTimeIfQuickSpin.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        #endregion

        #region Additional Slot variables
        /// <summary>
        /// Kept so InstantReelStopTime can stop the reel-stop coroutine while it is still running.
        /// </summary>
        protected IEnumerator stopReelCo;
        /// <summary>
        /// Scatter win values from the last entry of the server's WinningScatter array. They are
        /// zeroed again by ResetWinningScatter.
        /// </summary>
        protected int scatterSymbol = 0;
        protected int numberOfScatterSymbolsInLine = 0;
        protected int sCoinWin = 0;
        #endregion

        #region Lion Head
        public Animator lightBulbObj;
        #endregion

        //Bonus Game
        [Header("Bonus Game")]
        public Room2500BonusGame bonusGame;
        public AudioClip bonusTransitionSfx;

        // Lionhead Object
        public GameObject lionHead;

        // Line Manager
        Room2500LineManager linemanager;

        // InstantReel
        public float maxTimeInstantStop;

        #endregion
        /// <summary>
        /// Raised after the jackpot icon animation. It receives the jackpot type, the amount and a
        /// callback that ends the presentation.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2500;



        protected override void Start()
        {
            // Fetched before base.Start, so the line manager is ready for anything the base
            // start-up triggers.
            linemanager = GetComponent<Room2500LineManager>();
            
            base.Start();
            playController = FindObjectOfType<Room2500PlayController>();
            delayEnableSpinTime = 0f;
            // Quick spin starts off, and the settings toggle is synced to match.
            IsQuickSpin = false;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        private void OnEnable()
        {
            // The subscription is paired with OnDisable, so a disabled manager does not react to
            // big-win events.
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }
        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        /// <summary>
        /// isShow is false when the big-win display closes. This then continues the presentation
        /// that ResultPresentation handed over when it started the big win.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            // Normal mode with a coin win: reset the lion head and lights, show all wins after 0.1
            // s, then after a further 2.2 s (symbolAnimationTime) stop the icons and run the
            // win-line animation.
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                lionHead.SetActive(false);

                lightBulbObj.Play("Normal");

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    // The handle is stored so that a new spin started within those 2.2 s stops
                    // this step before it touches the new reels.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        // With no winning lines, the line animation is skipped and the
                        // presentation finishes at once.
                        if (slotdata.winLineCount != 0)
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        else
                            OnFinishPlayWinLineAnimation();
                    }));
                }));
            }

            // In free spin mode only the highlighted wins are shown again. The win-line cycle is
            // not restarted.
            if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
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
        /// Picks one of three paths. A jackpot needs subscribers on the room event, a jackpot type
        /// other than NONE and an amount above 0, and it takes precedence. Otherwise a coin win is
        /// presented. With neither, the presentation finishes straight away.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            if (OnTriggerJackpotEventRoom2500 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // Uses BigWinRatio, which here returns 10, to decide whether the win counts as a
                // big win for the current mode.
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    lionHead.SetActive(true);
                    lightBulbObj.Play("Blink");
                    // While this flag is set, DimNotWinningIcon returns without dimming, so the
                    // big-win display is left as it is.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx, null, false);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    // Small wins count the coins up right away. Big wins leave that to the big-win
                    // display.
                    StartCoroutine(UpdateCoinLoop(0));
                }

                // Returns a delay above 0 when a five-of-a-kind is present. The presentation then
                // waits that long plus 0.5 s before going on.
                float fiveOfAKindTimeDelay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }

                if (fiveOfAKindTimeDelay > 0)
                {
                    yield return new WaitForSeconds(fiveOfAKindTimeDelay + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }

                // Two or more scatter symbols start the scatter pulse. ShowAllWins also starts it
                // whenever sCoinWin is above 0.
                if (numberOfScatterSymbolsInLine >= 2)
                    DoScatterTriggerEvent();

                ShowAllWins();
                DimNotWinningIcon();

                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    // totalWin is set before the big-win event fires, so the big-win display reads
                    // this spin's amount.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Only a manual spin with no respin left and no auto spin waits out the symbol
                // animation here. Other spin types finish at once and their next step starts
                // elsewhere.
                if ((spinType == SpinManager.Type.Spin) && reSpin <= 0 && (!IsAutoSpinAvailable()))
                {
                    // The spin button comes back only in normal mode, with no free spins, and once
                    // the first three reels have stopped.
                    if (currentMode == GameMode.NormalMode && slotdata.freeSpinTotalCount == 0 && !slotReelsObject[0].GetComponent<ReelManagerV3>().isSpinning && !slotReelsObject[1].GetComponent<ReelManagerV3>().isSpinning && !slotReelsObject[2].GetComponent<ReelManagerV3>().isSpinning)
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    yield return new WaitForSeconds(symbolAnimationTime);

                    // For a big win, the line animation is left to OnBigWinFinish. This call only
                    // finishes the presentation.
                    if (!isBigWin && slotdata.winLineCount != 0)
                    {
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
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            // When the spin has a bonus amount, the win-line animation is skipped and the callback
            // runs at once. The bonus flow continues without waiting for lines.
            if (slotdata.bonusAmount > 0)
            {
                callbackFunction();
                return;
            }
            else
                base.PlayWinLineAnimation(callbackFunction);
        }

        /// <summary>
        /// Timeline: at 1 s, icons whose code text starts with "5" come forward, then grow to 1.2
        /// over 0.5 s and play their animation. At 4 s they shrink back, finishing by 4.5 s. At 5.5
        /// s the jackpot event is raised.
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
                            ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                            SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(j);

                            // Matches on the text form of the icon code, so any code beginning
                            // with the digit 5 gets the jackpot treatment.
                            if (slotIcon.Icon.ToString().StartsWith("5"))
                            {
                                if (slotIcon != null)
                                {
                                    // A z of -0.8 draws the jackpot icon in front of the dimmed
                                    // icons around it.
                                    slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                                }


                                audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);
                                LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete
                                (() =>
                                {
                                    if (slotIcon != null)
                                    {
                                        slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    }
                                    LeanTween.delayedCall(2.5f, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                        }
                                    });
                                }
                                );
                            }
                        }
                    }
                }
            );

            // The event is invoked without a null check here. The call from ResultPresentation
            // happens only after it has checked that the event has subscribers.
            LeanTween.delayedCall(5.5f, () => { OnTriggerJackpotEventRoom2500(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation); }

            );
        }

        /// <summary>
        /// Left empty, so this room plays no extra bonus icon animation.
        /// </summary>
        protected override void DoBonusIconAnimation()
        { }

        /// <summary>
        /// Walks rows 0 to Rows()-1 of each reel. DimNotWinningIcon and HighLightSymbol cover rows
        /// 0 to Rows()+1.
        /// </summary>
        void StopIconAnimate()
        {

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(j);

                    slotIcon.StopAnimateIcon();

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
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return bigwinRatio;
        }


        /// <summary>
        /// Cancels the last pending reel start, the reel-stop coroutine and the selected-icon
        /// coroutine, resets the first reel and the custom climax effect, then returns a stop time.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            LeanTween.cancel(startReelCount);
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);
            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            // Range with int bounds excludes the upper bound, so m is 0 or 1. About half the time
            // the stop waits maxTimeInstantStop, and otherwise it is instant.
            int m = UnityEngine.Random.Range(0, 2);
            if (m != 0)
            {
                return maxTimeInstantStop;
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
            // The free spin win total is cleared before the base exit runs, so no free spin coins
            // are carried into normal mode.
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            // Besides returning the wait, this call may switch quick spin on.
            float waitTime = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(waitTime);

            // The enumerator is kept in a field before it is started, so InstantReelStopTime can
            // stop this same instance.
            stopReelCo = StopReelAnimation();

            yield return StartCoroutine(stopReelCo);


            // Started without being awaited, so this coroutine ends as soon as the reels have
            // stopped.
            StartCoroutine(OnReelStopped(spinType));

        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // Quick spin is forced on when the parsed GameId is 400 or above with auto spin
            // available, or in free spin mode. int.Parse throws if GameId is not numeric. The
            // returned wait is getQuickSpinWaitTime either way.
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == (int)SlotSpinMode.FREESPIN)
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

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // Spin sound effects are stopped whenever remainingFreeSpin is 0 or more.
            if (remainingFreeSpin >= 0)
            {
                audioMixerManager.StopAudioSourceSFX();
            }

            ResetTotalWin();

            // Only a normal-mode manual spin with no jackpot clears inSpinning here. In any other
            // case the loop below waits until inSpinning is cleared elsewhere.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == GameMode.NormalMode && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            // Yields once per frame until spinning is over, and only then updates the display and
            // presents the result.
            while (inSpinning)
            { yield return true; }

            DispatchUpdateDisplayEvent();

            // The handle is kept so that GetSpinInfo and GetFreeSpinInfo can stop an unfinished
            // presentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Before new spin data is requested, win-line sounds are stopped and the delayed win-line
        /// step, the win-line coroutine and the result presentation are cancelled. Callbacks from
        /// the last result then cannot act on the new reels.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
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

        /// <summary>
        /// Does the same cleanup as GetSpinInfo, except that the delayed step stored in
        /// completeActionCO is not stopped.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void StartReelAnimation(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.FreeSpin)
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();
            }
            else
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();
            }

            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.HideAllPopUp();
            }

            // Marks every reel as spinning straight away, even though the later reels start after
            // a delay.
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                SlotMachineEvent.DoUpdateReelStatus(true, i);
                // Copies the loop index, because the lambda captures variables and would otherwise
                // see the final value of i.
                int temp = i;
                // With five columns, reel 1 starts at 0 s and reels 2 to 5 all start together at
                // startReelTime (0.1 s by default).
                float delayTime = (i == 0) ? 0 : startReelTime;
                // Each pass overwrites the field, so only the last scheduled start can be
                // cancelled.
                startReelCount = LeanTween.delayedCall(delayTime, () =>
                {
                    slotReelsObject[temp].GetComponent<ReelManager>().StartReelAnimation("reel" + (1 + temp));
                }).id;
            }
        }

        /// <summary>
        /// Dims non-winning icons across rows 0 to Rows()+1 of every reel. It does nothing while a
        /// big win is showing.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j <= currentSlotMachine.Rows() + 1; j++)
                {
                    ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(j);
                    
                    slotIcon.HighLightWinAndSpecialSymbol();
                    // Highlight Scatter
                    if (slotIcon.Icon == 3 && sCoinWin>0 )
                    {
                        if (j > 0 && j <= 3)
                        {
                            
                            slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        }
                   
                    }
                    if (slotIcon.isWinningSymbol)
                    {
                        // Winning icons are pulled forward, with lower rows a little closer: row 0
                        // gets z -0.3 and row 3 gets -0.15.
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.3f + j * 0.05f);
                    }
                }
            }
        }

        /// <summary>
        /// Timeline: wait 0.5 s, highlight scatters, lock input, wait 0.5 s, play the free spin
        /// sound and symbol animation, wait FreeSpinTimeDelay, hide the play controls, stop auto
        /// spin, then set the free spin flag and show the pop-ups.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            yield return new WaitForSeconds(0.5f);
            CheckSpecialSymbolToHighlight(2);

            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(.5f);
            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(FeatureType.FeatureFreeSpin);

            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Resets every icon's animation frame and applies the win highlight. Scatter icons (code
        /// 3) in rows 1 to 3 are then brought to full colour, moved to z -0.8 and given a visible
        /// frame set up by the line manager.
        /// </summary>
        private void HighLightSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j <= currentSlotMachine.Rows() + 1; j++)
                {
                    ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(j);

                    slotIcon.GetSpriteAnimator().StopAndResetFrame();

                    slotIcon.HighLightWinAndSpecialSymbol();
                    // ScatterHighlight
                    if (slotIcon.Icon == 3 )
                    {
                        if (j > 0 && j <= 3)
                        {
                            slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            linemanager.setIcon(slotIcon.transform.Find("frame").gameObject, 3);
                            slotIcon.transform.Find("frame").gameObject.SetActive(true);
                        }
                       
                    }
                }
            }
        }

        /// <summary>
        /// A reel can run the climax effect when the free spin icon count so far meets the
        /// three-reel pattern check. It also can when the bonus icon count does and the bet value
        /// is exactly 3.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {

            // currentReelIndex is zero-based, so 1 is added to pass the reel number.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R3_123))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R3_123)
                            && slotdata.betValue == 3)
            {
                return true;
            }

            return false;
        }

        public override void ChangeIntoFreeSpin()
        {
            // The delay of 0 still defers showing the panel to LeanTween's next update. Tying the
            // call to this gameObject lets it be cancelled along with that object's tweens.
            float delayTime = 0f;
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.LogFormat("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }
            LeanTween.delayedCall(this.gameObject, delayTime, () => {
                if (SM_FreeSpinControllerManager.Instance != null)
                {
                    SM_FreeSpinControllerManager.Instance.ShowPanel(true);
                }
            });
        }

        protected override void EnableFreeSpinButton()
        {
            // The free spin button shows only when free spins remain, the mode is free spin and no
            // added free spins are waiting to be announced.
            if (slotdata.freeSpinTotalCount > 0 && currentMode == (int)SlotSpinMode.FREESPIN
                    && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Every caller ends up with the same scatter highlight, whatever iconCode it passes.
        /// </summary>
        private void CheckSpecialSymbolToHighlight(int iconCode)
        {
            HighLightSymbol();
        }

        protected override void ShowExtraFreeSpin()
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);

            HideExtraFreeSpin();
            PrepareNextFreeSpin();
        }

        /// <summary>
        /// Timeline: lock input, stop icon animations and highlight scatters, wait 0.5 s, play the
        /// bonus sound and symbol animation with blinking lights, wait BonusTimeDelay, hide the
        /// controls, stop auto spin, and open the bonus game. The lights go back to normal 2 s
        /// later.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            StopIconAnimate();
            CheckSpecialSymbolToHighlight(3);
            yield return new WaitForSeconds(.5f);

            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

            lightBulbObj.Play("Blink");

            yield return new WaitForSeconds(BonusTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterBonusMode = true; 

            Debug.Log("bonus is active!");
           
            // The bonus game object is activated before its entry coroutine starts, so it is
            // active when the coroutine begins.
            bonusGame.gameObject.SetActive(true);

            StartCoroutine(bonusGame.EnterBonusMode());
    

            audioMixerManager.PlaySfx(bonusTransitionSfx, null, false);

            yield return new WaitForSeconds(2f);
            lightBulbObj.Play("Normal");
        }

        protected override float ShowAllWins()
        {
            // A scatter coin win adds the scatter pulse on top of the base all-wins display. The
            // base return value is passed through.
            if (sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }
            return base.ShowAllWins();
        }

        private void DoScatterTriggerEvent()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                // Covers rows 1 to Rows() of each reel, brings scatter icons forward to z -1 and
                // pulses their scale to 1.3 and back.
                for (int j = 1; j <= currentSlotMachine.Rows(); j++)
                {
                    ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = rm.GetSlotIconManagerOnRow(j);

                    if (slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setLoopPingPong(2);
                    }
                }
            }
        }

        /// <summary>
        /// Counts special icons in the first Rows() queued results of a reel. Bonus and jackpot
        /// icons count in any row, but a free spin icon counts only in row index 1.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int tmpReelIcon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
                switch (tmpReelIcon)
                {
                    case (int)SlotIconCode.Bonus:
                        bonusIconCount++;
                        break;
                    case (int)SlotIconCode.BonusFs:
                        if (i == 1)
                        { 
                            freespinIconCount++;
                        }
                        break;
                    case (int)SlotIconCode.Jackpot:
                        jackpotIcon++;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Scatter data is parsed first, so the base processing runs with the scatter fields filled
        /// and winningLineList emptied.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        private void ProcessWinningScatterData(string rawJsonData)
        {
            // When several scatter entries arrive, each entry's coins are added to coinsWin, but
            // the three scatter fields keep only the last entry's values.
            SimpleJSON.JSONArray scatterWin = SimpleJSON.JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
            winningLineList.Clear();
            foreach (KeyValuePair<string, SimpleJSON.JSONNode> item_2 in scatterWin)
            {
                SimpleJSON.JSONNode scatterNode = (SimpleJSON.JSONNode)item_2;
                scatterSymbol = scatterNode["Symbol"].AsInt;
                sCoinWin = scatterNode["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = scatterNode["NumberOfSymbol"].AsInt;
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
        /// jackpotType is set to -1 and the scatter fields are zeroed before the base reset. A
        /// scatter win from the last spin then cannot trigger the highlight or pulse on the next
        /// one.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();

        }
    }
}
