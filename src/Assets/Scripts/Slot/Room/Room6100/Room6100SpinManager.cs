/*
 * Drives one slot room's spin cycle on top of ReelSpinManagerV3, adding respin, wild-hit and
 * free-spin behaviour. Awake finds the room audio manager, the V5 play controller and the custom
 * reel manager, and the other overrides use all three. As each reel stops, WildHit marks wild
 * symbols through their HitHolder child, and ResultPresentation then stages wins, big wins and
 * five-of-a-kind before calling OnFinishPlayWinLineAnimation. The server's next-respin count is
 * read before base parsing, and it decides whether CheckRespin continues and whether the bet is
 * deducted. Instant stop is turned off while results are presented and turned on again in
 * GetSpinInfo and GetFreeSpinInfo.
 */
using SimpleJSON;
using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System.Collections;
using Shell.Stucture;
using static ValbeTia.SlotMachine.SlotIconManager;

namespace ValbeTia.SlotMachine
{
    public class Room6100SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Optional object that EnterFreeSpinMode hides when it is assigned.
        /// </summary>
        public GameObject preFreeSpin;
        /// <summary>
        /// The three references below are filled once by FindObjectOfType in Awake and used without
        /// null checks afterwards.
        /// </summary>
        private Room6100AudioManager room6100audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private Room6100CustomReelManager customReelManager;
        /// <summary>
        /// Text object whose tk2dTextMesh SetFreeSpinMultiplier writes to.
        /// </summary>
        public GameObject freeSpinMultiplierTxt;
        public GameObject multiplierGlowObject;

