/*
 * Runs the result presentation for one slot room on top of ReelSpinManagerV3. After the reels
 * stop, ResultPresentation raises the symbols and runs the free-spin sticky wild overlays. It then
 * checks special events and branches into a jackpot exit, a big win or an ordinary win, each
 * ending in OnFinishPlayWinLineAnimation. Sticky wilds live in freeWildObj: EnableWildAnimation
 * fills it from the wildReels overlays, HideStickyWild rescales it and ExitFreeSpinMode clears it.
 * GetSpinInfo and GetFreeSpinInfo undo the per-result state (dim layer, instant-stop lock, symbol
 * depth) before each new spin, while the reel-stop hooks count icons 5, 25 and 3 to drive zoom and
 * climax effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    using ValbeTia.SlotMachine.Sound;

    public class Room5100SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Optional object shown before free spins; EnterFreeSpinMode hides it only when it is
        /// assigned.
        /// </summary>
        public GameObject preFreeSpin;
        private Room5100AudioManager room5100audioManager;

        /// <summary>
        /// Found once in Awake; GetSpinInfo and GetFreeSpinInfo dereference it without a null
        /// check, so the scene must contain one.
        /// </summary>
        private PlayControllerManagerV5 playControllerV5;
        /// <summary>
        /// Also found in Awake and used unchecked by ResultPresentation and both spin-info
        /// coroutines.
        /// </summary>
        private FreeSpinControllerV4 freeSpinControllerV4;

        /// <summary>
        /// Overlay enabled by ShowAllWins to dim the board while wins are shown; every new spin
        /// request and both free-spin mode changes switch it off again.
        /// </summary>
        public GameObject dimSymbolsLayer;

        /// <summary>
        /// Sticky wild overlays turned on during free spins; entries persist across free spins and
        /// are dropped only by ResetStickyWild on exit.
        /// </summary>
        private List<GameObject> freeWildObj = new List<GameObject>();
        private List<GameObject> wildObj = new List<GameObject>();

        /// <summary>
        /// Local copy of the instant-stop lock that EnableWildAnimation sets while wilds animate
        /// and pushes to playControllerV5.
        /// </summary>
        private bool disableInstantStop = false;

        /// <summary>
        /// One overlay root per reel, indexed like reelManager; each needs at least four children,
        /// because ResetWildAnimation touches children 0 to 3.
        /// </summary>
        public GameObject[] wildReels;

        /// <summary>
        /// When true, GetSpinInfo returns the audio mixer to its default state before each base
        /// spin.
        /// </summary>
        public bool isRandomBgm = true;

        /// <summary>
        /// Turns the dim layer off and caches the scene managers before base.Awake, so the base
        /// setup already sees them.
        /// </summary>
        protected override void Awake()
        {
            dimSymbolsLayer.SetActive(false);
            room5100audioManager = GameObject.FindObjectOfType<Room5100AudioManager>();
            playControllerV5 = GameObject.FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = GameObject.FindObjectOfType<FreeSpinControllerV4>();
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            // Runs after base.Start so every sticky wild overlay starts hidden.
            ResetWildAnimation();
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            // Blocks instant stop on both controllers for the whole presentation; GetSpinInfo and
            // GetFreeSpinInfo clear the lock on the next spin.
            this.playControllerV5.disableInstantStop = true;
            this.freeSpinControllerV4.disableInstantStop = true;

            // Moves every symbol to z -0.01 for the result; ShowSymbol with its default 0 puts
            // them back on the next spin.
            ShowSymbol(-0.01f);

            // Outside free spins, overlays left from earlier play are switched off; inside free
            // spins they are kept so wilds stay sticky.
            if (!this.enterFreeSpinMode)
            {
                this.ResetWildAnimation();
            }

            // Shrinks any active sticky wild to scale 0 so the reel symbols underneath can be
            // read; this runs again after EnableWildAnimation because it may activate new ones.
            HideStickyWild();
            if (enterFreeSpinMode == true)
            {
                yield return StartCoroutine(EnableWildAnimation());

                HideStickyWild();
            }

            SpecialEventChecking(spinType);

            // A jackpot with a positive amount ends the presentation here, so none of the win line
            // or big win steps run for it.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
                yield break;

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                // The big win test takes place before any wait so both branches below can use it;
                // a big win first holds for bigWinHoldTime.
                Boolean isBigWin = this.IsBigWin(this.currentMode, this.totalCoinsWin);
                if (isBigWin)
                {
                    this.inBigWin = true;
                    // #72297 [Slot][8.17][V2.9.0][王者之心-Bug] 前空白閒置時間需增加
                    yield return new WaitForSeconds(this.bigWinHoldTime);
                }
                else
                {
                    // A win of 6 of a kind counts coins with a 2.5 argument instead of the
                    // default.
                    if (slotdata.totalWinOfAKind == 6)
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    else
                        StartCoroutine(UpdateCoinLoop());
                }

                // 連線判斷
                float fiveOfAKindTime = 0;
                // Returns how long the five-of-a-kind effect lasts, or 0 when none applies.
                fiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    (currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();
                }

                // Adds half a second to the effect time so the next animation does not overlap it;
                // for example 1.5 s of effect waits 2.0 s.
                if (fiveOfAKindTime > 0)
                {
                    // 播放5OAK ，delat 0.5s，避免前後素材銜接導致尷尬
                    yield return new WaitForSeconds(fiveOfAKindTime + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    (currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().GeneralWinSfx();
                }
                // During a big win the individual wins and high symbol sounds are skipped;
                // OnBigWinFinish shows them after the big win closes.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();

                // Sets totalWin before raising the big win event, then waits the 4 seconds
                // returned by AnimateBigWinWildSymbols before showing the big win.
                if (isBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);

                    yield return new WaitForSeconds(AnimateBigWinWildSymbols());
                    this.currentSlotMachine.ShowBigWin();
                }

                // Only a plain manual spin with no respin pending and no auto spin plays win lines
                // here; every other case goes to the branches below.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button returns only in normal spin mode when no free spins have
                    // been awarded.
                    if (currentMode == (int)SpinManager.Type.Spin && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    if (!isBigWin)
                    {
                        // Free spins, a bonus or zero win lines skip the line animation and finish
                        // right away.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            // 沒有贏線，直接跳過
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            // #72296  [Slot][8.17][V2.9.0][LINE BONUS-優化] 無空白閒置時間 
                            //* #74555 [Slot][11.9][V2.10.0][進階需求-Bug] 增加秀贏線動畫秒數
                            if (slotdata.winLineCount > 0)
                                yield return new WaitForSeconds(2.0f);
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else if (slotdata.winLineCount == 0)
                {
                    // With no win lines, the symbol animation plays for symbolAnimationTime before
                    // finishing; a big win leaves the finish to OnBigWinFinish.
                    yield return new WaitForSeconds(symbolAnimationTime);
                    if (!isBigWin)
                        OnFinishPlayWinLineAnimation();
                }
                else if (!isBigWin)
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No coins won: the presentation finishes at once.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Starts the big win animation on every visible symbol and returns 4, the seconds
        /// ResultPresentation waits before ShowBigWin; every slot must be a Room5100SymbolManager,
        /// or the cast yields null and the call throws.
        /// </summary>
        private float AnimateBigWinWildSymbols()
        {
            Debug.LogWarning("GORILLA BIG WIN!!!");
            GameAudioManager.GetInstance<Room5100AudioManager>().PlaySymbolSfx(8);
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                GameObject reel = slotReelsObject[i];
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slot = reel.GetComponent<ReelManagerV3>().GetSlotIconManagerOnRow(j) as Room5100SymbolManager;
                    slot.AnimateWildBigWinIcon();
                }
            }
            return 4;
        }

        /// <summary>
        /// Finds the reels that contain icon 61, queues overlays for new sticky wilds, and in free
        /// spins turns them on with a lock animation while instant stop is blocked.
        /// </summary>
        IEnumerator EnableWildAnimation()
        {
            float wildWaitTime = 0f;
            bool isWild = false;
            bool isNewDisplay = false;

            for (int i = 0; i < reelManager.Length; i++)
            {
                // Any reel containing icon 61 marks the spin as having a wild, even in normal mode
                // where no overlay is shown.
                if (reelManager[i].IsReelContains(61))
                {
                    isWild = true;
                }

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // Rows are read in reverse: with Rows() of 4, overlay child 0 matches queued
                    // row 3 and child 3 matches row 0.
                    if (reelManager[i].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == 61)
                    {
                        // Only overlays that are not yet active are queued, so a wild that stays
                        // stuck across spins is not added twice.
                        if (!wildReels[i].transform.GetChild(j).gameObject.activeInHierarchy)
                        {
                            freeWildObj.Add(wildReels[i].transform.GetChild(j).gameObject);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.01f);

            if (isWild == true)
            {
                // Instant stop is locked only when a wild is present, and released after
                // wildWaitTime.
                disableInstantStop = true;
                if (playControllerV5 != null)
                {
                    playControllerV5.disableInstantStop = disableInstantStop;
                }

                // Default wait of 2 seconds; outside free spins it applies as is, since no overlay
                // is shown.
                wildWaitTime = 2f;

                if (enterFreeSpinMode == true)
                {
                    GameAudioManager.GetInstance<Room5100AudioManager>().PlaySymbolSfx(9);
                    for (int i = 0; i < freeWildObj.Count; i++)
                    {
                        // New overlays play the lock animation and set isNewDisplay; overlays
                        // already shown just idle.
                        if (freeWildObj[i].gameObject.activeInHierarchy == false)
                        {
                            freeWildObj[i].gameObject.SetActive(true);
                            freeWildObj[i].GetComponent<Animator>().Play("Room5100WildLocked");
                            isNewDisplay = true;
                        }
                        else
                        {
                            freeWildObj[i].GetComponent<Animator>().Play("Room5100WildIdle");
                        }
                    }

                    // If every queued overlay was already shown, there is nothing new to watch, so
                    // the wait drops to 0.
                    if (isNewDisplay == false)
                    {
                        wildWaitTime = 0;
                    }
                }

                yield return new WaitForSeconds(wildWaitTime);
                disableInstantStop = false;
                if (playControllerV5 != null)
                {
                    playControllerV5.disableInstantStop = disableInstantStop;
                }
            }
        }

        /// <summary>
        /// Deactivates the first four overlay children on every reel; the count is fixed at 4
        /// whatever Rows() returns.
        /// </summary>
        protected void ResetWildAnimation()
        {
            for (int i = 0; i < wildReels.Length; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    wildReels[i].transform.GetChild(j).transform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets every active sticky wild to scale 0 (hide, the default) or 0.8 (show); inactive
        /// overlays are left as they are.
        /// </summary>
        private void HideStickyWild(bool isHide = true)
        {
            Vector3 vWild = new Vector3(0.8f, 0.8f, 1.0f);

            if (isHide == true)
            {
                vWild = new Vector3(0.0f, 0.0f, 1.0f);
            }

            for (int i = 0; i < freeWildObj.Count; i++)
            {
                if (freeWildObj[i].gameObject.activeInHierarchy == true)
                {
                    freeWildObj[i].gameObject.transform.localScale = vWild;
                }
            }
        }

        /// <summary>
        /// Swaps in a new empty list, so overlays stay referenced only by wildReels.
        /// </summary>
        private void ResetStickyWild()
        {
            freeWildObj = new List<GameObject>();
        }

        /// <summary>
        /// The dim layer is enabled before the base shows wins, so it is active during both the
        /// normal and the post big win display.
        /// </summary>
        protected override float ShowAllWins()
        {
            dimSymbolsLayer.SetActive(true);
            return base.ShowAllWins();
        }

        /// <summary>
        /// Clears the per-result state set by ResultPresentation before the base request runs: dim
        /// layer off, instant stop unlocked, symbols back to depth 0.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0.0f)
        {
            if (isRandomBgm)
            {
                this.audioMixerManager.EnterDefault();
            }
            dimSymbolsLayer.SetActive(false);
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ShowSymbol();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            dimSymbolsLayer.SetActive(false);
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ShowSymbol();
            // Unlike GetSpinInfo, this shows the sticky wilds again at scale 0.8 while the free
            // spin reels turn.
            HideStickyWild(false);
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        #region FreeSpin
        /// <summary>
        /// Plays the free spin trigger sequence with input disabled: sound, symbol highlight, then
        /// after FreeSpinTimeDelay it hides the controls, stops auto spin, sets enterFreeSpinMode
        /// and opens a popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            // Started without waiting, so the press effect runs alongside the sequence below.
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();
            this.StopIconAnimate();

            HighLightFreeSpinSymbol();
            this.GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(this.FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            ShowSymbol();
            // FreeGameSelection mode opens the selection popup, fades the BGM and switches the
            // game mode from NORMAL to BONUS; other modes open the plain free spin popup.
            if (currentMode == (int)SpinManager.Type.FreeGameSelection)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            }
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Highlights every visible symbol for the free spin trigger and pushes slots showing icon
        /// 5 to z -0.7; other slots keep their z.
        /// </summary>
        protected override void HighLightFreeSpinSymbol()
        {
            float posZ = -0.6f;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                GameObject reel = slotReelsObject[i];
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slot = reel.GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slot.HighLightFreeSpin();

                    if (slot.Icon == 5)
                    {
                        posZ = -0.7f;
                        slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, posZ);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the toast by scaling it to zero and switches the win BGM to the free spin track
        /// before the base enters free spin mode; ExitFreeSpinMode undoes both.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP052)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            dimSymbolsLayer.SetActive(false);

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Restores the normal spin state before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            // Active sticky wilds go back to scale 0.8 before ResetWildAnimation turns them off,
            // so they appear at that scale when the next free spins turn them on.
            HideStickyWild(false);
            ((SlotMachineP052)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);

            dimSymbolsLayer.SetActive(false);
            ResetWildAnimation();
            ResetStickyWild();
            base.ExitFreeSpinMode();
        }

        #endregion

        /// <summary>
        /// Counts the queued result per row: icon 5 adds to jackpotIcon, 3 to bonusIconCount and 25
        /// to freespinIconCount; other icons are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int indexIcon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
                switch (indexIcon)
                {
                    case 5:
                        jackpotIcon++;
                        break;
                    case 3:
                        bonusIconCount++;
                        break;
                    case 25:
                        freespinIconCount++;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Counts how many earlier reels contain icons 5, 25 and 3, then adds the stopping reel and
        /// zooms its symbol when CheckCanPlaySoundScheme allows, with a target of 3 on the R6_123
        /// pattern.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int freeSpinAppearTimes = 0;
            int jackpotAmountAppearTimes = 0;
            int bonusGameAppearTimes = 0;

            // 累加
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                    jackpotAmountAppearTimes++;
                if (reelManager[i].IsReelContains(25))
                    freeSpinAppearTimes++;
                if (reelManager[i].IsReelContains(3))
                    bonusGameAppearTimes++;
            }

            // Icon 5 is checked first; when the reel contains it, icon 25 on the same reel is
            // never tested.
            if (reelManager[index].IsReelContains(5))
            {
                jackpotAmountAppearTimes++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotAmountAppearTimes, 3, ReelPattern.R6_123))
                {
                    // 還有可能會放大
                    reelManager[index].ZoomSymbolOfType(5);
                    return;
                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                freeSpinAppearTimes++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinAppearTimes, 3, ReelPattern.R6_123))
                {
                    // 還有可能會放大
                    reelManager[index].ZoomSymbolOfType(25);
                }
            }
        }

        /// <summary>
        /// Requires every reel manager to be a Room5100ReelManager; the cast is not checked.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            (reelManager[index] as Room5100ReelManager).PlayJackpotStopEffect(5);
        }

        /// <summary>
        /// Passes currentReelIndex + 1 as the reel position, so reel index 2 is checked as the
        /// third reel; a climax is allowed if either the jackpot or the free spin total can still
        /// reach 3, and the bonus total is not used.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R6_123))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R6_123))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the layer and depth of every visible symbol; ResultPresentation uses -0.01 and the
        /// spin-info coroutines use the default 0.
        /// </summary>
        private void ShowSymbol(float posZ = 0.0f)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slot = reelManager[i].GetSlotIconManagerOnRow(j) as Room5100SymbolManager;
                    slot.SetLayerAndPosition(posZ);
                }
            }
        }

        /// <summary>
        /// When the big win closes (isShow false) and coins were won, this does what
        /// ResultPresentation skipped for big wins: after 0.1 s it shows all wins and dims the
        /// rest.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                }

                StartCoroutine(
                    OnCompleteAction(
                        0.1f,
                        () =>
                        {
                            ShowAllWins();
                            DimNotWinningIcon();
                            // #72296  [Slot][8.17][V2.9.0][LINE BONUS-優化] 無空白閒置時間 
                            completeActionCO = StartCoroutine(
                                OnCompleteAction(
                                    symbolAnimationTime,
                                    () =>
                                    {
                                        // Win lines play only when there are lines and auto spin
                                        // is off; otherwise the finish callback runs straight
                                        // away.
                                        if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                                        {
                                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                                        }
                                        else
                                        {
                                            OnFinishPlayWinLineAnimation();
                                        }
                                    }));
                        }));
            }
        }
    }
}
