/*
 * Runs the Room2400 slot's spin cycle: stopping the reels one by one, presenting results, playing
 * jackpot, colossal-symbol and free-spin sequences, and building the free-spin request. The
 * reel-stop flow runs PreparingReelStop, then StopReelAnimation, then OnReelStopped, then
 * ResultPresentation, each as a coroutine whose handle is stored so that an instant stop or a new
 * spin can halt it. Win presentation either finishes with OnFinishPlayWinLineAnimation or, after a
 * big win, resumes in OnBigWinFinish once the big-win display closes. freeSpinType is shared
 * state: it comes from login data or the player's side choice, is sent as FreeType in the
 * free-spin request, and is reset to 0 on leaving free spins.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    using DG.Tweening;
    using Shell.Data;
    using UnityEngine.Assertions;
    using UnityEngine.Serialization;
    using ValbeTia.Net;
    using ValbeTia.Utils;

    public class Room2400SpinManager : ReelSpinManagerV2
    {
        #region Private Variabled
        private Room2400PlayController playController;
        private Room2400AudioManager audioManager;

        /// <summary>
        /// Must be assigned in the inspector, because OnEnable and OnDisable use it to add and
        /// remove the PlayerSideChoose handler.
        /// </summary>
        [SerializeField] private Room2400FsChooseUI chooseChar;
        #endregion

        #region Control Variables
        /// <summary>
        /// Handle of the delayed win-line step queued in OnBigWinFinish, kept so GetSpinInfo can
        /// cancel it when a new spin starts.
        /// </summary>
        private Coroutine completeActionCO = null;
        /// <summary>
        /// Handles of the reel-stop coroutines, stored by PreparingReelStop so PrepareInstantStop
        /// can halt them before the base instant stop runs.
        /// </summary>
        private Coroutine onReelStoppedCo = null;
        protected IEnumerator stopReelCo;
        #endregion

        #region Private Variables
        /// <summary>
        /// Value returned by BigWinRatio.
        /// </summary>
        private int room2400BigWinRatio = 10;
        /// <summary>
        /// Seconds that winning icons animate before the win lines play, used both in
        /// ResultPresentation and in OnBigWinFinish.
        /// </summary>
        private float symbolAnimationTime = 3.2f;
        private float delayEnableSpinTime;

        /// <summary>
        /// 0 means no side has been chosen yet; EnterFreeSpinEffect then opens the chooser instead
        /// of the free-spin popup.
        /// </summary>
        private int freeSpinType = 0;
        #endregion

        #region Public Variables
        [Space(10f)]
        public AudioClip alertSfx;
        public Room2400MegaSymbol megaSymbol;

        /// <summary>
        /// Invoked only by DoJackpotTriggerEvent, and ResultPresentation takes the jackpot branch
        /// only while this event has a subscriber.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom2400;
        #endregion

        #region Override Methods

        protected override void Start()
        {
            base.Start();
            // Starts every session with quick spin off and brings the settings toggle in line with
            // that state.
            delayEnableSpinTime = 0f;
            playController = FindObjectOfType<Room2400PlayController>();
            audioManager = FindObjectOfType<Room2400AudioManager>();
            IsQuickSpin = false;

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        void OnEnable()
        {
            // Subscriptions are paired with the removals in OnDisable so a disabled manager gets
            // no choice or big-win callbacks.
            chooseChar.ChooseSide += PlayerSideChoose;

            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        void OnDisable()
        {
            chooseChar.ChooseSide -= PlayerSideChoose;

            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        /// <summary>
        /// Handles the big-win display closing (isShow false). With a normal win it replays the win
        /// highlights, then after symbolAnimationTime stops the icon animation and plays win lines.
        /// ResultPresentation skips those steps on a manual big win, so this is where they
        /// continue. On a free-spin trigger it only highlights, leaving the free-spin flow to
        /// continue elsewhere.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode) //has win
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }

                    DimNotWinningIcon();

                    // Stored so a new spin started during the 3.2-second wait can cancel the
                    // pending win-line animation.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        //animate winning icon 3.2  seconds before play winline animation
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);

                    }));
                }));

            }
            else if (!isShow && enterFreeSpinMode) //has free spin
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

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

        // Determine to play high1 animation or wild if it is a winning symbol
        private void PlayHighSymbolSfx()
        {
            // Scans every visible cell; each flag latches on the first match, so each sound plays
            // at most once per call however many winning cells match.
            bool isProcessWild = false;
            bool isProcessHigh1 = false;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                    //--------------------------------------High 1 (201)
                    if (!isProcessHigh1 && slotIconManager.Icon == 201 && slotIconManager.isWinningSymbol)
                    {
                        isProcessHigh1 = true;
                    }

                    //--------------------------------------Wild (1)
                    if (!isProcessWild && slotIconManager.Icon == 1 && slotIconManager.isWinningSymbol)
                    {
                        isProcessWild = true;
                    }
                }
            }

            if (isProcessHigh1)
            {
                isProcessHigh1 = false; // reset flag
                audioMixerManager.HighPay1AnimationSfx();
            }

            if (isProcessWild)
            {
                isProcessWild = false; // reset flag
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        #endregion

        #region ///////////////////////// RESULT ///////////////////////////
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // For jackpot and free spin trigger ! Do not change the order ! 
            //		Because we should trigger before big win and count win
            SpecialEventChecking(spinType);

            // Jackpot takes priority over all normal win presentation; it needs a subscriber, a
            // jackpot type other than NONE and a positive jackpot amount.
            if (OnTriggerJackpotEventRoom2400 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);

                DoJackpotTriggerEvent();
            }
            else
            {
                if (totalCoinsWin > 0)
                {
                    // Waits for any colossal symbol, plus 0.3 seconds. With no colossal pattern
                    // CheckAndPlayColossalSymbol returns 0, so the wait is just 0.3 s; otherwise
                    // it is the animation length + 1.5 + 0.3.
                    yield return new WaitForSeconds(CheckAndPlayColossalSymbol(1.5f) + 0.3f);

                    bool bigWin = IsBigWin(currentMode, totalCoinsWin);

                    if (bigWin)
                    {
                        // Set before the alert so DimNotWinningIcon and PlayHighSymbolSfx below
                        // are skipped while the big-win display takes over.
                        inBigWin = true;
                        audioMixerManager.PlaySfx(alertSfx, null);
                        yield return new WaitForSeconds(1f);
                    }

                    
                    // A five-of-a-kind win counts coins with a 2.5 argument; every other win uses
                    // the default.
                    if (slotdata.totalWinOfAKind == 5)
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    else
                        StartCoroutine(UpdateCoinLoop());

                    // A positive result means a five-of-a-kind effect is playing, so the coroutine
                    // waits for it plus 0.5 seconds before showing all wins.
                    float fiveOfAKindWaitingTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                    if ((currentSlotMachine as ICustomAudioV2) != null)
                        ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                    
                    if (fiveOfAKindWaitingTime > 0)
                    {
                        yield return new WaitForSeconds(fiveOfAKindWaitingTime + 0.5f);
                    }

                    if ((currentSlotMachine as ICustomAudioV2) != null)
                        ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                    
                    ShowAllWins();

                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }

                    DimNotWinningIcon();

                    if (bigWin)
                    {
                        UnityEngine.Debug.Log("BIG WIN");

                        slotdata.totalWin = totalCoinsWin;
                        // Big win controller
                        SlotMachineEvent.DoBigWinEvent(true);
                        currentSlotMachine.ShowBigWin();
                    }

                    // Only a manual spin with no re-spins pending and no auto spin gets the timed
                    // win-line animation; free, auto and re-spins finish at once so the next spin
                    // can follow.
                    if ((spinType == SpinManager.Type.Spin) &&
                        (reSpin <= 0) &&
                        (!IsAutoSpinAvailable()))
                    {
                        if ((currentMode == SlotMachineCore.GameMode.NORMAL) && (slotdata.freeSpinTotalCount == 0))
                        {
                            SM_PlayControllerManager.ShowSpinButton(0.3f);
                        }

                        // Icons animate for symbolAnimationTime before the win lines. On a big win
                        // the line animation is left to OnBigWinFinish, so the method ends here
                        // without calling OnFinishPlayWinLineAnimation.
                        yield return new WaitForSeconds(symbolAnimationTime);

                        if (!bigWin)
                        {
                            StopIconAnimate();
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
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
        }

        /// <summary>
        /// Highlights jackpot icons and then reports the jackpot. Timeline: after 1 s each icon
        /// whose code's decimal text begins with "5" is moved to z -0.8, grows to 1.2 over 0.5 s,
        /// starts its animation and frame, and shrinks back 2.5 s later, which is about 4.5 s in
        /// all. The separate 5.5-second call fires the jackpot event after that, passing
        /// OnFinishPlayWinLineAnimation as the callback that resumes the spin flow.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                //Effect Icon Jackpot
                DimNotWinningIcon();

                //change size icon to 5
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager res = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = res.GetSlotIconManagerOnRow(j);
                        // Matches by the text of the code, so any code whose digits start with 5
                        // qualifies; the jackpot sound plays once for each matching icon.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject,
                                new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
                                {
                                    if (slotIcon != null)
                                    {
                                        slotIcon.GetSpriteAnimator().Play("5-Animate");
                                        slotIcon.transform.Find("JackpotFrame").gameObject.SetActive(true);
                                    }

                                    LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject,
                                            new Vector3(1f, 1f, 1f),
                                            0.5f).setEase(LeanTweenType.easeOutCubic);
                                        }
                                    });

                                    LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () =>
                                    {
                                        slotIcon.transform.Find("JackpotFrame").gameObject.SetActive(true);

                                    });
                                });
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom2400(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
           
        }

        /// <summary>
        /// Stops every visible icon's animation so the win-line animation can take over.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIconManager.StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Keeps the settings toggle and play-controller buttons in step with IsQuickSpin; both are
        /// skipped when not found.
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
            return room2400BigWinRatio;
        }
        #endregion

        #region ///////////////////////// COLOSSAL SYMBOLS ///////////////////////////

        /// <summary>
        /// Returns the single symbol code that fills every row of this reel, or -1. Codes above
        /// 800000 have 800000 subtracted first, so rows 203, 800203, 203 give 203. A code under 200
        /// in any row, or two rows that differ, gives -1. A reel with zero rows also returns -1.
        /// </summary>
        private int ValidateReelForColossal(ReelManager targetReel)
        {
            int symbolCode = -1;

            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                var code = targetReel.GetQueuedIconResult(j) > 800000 ? targetReel.GetQueuedIconResult(j) - 800000 : targetReel.GetQueuedIconResult(j);

                //Only big icons can be valid, no wild nor low icon
                if (code < 200)
                {
                    return -1;
                }

                if (symbolCode == -1)
                {
                    symbolCode = code;
                }
                else
                {
                    if (symbolCode != code)
                    {                        
                        return -1;
                    }
                }
            }
            
            return symbolCode;
        }


        /// <summary>
        /// Plays a colossal symbol when at least three adjacent reels, including the middle one
        /// (index 2), are filled by the same symbol and the result has at least three of a kind. It
        /// returns how long the caller should wait: 0 when nothing plays, else the animation time
        /// plus showDelay. Indexes 0 to 4 are read, so at least five columns are needed.
        /// </summary>
        private float CheckAndPlayColossalSymbol(float showDelay)
        {
            int[] symbolCode = new int[currentSlotMachine.Cols()];

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                symbolCode[i] = ValidateReelForColossal(slotReelsObject[i].GetComponent<ReelManager>());
            }

            //Reel 3 (mid-col) must be valid
            if (symbolCode[2] == -1)
            {
                return 0f;
            }

            // The winning run must be at least three of a kind, even when the reels themselves
            // form a pattern.
            if (slotdata.totalWinOfAKind < 3)
            {
                return 0f;
            }

            // preSymbol and postSymbol count only unbroken matches outward from the middle reel.
            // Reel 0 counts only if reel 1 also matches. Codes 7,5,5,5,9 give pre 1, post 1, start
            // 1, total 3.
            int startingIndex = 0;

            //Column 2
            int preSymbol = (symbolCode[1] == symbolCode[2]) ? (symbolCode[0] == symbolCode[2] ? 2 : 1) : 0;

            //Column 4
            int postSymbol = (symbolCode[3] == symbolCode[2]) ? (symbolCode[4] == symbolCode[2] ? 2 : 1) : 0;

            //Starting col of the pattern
            startingIndex = 2 - preSymbol;

            //Total col of the pattern
            int totalSymbolCol = 1 + preSymbol + postSymbol;

            // Two or fewer adjacent full reels do not form a colossal pattern.
            if (totalSymbolCol < 3)
                return 0f;

            // The animation starts after showDelay, but the wait time is returned at once so
            // ResultPresentation can sleep for the whole span.
            CommonFunction.DelayCall(this, showDelay, Action);

            return megaSymbol.GetTotalAnimationTion(symbolCode[2]) + showDelay;
            
            void Action()
            {
                // The pattern index combines width and start column. Width 3 gives 3 + start (3, 4
                // or 5). Width 4 gives 1 + start (1 or 2). Width 5 gives 0. Example: pre 1, post 1
                // gives 3 + 1 = 4.
                megaSymbol.PlayColossalSymbol(symbolCode[2], (Room2400MegaSymbol.MegaSymbolPattern)(((totalSymbolCol == 3 ? 3 : 5 - totalSymbolCol) + startingIndex)));
            }
        }
        #endregion

        #region PUBLIC function
        
        /// <summary>
        /// For an instant stop, resets the first reel's stats and any reel climax, and returns zero
        /// time.
        /// </summary>
        protected override float InstantReelStopTime()
        {           
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
            if (currentSlotMachine is ICustomEffect) ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

            return 0f;
        }
        

        /// <summary>
        /// Both clean-ups run as coroutines rather than finishing inside the call.
        /// </summary>
        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// freeSpinType returns to 0 so the next free-spin trigger opens the side chooser again.
        /// Local state and audio are reset before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager, audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        #endregion

        #region ///////////////////////// REEL STOP II ///////////////////////////
        /// <summary>
        /// Applies the quick-spin delay, which may also switch quick spin on, then runs the
        /// reel-stop animation to completion before starting the result step. Both handles are
        /// stored for PrepareInstantStop.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log(("<color=cyan>Prepare Reel Stop!</color>"));

            float getQuickWaitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(getQuickWaitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Halts the stored reel-stop, result-start and icon-selection coroutines before the base
        /// instant stop, so they cannot keep stopping reels or presenting results at the same time.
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

        protected override IEnumerator StopReelAnimation()
        {
            // Captured once, so a quick-spin change during the stop does not alter timings midway
            // through.
            bool isQuickSpin = IsQuickSpin;

            var climaxSfxIndex = 0;
            var isDoClimax = false;

            float elapsedTime = 0f;

            // Special-icon counts are rebuilt reel by reel as each reel is summed, and feed the
            // climax check for the next reel.
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // A locked reel is skipped; if it is the last column, inSpinning is cleared here
                // because that reel is never stopped below.
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol())
                        inSpinning = false;

                    continue;
                }

                // With the defaults, a normal stop waits 0.3 s per reel and a quick stop waits 0.3
                // - 0.1 = 0.2 s.
                var reelWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0f);

                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                elapsedTime = 0;

                // isDoClimax is only set after a reel has stopped, so it is false for reel 0 and i
                // - 1 never goes below 0. Time spent waiting for the previous reel is counted so
                // the delay below can be shortened.
                while (isDoClimax && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning) //Animating reelClimax: wait till the reel finishes spinning
                {
                    elapsedTime += Time.deltaTime;                    
                    yield return new WaitForEndOfFrame();
                }

                if (!AudioManager.IsAvailable && isDoClimax && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && isDoClimax)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                Debug.Log("<color>Climax!:</color> can DoClimax:" + isDoClimax.ToString() + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect? "true" : "false"));
                if (currentSlotMachine is ICustomEffect && isDoClimax)
                {                   
                    if(!AudioManager.IsAvailable && isDoClimax && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    // The climax effect adds its own duration to this reel's wait, and the climax
                    // sound index cycles through the available sequences. For example, with 3
                    // sequences it goes 0, 1, 2, 0.
                    reelWaitTime += PlayReelClimaxEffect(climaxSfxIndex, i);
                    climaxSfxIndex = (climaxSfxIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                }                                  
 
                // Subtracts time already spent waiting. For example, a 0.3 s wait after 0.1 s of
                // waiting on the previous reel becomes 0.2 s.
                yield return new WaitForSeconds(reelWaitTime - elapsedTime);

                // Stop reel
                bool finallyStopReel = false;

                // Only the last column ends the spin, and it is also where the spinning sound
                // fades: 0.1 s on quick spin, or 30% of the clip length otherwise.
                if (i == currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                    {
                        SoundManager.CrossOut(isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                    }

                    finallyStopReel = true;                    
                }

                StopReelSpinning(i, finallyStopReel);

                OnThisReelStop(slotReelsObject[i], i);                

                if (i != currentSlotMachine.LastCol()) //set reelClimaxEffect at the next soon-to-be-spinning reel
                {
                    // The assignment to isDoClimax sits inside this log call, so removing the log
                    // line would switch off the climax effect. The check is for reel i + 1, the
                    // next one to stop.
                    Debug.Log("canDoReelClimaxEffect: " + (isDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)).ToString());                                       
                }
                FireFirstReelStopEvent(i);
            } 
            // Waits once more for the last measured climax wait before re-enabling the settings
            // and help buttons.
            yield return new WaitForSeconds(elapsedTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect) ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

            if (!AudioManager.IsAvailable && isDoClimax && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && isDoClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Clears win displays and sound, then waits for the spin to be marked finished and for the
        /// last reel's motion to end, before disabling the spin buttons and starting
        /// ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            // inSpinning is cleared here only for a plain normal-mode spin with no jackpot and no
            // auto spin; in other cases the loop below waits until other code clears it.
            if (!(jackpotType != (int)JACKPOT_TYPE.NONE || currentMode != SlotMachineCore.GameMode.NORMAL || IsAutoSpinAvailable()))
            {
                inSpinning = false;
            }

            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            while (slotReelsObject[slotReelsObject.Length - 1].GetComponent<ReelManagerV3>().isSpinning)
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

            // Stored so GetSpinInfo and GetFreeSpinInfo can stop the presentation when the next
            // spin begins.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }
        #endregion

        #region ///////////////////////// Spinning II ///////////////////////////

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before the base request runs, stops win-line sound, the pending win-line step, the
        /// win-line coroutine and any running result presentation, so nothing from the last spin
        /// overlaps the new one. The quick-spin call is made for its side effect; its return value
        /// is ignored.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null) StopCoroutine(completeActionCO);
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// The free-spin version of the reset above, which also hides the free-spin spin button
        /// before the base request runs.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Precedence makes this (game id at least 400 and auto spin available) or free mode.
        /// Either case turns quick spin on; nothing here turns it off. GameId must parse as an
        /// integer or int.Parse throws. The wait returned is always getQuickSpinWaitTime.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (int.Parse(GameId) >= 400 && (IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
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

        /// <summary>
        /// Inspector-adjustable timings: the per-reel stop wait, the amount cut from it on quick
        /// spin, and the delay before reels start stopping.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Skipped during a big win. Each winning icon moves forward to a z set by its row, -0.3 +
        /// row * 0.05, so row 0 sits at -0.3 and row 2 at -0.2.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) return;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIconManager.HighLightWinAndSpecialSymbol();
                    if (slotIconManager.isWinningSymbol)
                        slotIconManager.transform.localPosition = new Vector3(slotIconManager.transform.localPosition.x, slotIconManager.transform.localPosition.y, -.3f + j * .05f);
                }
            }
        }

        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Resets every icon's animation and highlights it; each icon with code 2 is brought to z
        /// -0.8, grows to 1.2 after 0.5 s over 0.5 s, and shrinks back 2.5 s later.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager res = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = res.GetSlotIconManagerOnRow(j);

                    slotIcon.GetSpriteAnimator().StopAndResetFrame();

                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);

                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject,
                                        new Vector3(1f, 1f, 1f),
                                        0.5f).setEase(LeanTweenType.easeOutCubic);
                                    }
                                });
                            });

                        });
                    }
                }
            }
        }

        // Must be overridden as any other new slot machine
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Checks the next reel (index + 1): first against the jackpot icon count, then against
            // the free-spin icon count divided by 4. Integer division means a count of 7 gives 1.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
            {
                return true;
            }        
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon / 4, 3, ReelPattern.R5_234))
            {
                return true;
            }

            return false;
        }

        #region Get Free Spin Result
        /// <summary>
        /// FreeType carries freeSpinType, which is set either by the player's side choice or by the
        /// login data.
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

        public override void ProcessLoginLastResult(string rawJsonData)
        {
            // Parsed first so freeSpinType is already set when the base login processing runs.
            ProcessFreeSpinData(rawJsonData);
            base.ProcessLoginLastResult(rawJsonData);
        }

        public override void EnterFreeSpinMode()
        {
            audioManager.StopAudioSourceSFX();

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Timeline: 0.5 s, free-spin sound, 2 s, colossal symbol, 4 s (FreeSpinTimeDelay), 6.5 s
        /// in all before input is handed over. With no type chosen it opens the chooser and ends;
        /// PlayerSideChoose continues the flow from the chooser's event. Otherwise it goes straight
        /// to the free-spin popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            yield return new WaitForSeconds(0.5f);

            PlayFreeSpinWinSFX();

            yield return new WaitForSeconds(2f);

            megaSymbol.PlayColossalSymbol(2, Room2400MegaSymbol.MegaSymbolPattern._4x3_Mid);

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            // Set before either branch so OnBigWinFinish treats later big-win closes as a
            // free-spin case.
            enterFreeSpinMode = true;

            if (freeSpinType == 0)
            {
                chooseChar.OnSelectUI(true);
                yield break;
            }
            else
            {
                audioMixerManager.StopAudioSourceSFX();
                ShowFreePopUp();
                Debug.Log("freespin is active!");
            }
        }

        /// <summary>
        /// Runs when the chooser raises ChooseSide. It stores the choice as the free-spin type and
        /// sets the spin count. Choices 5 and 6 give 5 and 6 spins; 7 gives 8 and 8 gives 10. Any
        /// other value leaves freeSpinTotalCount unchanged.
        /// </summary>
        private void PlayerSideChoose(int choice)
        {
            Debug.Log("<color=orange> Player Choice </color>" + choice);
            chooseChar.OnSelectUI(false);

            freeSpinType = choice;
            slotdata.freeSpinCurrentCount = 1;

            switch(choice)
            {
                case 5:
                    {
                        slotdata.freeSpinTotalCount = 5;
                        break;
                    }
                case 6:
                    {
                        slotdata.freeSpinTotalCount = 6;
                        break;
                    }
                case 7:
                    {
                        slotdata.freeSpinTotalCount = 8;
                        break;
                    }
                case 8:
                    {
                        slotdata.freeSpinTotalCount = 10;
                        break;
                    }
            }

            // Continues the free-spin flow that EnterFreeSpinEffect paused for the choice.
            PopUpManagerV1.GetInstance().PressFreeSpinButton();
        }

        /// <summary>
        /// Stops sound effects before the feature popup, then starts the free-spin popup as a
        /// coroutine.
        /// </summary>
        private void ShowFreePopUp()
        {
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

        private void ProcessFreeSpinData(string rawJsonData)
        {
            // Reset to 0 before parsing, so the login data alone decides the value. A stored type
            // of 0 means the chooser is shown when free spins start.
            freeSpinType = 0;

            var jsonn = SimpleJSON.JSON.Parse(rawJsonData);

            freeSpinType = jsonn["FreeType"].AsInt;

            Debug.Log("<color=blue> Free Spin Type : </color>"+freeSpinType);
        }

        public int GetFreeSpinType()
        {
            return freeSpinType;
        }

        #endregion

        #endregion
    }
}
