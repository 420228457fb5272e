/*
 * Runs the spin flow for a five-reel slot room on top of ReelSpinManagerV3 and adds a respin chain
 * that breaks winning cells and drops in replacements. After a result is presented, when the
 * server reports a pending respin (nextRespin > 0), the cells whose hit flag is 1 play a break
 * animation on the custom reels, and the regular reel icons are hidden. After respinDelay, a new
 * spin or free-spin request is sent. Its response is routed through ProcessReSpinDataFlow, and
 * OnReSpinReelSpinning loads the new symbols and spawns replacement objects for the broken cells.
 * masterSymbolsList holds the current result, cloneSymList holds a deep copy of the previous one,
 * and acuAmount totals the coins won across the chain until a step with no win decides whether to
 * show the big-win presentation. Indicator lights count the respin steps from the sub-feature
 * type.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using SimpleJSON;

using ValbeTia.Net;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room5700SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Room-specific audio, plus the normal and free-spin play controllers whose instant-stop
        /// flags are toggled around every result; all three are looked up once in Awake.
        /// </summary>
        private Room5700AudioManager room5700audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        [Space(10)]
        private int reelIndex;
        [SerializeField]
        private List<int> reSpinSymbolList = new List<int>();
        private int lastSubFeatureType;
        /// <summary>
        /// Set once a respin result has been applied; ResultPresentation then waits and unhides the
        /// regular icons. Only ResetSpinStatus clears it.
        /// </summary>
        private bool isFromRespin;

        /// <summary>
        /// Lamps lit in order to show how many respin steps the current sub feature has reached;
        /// index 0 lights first.
        /// </summary>
        public GameObject[] indicatorLights;
        /// <summary>
        /// One custom reel per column, indexed by reel number; it owns the break animation and the
        /// dropped-in replacement objects.
        /// </summary>
        public Room5700CustomReelAnimation[] customReels;
        public GameObject enterFreeSpinEffect;

        /// <summary>
        /// isTimeToPlay and timeWaitVO gate the win voice-over: after it plays, it is blocked for
        /// timeWaitVO seconds. For example, with the default of 180, a win at second 0 plays the
        /// line at second 1, and wins before second 181 stay silent.
        /// </summary>
        private bool isTimeToPlay = true;
        public float timeWaitVO = 180f;
        [SerializeField]
        private long acuAmount;
        [SerializeField]
        private List<SymbolData> listReel1;
        [SerializeField]
        private List<SymbolData> listReel2;
        [SerializeField]
        private List<SymbolData> listReel3;
        [SerializeField]
        private List<SymbolData> listReel4;
        [SerializeField]
        private List<SymbolData> listReel5;
        /// <summary>
        /// Assigned the same dictionary instance as masterSymbolsList, not a copy, so it always
        /// reflects the live result.
        /// </summary>
        public Dictionary<int, List<SymbolData>> fakeMasterSymbol = new Dictionary<int, List<SymbolData>>();
        /// <summary>
        /// Rows with hit == 1 in the previous result for reels 0 to 4, filled by DoFirstInstantiate
        /// before new objects are spawned.
        /// </summary>
        public List<int> destroyList1;
        public List<int> destroyList2;
        public List<int> destroyList3;
        public List<int> destroyList4;
        public List<int> destroyList5;
        /// <summary>
        /// Seconds between the start of the break animation and the respin request.
        /// </summary>
        public float respinDelay = 1f;

        /// <summary>
        /// Deep copy of the result shown before the current one. Its hit flags decide how many
        /// replacement objects each reel receives on the next respin; it is empty until the first
        /// DoFirstInstantiate call.
        /// </summary>
        private Dictionary<int, List<SymbolData>> cloneSymList = new Dictionary<int, List<SymbolData>>();
        private const int SPECIAL_ICON_FREE_SPIN = GameConstants.Symbol.FREESPIN, SPECIAL_ICON_BONUS = GameConstants.Symbol.BONUS, SPECIAL_ICON_JACKPOT = GameConstants.Symbol.JACKPOT;

        protected override void Awake()
        {
            // Lamps are switched off before base initialisation, so a scene never starts with
            // leftover indicators lit.
            CleanUpIndicators();
            room5700audioManager = (Room5700AudioManager)GameObject.FindObjectOfType(typeof(Room5700AudioManager));
            playControllerV5 = (PlayControllerManagerV5)GameObject.FindObjectOfType(typeof(PlayControllerManagerV5));
            freeSpinControllerV4 = (FreeSpinControllerV4)GameObject.FindObjectOfType(typeof(FreeSpinControllerV4));
            base.Awake();
        }
        /// <summary>
        /// Overridden with no body, so this room plays no bonus icon animation through this hook.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {

        }

        /// <summary>
        /// Decides what follows a normal-mode result. It can continue the respin chain, enter free
        /// spin, enter bonus or jackpot, continue auto spin, or re-enable the spin button.
        /// inChecking serialises overlapping calls: a second call spins here until the first one
        /// clears the flag.
        /// </summary>
        public override IEnumerator CheckNextMove(bool callFromLogin = false)
        {
            while (inChecking)
            {
                yield return null;
            }
            inChecking = true;

            // In normal mode without auto spin, the chain or the controls are handled here.
            // Execution then continues into the final else below, which clears inRespin and, only
            // when no respin is pending, fades the BGM and shows the spin button again.
            if (currentMode == (int)PlayType.Normal)
            {
                if (!IsAutoSpinAvailable())
                {
                    EnterNormalMode();
                    yield return new WaitForSeconds(DelayForEnableSpinButton());
                    if (nextRespin > 0)
                    {
                        // Instant stop stays off on both controllers while a respin chain runs, so
                        // the player cannot skip the break-and-drop sequence.
                        playControllerV5.disableInstantStop = true;
                        freeSpinControllerV4.disableInstantStop = true;
                        StartCoroutine(CheckRespinNextMove());
                    }
                    else
                    {
                        if (SM_TopUIBarManager.Instance != null)
                        {
                            SM_TopUIBarManager.Instance.TopInfoIntegration();
                        }
                        SM_PlayControllerManager.Show(true);
                    }
                }
            }

            if (currentMode == (int)PlayType.FreeSpin || currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                // A pending respin is resumed here only on a live result. After login, the
                // free-spin entry effect runs instead, and FreeSpinTransition later starts the
                // pending respin.
                if (nextRespin > 0 && !callFromLogin)
                {
                    StartCoroutine(CheckRespinNextMove());
                }
                else
                {
                    StartCoroutine(EnterFreeSpinEffect(callFromLogin));
                }
            }

            else if (currentMode == SlotMachineCore.GameMode.BONUS || currentMode == SlotMachineCore.GameMode.JACKPOT)
            {
                StartCoroutine(EnterBonusGameEffect());
            }

            else
            {
                inRespin = false;

                if (IsAutoSpinAvailable())
                {
                    SM_PlayControllerManager.Show(true);
                    // With auto spin on, a pending respin takes priority over the next auto spin;
                    // otherwise the wait depends on whether the last result paid.
                    if (nextRespin > 0 && !callFromLogin)
                    {
                        StartCoroutine(CheckRespinNextMove());
                    }
                    else
                    {
                        // If win, then wait until coin effect is finished and then start again
                        if (slotdata.totalWin > 0)
                        {
                            yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
                        }
                        else
                        {
                            yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                        }
                        StartAutoSpinProcess();
                    }
                }

                else
                {
                    Debug.Log("No other event, Available for another Spin");
                    // With a respin pending, the spin button is left hidden because the chain
                    // restarts the reels by itself.
                    if (nextRespin == 0)
                    {
                        ((WinBgmGameAudioManager)this.audioMixerManager).PlayBGMFadeOut();
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                }

            }
            inChecking = false;
        }

        /// <summary>
        /// Free-spin counterpart of CheckNextMove. When extra spins were awarded, it shows the
        /// extra-spin popup and returns at once, and ProceedExtraFreeSpinAnimation takes over
        /// later. Otherwise it either continues a pending respin or prepares the next free spin.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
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

                yield break;
            }

            // Both branches give a pending respin priority. They differ only in that a
            // non-negative remaining count first waits for the win or no-win delay before
            // PrepareNextFreeSpin.
            if (remainingFreeSpin >= 0)
            {
                if (nextRespin > 0)
                {
                    StartCoroutine(CheckRespinNextMove());
                }
                else
                {
                    if (slotdata.totalWin > 0)
                    {
                        yield return new WaitForSeconds(NextFreeSpinWinDelay());
                    }
                    else
                    {
                        yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                    }
                    PrepareNextFreeSpin();
                }
            }
            else
            {
                if (nextRespin > 0)
                {
                    StartCoroutine(CheckRespinNextMove());
                }
                else
                {
                    PrepareNextFreeSpin();
                }
            }
            inChecking = false;
        }

        /// <summary>
        /// Hides the extra-free-spin popup after the given time, waits one more second, then
        /// resumes the respin chain or the next free spin, matching CheckFreeSpinNextMove.
        /// </summary>
        protected override IEnumerator ProceedExtraFreeSpinAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            HideExtraFreeSpin();
            yield return new WaitForSeconds(1);

            if (nextRespin > 0)
            {
                StartCoroutine(CheckRespinNextMove());
            }
            else
            {
                PrepareNextFreeSpin();
            }
        }

        /// <summary>
        /// Presents one result, whether from a first spin or a respin, and adds its coins to
        /// acuAmount. A paying step animates wins and then hands over to
        /// OnFinishPlayWinLineAnimation. A non-paying step ends the chain: if the accumulated
        /// amount qualifies as a big win, it shows it; otherwise it resets the total. For example,
        /// steps winning 100 and 250 followed by a miss test 350 for the big win.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            acuAmount += totalCoinsWin;
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (nextRespin > 0)
            {
                // Input stays disabled while more respins are pending, and ProcessServerSpinData
                // re-enables it when the next response arrives.
                SlotMachineEvent.DoInputDisabled(true);
            }

            // On a respin result, the regular icons stay hidden for one second while the dropped
            // objects settle, then they are shown again.
            if (isFromRespin)
            {
                yield return new WaitForSeconds(1);
                RestoreOriginalSymbol();
            }

            // Pushes every icon slightly forward in z for the presentation; GetSpinInfo sets it
            // back to 0.
            ShowSymbol(-0.01f);
            SpecialEventChecking(spinType);

            // A jackpot result with a positive amount leaves presentation here and is handled by
            // the jackpot flow.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                // Selects the coin loop variant: 1 for a five-of-a-kind win, 0 otherwise.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(1));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0));
                }

                float waitTimeSfx = 0f;

                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (waitTimeSfx > 0)
                {
                    yield return new WaitForSeconds(waitTimeSfx + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();

                    // The voice-over is started one second after the win sound, at most once per
                    // timeWaitVO window.
                    if (isTimeToPlay)
                    {
                        isTimeToPlay = false;
                        StartCoroutine(PlaySpecialSfx(1));
                    }
                }

                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();

                if (spinType == SpinManager.Type.Spin)
                {
                    // The spin button is shown during the animation only when nothing follows
                    // automatically (no respin, no auto spin, no pending chain) and the
                    // normal-mode result awarded no free spins.
                    if (reSpin <= 0 && !IsAutoSpinAvailable() && nextRespin == 0)
                    {
                        if (currentMode == (int)PlayType.Normal && slotdata.freeSpinTotalCount == 0)
                        {
                            SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                        }
                        // Results that award free spins or bonus, or have no win lines, keep their
                        // icons animating into the finish call; the others stop the icon animation
                        // first.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            yield return new WaitForSeconds(2.0f);
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            yield return new WaitForSeconds(2.0f);
                            StopIconAnimate();
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                    else
                    {
                        yield return new WaitForSeconds(this.symbolAnimationTime);
                        OnFinishPlayWinLineAnimation();
                    }
                }
                else
                {
                    yield return new WaitForSeconds(this.symbolAnimationTime);
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No coins on this step. The chain total, not this step's win, is tested for a big
                // win, and slotdata.totalWin is overwritten with it so the big-win display shows
                // the whole chain.
                if (IsBigWin(currentMode,acuAmount))
                {
                    inBigWin = true;

                    yield return new WaitForSeconds(bigWinHoldTime);
                    slotdata.totalWin = acuAmount;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else
                {
                    acuAmount = 0;
                    OnFinishPlayWinLineAnimation();
                }
            }
        }

        /// <summary>
        /// Stops win animations. When a respin is pending on sub feature 0, it first spawns the
        /// full set of replacement objects for every reel before the base class continues the flow.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            StopIconAnimate();
            if (nextRespin > 0 && subFeatureType == 0)
            {
                DoFirstInstantiate(true);
            }

            base.OnFinishPlayWinLineAnimation();
        }

        /// <summary>
        /// Re-arms the win voice-over after timeWaitVO seconds.
        /// </summary>
        private IEnumerator SpecialSfxTimeCountDown()
        {
            yield return new WaitForSeconds(timeWaitVO);
            isTimeToPlay = true;
        }

        /// <summary>
        /// Plays the win voice-over after waitTime seconds and starts the cool-down that re-enables
        /// it.
        /// </summary>
        private IEnumerator PlaySpecialSfx(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            room5700audioManager.PlaySfxWinVO();
            StartCoroutine(SpecialSfxTimeCountDown());
        }

        /// <summary>
        /// Shows win lines and then calls callbackFunction. Win lines are skipped, and the callback
        /// runs at once, when a free-spin entry is starting from INIT_FREE, or on the last free
        /// spin. For example, a total of 10 with a current count of 9 skips them.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction != null)
            {
                if (enterFreeSpinMode)
                {
                    EnableFreeSpinButton();
                }
                else
                {
                    if (IsAutoSpinAvailable())
                    {
                        SM_PlayControllerManager.OnlyShowSpinButton();
                    }
                }

                if (!enterFreeSpinMode && (currentMode == SlotMachineCore.GameMode.INIT_FREE))
                {
                    callbackFunction.Invoke();
                    return;
                }

                if (currentMode == (int)PlayType.FreeSpin && slotdata.freeSpinCurrentCount + 1 == slotdata.freeSpinTotalCount)
                {
                    callbackFunction.Invoke();
                    return;
                }

                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
            }
        }

        /// <summary>
        /// Plays the free-spin trigger: it disables input, waits, animates the free-spin symbols,
        /// stops auto spin and sounds, and raises the feature popup. A session restored in
        /// INIT_FREE goes straight to DoPreFreeSpin(0); otherwise the free-spin popup is shown.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            this.isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            this.audioMixerManager.StopAudioSourceSFX();
            ((WinBgmGameAudioManager)this.audioMixerManager).PlayBGMFadeOut();

            SlotMachineEvent.DoShowEnterFeaturePopUp((int)PlayType.FreeSpin);

            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.TopInfoIntegration();
            }

            enterFreeSpinMode = true;
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                DoPreFreeSpin(0);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Requests the next respin result. It first stops everything the previous presentation may
        /// still be running: win-line sounds, the ResultPresentation coroutine, win lines or
        /// way-symbol animations, the completion coroutine, and coin BGM. Outside free spin, it
        /// sends a normal spin request with the current bet; in free spin, it sends the free-spin
        /// request.
        /// </summary>
        protected IEnumerator GetRespinInfo()
        {
            this.audioMixerManager.StopWinLineSFX();
            StopWinLineAnimation();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            if (isWaySlot)
            {
                StopWinSymbolAnimation();
            }
            else
            {
                reelsLineManager.CancelWinLineCoroutine();
            }

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            GetWaitTimeIfQuickSpin();
            currentSlotMachine.CancelCoinBgm();

            SM_TopUIBarManager.Instance.HideAllPopUp();
            PlayStartSpinSFX();

            if (!enterFreeSpinMode)
            {
                SlotSpinConnector.SpinRequest requestData = null;
                // The request is rebuilt from slotdata on every respin, so a respin uses the same
                // bet, line bet and line count as the spin that started the chain.
                slotSpinConnector.SetUrl(DataManager.Instance.gameServiceURL + "Spin");
                requestData = new SlotSpinConnector.SpinRequest();

                requestData.ProtocolVersion = currentSlotMachine.protocolVersion;
                requestData.SessionId = this.sessionId;
                requestData.Client = (int)Shell.Data.Configuration.Instance.ClientPlatform;
                requestData.SlotId = int.Parse(this.GameId);
                requestData.BetValue = slotdata.betValue;
                requestData.LineBet = slotdata.lineBet;
                requestData.TotalLines = slotdata.totalLines;

                slotSpinConnector.SetParam(requestData);
                yield return StartCoroutine(slotSpinConnector.Connect());
            }
            else
            {
                slotFreeSpinConnector.SetParam(FreeSpinRequestData());
                yield return StartCoroutine(slotFreeSpinConnector.Connect());
            }
        }

        /// <summary>
        /// Starts a fresh player spin. Before the base request is made, it clears all respin
        /// leftovers: instant stop is re-enabled, both controllers' accumulators and acuAmount are
        /// reset, icons are unhidden and reset to z 0, custom reel objects are destroyed, and lamps
        /// are switched off.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            ((Room5700PlayController)playControllerV5).ResetAccumulateAmount();
            ((Room5700FreeSpinController)freeSpinControllerV4).ResetAccumulateAmount();

            acuAmount = 0;
            RestoreOriginalSymbol();
            CleanUpBreakAnimation();
            ShowSymbol(0);
            CleanUpIndicators();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Free-spin counterpart of GetSpinInfo, with the same reset of respin state before the
        /// base request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            ((Room5700PlayController)playControllerV5).ResetAccumulateAmount();
            ((Room5700FreeSpinController)freeSpinControllerV4).ResetAccumulateAmount();

            acuAmount = 0;
            RestoreOriginalSymbol();
            CleanUpBreakAnimation();
            CleanUpIndicators();
            ShowSymbol(0);
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Routes a spin response. nextRespin is tested before this response updates it, so a
        /// response that arrives while a chain is pending is applied through the respin path, which
        /// refreshes the reels in place instead of running the base spin handling.
        /// </summary>
        public override void ProcessServerSpinData(string jsonData)
        {
            if (nextRespin > 0)
            {
                LogBeautifiedResultFor(jsonData, "SpinResult");
                ProcessServerCommonData(jsonData);
                ProcessServerNextRespin(jsonData);
                ProcessSubFeatureData(jsonData);
                ProcessWinningScatterData(jsonData);
                ProcessResult(jsonData);
                ProcessJackpotData(jsonData);
                ProcessReSpinDataFlow(this.sessionId, this.StatusConnection(), SpinManager.Type.Spin);
            }
            else
            {
                ProcessServerNextRespin(jsonData);
                base.ProcessServerSpinData(jsonData);
            }

            SlotMachineEvent.DoInputDisabled(false);
        }

        /// <summary>
        /// Free-spin version of ProcessServerSpinData. It uses the same routing on the
        /// pending-respin value and passes the free-spin type on to the respin flow.
        /// </summary>
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            if (nextRespin > 0)
            {
                LogBeautifiedResultFor(jsonData, "SpinResult");
                ProcessServerCommonData(jsonData);
                ProcessServerNextRespin(jsonData);
                ProcessSubFeatureData(jsonData);
                ProcessWinningScatterData(jsonData);
                ProcessResult(jsonData);
                ProcessReSpinDataFlow(this.sessionId, this.StatusConnection(), SpinManager.Type.FreeSpin);
            }
            else
            {
                ProcessServerNextRespin(jsonData);
                base.ProcessServerFreeSpinData(jsonData);
            }

            SlotMachineEvent.DoInputDisabled(false);
        }

        /// <summary>
        /// Reads either winning symbols (way slot) or winning lines, then rebuilds the reel symbols
        /// and hit flags.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            if (isWaySlot)
            {
                ProcessWinSymbols(jsonData);
            }
            else
            {
                ProcessWinLines(jsonData);
            }
            ProcessSpinResultv2(jsonData);
        }

        /// <summary>
        /// Stores the session id. On any non-success status, it hands the code to the error manager
        /// and stops, so the reels are not updated.
        /// </summary>
        private void ProcessReSpinDataFlow(string inputSessionId, int _status, SpinManager.Type spinType)
        {
            this.sessionId = inputSessionId;

            if (_status != (int)Code.SUCCESS)
            {
                currentSlotMachine.GetErrorManager().ErrorCode(_status);
                return;
            }

            ProcessAndUpdateSpinResult(inputSessionId, _status, spinType);
            OnReSpinReelSpinning(spinType);
        }

        /// <summary>
        /// Applies a respin result to the reels. It queues each reel's new symbols row by row and
        /// commits them, then spawns replacement objects and starts the presentation. The handle is
        /// kept so GetRespinInfo can stop it. Example index for 5 reels: row 1, column 2 reads
        /// element 1 * 5 + 2 = 7.
        /// </summary>
        private void OnReSpinReelSpinning(SpinManager.Type spinType)
        {
            reSpinSymbolList = new List<int>();

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                for (int k = 0; k < currentSlotMachine.Cols(); k++)
                {
                    reSpinSymbolList.Add(masterSymbolsList[k][i].symbol);
                }
            }

            // The loops above use Cols() and these use slotReelsObject.Length, so both must equal
            // the reel count for the flattened indices to line up.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                for (int j = 0; j < slotReelsObject.Length; j++)
                {
                    int index = i * slotReelsObject.Length + j;
                    int number = reSpinSymbolList[index];
                    slotReelsObject[j].GetComponent<ReelManager>().QueueIconOnRow(i, number);
                }
            }

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                reelManager[i].SetAllIconsFromTheQueue();
            }
            isFromRespin = true;
            // Called with isFirst false, so each reel receives only as many objects as it had hit
            // cells in the previous result.
            DoFirstInstantiate();
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Replaces the base parsing with a direct read of SubFeatureType, which later sets how
        /// many lamps light.
        /// </summary>
        protected override void ProcessSubFeatureData(string response)
        {
            JSONNode rootNode = JSON.Parse(response);
            subFeatureType = rootNode["SubFeatureType"].AsInt;
        }

        /// <summary>
        /// Rebuilds masterSymbolsList from SpinResult, one list per reel keyed by its Reel value,
        /// with each symbol paired with the Hits value at the same position. It also recounts the
        /// bonus and free-spin icons; symbols are stored as sent.
        /// </summary>
        protected void ProcessSpinResultv2(string jsonData)
        {
            totalBonusCount = 0;
            totalFreeSpinIconCount = 0;

            foreach (KeyValuePair<string, JSONNode> result in JSON.Parse(jsonData)["SpinResult"].AsArray)
            {
                JSONNode reel = (JSONNode)result;

                reelIndex = reel["Reel"].AsInt;
                JSONArray symbols = reel["Symbols"].AsArray;

                List<SymbolData> tempSymbolList = new List<SymbolData>();

                for (int j = 0; j < symbols.Count; j++)
                {
                    SymbolData newSymbol = new SymbolData();
                    int symbol = symbols[j].AsInt;

                    if (symbol == SPECIAL_ICON_BONUS)
                    {
                        totalBonusCount++;
                    }
                    else if (symbol == SPECIAL_ICON_FREE_SPIN)
                    {
                        totalFreeSpinIconCount++;
                    }

                    newSymbol.symbol = symbol;
                    newSymbol.hit = reel["Hits"].AsArray[j].AsInt;

                    tempSymbolList.Add(newSymbol);
                }

                masterSymbolsList[reelIndex] = tempSymbolList;
            }

            fakeMasterSymbol = masterSymbolsList;
        }

        /// <summary>
        /// Restores the reels after login. If the server sent no last result, it uses the preset
        /// initial-symbols JSON instead, and returns if that is empty too. The parsing matches
        /// ProcessSpinResultv2, except that symbols pass through PreprocessedSymbolValue and the
        /// sub feature comes from LastSubFeatureType.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            totalFreeSpinIconCount = 0;
            totalBonusCount = 0;

            JSONNode jsonNode = JSONNode.Parse(jsonData);
            if (jsonNode["LastSpinResult"] == null || jsonNode["LastSpinResult"].Count == 0)
            {
                Debug.Log("nothing to process for login lastSpinResult");
                jsonData = currentSlotMachine.initialSymbolsPresenter.GetLastSpinResultJson();
                Debug.Log("json: " + jsonData);
                if (!string.IsNullOrEmpty(jsonData))
                {
                    jsonNode = JSONNode.Parse(jsonData);
                    Debug.Log("Oh! we have pre-defined initial symbols on reel to apply!");
                }
                else
                {
                    return;
                }
            }

            // These parsers receive jsonData, which by now may be the preset JSON rather than the
            // server response.
            ProcessFreeSpinType(jsonData);
            ProcessSubFeatureData(jsonData);
            ProcessServerNextRespin(jsonData);
            LogBeautifiedResultFor(jsonData, "LastSpinResult"); 
            int reelIndex = 0;

            JSONArray arrayResult = jsonNode["LastSpinResult"].AsArray;

            subFeatureType = jsonNode["LastSubFeatureType"].AsInt;

            foreach (KeyValuePair<string, JSONNode> result in arrayResult)
            {
                JSONNode reel = (JSONNode)result;

                reelIndex = reel["Reel"].AsInt;
                JSONArray symbols = reel["Symbols"].AsArray;

                List<SymbolData> tempSymbolList = new List<SymbolData>();

                for (int j = 0; j < symbols.Count; j++)
                {
                    SymbolData newSymbol = new SymbolData();
                    int symbol = symbols[j].AsInt;

                    if (symbol == SPECIAL_ICON_BONUS)
                    {
                        totalBonusCount++;
                    }
                    else if (symbol == SPECIAL_ICON_FREE_SPIN)
                    {
                        totalFreeSpinIconCount++;
                    }

                    newSymbol.symbol = PreprocessedSymbolValue(symbol);
                    newSymbol.hit = reel["Hits"].AsArray[j].AsInt;

                    tempSymbolList.Add(newSymbol);
                }

                masterSymbolsList[reelIndex] = tempSymbolList;
            }



            // A session restored inside free spin or bonus keeps input disabled until that flow
            // takes over.
            if (currentMode == (int)PlayType.FreeSpin)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }
            else if(currentMode == (int)PlayType.BonusGame)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            Debug.Log("Setting the last spin result..");
            SetLastSpinResult();
        }

        /// <summary>
        /// Queues the restored symbols row-major across reels and commits every reel. If a respin
        /// was pending at logout, it also spawns the full replacement objects so the chain can
        /// resume over them.
        /// </summary>
        protected override void SetLastSpinResult()
        {
            List<int> tempSymbolList = new List<int>();

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Cols(); j++)
                {
                    tempSymbolList.Add(masterSymbolsList[j][i].symbol);
                }
            }

            SetIconSymbols(tempSymbolList);
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().SetAllIconsFromTheQueue();
            }

            if (nextRespin > 0)
            {

                DoFirstInstantiate(true);
            }
        }

        /// <summary>
        /// Overridden with no body, so the respin count received here triggers no extra syncing.
        /// </summary>
        protected override void SyncReSpinData(int respin)
        {

        }

        /// <summary>
        /// Starts the break animation as a side effect, so the break begins exactly when the respin
        /// wait begins. It returns respinDelay as the wait length.
        /// </summary>
        protected override float DelayForReSpinTime()
        {
            StartBreakAnimation();

            return respinDelay;
        }

        /// <summary>
        /// Locks both spin buttons and clears win animations before requesting the respin result.
        /// </summary>
        protected override void DoReSpinFunc()
        {
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
            StopIconAnimate();
            StartCoroutine(GetRespinInfo());
        }

        /// <summary>
        /// Spawns replacement objects on every custom reel, then snapshots the current result into
        /// cloneSymList for the next call. With isFirst, each reel gets 3 objects holding all its
        /// symbols. Otherwise, a reel whose previous result had k hit cells gets k objects taken
        /// from the current result.
        /// </summary>
        private void DoFirstInstantiate(bool isFirst = false)
        {
            if (cloneSymList != null && cloneSymList.Keys.Count > 0)
            {
                // Records each reel's previously hit rows; these five fields assume reels 0 to 4.
                destroyList1 = InstantiateList(0);
                destroyList2 = InstantiateList(1);
                destroyList3 = InstantiateList(2);
                destroyList4 = InstantiateList(3);
                destroyList5 = InstantiateList(4);
            }

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                int length = 3;
                if (!isFirst)
                {
                    length = InstantiateList(i).Count;
                }

                DoInstantiate(i, SymbolIndex(i, isFirst, InstantiateList(i)), length, isFirst);
            }
            
            // A deep copy is taken so the next call still sees these hit flags after
            // masterSymbolsList is rebuilt.
            cloneSymList = CloneMasterSymbol(masterSymbolsList);
        }

        /// <summary>
        /// Lights lamps for the current sub feature and plays the drop sound 0.4 s later. Each reel
        /// then animates its currently hit rows breaking, and every regular icon is hidden so only
        /// the custom reel objects stay visible.
        /// </summary>
        private void StartBreakAnimation()
        {
            StartCoroutine(ActiveIndicatorsLogin(IdentifyTotalIndicator(subFeatureType)));
            LeanTween.delayedCall(gameObject, .4f, () =>
            {
                room5700audioManager.PlaySymbolDropSfx();
            });

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                DoBreakAnimation(i, DestroyIndex(i));
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5700SymbolManager)reelManager[i].GetSlotIconManagerOnRow(j)).HideSymbol(true);
                }
            }
        }

        /// <summary>
        /// Unhides every regular icon hidden by StartBreakAnimation.
        /// </summary>
        private void RestoreOriginalSymbol()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5700SymbolManager)reelManager[i].GetSlotIconManagerOnRow(j)).HideSymbol(false);
                }
            }
        }

        /// <summary>
        /// The reel-stop sound plays only for respin drops, not when the full set is laid at the
        /// start of a chain.
        /// </summary>
        private void DoInstantiate(int reelIndex, int[] icon, int length, bool isFirst)
        {
            customReels[reelIndex].InstantiateIconObject(icon, length);
            if (!isFirst)
            {
                audioMixerManager.PlaySfx(audioMixerManager.clip.reelStopSfx[0]);
            }
        }

        private void DoBreakAnimation(int reelIndex, List<int> destroyIndex)
        {
            StartCoroutine(customReels[reelIndex].AnimateEffect(destroyIndex));
        }

        /// <summary>
        /// Builds the symbols for a reel's replacement objects. With isFirst, it takes rows
        /// Rows()-1 down to 0. Otherwise, for k objects it takes rows k-1 down to 0. For example, k
        /// = 2 trims {2, 1, 0} to {1, 0} and returns the symbols of rows 1 then 0. It returns null
        /// when k is 0.
        /// </summary>
        private int[] SymbolIndex(int reelIndex, bool isFirst, List<int> symbolToinstantiate)
        {
            int[] symbolInIndex = new int[3];
            int howMany = currentSlotMachine.Rows();
            int lower = currentSlotMachine.Rows() - 1;

            if (!isFirst)
            {
                howMany = symbolToinstantiate.Count;
            }

            if (howMany == 0)
            {
                return null;
            }
            int[] tempDe = new int[] { 2, 1, 0 };
            int[] trimDe = new int[howMany];
            Array.Copy(tempDe, tempDe.Length - howMany, trimDe, 0, howMany);
            for (int j = 0; j < howMany; j++)
            {
                int val = trimDe[j];
                if (!isFirst)
                {
                    symbolInIndex[j] = masterSymbolsList[reelIndex][val].symbol;
                }
                else
                {
                    symbolInIndex[j] = masterSymbolsList[reelIndex][lower - j].symbol;
                }
            }
            fakeMasterSymbol = masterSymbolsList;
            return symbolInIndex;
        }

        /// <summary>
        /// Lists the rows hit in the previous result (cloneSymList) for one reel, giving an empty
        /// list before any snapshot exists or when the reel is absent.
        /// </summary>
        private List<int> InstantiateList(int reelIndex)
        {
            List<int> tempSym = new List<int>();

            if (cloneSymList != null && cloneSymList.Keys.Count > 0)
            {
                if (cloneSymList.ContainsKey(reelIndex))
                {
                    for (int i = 0; i < currentSlotMachine.Rows(); i++)
                    {
                        if (cloneSymList[reelIndex][i].hit == 1)
                        {
                            tempSym.Add(i);
                        }
                    }
                }
            }

            return tempSym;
        }

        /// <summary>
        /// Lists the rows hit in the current result for one reel; these are the cells that break.
        /// </summary>
        private List<int> DestroyIndex(int reelIndex)
        {
            List<int> tempSym = new List<int>();

            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                if (masterSymbolsList[reelIndex][row].hit == 1)
                {
                    tempSym.Add(row);
                }
            }
            return tempSym;
        }

        /// <summary>
        /// Resets every custom reel and destroys its spawned objects, so no replacement from an
        /// earlier chain survives into a new spin.
        /// </summary>
        private void CleanUpBreakAnimation()
        {
            for (int i = 0; i < customReels.Length; i++)
            {
                customReels[i].CleanUp();
                customReels[i].DestroyAllObject();
            }
        }

        /// <summary>
        /// Switches the win BGM to the free-spin track and clears lamps before the base entry runs.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((Room5700AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            CleanUpIndicators();
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Shows the transition effect and runs FreeSpinTransition, which hides it again
        /// afterwards.
        /// </summary>
        public override void ChangeIntoFreeSpin()
        {
            enterFreeSpinEffect.SetActive(true);
            StartCoroutine(FreeSpinTransition());
        }


        /// <summary>
        /// Swaps the background if free spin uses different scenery, then shows the free-spin
        /// panel. If a respin was pending, it shows only the stop button and resumes the chain one
        /// second later. The effect is hidden four seconds after that point.
        /// </summary>
        IEnumerator FreeSpinTransition()
        {
            yield return new WaitForSeconds(1);
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }
            if (SM_FreeSpinControllerManager.Instance != null)
            {
                this.currentSlotMachine.freeSpinPlayController.ShowPanel(true);
            }

            if (nextRespin > 0)
            {
                this.currentSlotMachine.freeSpinPlayController.FreeSpinButton(false);
                this.currentSlotMachine.freeSpinPlayController.ShowStopBtn(true);
                this.currentSlotMachine.freeSpinPlayController.ShowSpinButton(false);
                yield return new WaitForSeconds(1);
                StartCoroutine(CheckRespinNextMove());
            }

            yield return new WaitForSeconds(4);

            enterFreeSpinEffect.SetActive(false);
        }

        /// <summary>
        /// One step of the respin chain: it waits, with the break animation started by
        /// DelayForReSpinTime, then requests the next result.
        /// </summary>
        private IEnumerator CheckRespinNextMove()
        {
            yield return new WaitForSeconds(DelayForReSpinTime());
            DoReSpinFunc();
        }

        /// <summary>
        /// Overridden with no body, so the free-spin button is not enabled through this hook.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {

        }

        /// <summary>
        /// Clears the free-spin totals and lamps and restores the normal win BGM before the base
        /// exit.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            CleanUpIndicators();
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((Room5700AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Counts the free-spin, bonus and jackpot icons queued on each row of one reel, adding to
        /// the caller's running totals.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount
            , ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
                {
                    case SPECIAL_ICON_FREE_SPIN:
                        {
                            freespinIconCount++;
                        }
                        break;
                    case SPECIAL_ICON_BONUS:
                        {
                            bonusIconCount++;
                        }
                        break;
                    case SPECIAL_ICON_JACKPOT:
                        {
                            jackpotIcon++;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// On each reel stop, counts how many earlier reels contain each special icon, then adds
        /// the stopping reel. A jackpot icon on this reel takes precedence over a free-spin icon.
        /// The icon zooms when CheckCanPlaySoundScheme accepts the count for a three-icon target on
        /// the given reel pattern.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int fr = 0;
            int jk = 0;
            int bn = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(SPECIAL_ICON_JACKPOT))
                {
                    jk++;
                }
                if (reelManager[i].IsReelContains(SPECIAL_ICON_FREE_SPIN))
                {
                    fr++;
                }
                if (reelManager[i].IsReelContains(SPECIAL_ICON_BONUS))
                {
                    bn++;
                }
            }
            if (reelManager[index].IsReelContains(SPECIAL_ICON_JACKPOT))
            {
                jk += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jk, 3, ReelPattern.R5_123))
                {
                    reelManager[index].ZoomSymbolOfType(SPECIAL_ICON_JACKPOT);
                }
            }
            else if (reelManager[index].IsReelContains(SPECIAL_ICON_FREE_SPIN))
            {
                fr += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(index, fr, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType(SPECIAL_ICON_FREE_SPIN);
                }
            }
        }

        /// <summary>
        /// Only jackpot icons can trigger the climax effect. The reel index is passed plus one, so
        /// the first reel is checked as 1.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets every icon's layer and z offset: -0.01 during presentation and 0 when a spin
        /// starts.
        /// </summary>
        private void ShowSymbol(float posZ = 0)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5700SymbolManager)reelManager[i].GetSlotIconManagerOnRow(j)).SetLayerAndPosition(posZ);
                }
            }
        }

        /// <summary>
        /// Also clears the respin-result flag, so the next presentation does not wait to unhide
        /// icons.
        /// </summary>
        public override void ResetSpinStatus()
        {
            lastSubFeatureType = 0;
            isFromRespin = false;
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Clears drawn lines, stops every icon animation and snaps each icon back to its
        /// OriginalPosition, undoing any motion from the win animation.
        /// </summary>
        protected override void StopIconAnimate()
        {
            ((Room5700LineManager)reelsLineManager).ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    ((Room5700SymbolManager)slotIcon).StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                }
            }
        }

        /// <summary>
        /// When the big win closes, it finishes the result 0.1 s later and, outside free spin, also
        /// shows the spin button. The chain total is cleared in every case.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && !enterFreeSpinMode)
            {
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    OnFinishPlayWinLineAnimation();
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }

            if (!isShow && enterFreeSpinMode)
            {
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    OnFinishPlayWinLineAnimation();
                }));
            }
            acuAmount = 0;
        }

        /// <summary>
        /// Deep-copies each reel's list by calling Clone on every SymbolData, so edits to the
        /// source leave the copy unchanged.
        /// </summary>
        private Dictionary<int, List<SymbolData>> CloneMasterSymbol(Dictionary<int, List<SymbolData>> inputDictionary)
        {
            Dictionary<int, List<SymbolData>> dicResult = new Dictionary<int, List<SymbolData>>();
            foreach (int key in inputDictionary.Keys)
            {
                List<SymbolData> list = inputDictionary[key];
                List<SymbolData> cloneList = new List<SymbolData>();
                foreach (SymbolData item in list)
                {
                    SymbolData newItem = (SymbolData)item.Clone();
                    cloneList.Add(newItem);
                }
                dicResult[key] = cloneList;
            }
            return dicResult;
        }

        /// <summary>
        /// Returns the live masterSymbolsList dictionary itself.
        /// </summary>
        public Dictionary<int, List<SymbolData>> SymData()
        {
            return masterSymbolsList;
        }

        public int GetNextRespin()
        {
            return nextRespin;
        }

        /// <summary>
        /// Gives the lamp count for a pending respin, which is subType + 1 (for example, sub
        /// feature 2 lights 3 lamps), or 0 when no respin is pending.
        /// </summary>
        private int IdentifyTotalIndicator(int subType)
        {
            int indexChoose = 0;
            if (nextRespin > 0)
            {
                return indexChoose + (subType + 1);
            }

            return 0;
        }
        /// <summary>
        /// Turns lamps on in order, waiting REEL_WAIT_TIME after each newly lit one; lamps that are
        /// already lit are skipped without waiting. A count above the number of lamps lights none
        /// and plays no sound.
        /// </summary>
        private IEnumerator ActiveIndicatorsLogin(int totalActive)
        {
            if (totalActive > indicatorLights.Length)
            {
                yield break;
            }
            room5700audioManager.PlayRespinCollectSfx();
            for (int i = 0; i < totalActive; i++)
            {
                if (!indicatorLights[i].activeInHierarchy)
                {
                    indicatorLights[i].SetActive(true);
                    yield return new WaitForSeconds(REEL_WAIT_TIME);
                }
            }

        }

        private void CleanUpIndicators()
        {
            for (int i = 0; i < (indicatorLights.Length); i++)
            {
                indicatorLights[i].SetActive(false);
            }
        }
    }
}
