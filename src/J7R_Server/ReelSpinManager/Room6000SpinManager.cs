/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV3: it parses extra scatter and
 * free-spin fields from server JSON, plays the result presentation as coroutines, forces reels to
 * stop on demand, and moves the room into and out of free spin mode. The two controllers'
 * disableInstantStop flags are shared state: ResultPresentation sets them at the start of each
 * presentation and GetSpinInfo / GetFreeSpinInfo clear them before the next request. The win
 * presentation ends in OnFinishPlayWinLineAnimation, reached from ResultPresentation or, on big
 * wins, from OnBigWinFinish. Symbol 25 is counted as the free spin icon and is the one animated as
 * the winning scatter.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine
{
    public class Room6000SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Optional; EnterFreeSpinMode hides it only when it is assigned.
        /// </summary>
        public GameObject preFreeSpin;
        /// <summary>
        /// These four references are found once in Awake with FindObjectOfType and stay null if no
        /// such object exists in the scene.
        /// </summary>
        Room6000AudioManager room6000audioManager;
        PlayControllerManagerV5 playControllerV5;
        Room6000PreFreeSpinSelection freeSpinSelection;
        FreeSpinControllerV4 freeSpinControllerV4;
        /// <summary>
        /// Each entry must carry a tk2dTextMesh; SetFreeSpinMultiplier writes "x" plus the
        /// multiplier into every one.
        /// </summary>
        public GameObject[] multiplierTxt;
        /// <summary>
        /// Each entry must carry a tk2dTextMesh; SetFreeSpinMultiplier writes the remaining free
        /// spin count into every one.
        /// </summary>
        public GameObject[] freespinAmountTxt;
        public GameObject freeSpinMultiplierTxt;
        public GameObject freeSpinMultiplierObject;
        /// <summary>
        /// Filled in step with scatterDirectionList by ProcessWinningScatterData, so index i in
        /// both lists describes the same scatter entry; both are cleared on every parse.
        /// </summary>
        public List<int> scatterWinningSymbolList;
        public List<int> scatterDirectionList;
        /// <summary>
        /// Hides the free spin multiplier display and caches scene references before base.Awake
        /// runs; freeSpinMultiplierObject must be assigned or the first line throws.
        /// </summary>
        protected override void Awake()
        {
            freeSpinMultiplierObject.SetActive(false);
            room6000audioManager = FindObjectOfType<Room6000AudioManager>();
            freeSpinSelection = FindObjectOfType<Room6000PreFreeSpinSelection>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            base.Awake();
        }
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Instant stop stays blocked for the whole presentation and is allowed again only when
            // the next spin or free spin request starts.
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;
            audioMixerManager.StopASInSpinBgm();
            ShowSymbol();
            SpecialEventChecking(spinType);
            // A jackpot with a positive amount ends the coroutine here, so none of the win
            // presentation below runs and OnFinishPlayWinLineAnimation is not called on this path.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }
            if (totalCoinsWin > 0L)
            {
                yield return new WaitForSeconds(0.2f);
                // On a big win the coroutine holds for bigWinHoldTime and sets inBigWin, which
                // later suppresses ShowAllWins and the scatter and high symbol effects.
                bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                // A five-of-a-kind result starts the coin count-up after a 2.5 s delay instead of
                // at once.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }
                float waitForTime = 0f;
                // CheckFiveOfAKind returns how long its effect lasts; a positive value adds a 0.5
                // s margin, e.g. 1.5 gives a 2.0 s wait, while the sound below plays whenever the
                // machine supports custom audio.
                waitForTime = this.reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }
                if (waitForTime > 0f)
                {
                    yield return new WaitForSeconds(waitForTime + 0.5f);
                }
                // Default wait of 1 s; when not in a big win it becomes the duration returned by
                // ShowAllWins, and PlayScatterWin's own duration is ignored on this line.
                float time = 1f;
                if (!inBigWin)
                {
                    time = ShowAllWins();
                    PlayScatterWin();
                    PlayHighSymbolSfx();
                }
                if (isBigWin)
                {
                    // totalWin is set to the win before the big win event and popup fire.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                // Manual spin with no respins and no auto spin; the spin button comes back only in
                // normal mode with no free spins awarded.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }
                    if (!isBigWin)
                    {
                    	// Free spins, a bonus or no line wins finish at once; otherwise the line
                    	// animation starts after the ShowAllWins time and finishes through its
                    	// callback.
                    	if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
	                    {
	                        OnFinishPlayWinLineAnimation();
	                    }
	                    else if(slotdata.winLineCount > 0)
	                    {
		                    yield return new WaitForSeconds(time);
		                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
	                    }
	                    else
	                    {
		                    OnFinishPlayWinLineAnimation();
	                    }
                    }
                }
                else
                {
                    // Free spins, respins and auto spins: a scatter coin win replaces the wait
                    // with the scatter animation length (4.233 s) before finishing; on a big win
                    // nothing here finishes, and OnBigWinFinish below holds that path.
                    if (!isBigWin)
                    {
                        if (sCoinWin > 0)
                        {
                            time = PlayScatterWin();
                        }
                        yield return new WaitForSeconds(time);
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // Nothing won, so the presentation finishes at once.
                OnFinishPlayWinLineAnimation();
            }
        }
        /// <summary>
        /// Forces every reel to stop immediately: the running stop and icon coroutines are halted
        /// first, then each reel is stopped in column order with the last column flagged, and
        /// OnReelStopped runs once afterwards.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)StopCoroutine(stopReelCo);
            if (onReelStoppedCo != null)StopCoroutine(onReelStoppedCo);
            if (coProcessSlotSelectedIcon != null)StopCoroutine(coProcessSlotSelectedIcon);
            Debug.Log("<color=orange>Trigger instant stop spinning</color>");
            // SoundManager is used to cut effects only when AudioManager is not available.
            if (!AudioManager.IsAvailable)
            {
                SoundManager.StopSFX();
            }
            SM_PlayControllerManager.DisableSpinButton();
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int index = 0; index < currentSlotMachine.Cols(); index++)
            {
                if (index == 0)
                {
                    // The first-reel stop event fires once, before column 0 is stopped.
                    TriggerFirstReelStopEvent();
                }
                bool isLastReel = (index == currentSlotMachine.LastCol());
                slotReelsObject[index].GetComponent<ReelManager>().StopSpinningReel(index, true, isLastReel, true);
                OnThisReelStop(slotReelsObject[index], index);
            }
            StartCoroutine(OnReelStopped(spinType));
        }
        /// <summary>
        /// Free spin results are scatter-parsed before the base processing; plain spin results are
        /// parsed after it, followed by the free spin type.
        /// </summary>
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessWinningScatterData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }
        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
            ProcessWinningScatterData(rawJsonData);
            ProcessFreeSpinType(rawJsonData);
        }
        /// <summary>
        /// Every entry appends its Symbol and Direction, while sCoinWin and
        /// numberOfScatterSymbolsInLine are overwritten, so they keep the last entry's values; e.g.
        /// entries with CoinsWin 100 then 50 leave sCoinWin at 50 and append both to coinsWin,
        /// which this method does not clear.
        /// </summary>
        protected override void ProcessWinningScatterData(string rawJsonData)
        {
            JSONArray jArray = JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
            scatterWinningSymbolList.Clear();
            scatterDirectionList.Clear();
            for (int i = 0; i < jArray.Count; i++)
            {
                JSONNode node = jArray[i];
                scatterWinningSymbolList.Add(node["Symbol"].AsInt);
                scatterDirectionList.Add(node["Direction"].AsInt);
                sCoinWin = node["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = node["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }
        /// <summary>
        /// Returns the scatter animation length, 4.233 s, when sCoinWin is positive, otherwise 0
        /// without doing anything.
        /// </summary>
        float PlayScatterWin()
        {
            if (sCoinWin > 0)
            {
                // The scatter sound plays only when there are no line wins: 9 when totalWin is at
                // least 0 and below five times totalBet, else 10; with a bet of 100, a total win
                // of 300 picks 9 and 600 picks 10.
                if (slotdata.winLineCount == 0)
                {
                    int sfx = 10;
                    if (currentSlotMachine.spinManager.slotdata.totalWin >= 0 && currentSlotMachine.spinManager.slotdata.totalWin < currentSlotMachine.spinManager.slotdata.totalBet*5)
                    {
                        sfx = 9;
                    }
                    GameAudioManager.GetInstance<Room6000AudioManager>().PlaySymbolSfx(sfx);                    
                }
                // Every cell showing symbol 25 is marked winning, animated and framed; the cast
                // requires all its symbol managers to be Room6000SymbolManager.
                for (int j = 0; j < reelManager.Length; j++)
                {
                    for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                    {
                        SlotIconManager iconManager = reelManager[j].GetSlotIconManagerOnRow(rowIndex);
                        if (iconManager.Icon == 25)
                        {
                            (iconManager as Room6000SymbolManager).isWinningSymbol = true;
                            (iconManager as Room6000SymbolManager).AnimateIcon();
                            (iconManager as Room6000SymbolManager).SetAllFrameColor();
                        }
                    }
                }
                return 4.233f;
            }
            return 0f;
        }
        /// <summary>
        /// On login it only restores the screen: the selection game in BONUS mode or the free spin
        /// popup, then the multiplier labels and a hidden play controller, with no symbol effects.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            if (callFromLogin)
            {
                if (currentMode == SlotMachineCore.GameMode.BONUS)
                {
                    PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                    freeSpinSelection.InitializeGame();
                    (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                    SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
                }
                else
                {
                    PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
                }
                SetFreeSpinMultiplier();
                SM_PlayControllerManager.Show(false);
                yield break;
            }
            // The live path blocks input, clears totalWin, waits REEL_WAIT_TIME, highlights and
            // animates the free spin symbols, waits FreeSpinTimeDelay, then stops auto spin and
            // raises the feature popup.
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            ShowSymbol();
            // In BONUS mode the player gets the free spin selection game with the win BGM faded
            // out, and the game mode event is raised; any other mode shows the plain free spin
            // popup.
            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                freeSpinSelection.InitializeGame();
                (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            SetFreeSpinMultiplier();
            Debug.Log("freespin is active!");
        }
        /// <summary>
        /// The toast is hidden by scaling it to zero and ExitFreeSpinMode scales it back; the casts
        /// require a SlotMachineP061 machine and a WinBgmGameAudioManager.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            (currentSlotMachine as SlotMachineP061).ToastMessageObject().transform.localScale = Vector3.zero;
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            freeSpinMultiplierObject.SetActive(true);
            base.EnterFreeSpinMode();
        }
        /// <summary>
        /// Resets every cell: clears lines, stops animation, sets white color, restores the
        /// original position and hides a child named WinFrame when one exists.
        /// </summary>
        protected override void StopIconAnimate()
        {
            reelsLineManager.ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    iconManager.StopAnimateIcon();
                    iconManager.SetSymbolColor("#FFFFFF");
                    iconManager.transform.localPosition = iconManager.OriginalPosition;
                    Transform winFrame = iconManager.transform.Find("WinFrame");
                    if (winFrame != null)
                    {
                        winFrame.gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Win total and freeType are cleared and the normal win BGM and toast restored before the
        /// base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            StopIconAnimate();
            (currentSlotMachine as SlotMachineP061).ToastMessageObject().transform.localScale = Vector3.one;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            freeSpinMultiplierObject.SetActive(false);
            base.ExitFreeSpinMode();
        }
        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
            // The multiplier labels are refreshed after the base restores the last result, so they
            // match the restored free spin state.
            SetFreeSpinMultiplier();
        }
        /// <summary>
        /// Reads the awarded and current free spin counts and the free type, switches from the BGM
        /// to the bonus result sound and shows the free spin popup.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode jsonNode = JSON.Parse(response);
            slotdata.freeSpinTotalCount = jsonNode["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = jsonNode["CurrentFreeSpins"].AsInt;
            freeType = jsonNode["FreeType"].AsInt;
            room6000audioManager.StopAudioSourceBGM();
            room6000audioManager.PlayBonusResult();
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }
        /// <summary>
        /// Maps the free spin type to a multiplier and writes it to every label; e.g. BONUS_4_5
        /// shows "x10", and an unlisted type falls to the default "x2".
        /// </summary>
        void SetFreeSpinMultiplier()
        {
            int multiplier = 0;
            int freeType = GetFreeSpinType();
            switch (freeType)
            {
                case (int)FreeSpinType.FIRST_START_NORMAL:
                case (int)FreeSpinType.BONUS_3_5:
                case (int)FreeSpinType.BONUS_BYPASS_3_5:
                multiplier = 7;
                break;
                case (int)FreeSpinType.FIRST_START_START_BONUS_3_5:
                case (int)FreeSpinType.BONUS_4_5:
                case (int)FreeSpinType.BONUS_BYPASS_4_5:
                multiplier = 10;
                break;
                case (int)FreeSpinType.FREE_START:
                multiplier = 15;
                break;
                default:
                multiplier = 2;
                break;
            }

            // The local freeType is reused below to hold FreeSpinRemains for the amount labels;
            // the field of the same name is left unchanged.
            for (int i = 0; i < multiplierTxt.Length; i++)
            {
                multiplierTxt[i].GetComponent<tk2dTextMesh>().text = "x" + multiplier;
            }
            for (int i = 0; i < freespinAmountTxt.Length; i++)
            {
                tk2dTextMesh txt = freespinAmountTxt[i].GetComponent<tk2dTextMesh>();
                freeType = slotdata.FreeSpinRemains;
                txt.text = freeType.ToString();
            }
            freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + multiplier;
        }
        /// <summary>
        /// Counts by each row's queued result, the symbol the reel will land on, so two symbol 25
        /// cells in one reel add 2 to freespinIconCount.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
            {
                int symbol = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(rowIndex);
                switch (symbol)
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
                }
            }
        }
        /// <summary>
        /// For the reels before index, counts how many contain symbol 5, 25 or 3; a reel counts
        /// once however many of its cells hold the symbol.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int scatterIconNum = 0;
            int jackpotIconNum = 0;
            int bonusIconNum = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    jackpotIconNum++;
                }
                if (reelManager[i].IsReelContains(25))
                {
                    scatterIconNum++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    bonusIconNum++;
                }
            }
        }
        /// <summary>
        /// The reel index is passed as a 1-based count; a climax is allowed for 3 jackpot icons on
        /// the R5_135 pattern or 3 free spin icons on the R5_345 pattern.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135, false))
            {
                return true;
            }
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_345, false))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs only when the big win display closes with coins won; after 0.1 s it shows line wins
        /// with the scatter or, with no lines, the scatter alone, then waits that returned
        /// duration.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    float delay = 1f;
                    if(slotdata.winLineCount != 0)
                    {
                        delay = ShowAllWins();
                        PlayScatterWin();
                    }
                    else
                    {
                        delay = PlayScatterWin();
                    }
                    completeActionCO = StartCoroutine(OnCompleteAction(delay, () =>
                    {
                        // The line animation plays only with line wins and no auto spin; otherwise
                        // the presentation finishes directly, and the coroutine handle is kept in
                        // completeActionCO.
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
        /// <summary>
        /// Before requesting a spin it re-enables instant stop, cancels the running all-win line
        /// display, silences effects and symbol sounds and resets symbol layers, then waits for the
        /// base request to finish.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ((Room6000LineManager)reelsLineManager).CancelShowAllWinLineCoroutine();
            audioMixerManager.StopAudioSourceSFX();
            room6000audioManager.StopAudioSourceSymbol();
            room6000audioManager.EnterDefault();
            ShowSymbol();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }
        /// <summary>
        /// Same preparation as GetSpinInfo, followed by the base free spin request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ((Room6000LineManager)reelsLineManager).CancelShowAllWinLineCoroutine();
            audioMixerManager.StopAudioSourceSFX();
            room6000audioManager.StopAudioSourceSymbol();
            room6000audioManager.EnterDefault();
            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }
        /// <summary>
        /// Calls SetLayerAndPosition on every cell of every reel with posZ, 0 by default.
        /// </summary>
        void ShowSymbol(float posZ = 0f)
        {
            for (int j = 0; j < reelManager.Length; j++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager iconManager = reelManager[j].GetSlotIconManagerOnRow(rowIndex);
                    (iconManager as Room6000SymbolManager).SetLayerAndPosition(posZ);
                }
            }
        }
    }
}
