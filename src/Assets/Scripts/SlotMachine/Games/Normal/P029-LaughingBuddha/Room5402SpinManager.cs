/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV3. ProcessResult parses the server
 * result. PreparingReelStop may then play an expanding-wild sequence before it stops the reels and
 * starts OnReelStopped, which waits for inSpinning to clear before it runs ResultPresentation.
 * Outside jackpots and big wins, ResultPresentation ends in OnFinishPlayWinLineAnimation, which
 * schedules PreparedCheckMove through a LeanTween whose id is kept in ltOnFinishCall. GetSpinInfo
 * and GetFreeSpinInfo cancel that tween, clear reel locks and the wild tween, and re-enable
 * instant stop before each new request. Free-spin entry and exit swap the background music and
 * scale the toast object to zero or back to one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room5402SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Deactivated by EnterFreeSpinMode when it is assigned; a null value is allowed.
        /// </summary>
        public GameObject preFreeSpin;

        private Room5402AudioManager room5402audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        private bool haveExpandableWild = false;

        /// <summary>
        /// LeanTween id of the delayed call scheduled in OnFinishPlayWinLineAnimation; the
        /// spin-request methods cancel it so a pending PreparedCheckMove cannot fire once a new
        /// spin has begun.
        /// </summary>
        int ltOnFinishCall;

        public GameObject freeSpinMultiplierTxt;

        #region Expandable Wild

        /// <summary>
        /// Handles the expanding-wild visuals: Init in Awake, ShowExpandWild per reel, the
        /// reel-stop lock check, and CancelWildTween before each spin and at result time.
        /// </summary>
        public Component.ExpandableWild_5402 expWild;

        /// <summary>
        /// Shown for the four seconds of the expansion sequence in PreparingReelStop, then hidden
        /// again.
        /// </summary>
        public GameObject buddhaObject;

        #endregion

        #region Full Symbols

        public GameObject fullSymbolsWordingText;
        /// <summary>
        /// Indexed by SetFullSymbolTextImage from 0 to 8, so it needs at least nine sprites in that
        /// order.
        /// </summary>
        public Sprite[] fullSymbolsWordingTextImg;

        #endregion

        [SerializeField]
        private int expandCount;
        [SerializeField]
        private List<GameObject> expandableReelList;
        [SerializeField]
        private List<GameObject> normalReelList;

        /// <summary>
        /// The three managers are found by type in the scene and cached before base.Awake runs, so
        /// later calls do not search again; expWild is initialised first.
        /// </summary>
        protected override void Awake()
        {
            room5402audioManager = GameObject.FindObjectOfType<Room5402AudioManager>();
            playControllerV5 = GameObject.FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = GameObject.FindObjectOfType<FreeSpinControllerV4>();

            expWild.Init();

            base.Awake();
        }

        /// <summary>
        /// A scatter count of 15 disables input here, before the base checks run, and the same
        /// count selects the full-symbols branch in ResultPresentation.
        /// </summary>
        protected override void SpecialEventChecking(SpinManager.Type spinType)
        {
            if (numberOfScatterSymbolsInLine == 15)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            base.SpecialEventChecking(spinType);
        }

        /// <summary>
        /// Instant stop is turned off on both controllers for the whole presentation. Each symbol
        /// is reset to a z offset of -0.01, and icons equal to 801301 restart the animator clip
        /// named by their number.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            ((PlayControllerManagerV5)SM_PlayControllerManager.Instance).disableInstantStop = true;
            FreeSpinControllerV4.instance.disableInstantStop = true;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager symbol = reelManager[i].GetSlotIconManagerOnRow(j);

                    ((Room5402SymbolManager)symbol).SetLayerAndPosition(-0.01f);

                    if (symbol.Icon == 801301)
                    {
                        symbol.GetSpriteAnimator().Play(symbol.Icon.ToString());
                    }
                }
            }

            expWild.CancelWildTween();
            // Runs again here even if it already ran during reel stop, so the input lock for 15
            // scatters is in place before any waiting.
            SpecialEventChecking(spinType);

            // A jackpot with a positive amount ends the presentation without calling
            // OnFinishPlayWinLineAnimation.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(.2f); // delay for Normal Symbol Win (some win from buffer)
            }
            else
            {
                // With no coins won, this call only schedules the next move, with a zero delay.
                OnFinishPlayWinLineAnimation();
                yield break;
            }

            bool isBigWin = IsBigWin(currentMode, totalCoinsWin);

            float timeDelay = 0;

            // A big win only holds for bigWinHoldTime here; the win lines are played later from
            // OnBigWinFinish once the big-win display closes.
            if (isBigWin)
            {
                inBigWin = true;
                yield return new WaitForSeconds(bigWinHoldTime);
            }
            else
            {
                // Every cell gets its WinFrame child, the winning flag and the "<icon>-Animate"
                // clip. The symbol variable is overwritten on each cell, and the full-symbols
                // banner is chosen from scatterSymbol, not from that variable.
                if (numberOfScatterSymbolsInLine == 15)
                {
                    int symbol = -1;

                    for (int i = 0; i < slotReelsObject.Length; i++)
                    {
                        for (int j = 0; j < currentSlotMachine.Rows(); j++)
                        {
                            SlotIconManager symbolObj = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                            symbol = symbolObj.Icon;
                            symbolObj.transform.Find("WinFrame").gameObject.SetActive(true);
                            symbolObj.isWinningSymbol = true;
                            symbolObj.GetSpriteAnimator().Play(symbol + "-Animate");
                        }
                    }

                    timeDelay += PlayFullSymbolsInAllReels(scatterSymbol);

                    // The fixed 5-second wait sets the pause in this branch.
                    yield return new WaitForSeconds(5f);
                }
                else
                {
                    // CheckFiveOfAKind returns the time its presentation needs. When the time is
                    // positive, the wait adds 0.5 s; for example, 1.5 gives a 2-second pause. The
                    // five-of-a-kind sound is requested whenever the machine supports custom
                    // audio, before the returned time is checked.
                    timeDelay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                    if (currentSlotMachine is ISupportCustomAudioV2)
                    {
                        ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                    }

                    if (timeDelay > 0)
                    {
                        yield return new WaitForSeconds(timeDelay + 0.5f);
                    }
                }
            }

            // inBigWin is read rather than isBigWin, so a flag left on from an earlier spin also
            // skips the high-symbol sound.
            if (inBigWin == false)
            {
                PlayHighSymbolSfx();
            }

            if (isBigWin)
            {
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                currentSlotMachine.ShowBigWin();
            }

            // A manual spin with no re-spin left and no autospin also shows the spin button, but
            // only in normal mode with no free spins counted. In both outer branches a non-big win
            // plays the win lines when there are any; otherwise it goes straight to the finish
            // step.
            if (spinType == SpinManager.Type.Spin &&
                reSpin <= 0 && !IsAutoSpinAvailable())
            {
                if(currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                {
                    SM_PlayControllerManager.ShowSpinButton();
                }
                // play anim win shine
                if (isBigWin == false)
                {
                    if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                    {
                        // The free-spin or bonus case tests winLineCount != 0 and the other case
                        // tests > 0; they differ only for negative counts.
                        if (slotdata.winLineCount != 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                    else
                    {
                        if (slotdata.winLineCount > 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                }
            }
            else
            {
                if (isBigWin == false)
                {
                    if (slotdata.winLineCount > 0)
                    {
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables the free-spin button first. When coins were won with no scatters in line and
        /// no jackpot, it shows all wins and starts the coin counter (unless the win is a big win),
        /// then waits 3.5 s. Otherwise the wait is 0. Either way the delayed call stops icon
        /// animations, refreshes the display for a paid jackpot and calls PreparedCheckMove.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();

            float delay = 0;

            if (totalCoinsWin > 0 && numberOfScatterSymbolsInLine == 0 && jackpotType == (int)JACKPOT_TYPE.NONE)
            {
                ShowAllWins();

                if (!IsBigWin(currentMode, totalCoinsWin))
                {
                    StartCoroutine(UpdateCoinLoop());
                }

                delay = 3.5f;
            }

            ltOnFinishCall = LeanTween.delayedCall(gameObject, delay, () =>
            {
                StopIconAnimate();

                if (jackpotType != (int)JACKPOT_TYPE.NONE)
                {
                    if (slotdata.jackpotAmount > 0)
                    {
                        DispatchUpdateDisplayEvent();
                    }
                }

                PreparedCheckMove(currentSpinType);
            }).id;
        }

        /// <summary>
        /// Lines are shown only when a callback is given; a null callback shows nothing and never
        /// reaches the finish step.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction != null)
            {
                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
            }
        }

        #region Scatter Win

        /// <summary>
        /// For each reel, it whitens and animates wild, wild coin prize and scatter icons, and
        /// plays the wild win animation on any reel that holds a wild coin prize.
        /// </summary>
        void PlayScatterWin()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager symbol = reelManager[i].GetSlotIconManagerOnRow(j);

                    if (symbol.Icon == (short)RoomSymbolList.WILD || symbol.Icon == (short)RoomSymbolList.WILD_COIN_PRIZE ||
                        symbol.Icon == scatterSymbol)
                    {
                        ((Room5402SymbolManager)symbol).SetIconColorToWhite();
                        symbol.AnimateIcon();
                    }
                }

                if (reelManager[i].IsReelContains((short)RoomSymbolList.WILD_COIN_PRIZE))
                {
                    expWild.PlayWinWildAnimation(i);
                }
            }
        }

        #endregion

        /// <summary>
        /// Clears totalWin and locks input. After REEL_WAIT_TIME it highlights and animates the
        /// free-spin symbols, and after FreeSpinTimeDelay it hides the play controller, stops
        /// autospin and sets enterFreeSpinMode before it opens the entry popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            isFreeSpinFromLogin = callFromLogin;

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

            // Puts every symbol back at z 0 after the -0.01 offset set in ResultPresentation.
            ShowSymbolPosZ();

            // ตรงนี้ทำ เห็นหน้า เลือกฟรีสปิน
            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                // In bonus mode the selection popup opens, the music fades out, and the game mode
                // changes from BONUS to NORMAL; other modes get the plain free-spin popup.
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            }

            SetFreeSpinMultiplier();

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// The toast object is hidden by scaling it to zero; ExitFreeSpinMode scales it back to
        /// one. The cast requires currentSlotMachine to be a SlotMachineP055.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP055)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            if (preFreeSpin != null)
                preFreeSpin.SetActive(false);
            base.EnterFreeSpinMode();
        }

        public override void ExitFreeSpinMode()
        {
            // totalCoinsWin and freeType are cleared before the base exit runs, so the base sees
            // no leftover win or free-spin type.
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP055)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            StopIconAnimate();

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// The counts and freeType are read from the TotalFreeSpins, CurrentFreeSpins and FreeType
        /// keys before the popup is shown.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode json = JSON.Parse(response);

            slotdata.freeSpinTotalCount = json["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = json["CurrentFreeSpins"].AsInt;
            freeType = json["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
        }

        #region Expendable Wild

        /// <summary>
        /// Scans the server result grid (masterSymbolsList), not the shown icons, and returns true
        /// at the first wild coin prize, so it can be called before the reels stop.
        /// </summary>
        bool IsExpendable()
        {
            bool result = false;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == (short)RoomSymbolList.WILD_COIN_PRIZE)
                    {
                        result = true;

                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The break only leaves the row loop, so each reel that holds a wild coin prize expands
        /// once, even when it holds several.
        /// </summary>
        void DoExpendable()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (masterSymbolsList[i][j].symbol == (short)RoomSymbolList.WILD_COIN_PRIZE)
                    {
                        expWild.ShowExpandWild(i);
                        break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// When the result holds a wild coin prize, the reels wait about four extra seconds before
        /// stopping: two with the Buddha object and voice, then two after the wild sound and
        /// expansion. The reel-stop animation runs only after that.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            GetWaitTimeIfQuickSpin();

            ShowSymbolPosZ();

            #region Expandable Wild

            if (IsExpendable())
            {
                buddhaObject.SetActive(true);
                room5402audioManager.PlayBuddhaVO();
                yield return new WaitForSeconds(2);

                expWild.PlayShowWildSFX();
                DoExpendable();
                yield return new WaitForSeconds(2);

                buddhaObject.SetActive(false);
            }

            #endregion

            stopReelCo = StopReelAnimation();

            yield return StartCoroutine(stopReelCo);

            // The total win is cleared again at the start of OnReelStopped; that coroutine is kept
            // in onReelStoppedCo.
            ResetTotalWin();

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();

            audioMixerManager.StopAudioSourceSFX();

            // inSpinning is cleared here only in normal mode with no jackpot and no autospin. In
            // every other case the loop below keeps yielding each frame until other code sets it
            // false.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL)
            {
                if (!IsAutoSpinAvailable())
                {
                    inSpinning = false;
                }
            }

            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();
            // The display update is dispatched before the presentation starts, and the coroutine
            // handle is stored in coResultPresentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// When expWild reports the stopped reel as an expanding-wild reel, that reel is marked
        /// locked. ResetReelLock clears every lock before the next spin request.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                reelManager[index].isReelLocked = true;
                haveExpandableWild = true;
            }
        }

        void ResetReelLock()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i].isReelLocked = false;
            }
        }

        void ResetSymbolStatus()
        {
            ResetExpandleWild();
        }

        /// <summary>
        /// Counts the queued result rows of one reel. Scatter icons add to the free-spin count, and
        /// icons other than jackpot, bonus and scatter are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                int symbol = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);

                switch (symbol)
                {
                    case (int)RoomSymbolList.JACKPOT:
                        jackpotIcon++;
                        break;
                    case (int)RoomSymbolList.BONUS:
                        bonusIconCount++;
                        break;
                    case (int)RoomSymbolList.SCATTER:
                        freespinIconCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Counts the reels before index that contain each symbol type, then adds the current reel.
        /// For example, at index 2 with scatters on reels 0 and 1 and on reel 2, numberOfScatter
        /// becomes 3 and the scatter icons zoom when the R5_12345 check passes. The jackpot check
        /// uses R5_135, and a reel holding a jackpot is never checked for scatter.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int numberOfScatter = 0, numberOfFreeSpin = 0, numberOfTrigger = 0;

            for (int a = 0; a < index; a++)
            {
                if (reelManager[a].IsReelContains((int)RoomSymbolList.JACKPOT))
                {
                    numberOfFreeSpin++;
                }

                if (reelManager[a].IsReelContains((int)RoomSymbolList.SCATTER))
                {
                    numberOfScatter++;
                }

                if (reelManager[a].IsReelContains((int)RoomSymbolList.BONUS))
                {
                    numberOfTrigger++;
                }
            }

            if (reelManager[index].IsReelContains((int)RoomSymbolList.JACKPOT))
            {
                numberOfFreeSpin++;

                // numberOfTrigger (bonus) is counted but no zoom is tied to it.
                if (CommonFunction.CheckCanPlaySoundScheme(index, numberOfFreeSpin, 3, ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType((int)RoomSymbolList.JACKPOT);
                }
            }
            else if (reelManager[index].IsReelContains((int)RoomSymbolList.SCATTER))
            {
                numberOfScatter++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, numberOfScatter, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType((int)RoomSymbolList.SCATTER);
                }
            }
        }

        /// <summary>
        /// The check takes a one-based reel number, so index 2 is passed as 3. The jackpot count
        /// with R5_135 is tried first, then the free-spin count with R5_12345, each against 3.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                                            totalJackpotIcon,
                                            3,
                                            ReelPattern.R5_135))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                                        totalFreeSpinIcon,
                                        3,
                                        ReelPattern.R5_12345))
            {
                return true;
            }

            return false;
        }

        protected override void DimNotWinningIcon()
        {
            // With 15 scatters in line every cell is a winner, so nothing is dimmed.
            if (numberOfScatterSymbolsInLine == 15)
                return;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5402SymbolManager)slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j)).AnimateDimIcon();
                }
            }
        }

        /// <summary>
        /// Only the close event (isShow false) with a win continues. It waits 0.1 s, then
        /// symbolAnimationTime (that handle is kept in completeActionCO), then plays the win lines
        /// unless there are none or autospin is running, in which case it goes straight to the
        /// finish step.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow)
            {
                if (totalCoinsWin > 0)
                {
                    StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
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

        /// <summary>
        /// Before the base request, instant stop is enabled again, the pending finish tween is
        /// cancelled, and reel locks and the wild tween are reset. Without the cancel, the delayed
        /// PreparedCheckMove from the last result could fire during this spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            LeanTween.cancel(ltOnFinishCall);

            ResetReelLock();
            ResetSymbolStatus();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Applies the same resets as GetSpinInfo before the free-spin request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            LeanTween.cancel(ltOnFinishCall);

            ResetReelLock();
            ResetSymbolStatus();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);

            SetFreeSpinMultiplier();
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
            // The free-spin type is parsed from the same raw response after the base has handled
            // it.
            ProcessFreeSpinType(rawJsonData);
        }

        /// <summary>
        /// Way-based machines read win symbols and line-based ones read win lines. After the spin
        /// result is read, a wild coin prize in the result turns off instant stop on both
        /// controllers, so the expansion sequence in PreparingReelStop is not skipped.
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

            ProcessSpinResult(jsonData);

            if (IsExpendable())
            {
                playControllerV5.disableInstantStop = true;
                freeSpinControllerV4.disableInstantStop = true;
            }
        }

        /// <summary>
        /// Applies one z value to every symbol on every reel; the default 0 undoes the -0.01 offset
        /// used during result presentation.
        /// </summary>
        void ShowSymbolPosZ(float posZ = 0)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ((Room5402SymbolManager)reelManager[i].GetSlotIconManagerOnRow(j)).SetLayerAndPosition(posZ);
                }
            }
        }

        public void ResetExpandleWild()
        {
            expWild.CancelWildTween();
        }

        /// <summary>
        /// Plays the wild-specific sound for WILD and the general full-reel sound for every other
        /// symbol, sets the banner sprite and starts its "Animate" clip. It returns a fixed 2
        /// seconds.
        /// </summary>
        float PlayFullSymbolsInAllReels(int symbol)
        {
            float result = 2;

            Debug.LogWarning(symbol);

            if (symbol == (short)RoomSymbolList.WILD)
            {
                room5402audioManager.PlayFullWildReelSymSfx();
            }
            else
            {
                room5402audioManager.PlayFullReelSymSfx();
            }

            SetFullSymbolTextImage(symbol);
            fullSymbolsWordingText.GetComponent<Animator>().Play("Animate");

            return result;
        }

        /// <summary>
        /// Returns the banner's animator to its "Idle" clip.
        /// </summary>
        void StopFullSymbolsInAllReels()
        {
            fullSymbolsWordingText.GetComponent<Animator>().Play("Idle");
        }

        /// <summary>
        /// Unlisted symbol codes share the WILD sprite through the default case; for example,
        /// DRAGON selects index 3 and J selects index 8.
        /// </summary>
        void SetFullSymbolTextImage(int symbolCode)
        {
            switch (symbolCode)
            {
                case (short)RoomSymbolList.WILD:
                default:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[0];
                    break;
                case (short)RoomSymbolList.GOLD_BAR:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[1];
                    break;
                case (short)RoomSymbolList.LANTERNS:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[2];
                    break;
                case (short)RoomSymbolList.DRAGON:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[3];
                    break;
                case (short)RoomSymbolList.BUDDHA:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[4];
                    break;
                case (short)RoomSymbolList.A:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[5];
                    break;
                case (short)RoomSymbolList.K:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[6];
                    break;
                case (short)RoomSymbolList.Q:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[7];
                    break;
                case (short)RoomSymbolList.J:
                    fullSymbolsWordingText.GetComponentInChildren<Image>().sprite = fullSymbolsWordingTextImg[8];
                    break;
            }
        }

        void SetFreeSpinMultiplier()
        {
            switch (GetFreeSpinType())
            {
                case (int)Room5402_FreeSpinType.FREE_5_TIMES:

                    break;
                case (int)Room5402_FreeSpinType.FREE_15_TIMES:

                    break;
                case (int)Room5402_FreeSpinType.FREE_12_TIMES:

                    break;
                case (int)Room5402_FreeSpinType.FREE_10_TIMES:

                    break;
            }
        }
    }
}
