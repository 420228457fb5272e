/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV2. StartReelAnimation starts the reels
 * through staggered LeanTween delayed calls, and PreparingReelStop runs the stop animation.
 * OnReelStopped then waits for inSpinning to clear before ResultPresentation plays the jackpot,
 * big-win, scatter and win-line sequences. Server JSON is read for scatter wins first and then for
 * win lines, filling the inherited coinsWin, line and winningLineList that the presentation uses.
 * Coroutine handles are kept so that a new spin or an instant stop can cancel presentation work
 * left over from the previous spin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Scripting;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.Utils;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Reads the base class's slotReelsObject, currentSlotMachine and audioMixerManager from Start
    /// onward, so those must be set before this component's Start body runs.
    /// </summary>
    public class Room2800SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Returned unchanged by BigWinRatio.
        /// </summary>
        int bigwinRatio = 10;
        //Time Before delay Moving Symbol
        private float symbolAnimationTime = 2.2f;

        /// <summary>
        /// Returned by ReelWaitTime.
        /// </summary>
        public float reelWaitTime = 0.3f;

        /// <summary>
        /// Returned by DeductQuickSpinReelWaitTime.
        /// </summary>
        public float deductReelWaitTime = 0.1f;

        /// <summary>
        /// Every reel after the first gets this same delay, and the delays do not add up. With 0.1,
        /// reel 1 starts at once and reels 2 to 5 all start at 0.1s.
        /// </summary>
        public float startReelTime = 0.1f;

        //Time delay to wait when press QuickSpin
        public float getQuickSpinWaitTime = 0.2f;

        /// <summary>
        /// Holds the LeanTween id of the last delayed start scheduled in StartReelAnimation,
        /// because each iteration overwrites it. That is the id InstantReelStopTime cancels.
        /// </summary>
        private int startReelCount;

        /// <summary>
        /// The delayed win-line step started from OnBigWinFinish. GetSpinInfo and GetFreeSpinInfo
        /// stop it so it cannot fire during the next spin.
        /// </summary>
        private Coroutine completeActionCO;

        /// <summary>
        /// Played in ResultPresentation one second before the big-win popup is shown.
        /// </summary>
        public AudioClip alertSfx;

        /// <summary>
        /// Set to zero in Start and returned by DelayForEnableSpinButton.
        /// </summary>
        private float delayEnableSpinTime;

        /// <summary>
        /// Kept so that InstantReelStopTime can stop the running reel-stop coroutine.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Filled from the last entry of the WinningScatter array and cleared by ResetSpinStatus
        /// before each spin.
        /// </summary>
        protected int scatterSymbol;
        /// <summary>
        /// When this is 2 or more, ResultPresentation runs the scatter animation.
        /// </summary>
        protected int numberOfScatterSymbolsInLine;
        /// <summary>
        /// When this is above zero, ShowAllWins runs the scatter animation first.
        /// </summary>
        protected int sCoinWin;

        //Time to stop the reels when an instant stop is requested
        public float maxTimeInstantStop;

        /// <summary>
        /// Looked up once in Start. It may be null, so UpdateQuickSpinState checks it first.
        /// </summary>
        private PlayControllerManagerV4 playController;

        /// <summary>
        /// All of these are switched on or off together by IsEnableLight.
        /// </summary>
        public GameObject[] lightFrame;

        /// <summary>
        /// Rebuilt in Start so that index i is the ReelManagerV3 of slotReelsObject[i]; the
        /// reel-stop and wild-symbol handlers index it by reel number.
        /// </summary>
        public ReelManagerV3[] reelManagerObj;

        /// <summary>
        /// ResultPresentation checks that this has subscribers before DoJackpotTriggerEvent invokes
        /// it.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2800;

        /// <summary>
        /// Caches a ReelManagerV3 for each reel and forces quick spin off, then syncs the settings
        /// toggle so the button matches that state.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0f;
            playController = FindObjectOfType<PlayControllerManagerV4>();

            reelManagerObj = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                reelManagerObj[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
            IsQuickSpin = false;
            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
        }

        /// <summary>
        /// Subscribed on enable and removed on disable, so the static events never call a disabled
        /// instance.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelStopIconAnimate;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelStopIconAnimate;
        }

        /// <summary>
        /// Runs when the big-win popup changes state; only isShow == false, the popup closing, does
        /// anything. In normal mode with a coin win, it shows all wins after 0.1s and stops the
        /// icons after symbolAnimationTime. It then cycles win lines, or ends the spin at once if
        /// winLineCount is zero. In free-spin mode it only shows and dims wins, with no win-line
        /// cycle.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {

                    ShowAllWins();
                    DimNotWinningIcon();
                    // Stored so that a new spin request can cancel this step if it is still
                    // waiting.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        if (slotdata.winLineCount != 0)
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
            else if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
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
        /// Passes OnFinishPlayWinLineAnimation as the callback, so the jackpot presentation's
        /// subscriber is the one that ends the spin.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            OnTriggerJackpotEventRoom2800(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
        }

        /// <summary>
        /// A jackpot with a positive amount takes priority over coin wins. A coin win waits for any
        /// 8201 icon animation and handles the big win or starts the coin counter. It then plays
        /// five-of-a-kind or general win sound, shows wins and lights, and either cycles win lines
        /// or finishes at once. With no win, the spin finishes unless a big win is still showing.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            if (OnTriggerJackpotEventRoom2800 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }

            else if (totalCoinsWin > 0)
            {
                var isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (CheckWildSymbol())
                    yield return new WaitForSeconds(symbolAnimationTime);
                if (isBigWin)
                {
                    // Set before DimNotWinningIcon runs below, which returns early while inBigWin
                    // is true, so icons are not dimmed under the popup.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    // Only non-big wins start the coin counter here.
                    StartCoroutine(UpdateCoinLoop(0.0f));
                }

                // A positive time means a five-of-a-kind animation is running; it is waited out
                // plus 0.5s. FiveOfAKindSfx is called whatever the result, and GeneralWinSfx only
                // when the time is zero.
                float fiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                if (fiveOfAKindTime > 0)
                    yield return new WaitForSeconds(fiveOfAKindTime + 0.5f);
                else
                {
                    if (currentSlotMachine is ICustomAudioV2)
                        ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }

                if (numberOfScatterSymbolsInLine >= 2)
                    DoScatterTriggerEvent();

                ShowAllWins();
                DimNotWinningIcon();

                IsEnableLight();
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                // Only a manual spin with no respin and no auto spin waits to cycle win lines;
                // after a big win, OnBigWinFinish does that instead. Auto spins, respins and free
                // spins end straight away unless a big win is showing.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);
                    if (!isBigWin)
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                }
                else
                {
                    if (!inBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                if (!inBigWin)
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
        }
        /// <summary>
        /// Visits rows 0 through Rows()+1 inclusive, so a 3-row machine stops icons on rows 0 to 4
        /// of every reel.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j <= currentSlotMachine.Rows() + 1; j++)
                {
                    slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).StopAnimateIcon();
                }
            }
        }
        /// <summary>
        /// Keeps the settings toggle and the play-controller buttons in line with IsQuickSpin;
        /// either may be missing.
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
            return bigwinRatio;
        }

        /// <summary>
        /// Cancels the last pending reel start, the stop and icon-selection coroutines, and the
        /// first reel's stats and climax effect. Random.Range(0, 2) on ints yields 0 or 1, so the
        /// result is maxTimeInstantStop or 0 with even odds.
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
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

            return Random.Range(0, 2) != 0 ? maxTimeInstantStop : 0.0f;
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
        /// Clears the win total, lights, icon animations, coin text size and free-spin button
        /// before the base class leaves free-spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            IsEnableLight(false);
            StopIconAnimate();
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();

        }

        /// <summary>
        /// Waits the quick-spin delay and runs the stop animation to its end through the stored
        /// handle. OnReelStopped is then started but not awaited.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            var waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Auto spin and free-spin mode switch quick spin on as a side effect. The wait returned is
        /// getQuickSpinWaitTime in every case.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (IsAutoSpinAvailable() || currentMode == ModeType.FreeSpin)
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
        /// inSpinning is cleared here only for a manual normal-mode spin with no jackpot. In other
        /// cases the loop yields one frame at a time until other code clears it. Any earlier
        /// presentation is stopped before a new one starts.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();
            if (remainingFreeSpin >= 0)
                audioMixerManager.StopAudioSourceSFX();
            ResetTotalWin();
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
                inSpinning = false;
            while (inSpinning)
            {
                yield return true;
            }
            DispatchUpdateDisplayEvent();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }
        /// <summary>
        /// Tears down the lights, win-line sound and coroutines, and the pending presentation of
        /// the previous spin, before the base class requests the new result.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            IsEnableLight(false);
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null) StopCoroutine(completeActionCO);

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Tears down the previous presentation as GetSpinInfo does, and also hides the free-spin
        /// button. If reels are still spinning it ends without asking the base class for free-spin
        /// info.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            IsEnableLight(false);
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();

            if (completeActionCO != null) StopCoroutine(completeActionCO);
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            if (inSpinning)
                yield break;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Starts the spinning sound for the current mode and marks every reel as spinning at once.
        /// Each reel's animation, named reel1, reel2 and so on, starts after its delay.
        /// </summary>
        public override void StartReelAnimation(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.FreeSpin)
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();
            else
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();

            if (SM_TopUIBarManager.Instance != null)
                SM_TopUIBarManager.Instance.HideAllPopUp();

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                float runDelay = i == 0 ? 0f : startReelTime;
                SlotMachineEvent.DoUpdateReelStatus(true, i);
                // Copies the loop index; the lambda runs later, and by then the shared loop
                // variable i would equal Cols().
                var temp = i;
                startReelCount = LeanTween.delayedCall(runDelay, () =>
                {
                    slotReelsObject[temp].GetComponent<ReelManager>().
                        StartReelAnimation("reel" + (1 + temp));
                }).id;
            }
        }

        /// <summary>
        /// Skipped during a big win. Winning icons get z = -0.3 + row * 0.05, so row 0 sits at -0.3
        /// and row 4 at -0.1.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j <= currentSlotMachine.Rows() + 1; j++)
                {
                    var icon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    icon.HighLightWinAndSpecialSymbol();
                    if (icon.isWinningSymbol)
                    {
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x,
                            icon.transform.localPosition.y, (-0.3f + j * 0.05F));
                    }
                }
            }
        }

        /// <summary>
        /// Checks visible rows 1 to Rows() on every reel and animates each icon with code 8201. The
        /// wild sound plays once if any matched. The cast needs audioMixerManager to be a
        /// Room2800AudioManager.
        /// </summary>
        private bool CheckWildSymbol()
        {
            var checkWild = false;
            for (int i = 0; i < reelManagerObj.Length; i++)
            {
                for (int j = 1; j <= currentSlotMachine.Rows(); j++)
                {
                    var icon = reelManagerObj[i].GetSymbol(j);
                    if (icon.Icon == 8201)
                    {
                        icon.AnimateIcon();
                        checkWild = true;
                    }
                }
            }

            if (checkWild)
                audioMixerManager.WildSymbolAnimationSfx(((Room2800AudioManager)audioMixerManager).wildAnimSfx);

            return checkWild;
        }
        /// <summary>
        /// Timed sequence: after 0.5s it highlights symbols and disables input; after another 0.5s
        /// it plays the free-spin sound and animations. After FreeSpinTimeDelay it hides the play
        /// controls, stops auto spin, sets enterFreeSpinMode and opens the free-spin popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            yield return new WaitForSeconds(0.5f);
            CheckSpecialSymbolToHighlight(2);
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(0.5f);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            IsEnableLight(false);
            SlotMachineEvent.DoShowEnterFeaturePopUp(GameFeature.FREE_SPIN);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }
        /// <summary>
        /// Resets each icon's sprite animation to its first frame before applying the win and
        /// special highlight.
        /// </summary>
        private void HighLightSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j <= currentSlotMachine.Rows() + 1; j++)
                {
                    var icon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    icon.GetSpriteAnimator().StopAndResetFrame();
                    icon.HighLightWinAndSpecialSymbol();
                }
            }
        }

        /// <summary>
        /// currentReelIndex is zero-based, so 1 is added before the check. Only the free-spin icon
        /// count is considered, with threshold 3 and pattern R3_123.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R3_123, false))
                return true;

            return false;
        }

        /// <summary>
        /// The background is swapped only when the two backgrounds differ. The panel appears
        /// through a delayed call tied to this gameObject, with a delay of 0.
        /// </summary>
        public override void ChangeIntoFreeSpin()
        {
            var delayChangeBg = 0.0f;
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }
            LeanTween.delayedCall(gameObject, delayChangeBg, () =>
            {
                if (SM_FreeSpinControllerManager.Instance != null)
                {
                    SM_FreeSpinControllerManager.Instance.ShowPanel(true);
                }
            });
        }
        private void CheckSpecialSymbolToHighlight(int iconCode)
        {
            HighLightSymbol();
        }

        /// <summary>
        /// Hides the extra free-spin display and goes straight to the next free spin.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            HideExtraFreeSpin();
            PrepareNextFreeSpin();
        }

        /// <summary>
        /// Runs the scatter animation before the base class shows the other wins.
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
        /// Scans rows 1 to Rows()+1. Each icon with code 3 moves to z = -1 and scales to 1.3 and
        /// back twice over 0.5s.
        /// </summary>
        private void DoScatterTriggerEvent()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 1; j <= currentSlotMachine.Rows() + 1; j++)
                {
                    var icon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (icon.Icon == 3)
                    {
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x,
                            icon.transform.localPosition.y, -1.0f);
                        LeanTween.scale(icon.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setLoopPingPong(2);
                    }
                }
            }
        }
        /// <summary>
        /// Reads queued results for rows 0 to Rows()-1. Codes 3, 2 and 5 add to the bonus,
        /// free-spin and jackpot counters; other codes are ignored. The caller's counts are added
        /// to, not reset.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
                {
                    case 3:
                        bonusIconCount += 1;
                        break;
                    case 2:
                        freespinIconCount += 1;
                        break;
                    case 5:
                        jackpotIcon += 1;
                        break;
                }
            }

        }

        /// <summary>
        /// Scatter data is read before the base class processing runs, so scatter coin wins go into
        /// coinsWin first.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Each entry overwrites the scatter fields, so only the last entry's values remain, while
        /// every entry's CoinsWin is added to coinsWin. An empty array leaves the values set by
        /// ResetWinningScatter.
        /// </summary>
        private void ProcessWinningScatterData(string rawJsonData)
        {   
            var jsonNode = SimpleJSON.JSON.Parse(rawJsonData);

            var winningScatterNode = jsonNode["WinningScatter"].AsArray;

            //Scatter
            winningLineList.Clear();
            
            foreach (SimpleJSON.JSONNode node in winningScatterNode)
            {
                scatterSymbol = node["Symbol"].AsInt;
                sCoinWin = node["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = node["NumberOfSymbol"].AsInt;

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
        /// A jackpotType of -1 and cleared scatter fields make sure the previous spin's values
        /// cannot trigger events in this one.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();
        }
        /// <summary>
        /// Line entries are read only when totalCoinsWin is positive. Any direction other than -1
        /// or 0 becomes 1, so 2 maps to 1. totalWinOfAKind keeps the largest NumberOfSymbol, so
        /// lines of 3, 5 and 4 give 5.
        /// </summary>
        protected override void ProcessWinLines(string jsonData)
        {
            var jsonNode = SimpleJSON.JSON.Parse(jsonData);

            var winningLinesNode = jsonNode["WinningLines"].AsArray;
            if (totalCoinsWin > 0)
            {
                winningLineList.Clear();
                totalWinOfAKind = 0;
                foreach (SimpleJSON.JSONNode node in winningLinesNode)
                {
                    var v_coinWin = node["CoinsWin"].AsInt;
                    var v_line = node["Line"].AsInt;
                    var v_numberOfSymbol = node["NumberOfSymbol"].AsInt;
                    var v_direction = node["Direction"].AsInt;
                    var v_metaData = (string)node["MetaData"];
                    var v_multiplier = node["Multiplier"].AsInt;

                    if (v_direction != -1 && v_direction != 0)
                    {
                        v_direction = 1;
                    }

                    coinsWin.Add(v_coinWin);
                    line.Add(v_line);
                    numberOfSymbol.Add(v_numberOfSymbol);
                    totalWinOfAKind = v_numberOfSymbol > totalWinOfAKind ? v_numberOfSymbol : totalWinOfAKind;
                    winningLineList.Add(new WinningLine(v_line, v_numberOfSymbol, v_coinWin, v_metaData, v_multiplier, v_direction));
                }
            }
        }


        /// <summary>
        /// With no argument, this turns every frame light on.
        /// </summary>
        void IsEnableLight(bool check = true)
        {
            foreach (GameObject obj in lightFrame)
            {
                obj.SetActive(check);
            }
        }


        /// <summary>
        /// Called as each reel stops. It counts reels before reelNum that hold code 2, plus this
        /// reel if it does. If reels 0 and 2 hold code 2 and reel 2 stops, the count is 2. That
        /// count goes to CheckCanPlaySoundScheme with threshold 3 and R3_123 to decide whether to
        /// zoom the code 2 symbols. A reel without code 2 zooms any 8201 symbols instead.
        /// </summary>
        public void ReelStopIconAnimate(int reelNum)
        {
            int i = 0;
            for (int r = 0; r < currentSlotMachine.Cols(); r++)
            {
                if (r == reelNum)
                {
                    break;
                }
                else if(reelManagerObj[r].IsReelContains(2))
                    i++;
            }

            if (reelManagerObj[reelNum].IsReelContains(2))
            {
                i++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNum, i, 3, ReelPattern.R3_123, false) )
                {
                    reelManagerObj[reelNum].ZoomSymbolOfType(2);
                }
            }
            else if (reelManagerObj[reelNum].IsReelContains(8201))
            {
                reelManagerObj[reelNum].ZoomSymbolOfType(8201);
            }

        }


    }
}
