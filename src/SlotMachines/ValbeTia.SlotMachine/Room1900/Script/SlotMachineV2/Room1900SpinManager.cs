/*
 * Runs the spin cycle for this slot room on top of the shared spin manager. A spin request first
 * cancels any running win presentations. Reel stopping is then prepared, with an optional rhino
 * effect that holds the reels and shakes the camera. OnReelStopped waits while inSpinning is set
 * and then starts ResultPresentation. That presentation leads to one of three paths: a timed
 * jackpot sequence, a big-win or small-win coin countdown followed by win highlighting and a
 * looping winning-symbol sequence, or a direct call to OnFinishPlayWinLineAnimation. The coroutine
 * handles are kept in fields so later spins, free spins and instant stops can cancel work started
 * by earlier ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    public class Room1900SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Set by ProcessWinningScatterData and zeroed by ResetWinningScatter. Each WinningScatter
        /// entry overwrites it, so after parsing it holds the last entry's value.
        /// </summary>
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;
        /// <summary>
        /// Returned as-is by BigWinRatio; the base class decides how the ratio is applied.
        /// </summary>
        private int bigWinRatioRoom1700 = 10;
        /// <summary>
        /// Seconds the retrigger symbols bounce for. The retrigger SFX and the "23-Animate" sprite
        /// animation are delayed by the same amount, so they start when the bounce ends.
        /// </summary>
        private float retriggerSymbolBouncingTime = 0.5f;
        /// <summary>
        /// Used both as the per-step time passed to ShowWinningSymbolsBySequence and as the wait
        /// before that sequence is started.
        /// </summary>
        private float symbolAnimationTime = 2.5f;
        /// <summary>
        /// Reassigned every time the winning-symbol sequence is started, so GetSpinInfo always
        /// stops the most recent one.
        /// </summary>
        protected IEnumerator winingSymbolCo;

        #region Customization Variable
        [Header("Room1900 Customization")]
        public AudioClip rhinoStampede;
        public AudioClip rhinoVO;
        public GameObject enterJackpotEffect;
        public GameObject rhinoSymbolEffect;
        public GameObject freeSpinTransition;
        public SlotGameToast toastObject;
        /// <summary>
        /// Found once in Start and can be null, which is why UpdateQuickSpinState checks it before
        /// use.
        /// </summary>
        private PlayControllerManagerV4 playController;
        /// <summary>
        /// Reset to REEL_WAIT_TIME by GetSpinInfo and GetFreeSpinInfo, set to 1 while the rhino
        /// effect plays, and returned by ReelWaitTime.
        /// </summary>
        private float reelWaitTime;
        /// <summary>
        /// Set to 0 in Awake and never changed here, so DelayForEnableSpinButton adds no extra
        /// delay.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Holds the inner delayed call from OnBigWinFinish so a new spin can stop it before it
        /// starts the winning-symbol loop.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// The StopReelAnimation coroutine started in PreparingReelStop; InstantReelStopTime stops
        /// it to cut the stop animation short.
        /// </summary>
        protected IEnumerator stopReelCo;

        #endregion

        #region Event 

        /// <summary>
        /// Raised 6.5 s into DoJackpotTriggerEvent with the jackpot type, the amount and
        /// OnFinishPlayWinLineAnimation as the completion callback. ResultPresentation takes the
        /// jackpot path only when this event has a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1900;

        #endregion

        /// <summary>
        /// Turns every effect object off at startup so that each later SetActive(false) then
        /// SetActive(true) pair replays it from the start.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            delayEnableSpinTime = 0f;

            if (rhinoSymbolEffect != null) rhinoSymbolEffect.SetActive(false);
            if (extraFreeSpin != null) extraFreeSpin.SetActive(false);
            if (freeSpinTransition != null) freeSpinTransition.SetActive(false);
            if (enterJackpotEffect != null)
            {
                enterJackpotEffect.transform.localPosition = Vector3.zero;
                enterJackpotEffect.SetActive(false);
            }

            // Creates the sequence enumerator without starting it, so winingSymbolCo is non-null
            // when GetSpinInfo first checks it.
            winingSymbolCo = reelsLineManager.ShowWinningSymbolsBySequence(symbolAnimationTime, winningSymbolsList);
        }

        /// <summary>
        /// Subscribes only while enabled, so a disabled manager does not react when a big win
        /// closes.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        /// <summary>
        /// Quick spin always starts off for this room, and the settings toggle is updated to match.
        /// </summary>
        protected override void Start()
        {
            base.Start();


            playController = FindObjectOfType<PlayControllerManagerV4>();
            IsQuickSpin = false;
            if(settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Winning symbols are parsed before the general spin result.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            ProcessWinSymbols(jsonData);
            ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// Highlights every visible icon on the grid and moves icons with id 2 to z -0.8, nearer
        /// the camera that ShakeCamera keeps at z -10.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager si = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    si.HighLightWinAndSpecialSymbol();
                    if(si.Icon == 2)
                    {
                        si.transform.localPosition = new Vector3(si.transform.localPosition.x, si.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the grid and calls HighLightFreeSpinSymbol once, on the first icon with id 2 it
        /// finds. If no such icon exists, nothing is highlighted.
        /// </summary>
        private void CheckSpecialSymbolToHighlight()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).Icon == 2)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        protected override void PlayExtraFreeSpinSFX()
        {
            // Delays the base SFX by the bounce time so the sound lines up with the end of the
            // retrigger bounce.
            LeanTween.delayedCall(retriggerSymbolBouncingTime, () => base.PlayExtraFreeSpinSFX());
        }

        /// <summary>
        /// Routes to HideExtraFreeSpin, so showing and hiding run the same bounce-then-banner
        /// sequence.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            HideExtraFreeSpin();
        }

        protected override void HideExtraFreeSpin()
        {
            StartCoroutine(DelayHideExtraFreeSpin());
        }

        /// <summary>
        /// The curve rises from 0 to 1 at the halfway point and falls back to 0, and each symbol is
        /// scaled to 1 + curve × 0.5. For example, at modifier 0.5 the curve is 1 and the scale is
        /// 1.5; at 0 and at 1 the scale is 1. After the bounce the banner is restarted, and 3.6 s
        /// later PrepareNextFreeSpin continues the free spin flow.
        /// </summary>
        IEnumerator DelayHideExtraFreeSpin()
        {
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0, 0, 2, 2));
            curve.AddKey(new Keyframe(.5f, 1, 0, 0));
            curve.AddKey(new Keyframe(1, 0, 2, 2));

            // Collects symbols whose id equals RETRIGGER_SYMBOl, read through
            // Room1900ReelManager.GetSymbol, so only those bounce.
            List<SlotIconManager> retriggerSymbol = new List<SlotIconManager>();
            foreach (var reel in slotReelsObject)
            {
                var reelManager = reel.GetComponent<Room1900ReelManager>();
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    const int RETRIGGER_SYMBOl = 23;
                    if (reelManager.GetSymbol(i).Icon == RETRIGGER_SYMBOl)
                    {
                        retriggerSymbol.Add(reelManager.GetSymbol(i));
                    }
                }
            }

            LeanTween.value(gameObject, 0, 1, retriggerSymbolBouncingTime).setOnUpdate((float modifier) =>
            {
                foreach (var symbol in retriggerSymbol)
                {
                    symbol.transform.localScale = Vector3.one * (1 + curve.Evaluate(modifier) * 0.5f);
                }
            });

            yield return new WaitForSeconds(retriggerSymbolBouncingTime);

            // Switching the banner off before on restarts its animation even if it is still active
            // from a previous retrigger.
            extraFreeSpin.SetActive(false);
            extraFreeSpin.SetActive(true);
            const float DELAY_TIME_FOR_SKIP = 3.6f;
            yield return new WaitForSeconds(DELAY_TIME_FOR_SKIP);
            PrepareNextFreeSpin();
        }

        /// <summary>
        /// Timeline from the start: input is disabled and icons with id 2 are highlighted. At 0.5 s
        /// the win SFX and free spin symbol animation play. At 3.5 s the transition restarts with
        /// its sound and a 1.6 s camera shake. At 7 s the toasts are cleared, auto spin stops,
        /// enterFreeSpinMode is set and the free spin pop-ups are shown.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(currentSlotMachine.playController.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            CheckSpecialSymbolToHighlight();
            const float PLAY_BONUS_BOUNCING = 3f;
            yield return new WaitForSeconds(.5f);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(PLAY_BONUS_BOUNCING);
            freeSpinTransition.SetActive(false);
            freeSpinTransition.SetActive(true);
            audioMixerManager.EnvironmentSfx(audioMixerManager.clip.FreeSpinTransitionSfx, false);
            StartCoroutine(ShakeCamera(1.6f));
            yield return new WaitForSeconds(PLAY_BONUS_BOUNCING + .5f);
            toastObject.DisableToastObjs();
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Runs when the big-win display closes (isShow is false). Outside free spin mode with a
        /// positive win, it shows all wins 0.1 s later and starts the looping sequence after
        /// symbolAnimationTime. In free spin mode it only shows the wins once.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2) ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                StartCoroutine(OnCompleteAction(.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    // Only this inner call is stored, so GetSpinInfo can stop it before it starts
                    // a new sequence.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StartCoroutine(winingSymbolCo = reelsLineManager.ShowWinningSymbolsBySequence(symbolAnimationTime, winningSymbolsList));
                    }));
                }));
            }

            if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2) ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                StartCoroutine(OnCompleteAction(.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Retrigger effects from the previous spin are stopped first. The jackpot path needs a
        /// subscriber, a jackpot type other than NONE and a positive jackpot amount. A positive win
        /// then runs a big-win or a small-win countdown. When there is no win at all, control goes
        /// straight to OnFinishPlayWinLineAnimation.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            foreach (var reel in slotReelsObject)
            {
                reel.GetComponent<Room1900ReelManager>().StopRetriggerSymbolEffect();
            }

            SpecialEventChecking(spinType);

            if (OnTriggerJackpotEventRoom1900 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    inBigWin = true;

                    // Subtracting 1 from the length selects the last clip; with 5 clips, index 4
                    // is played.
                    const int LARGEST_PANDA_INDEX = 1;
                    audioMixerManager.PlaySfx(
                        audioMixerManager.clip.reelScatterSFX[audioMixerManager.clip.reelScatterSFX.Length - LARGEST_PANDA_INDEX],
                            null, false);

                    const float WAITTIME_FOR_BIGWIN = 1;
                    yield return new WaitForSeconds(WAITTIME_FOR_BIGWIN);
                }
                else
                {
                    // Count down small win if total win is not big win.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        const float additionalTime = 2.5f;
                        // A five-of-a-kind result gives the coin countdown an extra 2.5 s.
                        StartCoroutine(UpdateCoinLoop(additionalTime));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop());
                    }
                }

                // A delay above zero is waited out, plus 0.5 s, before the wins are shown.
                float delayTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ICustomAudioV2) ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                if (delayTime > 0f)
                {
                    const float EXTRA_WAIT_TIME = 0.5f;
                    yield return new WaitForSeconds(delayTime + EXTRA_WAIT_TIME);
                }
                if (currentSlotMachine is ICustomAudioV2) ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                ShowAllWins();
                DimNotWinningIcon();

                if (isItBigWin)
                {
                    // In free spin mode there is an extra 1 s wait before the big-win screen.
                    if (enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(1f);
                    }
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    const bool IS_SHOW_BIG_WIN = true;
                    SlotMachineEvent.DoBigWinEvent(IS_SHOW_BIG_WIN);
                    currentSlotMachine.ShowBigWin();
                }

                // Only a manual spin with no respins left and no auto spin shows the spin button
                // and loops the win sequence. Every other case hands off to
                // OnFinishPlayWinLineAnimation.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {

                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        // The spin button is shown only in normal mode when no free spins are
                        // pending.
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);

                    // When free spins are pending, the sequence loop is skipped so the free spin
                    // flow can continue.
                    if (slotdata.freeSpinTotalCount > 0)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                    else if(!isItBigWin){

                        // Not started for a big win; in that case OnBigWinFinish starts the loop
                        // once the big-win display closes.
                        StartCoroutine(winingSymbolCo = reelsLineManager.ShowWinningSymbolsBySequence(symbolAnimationTime, winningSymbolsList));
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

        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            if(playController != null)
            {
                playController.NormalStateButton();
            }
        }

        protected override void EnableFreeSpinButton()
        {
            // Shows the free spin button only in FREE mode, with free spins remaining and no added
            // free spins waiting to be applied.
            if (slotdata.freeSpinTotalCount > 0 && currentMode == SlotMachineCore.GameMode.FREE && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Matches icon ids whose decimal text starts with "23", so 23 and 231 match but 2 does
        /// not. Each match is moved to z -0.6, and "23-Animate" plays after the bounce time.
        /// slotIcon is declared inside the loop body, so each delayed call keeps its own icon.
        /// </summary>
        protected override void PlayExtraFreeSpinIconAnimation()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager currentReelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = currentReelManager.GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon.ToString().StartsWith("23"))
                    {
                        Debug.Log("Animate Rhino retrigger freespin symbol!");
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);

                        LeanTween.delayedCall(gameObject, retriggerSymbolBouncingTime, () =>
                        {
                            slotIcon.GetSpriteAnimator().Play("23-Animate");
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Moves the main camera to (0.01, 0.01, -10) and runs two looping moves on it. After the
        /// duration it cancels every tween on the camera and puts it back at (0, 0, -10), whatever
        /// its position was before. It is static, so any MonoBehaviour can run it with
        /// StartCoroutine.
        /// </summary>
        public static IEnumerator ShakeCamera(float duration)
        {
            Camera.main.gameObject.transform.position = new Vector3(0.01f, 0.01f, -10.0f);

            LeanTween.move(Camera.main.gameObject, new Vector3(-0.01f, 0.0f, Camera.main.gameObject.transform.position.z), 0.19f).setLoopClamp();
            LeanTween.move(Camera.main.gameObject, new Vector3(0.0f, -0.01f, Camera.main.gameObject.transform.position.z), 0.25f).setLoopClamp();


            yield return new WaitForSeconds(duration);
            LeanTween.cancel(Camera.main.gameObject);
            Camera.main.gameObject.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        }

        /// <summary>
        /// Restarts the rhino effect at the origin after the delay and returns the delay plus 3 s,
        /// so a delay of 2 gives 5. The delayed call is tied to rhinoSymbolEffect.
        /// </summary>
        float PlayRhinoEffect(float delay)
        {
            LeanTween.delayedCall(rhinoSymbolEffect, delay, () =>
            {
                rhinoSymbolEffect.transform.localPosition = Vector3.zero;
                rhinoSymbolEffect.SetActive(false);
                rhinoSymbolEffect.SetActive(true);
            });
            const float DURATION_FOR_SHAKE_CAMERA = 3f;
            return delay + DURATION_FOR_SHAKE_CAMERA;
        }

        /// <summary>
        /// Triggers when the win is at least 20 times the total bet and there is no jackpot; for
        /// example, a bet of 100 with a win of 2000 triggers. Otherwise it counts queued icons
        /// equal to BONUS_RHINO_ID and triggers on the 8th one. It returns 0 when neither condition
        /// holds.
        /// </summary>
        float Room1900RhinoEffect(float delay = 0f)
        {
            if (totalCoinsWin >= slotdata.totalBet * 20 && jackpotType == (int)JACKPOT_TYPE.NONE)
            {
                return PlayRhinoEffect(delay);
            }
            else
            {
                int numberlOfRhinoIcon = 0;
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        const int BONUS_RHINO_ID = 201;
                        // Reads queued results rather than the icons on screen, because
                        // PreparingReelStop calls this before the reels stop.
                        if (slotReelsObject[i].GetComponent<ReelManager>().GetQueuedIconResult(j) == BONUS_RHINO_ID)
                        {
                            numberlOfRhinoIcon++;
                            if (numberlOfRhinoIcon >= 8)
                            {
                                return PlayRhinoEffect(delay);
                            }
                        }
                    }
                }
            }

            return 0f;
        }

        protected override float ShowAllWins()
        {
            Debug.Log("Show All Winning Symbols");
            SlotMachineEvent.DoUpdateAllWinLine();
            // Returns the duration reported by ShowWinningSymbols, not a value set here.
            return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
        }

        /// <summary>
        /// Timeline: at 1 s, icons whose id text starts with "5" bounce and animate while all other
        /// icons are dimmed. At 4.5 s the enter-jackpot effect restarts, its sound plays 0.533 s
        /// later and a 1.75 s camera shake starts at 5.25 s. At 6.5 s the jackpot event is raised.
        /// Callers must make sure the event has a subscriber, as ResultPresentation does.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                // Bouncing symbol, play SFX.
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager currentReelManager = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = currentReelManager.GetSlotIconManagerOnRow(j);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            const float ICON_Z_POS = -0.6f;
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, ICON_Z_POS);
                            }

                            const float DURATION_FOR_SCALING = 0.5f;
                            // Scales the icon up to 1.2 with an elastic ease over 0.5 s, then
                            // plays its animation and SFX, holds for 2.5 s and scales it back to
                            // 1.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), DURATION_FOR_SCALING)
                                .setEase(LeanTweenType.easeOutElastic)
                                .setOnComplete(() =>
                                {
                                    if (slotIcon != null)
                                    {
                                        slotIcon.GetSpriteAnimator().Play("5-Animate");
                                        audioMixerManager.JackpotSymbolAnimationSfx(audioMixerManager.clip.jackpotIconSfx);
                                    }

                                    const float NUMBER_OF_SEC_FOR_PLAY_ANIMATION = 2.5f;
                                    LeanTween.delayedCall(NUMBER_OF_SEC_FOR_PLAY_ANIMATION, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1.0f), DURATION_FOR_SCALING);
                                        }
                                    });
                                });
                        }
                        else
                        {
                            // Dims non-jackpot icons by tinting the tk2dSprite on their "symbol"
                            // child to half grey; each icon must have a child with that name.
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                        }
                    }
                }
            });

            LeanTween.delayedCall(4.5f, () =>
            {
                const float ENTER_JACKPOT_SFX_DELAY = 0.53333336f;
                LeanTween.delayedCall(ENTER_JACKPOT_SFX_DELAY, () =>
                {
                    audioMixerManager.EnvironmentSfx(audioMixerManager.clip.enterJackpotSfx, false);
                });

                const float DURATION = 1.75f;
                const float PERFECT_DELAY = 0.75f;
                LeanTween.delayedCall(PERFECT_DELAY, () =>
                {
                    StartCoroutine(ShakeCamera(DURATION));
                });

                enterJackpotEffect.SetActive(false);
                enterJackpotEffect.SetActive(true);
            });

            LeanTween.delayedCall(6.5f, () =>
            {
                Debug.Log("in jackpot room 1700!!!!");
                OnTriggerJackpotEventRoom1900(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Cancels the stop animation and the icon-selection coroutine, resets the first reel's
        /// stats and any custom reel climax, then returns 0 so no wait is added.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            if (stopReelCo != null) StopCoroutine(stopReelCo);
            if (coProcessSlotSelectedIcon != null) StopCoroutine(coProcessSlotSelectedIcon);
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
            if (currentSlotMachine is ICustomEffect)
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

        /// <summary>
        /// The coin total, coin text size and free spin button are reset before the base class
        /// leaves free spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            currentSlotMachine.playController.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Stops every column in order. Only the first one raises the first-reel-stop event, and
        /// only the last one is flagged as last. Result handling then goes through OnReelStopped.
        /// </summary>
        void InstantStopReelsSpin(SpinManager.Type spinType)
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (i == 0)
                {
                    TriggerFirstReelStopEvent();
                }
                bool isLastReel = i == currentSlotMachine.LastCol();
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLastReel, true);
                OnThisReelStop(slotReelsObject[i], i);
            }
            StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// With the rhino effect, Room1900RhinoEffect(2) returns 5. The VO plays now, the stampede
        /// plays at 2 s together with a 5 − 2 = 3 s camera shake, and the wait lasts the full 5 s,
        /// so the shake ends as the reels begin to stop. Without the effect, the quick spin wait
        /// applies. OnReelStopped starts only after StopReelAnimation finishes.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            float waitTime =  Room1900RhinoEffect(2f);
            const float DELAY_TIME = 2f;
            if (waitTime > 0)
            {
                if (spinType == SpinManager.Type.Spin)
                {
                    SM_PlayControllerManager.DisableSpinButton();
                }

                if (remainingFreeSpin >= 0)
                {
                    SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
                }

                audioMixerManager.PlaySfx(rhinoVO, null, false);
                LeanTween.delayedCall(gameObject, DELAY_TIME, () =>
                {
                    audioMixerManager.PlaySfx(rhinoStampede, null, false);
                    StartCoroutine(ShakeCamera(waitTime - DELAY_TIME));
                });

                const float REEL_WAIT_TIME_MODIFIER = 1f;
                reelWaitTime = REEL_WAIT_TIME_MODIFIER;
                yield return new WaitForSeconds(waitTime);
            }
            else
            {
                yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            }

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// GameId must parse as an integer, or int.Parse throws. For a game id of 400 or more with
        /// auto spin, or in FREE mode, quick spin is switched on and stays on, and the wait is 0.2
        /// s. Otherwise the wait is 0.5 s normally and 0.2 s with quick spin; for example, id 412
        /// with auto spin gives 0.2.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            const int GARENTEE_READ_GAME_ID = 400;

            if ((int.Parse(GameId) >= GARENTEE_READ_GAME_ID && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                const float QUICK_SPIN_WAIT_TIME = 0.2f;
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return QUICK_SPIN_WAIT_TIME;
            }

            if (!IsQuickSpin)
            {
                const float DEFAULT_REEL_STOP_WAIT_TIME = 0.5f;
                return DEFAULT_REEL_STOP_WAIT_TIME;
            }
            else
            {
                const float DEFAULT_REEL_STOP_WAIT_TIME = 0.2f;
                return DEFAULT_REEL_STOP_WAIT_TIME;
            }
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            const float DEDUCTED_REEL_WAIT_TIME = 0.15f;
            return DEDUCTED_REEL_WAIT_TIME;
        }

        /// <summary>
        /// Disables the spin buttons, stops looping SFX and clears the previous win totals.
        /// inSpinning is cleared here only for a normal-mode spin with no jackpot and no auto spin;
        /// in any other case the loop below waits for it to be cleared elsewhere. The result
        /// presentation handle is stored so the next spin can stop it.
        /// </summary>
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

            audioMixerManager.baseAudio.asSfx.loop = false;
            audioMixerManager.StopAudioSourceSFX();

            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            // Yields once per frame until inSpinning is cleared.
            while (inSpinning) { yield return true; }

            DispatchUpdateDisplayEvent();
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Every win presentation still running from the last spin is cancelled, and reelWaitTime
        /// is restored from a possible rhino value, before the base class requests the next spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();

            if(completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            reelWaitTime = REEL_WAIT_TIME;
            reelsLineManager.CancelWinLineCoroutine();
            if (winingSymbolCo != null)
            {
                StopCoroutine(winingSymbolCo);
            }
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// The free spin button is hidden and running presentations are cancelled before the
        /// inSpinning check, so a request made while spinning still clears them but fetches
        /// nothing.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            reelWaitTime = REEL_WAIT_TIME;
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            if (inSpinning)
            {
                yield break;
            }

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Clears winningLineList but appends to coinsWin without clearing it. Each entry
        /// overwrites the three scatter fields, so they keep the last entry's values. An empty
        /// array leaves the fields unchanged.
        /// </summary>
        void ProcessWinningScatterData(string rawJsonData)
        {
            var spinResult = SimpleJSON.JSON.Parse(rawJsonData);
            var json = spinResult["WinningScatter"].AsArray;

            winningLineList.Clear();
            foreach (System.Collections.Generic.KeyValuePair<string, SimpleJSON.JSONNode> kvp in json)
            {
                SimpleJSON.JSONNode returnData = (SimpleJSON.JSONNode)kvp;
                scatterSymbol = returnData["Symbol"].AsInt;
                sCoinWin = returnData["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = returnData["NumberOfSymbol"].AsInt;   
                coinsWin.Add(sCoinWin);
            }
        }

        public override void ResetSpinStatus()
        {
            // jackpotType is set to -1 before base.ResetSpinStatus runs.
            jackpotType = -1;
            ResetSymbolFramePos();
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Puts the "frame" child of every icon back to z -0.01; each icon must have a child with
        /// that name.
        /// </summary>
        void ResetSymbolFramePos()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    const float ICON_Z_POS = -0.01f;
                    slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x, slotIcon.transform.Find("frame").transform.localPosition.y, ICON_Z_POS);
                }
            }
        }

        void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Does nothing while inBigWin is set. Otherwise it applies HighLightWinAndSpecialSymbol to
        /// every icon on the grid.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) { return; }
            
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).HighLightWinAndSpecialSymbol();
                    }
                }
            
            
        }

        /// <summary>
        /// Checks the reel after currentReelIndex, so the caller must not pass the last reel or the
        /// array index fails. With that next reel still spinning, it returns true for 2 or more
        /// jackpot icons at reel 1, for 2 or more free spin icons from reel 1 on, or in free spin
        /// mode for at least 1 free spin icon at reel 3. For example, reel 1 with 2 jackpot icons
        /// returns true.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon,  int currentReelIndex)
        {
            if(slotReelsObject[currentReelIndex + 1].GetComponent<ReelManagerV3>().isSpinning)
            {
                if (totalJackpotIcon >= 2 && currentReelIndex == 1)
                {
                    return true;
                }
                else if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
                {
                    return true;
                }
                else if (enterFreeSpinMode && totalFreeSpinIcon >= 1 && currentReelIndex == 3)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds to the caller's counters without resetting them, so the totals build up across
        /// reels. Ids 2 and 23 count as free spin icons, 3 as bonus and 5 as jackpot. Any other id,
        /// including 201, is ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(
            GameObject currentReelObject, ref int bonusIconCount, 
            ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int reelIconResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
                switch (reelIconResult)
                {
                    case 0:
                    case 1:
                        // Do nothing.
                        break;
                    case 2:
                    case 23:
                        freespinIconCount++;
                        break;
                    case 3:
                        bonusIconCount++;
                        break;
                    case 4:
                        // Do nothing.
                        break;
                    case 5:
                        jackpotIcon++;
                        break;
                }
            }
        }

        public override int BigWinRatio()
        {
            return bigWinRatioRoom1700;
        }
    }
}