        protected override void Awake()
        {
            room6100audioManager = FindObjectOfType<Room6100AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            customReelManager = FindObjectOfType<Room6100CustomReelManager>();
            // The references are looked up before base.Awake runs.
            base.Awake();
        }

        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            // Silences the looping respin reel sound started at the end of RunBonusSpinAnimation
            // before the base instant-stop handling.
            room6100audioManager.StopRespinReelSpinSfx();
            base.PrepareInstantStop(spinType);
        }

        protected override void PlayJackpotTriggerVO()
        {
            room6100audioManager.PlaySfx(room6100audioManager.jackpotVO);
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Stays disabled until the next GetSpinInfo or GetFreeSpinInfo sets it back to false.
            playControllerV5.disableInstantStop = true;
            customReelManager.CleanRespinWild();

            // Moves every symbol to z -0.01 for the presentation; GetSpinInfo and GetFreeSpinInfo
            // reset them to z 0.
            ShowSymbol(-0.01f);

            SpecialEventChecking(spinType);
            // A jackpot with a positive amount ends the coroutine here, so no win-line
            // presentation runs and OnFinishPlayWinLineAnimation is not called from this method.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) yield break;
            if (totalCoinsWin > 0)
            {
                //============Animation==============//
                yield return new WaitForSeconds(0.2f);

                // Picks the coin count-up: a big win holds for bigWinHoldTime, a five-of-a-kind
                // result runs UpdateCoinLoop for 2.5 seconds, and any other win uses the default
                // loop.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    inBigWin = isItBigWin;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop());
                }

                float animDura = 0;


                // A positive return is an animation length; for example 1.5 gives a wait of 2
                // seconds before the general win sound.
                animDura = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                // The five-of-a-kind sound call does not depend on animDura, so it is made for
                // every win on a machine that supports custom audio.
                if (currentSlotMachine is ISupportCustomAudioV2)
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();

                if (animDura > 0)
                {
                    yield return new WaitForSeconds(animDura + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();

                // Only wins below big-win size show all win lines here; big wins leave this to
                // OnBigWinFinish.
                if (!inBigWin)
                {
                    yield return new WaitForSeconds(REEL_WAIT_TIME);
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();
                // Big wins copy the total into slotdata before raising the event, so ShowBigWin
                // displays this spin's amount.
                if (isItBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                //=================================//

                //No Next Spin & No Free Spin & Not AutoSpin & Not Big Win!
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button comes back only in normal mode, with no free spins and no
                    // pending respin.
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0 && nextRespin == 0)
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);

                    if (!isItBigWin)
                    {
                        // With pending free spins, a bonus or no win lines, the method finishes at
                        // once; for example three win lines and none of those cases gives a
                        // 2-second wait first.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2f);
                            }
                            OnFinishPlayWinLineAnimation();
                        }
                    }
                }
                else
                {
                    // Respins, auto spins and free spins take this branch, and a win with no lines
                    // still waits symbolAnimationTime before it finishes.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isItBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // A spin with no win skips every animation and finishes straight away.
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Recorded so later free-spin code can tell whether this entry came from restoring a
            // login.
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            // Input stays blocked through the symbol animation and popup sequence.
            SlotMachineEvent.DoInputDisabled(true);

            // Cleared so the free-spin session starts counting from zero.
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            // Waits for the free-spin symbol animation before the controls are hidden and auto
            // spin stops.
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            ShowSymbol();

            // An INIT_FREE entry shows the selection popup, fades the BGM and switches from NORMAL
            // to BONUS; any other mode goes straight to the standard free-spin popup.
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Hides the toast by scaling it to zero, switches to the free-spin win BGM, then runs the
        /// base entry.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP062)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Resets the session win and free type, restores the toast scale, puts back the normal BGM
        /// and controls, and then runs the base exit.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            ((SlotMachineP062)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Reads TotalFreeSpins, CurrentFreeSpins and FreeType from the response before the popup
        /// shows.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            SimpleJSON.JSONNode res = SimpleJSON.JSON.Parse(response);

            slotdata.freeSpinTotalCount = res["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = res["CurrentFreeSpins"].AsInt;
            freeType = res["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        /// <summary>
        /// Counts by reading each row's queued result, so counts can be made before the reel
        /// visibly lands; the ref counters are added to, never reset, and so build up over
        /// successive reels.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                var icon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
                switch (icon)
                {
                    case 3: // bonus icon
                        bonusIconCount += 1;
                        break;
                    case 25: // freespin icon
                        freespinIconCount += 1;
                        break;
                    case 5: // jackpot icon
                        jackpotIcon += 1;
                        break;
                }
            }
        }


        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            WildHit(index);
        }

        /// <summary>
        /// Counts the earlier reels that hold each icon type, then adds the current reel; for
        /// example with jackpots on reels 0 and 2, index 2 gives a count of 2. A jackpot on the
        /// current reel takes precedence, so a free-spin icon on the same reel is not zoomed.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int freespinReelLength = 0;
            int jackpotReelLength = 0;
            int bonusReelLength = 0;
            for (int indexReel = 0; indexReel < index; indexReel++)
            {
                if (reelManager[indexReel].IsReelContains((int)IconType.JACKPOT))
                {
                    jackpotReelLength++;
                }
                if (reelManager[indexReel].IsReelContains((int)IconType.FREE_SPIN))
                {
                    freespinReelLength++;
                }
                if (reelManager[indexReel].IsReelContains((int)IconType.BONUS))
                {
                    bonusReelLength++;
                }
            }
            if (reelManager[index].IsReelContains((int)IconType.JACKPOT))
            {
                jackpotReelLength++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotReelLength, 2, ReelPattern.R5_15))
                {
                    reelManager[index].ZoomSymbolOfType((int)IconType.JACKPOT);
                }
            }
            else if (reelManager[index].IsReelContains((int)IconType.FREE_SPIN))
            {
                freespinReelLength++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, freespinReelLength, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType((int)IconType.FREE_SPIN);
                }
            }
        }

        /// <summary>
        /// Returns true when the jackpot count passes the 2-3-4 reel check or the free-spin count
        /// passes the all-reel check; bonus icons play no part here.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // 2-3-4 Reel
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234))
            {
                return true;
            }
            // 1-2-3-4-5 Reel
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs only when the big win closes with a positive win: the all-win sound plays, wins are
        /// shown after 0.1 seconds, and the finish call follows symbolAnimationTime later. The
        /// inner coroutine is kept in completeActionCO.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (isShow == false)
            {
                if (totalCoinsWin > 0)
                {
                    if (currentSlotMachine is ICustomAudioV2)
                        ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

                    StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        ShowAllWins();
                        DimNotWinningIcon();

                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
                            OnFinishPlayWinLineAnimation();
                        }));
                    }));
                }
            }
        }

        /// <summary>
        /// Locks the spin and auto-spin buttons and stops icon animations before the respin
        /// sequence begins.
        /// </summary>
        protected override void DoReSpinFunc()
        {
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
            StopIconAnimate();
            StartCoroutine(RunBonusSpinAnimation());
        }

        /// <summary>
        /// Marks symbols with icon IDs 8201 and 8211 as respin objects and restores every symbol's
        /// normal colour. Then a 2-second symbol sound, a 2.7-second respin banner, the spin
        /// request and, 0.5 seconds later, the reel-spin loop follow, for about 5.2 seconds in all.
        /// </summary>
        protected override IEnumerator RunBonusSpinAnimation()
        {
            customReelManager.CleanWildAnimation();
            for (int reel_i = 0; reel_i < reelManager.Length; reel_i++)
            {
                for (int row_i = 0; row_i < currentSlotMachine.Rows(); row_i++)
                {
                    SlotIconManager symbol = reelManager[reel_i].GetSlotIconManagerOnRow(row_i);
                    if(symbol.Icon == 8201 || symbol.Icon == 8211)
                    {
                        customReelManager.ActiveRespinObject(symbol.gameObject);
                    }
                    ((Room6100SymbolManager)symbol).SetNormalColor();
                }
            }

            room6100audioManager.PlaySymbolSfx(0);
            yield return new WaitForSeconds(2f);

            room6100audioManager.PlayRespinAlertSfxSfx();
            respinObject.SetActive(true);
            yield return new WaitForSeconds(2.7f);

            respinObject.SetActive(false);
            room6100audioManager.PlayRespinStartSfx();
            // GetSpinInfo is started without waiting for it, so the coin tween is cancelled while
            // the request runs.
            StartCoroutine(GetSpinInfo());
            playControllerV5.CancelCoinTweenAnimation(totalCoinsWin);
            yield return new WaitForSeconds(0.5f);
            room6100audioManager.PlayRespinReelSpinSfx();
        }

        /// <summary>
        /// The bet is taken from the local balance only when no respin is pending, so respins do
        /// not charge it again.
        /// </summary>
        protected override void UpdatePlayerBalanceAfterSpin()
        {
            if (nextRespin == 0)
            {
                AdaptiveGameManager.Instance.loginData.coinBalance -= slotdata.totalBet;
            }
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            playControllerV5.disableInstantStop = false;
            customReelManager.CleanWildAnimation();
            // Turning off every HitHolder lets WildHit play the hit animation again on this spin's
            // symbols.
            ResetWildHitFire();
            ShowSymbol();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Reads the respin count first, so nextRespin holds this response's value before the
            // base processing runs.
            ProcessServerNextRespin(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        protected override bool CheckRespin()
        {
            return nextRespin > 0;
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            // Login restore reads the respin count in the same order as a live spin.
            ProcessServerNextRespin(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        /// <summary>
        /// Applies the given z and layer to every symbol on every reel; the default z is 0.
        /// </summary>
        private void ShowSymbol(float posZ = 0f)
        {
            for (int reel_i = 0; reel_i < reelManager.Length; reel_i++)
            {
                for (int row_i = 0; row_i < currentSlotMachine.Rows(); row_i++)
                {
                    ((Room6100SymbolManager)reelManager[reel_i].GetSlotIconManagerOnRow(row_i)).SetLayerAndPosition(posZ);
                }
            }
        }

        public int WildMultiplier()
        {
            return slotdata.multiplier;
        }

        /// <summary>
        /// A wild with ID 8201 or 8211 plays its hit animation only if it is not already a respin
        /// object and its HitHolder is not yet active, so each symbol plays it once per spin. Each
        /// sound plays at most once per reel, however many wilds are hit.
        /// </summary>
        private void WildHit(int reelNumber)
        {

            bool hasWildHitRespin = false;
            bool hasWildHit = false;
            for (int row_i = 0; row_i < currentSlotMachine.Rows(); row_i++)
            {
                SlotIconManager iconManager = reelManager[reelNumber].GetSlotIconManagerOnRow(row_i);
                if (iconManager.Icon == 8211 || iconManager.Icon == 8201)
                {
                    if (!customReelManager.CheckRespinObjectStatus(iconManager.gameObject) && !iconManager.transform.Find("HitHolder").gameObject.activeInHierarchy)
                    {
                        iconManager.GetSpriteAnimator().Play(iconManager.Icon + "-Hit");
                        iconManager.transform.Find("HitHolder").gameObject.SetActive(true);
                        if (iconManager.Icon == 8211)
                        {
                            hasWildHitRespin = true;
                        }
                        if (iconManager.Icon == 8201)
                        {
                            hasWildHit = true;
                        }
                    }
                }
            }
            if (hasWildHitRespin)
            {
                room6100audioManager.PlayRespinWildSymHitSfx();
            }
            if (hasWildHit)
            {
                room6100audioManager.PlayWildSymHitSfx();   
            }
               
        }

        /// <summary>
        /// Covers Cols() reels, which relies on reelManager holding at least that many entries.
        /// </summary>
        private void ResetWildHitFire()
        {
            for (int reel_i = 0; reel_i < currentSlotMachine.Cols(); reel_i++)
            {
                for (int row_i = 0; row_i < currentSlotMachine.Rows(); row_i++)
                {
                    reelManager[reel_i].GetSlotIconManagerOnRow(row_i).transform.Find("HitHolder").gameObject.SetActive(false);
                }
            }
        }

        private void ActiveMutilplierGlow(bool isActive = true)
        {
            multiplierGlowObject.SetActive(isActive);
        }

        /// <summary>
        /// Maps free type 1 to 4 onto x2 to x5; any other type writes x-1.
        /// </summary>
        private void SetFreeSpinMultiplier()
        {
            int multiplier_value = 0;
            switch (GetFreeSpinType())
            {
                case 1:
                    multiplier_value = 2;
                    break;
                case 2:
                    multiplier_value = 3;
                    break;
                case 3:
                    multiplier_value = 4;
                    break;
                case 4:
                    multiplier_value = 5;
                    break;
                default:
                    multiplier_value = -1;
                    break;
            }

            freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + multiplier_value;      
        }
    }
}
