/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV2. It reads scatter and free-spin
 * fields from server JSON, stops the reels one by one with optional climax effects, and then
 * presents the result as a jackpot, a big win, line wins or a scatter or mystery-scatter sequence.
 * The parsed values (sCoinWin, mysterySCoinWin, symbol counts, freeSpinType) are shared fields
 * that IsBigWin, OnFinishPlayWinLineAnimation, DoMysteryScatter and NextFreeSpinWinDelay read
 * later, and ResetSpinStatus zeroes them. Control runs PreparingReelStop → StopReelAnimation →
 * OnReelStopped → ResultPresentation → OnFinishPlayWinLineAnimation, and scatter steps are chained
 * in before the base finish handler. GetSpinInfo and GetFreeSpinInfo stop the previous round's
 * coroutines and tweens before the base class requests the next spin.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Component = UnityEngine.Component;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using System.Collections;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Room-specific spin manager that overrides the base hooks for reel timing, win presentation
    /// and scatter handling, while slotdata, the reel objects and spin requests come from
    /// ReelSpinManagerV2.
    /// </summary>
    public class Room3400SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// ResultPresentation takes the jackpot branch only when this event has a subscriber;
        /// DoJackpotTriggerEvent later invokes it with the jackpot type, the amount and
        /// OnFinishPlayWinLineAnimation as the continuation to run afterwards.
        /// </summary>
        public new static event JackpotTriggerAction OnTriggerJackpotEventRoom3400;

        #region PRIVATE VAR

        private PlayControllerManagerV4 playController;
        /// <summary>
        /// Handles are kept so that GetSpinInfo, GetFreeSpinInfo and PrepareInstantStop can stop
        /// them: completeActionCO comes from OnBigWinFinish, mysteryScatterCO from
        /// OnFinishPlayWinLineAnimation, loopAllLineCO from PlayMysteryScatter and onReelStoppedCo
        /// from PreparingReelStop.
        /// </summary>
        private Coroutine completeActionCO, mysteryScatterCO, loopAllLineCO, onReelStoppedCo;
        /// <summary>
        /// LeanTween id of the delayed call started by DoScatterTriggerEvent; 0 means nothing to
        /// cancel, and ResetWinningScatter sets it back to 0.
        /// </summary>
        private int scatterTween;
        /// <summary>
        /// Set to 0 in Start and not changed here, so DelayForEnableSpinButton returns 0.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Enumerator of the running StopReelAnimation, kept so InstantReelStopTime and
        /// PrepareInstantStop can stop the staggered stop part-way through.
        /// </summary>
        protected IEnumerator stopReelCo;

        #endregion

        #region PROTECTED VAR

        /// <summary>
        /// Symbol ids read from the WinningScatter entries: the entry with Symbol 21 fills
        /// scatterSymbol, and any other entry fills mysteryScatterSymbol.
        /// </summary>
        protected int scatterSymbol, mysteryScatterSymbol;
        /// <summary>
        /// NumberOfSymbol per scatter kind; the mystery count decides whether DoMysteryScatter
        /// converts icons and which delay NextFreeSpinWinDelay returns.
        /// </summary>
        protected int numberOfMysteryScatterSymbolsInLine, numberOfScatterSymbolsInLine;
        /// <summary>
        /// sCoinWin and mysterySCoinWin hold one spin's scatter coin wins and are zeroed by
        /// ResetWinningScatter; totalSCoinWin adds them up over spins in ResultPresentation and is
        /// cleared only in ExitFreeSpinMode.
        /// </summary>
        [SerializeField] protected int sCoinWin, mysterySCoinWin, totalSCoinWin;
        /// <summary>
        /// Symbol id read from the FreeType field; icons equal to it are left undimmed and drive
        /// the mystery-scatter conversion.
        /// </summary>
        public int freeSpinType;
        #endregion

        #region PUBLIC VAR

        public AudioClip alertSfx;
        /// <summary>
        /// Value returned by InstantReelStopTime on roughly half of its calls; the other half
        /// return 0.
        /// </summary>
        public float maxTimeInstantStop;
        /// <summary>
        /// One ReelManagerV3 per reel object, in the same index order as slotReelsObject, filled in
        /// Start and used for symbol lookups and zooming.
        /// </summary>
        private ReelManagerV3[] reelManager;
        /// <summary>
        /// Found by scene search in Start and used only by PlayMysteryScatter to loop all win
        /// lines.
        /// </summary>
        private Room3400LineManager room3400Line;
        protected int fadeOutBGMTween;
        #endregion

        #region TIMING

        /// <summary>
        /// A win counts as big when the line part, with scatter wins taken out, reaches totalBet
        /// times this ratio.
        /// </summary>
        private int room3400BigWinRatio = 10;
        /// <summary>
        /// Seconds the symbol animations play before win lines start, both in ResultPresentation
        /// and after a big-win popup closes.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
        /// <summary>
        /// Gap between successive reel stops; in quick spin deductReelWaitTime is taken off, so 0.3
        /// - 0.15 gives 0.15 s per reel.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.15f;
        public float startReelTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        public float bigWinOnHoldTime = 2f;
        public float doMysteryDelay = 0.5f;
        public float nextFreeSpinWinDelay = 8f;
        /// <summary>
        /// Seconds the extra-free-spin banner stays visible before the next free spin is prepared.
        /// </summary>
        public float delayHideExtraFreeSpin = 1.5f;

        #endregion

        #region Start

        /// <summary>
        /// Base setup first, then the controllers are found, quick spin is forced off and the
        /// settings toggle is synced, then the per-reel ReelManagerV3 cache is built.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            playController = FindObjectOfType<PlayControllerManagerV4>();
            room3400Line = FindObjectOfType<Room3400LineManager>();

            // Quick spin starts off here; GetWaitTimeIfQuickSpin can turn it on later during
            // autospin or free mode.
            IsQuickSpin = false;
            delayEnableSpinTime = 0;

            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            //initialize ReelManager3
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            // GetComponent returns null when a reel object has no ReelManagerV3, which leaves a
            // null entry that later lookups would dereference.
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Subscribes while the component is enabled; OnDisable removes the same two handlers, so a
        /// disabled manager does not respond to big-win popups or per-reel stop events.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        #endregion

        #region General Methods
        /// <summary>
        /// Acts only when the big-win popup closes (isShow false) and there was a coin win. It
        /// plays the all-win sound, shows wins and dims the rest after 0.1 s, then after
        /// symbolAnimationTime plays the win lines or goes straight to the finish handler when no
        /// line won.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow)
            {
                if (totalCoinsWin > 0)
                {
                    if (currentSlotMachine is ICustomAudioV2 machineAudioV2)
                    {
                        machineAudioV2.AllWinSfx();
                    }
                    
                    StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        ShowAllWins();
                        DimNotWinningIcon();
                        // The handle is stored so that a new spin can cancel this delayed step
                        // before it fires.
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
                            if (slotdata.winLineCount != 0)
                                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                            else
                                OnFinishPlayWinLineAnimation();
                        }));
                    }));
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Only the line part of the win is judged: scatter and mystery-scatter coin wins are
        /// subtracted first. Example: totalBet 100 and ratio 10 give a threshold of 1000; a win of
        /// 1500 with 600 from scatters leaves 900, so it is not a big win, while a pure line win of
        /// 1000 is.
        /// </summary>
        public override bool IsBigWin(int currentMode, long currentCoinWin)
        {
            if (testDebug_ == DEBUG.BIG_WIN)
                return true;

            var freespinTotalWin = mysterySCoinWin + sCoinWin;

            return !(currentCoinWin - freespinTotalWin < slotdata.totalBet * BigWinRatio());
        }
        /// <summary>
        /// Three branches: the jackpot path (a subscriber, a jackpot type other than NONE and an
        /// amount above 0), any coin win, or no win. In the no-win case the finish handler still
        /// runs so the round can close.
        /// </summary>
        protected override IEnumerator ResultPresentation(Type spinType)
        {
            SpecialEventChecking(spinType);
            HighLightJackpotSymbol();
        
            if (OnTriggerJackpotEventRoom3400 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // Adds this spin's scatter wins to the running total that TotalScatterBonusWin
                // reports.
                totalSCoinWin += (mysterySCoinWin + sCoinWin);
                
                var isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    // inBigWin makes DimNotWinningIcon and OnFinishPlayWinLineAnimation return
                    // early until presentation continues through OnBigWinFinish.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(1f); //mute the sfx
                }
                else
                {
                    // The coin counter start delay is derived from the kind count. For exactly
                    // five of a kind it is 2.5 s, plus 0.5 s from AddConditionalDelayTime, so 3.0
                    // s. Six or more get 0 + 0.5 s, and fewer than five get 0 s.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(UpdateCoinLoop(AddConditionalDelayTime(2.5f)));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop(AddConditionalDelayTime(0)));
                    }
                }

                // CheckFiveOfAKind returns a duration; when it is positive, presentation waits
                // that long plus 0.5 s before showing wins.
                var fiveOfAKindDelayDuration = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                
                // FiveOfAKindSfx is called whenever the machine implements ICustomAudioV2,
                // whatever duration was returned above.
                if (currentSlotMachine is ICustomAudioV2 machineAudioV2)
                {
                    machineAudioV2.FiveOfAKindSfx();
                }

                if (fiveOfAKindDelayDuration > 0)
                {
                    yield return new WaitForSeconds(fiveOfAKindDelayDuration + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2 mAudioV2 && !inBigWin)
                {
                    mAudioV2.GeneralWinSfx();
                }
                
                ShowAllWins();
                DimNotWinningIcon();
                
                // A big win records slotdata.totalWin and raises the big-win event; the win-line
                // branches below then skip line animation because isBigWin is true.
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // For a manual spin the spin button comes back in normal mode without free spins,
                // and lines wait symbolAnimationTime. For autospin or free spins the line step
                // starts at once.
                if (spinType == Type.Spin && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);

                    if (slotdata.winLineCount > 0 && !isBigWin)
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    else
                        OnFinishPlayWinLineAnimation();
                }
                else
                {
                    if (slotdata.winLineCount > 0 && !isBigWin)
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    else
                        OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Plays line animations only in two cases: when entering free spins (flag true, free-spin
        /// button shown) or on a normal manual spin (flag false). On the last free spin, when the
        /// current free-spin count equals the total, or during autospin, the callback runs at once
        /// with no animation. A null callback does nothing.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction is null)
                return;

            if (enterFreeSpinMode)
            {
                EnableFreeSpinButton();
                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
                return;
            }

            if (slotdata.freeSpinCurrentCount == 1) //freespin last game
            { 
                callbackFunction.Invoke();
                return;
            }

            if (slotdata.freeSpinTotalCount > 0 && slotdata.freeSpinCurrentCount == slotdata.freeSpinTotalCount)
            { 
                callbackFunction.Invoke();
                return;
            }

            if (IsAutoSpinAvailable())
            {
                callbackFunction.Invoke();
                return;
            }

            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
        }

        #region JACKPOT

        /// <summary>
        /// After 1 s, dims the other icons and, for every icon whose Icon text starts with "5",
        /// brings it forward to z -0.8, plays the jackpot sound, scales it to 1.2 and animates it
        /// for 2.5 s before scaling back. The timeline runs 1 + 0.5 + 2.5 + 0.5 = 4.5 s, so the
        /// event fired at 5.5 s comes about 1 s after the icons settle.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1.0f, () =>
            {
                DimNotWinningIcon();
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var reelM = slotReelsObject[i].GetComponent<ReelManager>();
                        var slotIcon = reelM.GetSlotIconManagerOnRow(j);

                        // A text prefix test, so any icon id whose digits begin with 5 is matched,
                        // for example 5 or 51.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.8f);

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                                .setEase(LeanTweenType.easeOutElastic)
                                .setOnComplete(() =>
                                {
                                    if (slotIcon != null)
                                    {
                                        ((Slot3400SymbolManager)slotIcon).AnimateIcon();
                                    }

                                    LeanTween.delayedCall(2.5f, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f)
                                                .setEase(LeanTweenType.easeOutElastic)
                                                .setOnComplete(() =>
                                                {
                                                    ((Slot3400SymbolManager)slotIcon).StopAnimateIcon();
                                                });
                                        }
                                    });
                                });
                        }
                    }
                }
            });
            
            LeanTween.delayedCall(5.5f, () =>
            {
                // The event handler receives OnFinishPlayWinLineAnimation so the round can
                // continue once the jackpot display finishes.
                OnTriggerJackpotEventRoom3400.Invoke(jackpotType, slotdata.jackpotAmount,
                    OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Clears drawn win lines, hides any "symbol_frame" child and stops every icon's animation;
        /// called at spin start, on free-spin exit and before scatter and mystery sequences, so no
        /// earlier highlight remains.
        /// </summary>
        private void StopIconAnimate()
        {
            ((Room3400LineManager)reelsLineManager).ClearLine();
            
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    var frame = slotIcon.transform.Find("symbol_frame");
                    if (frame != null)
                    {
                        frame.gameObject.SetActive(false);
                    }

                    slotIcon.StopAnimateIcon();
                }
            }
        }

        #endregion

        /// <summary>
        /// Keeps the settings toggle and the play controller buttons matched to the current
        /// IsQuickSpin value.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            if (playController != null)
                playController.NormalStateButton();
        }

        public override int BigWinRatio()
        {
            return room3400BigWinRatio;
        }

        /// <summary>
        /// Does nothing during a big win, since OnBigWinFinish runs the presentation again later.
        /// When entering free spins with a mystery win, the mystery sequence runs; DoMysteryScatter
        /// plays any regular scatter first, which is why both the first and second conditions lead
        /// to it. A scatter-only win plays the scatter animation. Each path ends in the base
        /// handler.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            if (inBigWin)
                return;

            if (mysterySCoinWin > 0 && sCoinWin > 0 && enterFreeSpinMode)
            {
                mysteryScatterCO = StartCoroutine(DoMysteryScatter(base.OnFinishPlayWinLineAnimation));
            }
            else if (mysterySCoinWin > 0 && enterFreeSpinMode)
            {
                mysteryScatterCO = StartCoroutine(DoMysteryScatter(base.OnFinishPlayWinLineAnimation));
            }
            else if (sCoinWin > 0)
            {
                DoScatterTriggerEvent(base.OnFinishPlayWinLineAnimation);
            }
            else
            {
                base.OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Adds 0.5 s when five or more of a kind won without a big win. Example: delay 2.5 with a
        /// five-of-a-kind normal win returns 3.0.
        /// </summary>
        private float AddConditionalDelayTime(float delay)
        {
            if (slotdata.totalWinOfAKind >= 5 && !IsBigWin(currentMode, totalCoinsWin))
            {
                delay += 0.5f;
            }

            return delay;
        }

        /// <summary>
        /// Stops the staggered stop and icon selection, resets the first reel's stats and any
        /// custom climax. It then returns 0 or maxTimeInstantStop with equal chance, because the
        /// integer Random.Range excludes its upper bound and yields only 0 or 1.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);
            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);
            
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
            if (currentSlotMachine is ICustomEffect machineE)
            {
                machineE.ResetCustomReelClimax();
            }

            return Random.Range(0, 2) != 0 ? maxTimeInstantStop : 0;
        }

        /// <summary>
        /// Clears the play controller coin display through a coroutine.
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
        /// Clears the running totals, including the accumulated scatter win, restores the normal
        /// win music, and removes mystery symbols and animations before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            totalSCoinWin = 0;
            
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((Room3400AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm,true);
            DisableMysteryScatter();
            StopIconAnimate();
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Switches to the free-spin win music before the base enters free-spin mode.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((Room3400AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm,true);
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Waits the quick-spin wait time, runs the staggered stop to completion and only then
        /// starts OnReelStopped; both handles are stored so PrepareInstantStop can cut in at either
        /// stage.
        /// </summary>
        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            var duration = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(duration);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// All three coroutines are stopped first so the staggered stop and the result step do not
        /// keep running next to the base instant stop.
        /// </summary>
        public override void PrepareInstantStop(Type spinType)
        {
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);
            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);
            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Walks the columns left to right. Locked reels are skipped, and a locked last column
        /// clears inSpinning. For each unlocked reel it adds the queued special symbols to the
        /// totals, waits while a climax is active and the previous reel still spins, ends the
        /// climax audio, lengthens the gap by the climax effect time, and stops the reel. After
        /// every column except the last, the climax check is run again for the next reel.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            {
                var isQuickSpin = IsQuickSpin;
                var clipIndex = 0;
                var climaxEffect = false;
                var stopWithClimax = false;
                var elapsedTime = 0f;

                // Totals restart at zero each stop sequence because SumSymbolsInThisReel adds to
                // them through ref parameters.
                totalBonusIcon = 0;
                totalJackpotIcon = 0;
                totalFreeSpinIcon = 0;

                for (int i = 0; i < currentSlotMachine.Cols(); i++)
                {
                    if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                    {
                        if (i == currentSlotMachine.LastCol())
                            inSpinning = false;
                    }
                    else
                    {
                        // Normal spin waits 0.3 s before each reel stop and quick spin 0.15 s with
                        // the default values.
                        var delayTime = ReelWaitTime() -
                                        (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                        SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                        elapsedTime = 0f;
                        // climaxEffect is false on the first column, and && short-circuits, so
                        // index i - 1 is never read when i is 0.
                        while (climaxEffect && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                        {
                            elapsedTime += Time.deltaTime; // accumulate elapsed time
                            yield return new WaitForEndOfFrame();
                        }

                        if (!AudioManager.IsAvailable & climaxEffect && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }
                        else if (AudioManager.IsAvailable & climaxEffect)
                        {
                            FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                        }

                        Debug.Log($"<color>Climax!:</color> can DoClimax:{climaxEffect} isSlotMachine implements ICustomEffect?: {(currentSlotMachine is ICustomEffect ? "true" : "false")}");

                        if (currentSlotMachine is ICustomEffect & climaxEffect)
                        {
                            if (!AudioManager.IsAvailable & climaxEffect && audioSourceClimaxSfx != null)
                            {
                                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                            }

                            delayTime += PlayReelClimaxEffect(clipIndex, i);
                            // Cycles through the climax sound sequences; with three clips the
                            // index runs 0, 1, 2, 0.
                            clipIndex = ++clipIndex %
                                        (audioMixerManager != null
                                            ? audioMixerManager.clip.reelClimaxSequences.Length
                                            : SoundBox.Instance.reelClimaxSequences.Length);
                        }

                        // Time spent waiting for the previous reel is subtracted so the gap
                        // between stops stays close to delayTime.
                        yield return new WaitForSeconds(delayTime - elapsedTime);

                        stopWithClimax = false;
                        // Only the last column fades out the spinning sound (0.1 s in quick spin,
                        // otherwise 30% of the clip length) and stops with the climax flag set.
                        if (i == currentSlotMachine.LastCol())
                        {
                            if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                            {
                                SoundManager.CrossOut(isQuickSpin ? 0.1f : (audioSourceSpinningSfx.clip.length * 0.3f), audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                            }

                            stopWithClimax = true;
                        }

                        StopReelSpinning(i, stopWithClimax, true);
                        OnThisReelStop(slotReelsObject[i], i);
                    }

                    // Called for every column, locked or not.
                    FireFirstReelStopEvent(i);

                    if (i != currentSlotMachine.LastCol())
                    {
                        // Evaluated with the totals so far, so it decides whether the next reel
                        // gets a climax.
                        climaxEffect =
                            CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                        Debug.Log($"canDoReelClimaxEffect: {climaxEffect.ToString()}");
                    }
                }

                yield return new WaitForSeconds(elapsedTime);

                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

                //reset climax ReelEffect Logic
                if (currentSlotMachine is ICustomEffect customEffect)
                {
                    customEffect.ResetCustomReelClimax();
                }

                if (!AudioManager.IsAvailable & climaxEffect && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable & climaxEffect)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }
            }
        }

        /// <summary>
        /// Autospin on games whose GameId parses to 400 or more, or any free-mode spin, forces
        /// quick spin on and waits only 0.2 s; otherwise getQuickSpinWaitTime is used. GameId must
        /// parse as an int or int.Parse throws.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;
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
        /// Disables the spin buttons, clears the totals and the free-spin coin display, and stops
        /// sounds. In a normal manual spin with no jackpot it clears inSpinning itself; otherwise
        /// it waits frame by frame until inSpinning is cleared elsewhere, then updates the display
        /// and starts ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(Type spinType = Type.Spin)
        {
            if (spinType == Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();

            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
                SM_PlayControllerManager.DisableSpinButton();

            // Yielding any non-null value makes Unity resume the coroutine on the next frame.
            while (inSpinning)
            {
                yield return true;
            }
            
            DispatchUpdateDisplayEvent();
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Clears everything the previous round started before the base request: icon animations,
        /// win-line sound, delayed completion, scatter tween, mystery and line-loop coroutines,
        /// coin music, win-line coroutine and result presentation.
        /// </summary>
        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0)
        {
            StopIconAnimate();
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            if (scatterTween != 0)
                LeanTween.cancel(scatterTween);

            if (mysteryScatterCO != null)
                StopCoroutine(mysteryScatterCO);
            if (loopAllLineCO != null)
                StopCoroutine(loopAllLineCO);
            
            ((SlotRoom3400MoonBear)currentSlotMachine).CancelCoinBgm();
            
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Same teardown as GetSpinInfo, plus hiding the free-spin button and removing mystery
        /// symbols before the next free spin is requested.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            StopIconAnimate();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            if (scatterTween != 0)
                LeanTween.cancel(scatterTween);

            if (mysteryScatterCO != null)
                StopCoroutine(mysteryScatterCO);
            if (loopAllLineCO != null)
                StopCoroutine(loopAllLineCO);
            
            ((SlotRoom3400MoonBear)currentSlotMachine).CancelCoinBgm();
            
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            DisableMysteryScatter();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Scatter and free-type fields are parsed before the base processing of the same JSON.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessWinningScatterData(rawJsonData);
            ProcessFreeSpinData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessWinningScatterData(jsonData);
            ProcessFreeSpinData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Clears winningLineList and reads each WinningScatter entry. Symbol 21 fills the scatter
        /// fields and any other symbol fills the mystery fields. Every entry's CoinsWin is appended
        /// to coinsWin, so when two entries share a kind, the fields keep the last one while both
        /// amounts are appended.
        /// </summary>
        private void ProcessWinningScatterData(string rawJsonData)
        {
            var jsonData = JSON.Parse(rawJsonData);
            var winningScatter = jsonData["WinningScatter"].AsArray;
            winningLineList.Clear();

            foreach (KeyValuePair<string, JSONNode> p in winningScatter)
            {
                // Relies on SimpleJSON converting the key-value pair into its value node.
                var winScatterPart = (JSONNode)p;

                if (winScatterPart["Symbol"].AsInt == 21) //21 = scatter
                {
                    scatterSymbol = winScatterPart["Symbol"].AsInt;
                    numberOfScatterSymbolsInLine = winScatterPart["NumberOfSymbol"].AsInt;
                    sCoinWin = winScatterPart["CoinsWin"].AsInt;

                    coinsWin.Add(sCoinWin);
                }
                else //mystery scatter
                {
                    mysteryScatterSymbol = winScatterPart["Symbol"].AsInt;
                    numberOfMysteryScatterSymbolsInLine = winScatterPart["NumberOfSymbol"].AsInt;
                    mysterySCoinWin = winScatterPart["CoinsWin"].AsInt;

                    coinsWin.Add(mysterySCoinWin);
                }
            }
        }

        /// <summary>
        /// freeSpinType is first reset and then overwritten with FreeType from the same JSON.
        /// </summary>
        private void ProcessFreeSpinData(string rawJsonData)
        {
            freeSpinType = 0;
            var jsonData = JSON.Parse(rawJsonData);
            var type = jsonData["FreeType"].AsInt;

            freeSpinType = type;
        }

        /// <summary>
        /// Restoring a session also reads FreeType so that SetMysteryScatterFromLastLogin knows
        /// which icons to mark when free spins resume.
        /// </summary>
        public override void ProcessLoginLastResult(string rawJsonData)
        {
            ProcessFreeSpinData(rawJsonData);
            base.ProcessLoginLastResult(rawJsonData);   
        }

        /// <summary>
        /// Resets only one spin's scatter state; totalSCoinWin is left to keep adding up until
        /// ExitFreeSpinMode.
        /// </summary>
        private void ResetWinningScatter()
        {
            scatterTween = 0;
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
            mysterySCoinWin = 0;
            numberOfMysteryScatterSymbolsInLine = 0;
            mysteryScatterSymbol = 0;
        }

        /// <summary>
        /// jackpotType is set to -1 and the scatter state cleared before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Marks every icon that equals freeSpinType as a mystery symbol; EnterFreeSpinEffect calls
        /// it at the end of the free-spin entry.
        /// </summary>
        private void SetMysteryScatterFromLastLogin()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = (Slot3400SymbolManager)reelManager[i].GetSymbol(j);
                    if (reelManager[i].GetSymbol(j).Icon == freeSpinType)
                    {
                        ActiveMysteryScatter(slotIcon);
                    }
                }
            }
        }

        /// <summary>
        /// When a regular scatter also won, its animation plays first, followed by a doMysteryDelay
        /// pause. Then, per reel, every icon other than freeSpinType is dimmed; if the reel holds a
        /// freeSpinType icon, each other icon is turned into a mystery symbol with a pop sound and
        /// a REEL_WAIT_TIME gap, provided the mystery count is not 0. Example: a reel showing [7,
        /// F, 9] with F as freeSpinType dims 7 and 9, then converts both with two pops. After 1 s
        /// the mystery symbols play.
        /// </summary>
        private IEnumerator DoMysteryScatter(System.Action onComplete)
        {
            if (sCoinWin > 0)
            {
                // Called without an action, so only the scatter animation runs here and the
                // sequence continues in this coroutine.
                DoScatterTriggerEvent();
                yield return new WaitForSeconds(doMysteryDelay);
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                bool isFreeSpinScatter = false;

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = (Slot3400SymbolManager)reelManager[i].GetSymbol(j);
                    if (reelManager[i].GetSymbol(j).Icon != freeSpinType)
                    {
                        slotIcon.DimIcon();
                    }
                }

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (reelManager[i].GetSymbol(j).Icon == freeSpinType)
                    {
                        isFreeSpinScatter = true;
                        break;
                    }
                }

                if (isFreeSpinScatter)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var slotIcon = (Slot3400SymbolManager)reelManager[i].GetSymbol(j);
                        if (reelManager[i].GetSymbol(j).Icon != freeSpinType &&
                            numberOfMysteryScatterSymbolsInLine != 0)
                        {
                            ActiveMysteryScatter(slotIcon);
                            ((Room3400AudioManager)audioMixerManager).PlayMysteryScatterPopSfx();
                            yield return new WaitForSeconds(REEL_WAIT_TIME);
                        }
                    }

                }
            }

            yield return new WaitForSeconds(1f);
            PlayMysteryScatter(onComplete);
        }

        /// <summary>
        /// Stops earlier animations, has every icon play its mystery symbol for freeSpinType,
        /// cancels the base line coroutine and loops all win lines, passing onComplete on so the
        /// base finish handler runs after the loop.
        /// </summary>
        private void PlayMysteryScatter(System.Action onComplete)
        {
            StopIconAnimate();
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = (Slot3400SymbolManager)reelManager[i].GetSymbol(j);
                    slotIcon.PlayMysterySymbol(freeSpinType);
                }
            }

            reelsLineManager.CancelWinLineCoroutine();
            loopAllLineCO = StartCoroutine(room3400Line.LoopAllWinLine(onComplete, true));
        }

        /// <summary>
        /// Turns on the icon's mystery frame and sets it to show freeSpinType.
        /// </summary>
        public void ActiveMysteryScatter(Slot3400SymbolManager slotIcon)
        {
            slotIcon.ActivateMysteryFrame(true);
            slotIcon.SetMysterySymbol(freeSpinType);
        }

        /// <summary>
        /// Removes mystery symbols from every icon; used on free-spin exit and before each free
        /// spin.
        /// </summary>
        private void DisableMysteryScatter()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = (Slot3400SymbolManager)reelManager[i].GetSymbol(j);
                    slotIcon.DisableMysterySymbol();
                }
            }
        }

        /// <summary>
        /// Every icon with Icon 21 is brought forward to z -1, given full colour and set to play
        /// "21-Animate". The action runs 2 s later through a tween tied to this object, and its id
        /// is stored so the next spin can cancel it.
        /// </summary>
        private void DoScatterTriggerEvent(System.Action onCompleteAction = null)
        {
            StopIconAnimate();
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = (Slot3400SymbolManager)reelManager[i].GetSymbol(j);
                    if (slotIcon.Icon == 21)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -1f);

                        slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color =
                            new Color(1, 1, 1, 1);
                        slotIcon.GetSpriteAnimator().Play("21-Animate");
                    }
                }
            }

            scatterTween = LeanTween.delayedCall(gameObject, 2f, onCompleteAction).id;
        }

        /// <summary>
        /// Icons with Icon 5 are moved to z -0.7 so they draw in front before the jackpot check.
        /// </summary>
        private void HighLightJackpotSymbol()
        {
            float jackpotPos = -0.6f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon == 5)
                    {
                        jackpotPos = -0.7f;
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, jackpotPos);
                    }
                }
            }
        }

        /// <summary>
        /// Skipped during a big win. Each icon applies its own highlighting, and winning icons are
        /// moved to z -0.6 so they draw in front of the dimmed ones.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;

            float zPos = -0.6f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = (Slot3400SymbolManager)slotReelsObject[i].GetComponent<ReelManager>()
                        .GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, zPos);
                    }
                }
            }
        }

        /// <summary>
        /// Resets each icon's animator frame, applies highlighting and brings icons with Icon 21
        /// forward to z -0.8.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = slotReelsObject[i].GetComponent<ReelManager>()
                        .GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 21)
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -0.8f);
                }
            }
        }

        /// <summary>
        /// Index + 1 is passed as the number of reels stopped so far. A climax starts when the
        /// jackpot count fits the R5_123 pattern with 3 needed, or when the free-spin icon count
        /// fits R5_12345 with 3 needed.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon,
            int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
                return true;

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
                return true;

            return false;
        }

        /// <summary>
        /// Counts symbols in the queued, not yet shown, result of one reel: 5 goes to jackpotIcon,
        /// 3 to bonusIconCount and 21 to freespinIconCount, and other ids are ignored. The ref
        /// totals keep growing across reels within one StopReelAnimation.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount,
            ref int freespinIconCount, ref int jackpotIcon)
        {
            for (var j = 0; j < currentSlotMachine.Rows(); j++)
            {
                var reelSymbolResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);

                switch (reelSymbolResult)
                {
                    case 5:
                        jackpotIcon++;
                        break;

                    case 3:
                        bonusIconCount++;
                        break;

                    case 21:
                        freespinIconCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Empty override, so the base bonus icon animation is not run in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Records whether entry came from login, plays the button press effect, disables input and
        /// stops animations. After 0.5 s it plays the free-spin sound and reel animation, waits
        /// FreeSpinTimeDelay, hides the play controller, stops autospin, sets enterFreeSpinMode,
        /// which PlayWinLineAnimation and OnFinishPlayWinLineAnimation read, shows the pop-ups and
        /// marks mystery symbols.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            if (currentSlotMachine is SlotMachineFrozen ml)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }
            
            StopIconAnimate();

            yield return new WaitForSeconds(0.5f);

            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

            //method for mystery scatter
            SetMysteryScatterFromLastLogin();

            Debug.Log("freespin is active!");
            yield break;
        }

        /// <summary>
        /// Runs on each reel-stop event with the reel index. Earlier reels are counted if they
        /// contain 5 or 2, then the current reel is added and its symbols zoomed when the count
        /// fits the pattern. Example: reels 0 and 1 each hold a 5 and reel 2 does too, so totalJ is
        /// 3 when CheckCanPlaySoundScheme is asked about reel 2.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            var totalJ = 0;
            var totalFree = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                    totalJ++;
                if (reelManager[i].IsReelContains(2))
                    totalFree++;
            }

            // Symbol 5 is checked first, so a reel holding both only zooms its 5 symbols.
            if (reelManager[index].IsReelContains(5))
            {
                totalJ++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, totalJ, 3, ReelPattern.R5_123))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                totalFree++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, totalFree, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }
        }

        /// <summary>
        /// The free-spin button is shown only in free mode with free spins left and no added spins
        /// pending.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == SlotMachineCore.GameMode.FREE && addFreeSpins == 0)
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
        }

        #endregion

        #region EXTENSION

        /// <summary>
        /// Read-only access to this spin's scatter state for other room components.
        /// </summary>
        public int FreeSpinType() => freeSpinType;
        public int ScatterCoinWin() => sCoinWin;
        public int MysteriousScatterCoinWin() => mysterySCoinWin;
        public int MysteryScatterKind() => numberOfMysteryScatterSymbolsInLine;
        
        public int TotalScatterBonusWin() => totalSCoinWin;
        
        /// <summary>
        /// The banner stays on for delayHideExtraFreeSpin seconds, then is hidden and the next free
        /// spin is prepared; the tween is tied to the banner object.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            LeanTween.delayedCall(extraFreeSpin, delayHideExtraFreeSpin, () =>
            {
                extraFreeSpin.SetActive(false);
                PrepareNextFreeSpin();
            });
        }

        /// <summary>
        /// With a regular scatter win, the wait depends on the mystery count: 2 gives 3 s, 3 gives
        /// 4 s, 4 gives 5 s, and any other count 6 s. Without a scatter win, the machine's
        /// resultWaitWin is used. Example: sCoinWin 500 with count 3 waits 4 s.
        /// </summary>
        protected override float NextFreeSpinWinDelay()
        {
            if (sCoinWin > 0)
            {
                if (MysteryScatterKind() == 2)
                {
                    return 3f;
                }
                else if (MysteryScatterKind() == 3)
                {
                    return 4f;
                }
                else if (MysteryScatterKind() == 4)
                {
                    return 5f;
                }
                
                return 6f;
            }

            return currentSlotMachine.customOption.resultWaitWin;
        }
        #endregion
    }
}
