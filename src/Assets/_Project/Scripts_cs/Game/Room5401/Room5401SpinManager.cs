/*
 * Runs the spin cycle for room 5401 on top of ReelSpinManagerV3. As each reel stops, expWild may
 * lock it and expand a wild. ResultPresentation then hides the extra cells of icon 801301 and
 * plays the big-win, five-of-a-kind and win-line presentation. It usually ends in
 * OnFinishPlayWinLineAnimation, hands over to OnBigWinFinish on a big win, or returns early on a
 * jackpot. Before each server request, GetSpinInfo and GetFreeSpinInfo clear the per-spin state:
 * reel locks, the expandable-wild flag and instant-stop blocking. A shared flag and countdown
 * allow the win voice-over at most once per timeWaitVO seconds.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// This is spin manager for room 5401
    /// 
    /// this room used a lot of specific function with reel pattern.
    /// 
    /// </summary>
    public class Room5401SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Optional object that EnterFreeSpinMode deactivates when assigned.
        /// </summary>
        public GameObject preFreeSpin;
        private Room5401AudioManager room5401audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;
        /// <summary>
        /// Set in OnThisReelStop when a reel locks an expandable wild. ResultPresentation reads it
        /// to add a one-second pause, and ResetSymbolStatus clears it before the next spin request.
        /// </summary>
        private bool haveExpandableWild;
        public GameObject freeSpinMultiplierTxt;

        public ExpandableWild_5401 expWild;
        [SerializeField] private int expandCount;
        [SerializeField] private List<GameObject> expandableReelList;
        [SerializeField] private List<GameObject> normalReelList;

        private bool isExpand;

        /// <summary>
        /// Cooldown in seconds between win voice-overs. The default of 180 is three minutes, but as
        /// a public serialized field any value set in the Inspector replaces it.
        /// </summary>
        public float timeWaitVO = 180f;
        /// <summary>
        /// Starts true so the first qualifying win can play the voice-over. PlaySpecialSfx's
        /// countdown sets it back to true.
        /// </summary>
        private bool isTimeToPlay = true;

        protected override void Awake()
        {
            // Scene lookups used throughout. FindObjectOfType returns null when no such object
            // exists, so the later calls on these fields need all three present in the scene.
            room5401audioManager = FindObjectOfType<Room5401AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            expWild.Init();
            base.Awake();
        }

        protected override void Start()
        {
            // Plays environment voice-over 0 on multi-source 1. The same source also carries clip
            // 1 for the jackpot trigger and clip 3 on free-spin entry.
            room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[0],
                    room5401audioManager.asMultiSource[1]);

            base.Start();
        }

        /// <summary>
        /// Result Presentation
        /// </summary>
        /// <param name="spinType"></param>
        /// <returns></returns>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Blocks instant stop on both controllers for the whole presentation. GetSpinInfo and
            // GetFreeSpinInfo clear these flags again at the next request.
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            // Pulls every symbol object slightly forward to z -0.01. PreparingReelStop and
            // EnterFreeSpinEffect set it back to 0.
            ShowSymbolPosZ(-0.01f);

            // The one-second pause happens only when some reel locked an expandable wild during
            // this spin.
            if (haveExpandableWild)
            {
                yield return new WaitForSeconds(1f);
            }


            // On every reel, an 801301 cell on row 1 plays "801301-Expand" and moves to that
            // reel's depth. 801301 cells on other rows are scaled to zero.
            for (int i = 0; i < reelManager.Length; i++)
            {
                HideNormalSym(i);
            }

            SpecialEventChecking(spinType);

            // A paid jackpot leaves presentation here without calling
            // OnFinishPlayWinLineAnimation.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) yield break;
            else if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);
                expWild.CancelWildTween();

                // On a big win the coroutine holds for bigWinHoldTime, skips the normal all-wins
                // display, and leaves the final wins and win lines to OnBigWinFinish.
                bool doJumping = IsBigWin(currentMode, totalCoinsWin);
                if (doJumping)
                {
                    inBigWin = true;
                    // wait till big win animation end
                    yield return new WaitForSeconds(bigWinHoldTime);
                    // then ShowAllWin and OnFinishPlayWinLineAnimation
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    // Five of a kind runs the coin count-up with 2.5 as its argument; other
                    // non-big wins use the default.
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop());
                }
                float time = 0;

                // CheckFiveOfAKind returns a duration. When it is positive the coroutine waits
                // that plus half a second, for example 2 gives a 2.5 s wait.
                time = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }
                if (time > 0)
                {
                    yield return new WaitForSeconds(time + 0.5f);
                }
                // The general win sound is skipped while a big win is showing.
                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                // The voice-over plays only on non-big wins with the cooldown elapsed. Clearing
                // the flag at once means wins during the following 2.5 s delay plus timeWaitVO get
                // no voice-over.
                if (isTimeToPlay && !doJumping) 
                {
                    isTimeToPlay = false;
                    StartCoroutine(PlaySpecialSfx(2.5f));
                }

                // Outside a big win the wins appear here. During a big win, OnBigWinFinish shows
                // them later.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();
                if (doJumping)
                {
                    // The win total is written to slotdata before the big-win event fires and the
                    // big win is shown.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }


                // Play winline animation
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button returns only in normal mode with no free spins awarded.
                    if (currentMode == (int)SlotModeType.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }
                    if (!doJumping)
                    {
                        // A free-spin trigger, a bonus, or a win with no lines skips the line
                        // animation and finishes at once.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            // if trigger free spin, SkipAnimateLine
                            OnFinishPlayWinLineAnimation();
                            yield break;
                        }
                        if (slotdata.winLineCount > 0)
                        {
                            // Holds the all-wins view for two seconds before cycling through the
                            // lines.
                            yield return new WaitForSeconds(2f);
                        }

                        // Hide all symbols and play reward icon(s) in the winline.
                        CleanSymAnimation();
                        // CleanSymAnimation resets the cells first so PlayWinLineAnimation starts
                        // from undimmed, unframed symbols.
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                }
                else
                {
                    // Path for free spins, respins and autospin. Scatter-only wins animate for
                    // symbolAnimationTime and line wins hold two seconds. On a big win, finishing
                    // is left to OnBigWinFinish.
                    if (slotdata.winLineCount == 0)
                    {
                        PlayScatterWin();
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }
                    if (slotdata.winLineCount > 0)
                        yield return new WaitForSeconds(2f);
                    if (!doJumping)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // No win, so there is nothing to present.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Wait time for play special sound effect. Last for 3 minutes
        /// </summary>
        /// <returns></returns>
        private IEnumerator SpecialSfxTimeCountDown()
        {
            // Re-arms the win voice-over once timeWaitVO seconds have passed.
            yield return new WaitForSeconds(timeWaitVO);

            isTimeToPlay = true;
        }

        private IEnumerator PlaySpecialSfx(float waitTime)
        {
            // The countdown starts only after the voice-over plays. So two voice-overs are at
            // least waitTime plus timeWaitVO apart, which is 182.5 s with the values used here.
            yield return new WaitForSeconds(waitTime);
            room5401audioManager.PlaySfxWinVO();

            StartCoroutine(SpecialSfxTimeCountDown());
        }

        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            // Instant stop cancels the wild tween before the base stop runs.
            expWild.CancelWildTween();
            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Resets every cell before the win-line animation. It clears the drawn lines and stops
        /// icon animations except on icon 801301, which keeps running. It puts each cell back at
        /// OriginalPosition, overwriting the -0.6 z that DimNotWinningIcon gives winners, and hides
        /// any "WinFrame" child.
        /// </summary>
        protected void CleanSymAnimation()
        {
            //reset line
            reelsLineManager.ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager aSlot = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (aSlot.Icon != 801301)
                    {
                        aSlot.StopAnimateIcon();
                    }
                    aSlot.transform.localPosition = aSlot.OriginalPosition;
                    Transform frame = aSlot.transform.Find("WinFrame");
                    if (frame != null)
                    {
                        frame.gameObject.SetActive(false);
                    }


                }
            }
        }

        /// <summary>
        /// Animates every cell on the grid, not just winners, after resetting its colour to white.
        /// Each cell must be a Room5401SymbolManager or the cast throws InvalidCastException.
        /// </summary>
        private void PlayScatterWin()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager aSlot = reelManager[i].GetSlotIconManagerOnRow(j);
                    ((Room5401SymbolManager)aSlot).SetIconColorToWhite();
                    if (aSlot.Icon == 801301)
                    {
                        // Icon 801301 plays its "-AnimateLoop" clip and never gets a frame. Every
                        // other icon runs AnimateIcon and shows its frame.
                        aSlot.GetSpriteAnimator().Play(aSlot.Icon.ToString() + "-AnimateLoop");
                    }
                    else
                    {
                        aSlot.AnimateIcon();
                    }

                    Transform frame = aSlot.transform.Find("WinFrame");
                    if (frame != null && aSlot.Icon != 801301)
                    {
                        frame.gameObject.SetActive(true);
                    }
                }
            }
        }
        /// <summary>
        /// Depth grows by -0.2 per reel, so reel 0 stays at 0 and reel 3 goes to -0.6. With isHide
        /// false, as ResetSymbolStatus passes, the 801301 cells off row 1 are scaled back to one
        /// instead of zero.
        /// </summary>
        private void HideNormalSym(int reelInd, bool isHide = true, bool isResult = true)
        {
            float posZ = reelInd * -0.2f;
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                SlotIconManager slotIconManager = reelManager[reelInd].GetSlotIconManagerOnRow(j);

                if (slotIconManager.Icon == 801301)
                {
                    if (j == 1)
                    {
                        ((Room5401SymbolManager)slotIconManager).GetSpriteAnimator().Play("801301-Expand");
                        ((Room5401SymbolManager)slotIconManager).GetSymbolObject().transform.localPosition = new Vector3(
                           ((Room5401SymbolManager)slotIconManager).GetSymbolObject().transform.localPosition.x,
                           ((Room5401SymbolManager)slotIconManager).GetSymbolObject().transform.localPosition.y, posZ);
                    }


                    if (j != 1)
                    {
                        ((Room5401SymbolManager)slotIconManager).HideSym(isHide);
                    }
                }
            }
        }

        protected override void PlayJackpotTriggerVO()
        {
            room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[1],
            room5401audioManager.asMultiSource[1]);
        }

        /// <summary>
        /// EFFECT
        /// </summary>
        /// <param name="callFromLogin"></param>
        /// <returns></returns>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Stored for base-class code that reads isFreeSpinFromLogin.
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            // Input is disabled and the shown win cleared before the free-spin symbols are
            // highlighted.
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;

            // After REEL_WAIT_TIME, icon animations stop and HighLightFreeSpinSymbol lights the
            // free-spin symbols: icon 25 white, the rest grey.
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();

            room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[3],
                        room5401audioManager.asMultiSource[1]);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            // After FreeSpinTimeDelay the controller hides, autospin stops, enterFreeSpinMode is
            // set, sound effects stop and the feature popup opens, with symbol depth reset to 0.
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction(); //disable autospin
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp((int)FeaturePopUpType.FreeSpin);
            ShowSymbolPosZ(0);
             // INIT_FREE opens the free-spin selection, fades the music and sends a mode update
             // with NORMAL and BONUS. Any other mode goes straight to the free-spin popup.
             if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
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
        /// update serverdata, and turnoff some obj
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP055)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            // The toast object is hidden by zero scale and the free-spin music starts before base
            // entry runs.
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// reset symbol and reel to normal
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            // Clears the win total and freeType and restores the toast to full scale and normal
            // music before base exit runs.
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP055)currentSlotMachine).ToastMessageObject().transform.localScale = Vector3.one;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Free spin type
        /// </summary>
        /// <param name="response"></param>
        protected override void ProcessPreFreeSpinData(string response)
        {
            // Reads the free-spin totals and FreeType from the pre-free-spin response, then opens
            // the free-spin popup.
            var spinResult = SimpleJSON.JSON.Parse(response);
            slotdata.freeSpinTotalCount = spinResult["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = spinResult["CurrentFreeSpins"].AsInt;
            freeType = spinResult["FreeType"].AsInt;
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
        }

        private bool IsExpendable()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == 801301)
                    {
                        isExpand = true;
                        break;
                    }
                }
            }
            return isExpand;
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            // Adjusts waits for quick spin and resets symbol depth to 0. It then waits for the
            // stop animation to finish before resetting the win total. The OnReelStopped coroutine
            // is kept in onReelStoppedCo.
            GetWaitTimeIfQuickSpin();
            ShowSymbolPosZ(0);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            ResetTotalWin();
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            // Called per reel as it stops; the base OnThisReelStop is not called. The lock stays
            // in place until ResetReelLock runs at the next spin request.
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                reelManager[index].isReelLocked = true;
                expWild.PlayExpandWildSFX();
                haveExpandableWild = true;
                expWild.CheckAndExpand(reelManager[index].gameObject, index);
            }
        }

        private void ResetReelLock()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i].isReelLocked = false;
            }
        }

        private void ResetSymbolStatus()
        {
            haveExpandableWild = false;
            ResetExpandleWild();
            for (int i = 0; i < reelManager.Length; i++)
            {
                HideNormalSym(i, false, false);
            }
        }

        /// <summary>
        /// Checks the queued result of each row. Id 5 counts as jackpot, 3 as bonus and 25 as free
        /// spin, and other ids are ignored. The counters are passed by ref, so totals build up
        /// across reels.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case 5:
                        ++jackpotIcon;
                        break;
                    case 3:
                        ++bonusIconCount;
                        break;
                    case 25:
                        ++freespinIconCount;
                        break;
                }
            }
        }

        /// <summary>
        /// Counts earlier reels that contain each type, then adds the current reel. For example, at
        /// index 2 with 5 on reels 0 and 2, the jackpot count is 2 when checked against pattern
        /// R5_135 with threshold 3. The jackpot check comes first, so a reel holding both 5 and 25
        /// only zooms 5.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int numberOfFreeSpinInReels = 0;
            int numberOfJackpotInReels = 0;
            int numberOfBonusInReels = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    numberOfJackpotInReels++;
                }
                if (reelManager[i].IsReelContains(25))
                {
                    numberOfFreeSpinInReels++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    numberOfBonusInReels++;
                }
            }
            if (reelManager[index].IsReelContains(5))
            {
                ++numberOfJackpotInReels;
                if (CommonFunction.CheckCanPlaySoundScheme(index, numberOfJackpotInReels, 3, ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                ++numberOfFreeSpinInReels;

                if (CommonFunction.CheckCanPlaySoundScheme(index, numberOfFreeSpinInReels, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType(25);
                }
            }
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // The one-based count currentReelIndex + 1 is passed. Jackpot uses pattern R5_135 and
            // free spin uses R5_12345, each with threshold 3, and either match allows the climax
            // effect.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135))
            {
                return true;
            }
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
            {
                return true;
            }
            return false;
        }

        protected override void DimNotWinningIcon()
        {
            // Skipped during a big win or when numberOfScatterSymbolsInLine is 15.
            if (numberOfScatterSymbolsInLine == 15 || inBigWin)
            {
                return;
            }
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager aSlot = reelManager[i].GetSlotIconManagerOnRow(j);
                    aSlot.HighLightWinAndSpecialSymbol();
                    if (aSlot.isWinningSymbol)
                    {
                        // Winners move to z -0.6 so they draw in front. CleanSymAnimation restores
                        // OriginalPosition later.
                        aSlot.transform.localPosition = new Vector3(aSlot.transform.localPosition.x, aSlot.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        protected override void OnBigWinFinish(bool isShow)
        {
            // Runs only when the big win closes (isShow false) with a win. After 0.1 s the wins
            // show and non-winners dim. After symbolAnimationTime, lines play if there are any and
            // autospin is not available; otherwise any scatter win animates and the spin finishes.
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            if (sCoinWin > 0)
                            {
                                PlayScatterWin();
                            }
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                }));
            }
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            // Before each spin request, instant stop is allowed again, all reels unlock, the wild
            // flag and tween are cleared, and hidden 801301 cells are scaled back up. Only then
            // does the base request run.
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            ResetReelLock();
            ResetSymbolStatus();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            // Free-spin counterpart of GetSpinInfo with the same resets.
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            ResetReelLock();
            ResetSymbolStatus();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
            // The base parses the spin first, then the free-spin type is read from the same JSON.
            ProcessFreeSpinType(rawJsonData);
        }

        /// <summary>
        /// Sets the z of each cell's symbol object: -0.01 during presentation, 0 at reel stop and
        /// free-spin entry. Every cell must be a Room5401SymbolManager or the cast throws
        /// InvalidCastException.
        /// </summary>
        private void ShowSymbolPosZ(float posZ = 0)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5401SymbolManager)reelManager[i].GetSlotIconManagerOnRow(j)).SetLayerAndPosition(posZ);
                }
            }
        }

        /// <summary>
        /// Only cancels the wild tween. ResetSymbolStatus and ResultPresentation rely on it between
        /// spins.
        /// </summary>
        public void ResetExpandleWild()
        {
            expWild.CancelWildTween();
        }
    }
}
