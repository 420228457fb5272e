/*
 * Drives one slot room's spin flow on top of ReelSpinManagerV3. It counts special icons per reel
 * to choose climax and zoom effects, presents each spin result with win, five-of-a-kind and
 * big-win sequencing, and runs free-spin entry, exit and a sticky-wild shooting sequence. During
 * free spins, PreparingReelStop first plays EnableWildAnimation, then stops the reels and starts
 * OnReelStopped, keeping both coroutines in fields so PrepareInstantStop can cancel them.
 * EnableWildAnimation sets disableInstantStop, which blocks instant stop in free-spin mode, and
 * ResultPresentation clears that flag and the sticky and end-climax objects when each result
 * begins. The variant picked through SelectFreeSpin is kept in freeType.
 */
using UnityEngine;
using System;
using System.Linq;
using LuaInterface;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using Newtonsoft.Json;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Overrides the base spin manager's hooks for this room. It casts audioMixerManager to
    /// Room4300AudioManager in several places, so the assigned audio manager must be of that type.
    /// </summary>
    public class Room4300SpinManager : ReelSpinManagerV3
    {
        public List<int> scatterWinningSymbolList;
        /// <summary>
        /// Set by PlayReelClimaxEffect and read later inside its delayed callback, so the callback
        /// uses whatever reel index is stored when it fires.
        /// </summary>
        private int climaxIndex = 0;
        /// <summary>
        /// Indexed by reel index. ResetEndClimaxObj deactivates every entry without a null check,
        /// while the climax callback checks for null.
        /// </summary>
        public GameObject[] endClimax;

        public bool isRandomBgm = true;

        public float delayStartShootAnimation = 0.3f;
        public float delayAnimateIconBetweenTime = 0.3f;

        /// <summary>
        /// Set by EnableWildAnimation when any sticky symbol is found, and cleared at the start of
        /// ResultPresentation.
        /// </summary>
        private bool disableInstantStop = false;

        public GameObject preFreeSpin;
        /// <summary>
        /// One object per reel, indexed like slotReelsObject; its children are indexed by row slot
        /// and switched on by EnableWildAnimation.
        /// </summary>
        public GameObject[] stickyWildObj;
        /// <summary>
        /// Two shooter objects, index 0 and index 1; both are hidden at the start of each result
        /// presentation.
        /// </summary>
        public GameObject[] shootAnimationObj;

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            #region NEW CODE

            // Hides the leftovers of the previous sticky-wild sequence before this result is
            // shown.
            shootAnimationObj[0].SetActive(false);
            shootAnimationObj[1].SetActive(false);
            disableInstantStop = false;
            ResetAllStickyObj();
            ResetEndClimaxObj();
            

            // Runs before the jackpot check, so special events are evaluated even when the jackpot
            // path returns early.
            SpecialEventChecking(spinType);

            if (jackpotType != (int)JACKPOT_TYPE.NONE &&
                this.slotdata.jackpotAmount > 0)
            {
                // A jackpot result with a positive amount ends presentation here, without coin
                // updates, win display or OnFinishPlayWinLineAnimation.
                yield break;
            }

            if (this.totalCoinsWin > 0)
            {

                bool isBigWin = IsBigWin(currentMode, this.totalCoinsWin);
                if (isBigWin)
                {
                    // Stays set through the rest of this method, so the normal ShowAllWins and
                    // high-symbol sound are skipped and OnBigWinFinish shows the wins later.
                    this.inBigWin = true;

                    // Small, artificial wait to differentiate
                    // reel stopping animation from winning symbol animation
                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // A five-of-a-kind win passes 2.5 seconds to UpdateCoinLoop; other wins use its
                // default argument.
                if (slotdata.totalWinOfAKind == 5)
                    StartCoroutine(UpdateCoinLoop(2.5f));
                else
                    StartCoroutine(UpdateCoinLoop());

                float showFiveOfAKindTime = 0.0f;
                // Returns how long the five-of-a-kind display lasts; zero means nothing is waited
                // for below.
                showFiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);


                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                // For example, a returned time of 1.2 gives a 1.7 second wait before the general
                // win sound plays.
                if (showFiveOfAKindTime > 0)
                {
                    // Wait for the animation to end
                    yield return new WaitForSeconds(showFiveOfAKindTime + 0.5f);
                }

                
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                // All wins stuffs
                if (!this.inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                // Dimming runs for big wins too, so non-winning icons are already dimmed under the
                // big-win popup.
                DimNotWinningIcon();
                // All wins stuffs

                if (isBigWin)
                {
                    // The big-win popup reads totalWin, so it is set from this spin's coin total
                    // before the event fires.
                    this.slotdata.totalWin = this.totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent();
                    this.audioMixerManager.PlaySfx(((Room4300AudioManager)this.audioMixerManager).popUpWhoosh);
                    // The popup waits for the whoosh delay set on the room's audio manager; the
                    // win-line flow for big wins continues in OnBigWinFinish.
                    yield return new WaitForSeconds(((Room4300AudioManager)this.audioMixerManager).popUpWhooshWaitTime);
                    this.currentSlotMachine.ShowBigWin();
                }

                // A manual spin with no respins pending and no auto spin available.
                if (spinType == SpinManager.Type.Spin &&
                    reSpin <= 0 &&
                    !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL &&
                        slotdata.freeSpinTotalCount == 0)
                    {
                        // The spin button is shown only in normal mode when no free spins are
                        // counted.
                        SM_PlayControllerManager.ShowSpinButton();
                    }

                    if (isBigWin == false)
                    {
                        // When free spins, a bonus or no win lines are involved, the line
                        // animation is skipped and the finish handler runs at once.
                        if (slotdata.freeSpinTotalCount > 0 ||
                            slotdata.bonusAmount > 0 ||
                            slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else if (this.slotdata.winLineCount > 0)
                {
                    // Auto spin, free-spin or respin results with win lines finish immediately,
                    // without cycling the line animation.
                    if (isBigWin == false)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
                else
                {
                    // With no win lines, waits one symbol animation cycle before finishing.
                    yield return new WaitForSeconds(symbolAnimationTime);
                    if (isBigWin == false)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // A spin with no coin win goes straight to the finish handler.
                OnFinishPlayWinLineAnimation();
            }
            #endregion
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType= SpinManager.Type.Spin, float delay = 0)
        {
            // The default background music is started before the base class requests spin
            // information.
            if (isRandomBgm)
            {
                audioMixerManager.EnterDefault();
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Stored so later free-spin handling can tell a login-triggered entry from one reached
            // by spinning.
            this.isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            // Cleared before the free-spin popup so the entry sequence starts from a zero win
            // total.
            slotdata.totalWin = 0;
            ///<summary>
            /// we need to wait for the symbol to stop spinning otherwise the 
            /// animation will not call properly.
            ///</summary>
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            // Holds the free-spin symbol animation on screen for the base class's free-spin delay
            // before the controls are hidden.
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            // Set before the popup; PreparingReelStop checks it to run the sticky-wild sequence,
            // and PrepareInstantStop checks it.
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            // From normal mode the selection popup is shown and the mode switches from NORMAL to
            // BONUS; in any other mode only the free-spin popup is played.
            if (currentMode == SlotMachineCore.GameMode.NORMAL)
            {
                audioMixerManager.PlaySfx(((Room4300AudioManager)this.audioMixerManager).popUpWhoosh);
                yield return new WaitForSeconds(((Room4300AudioManager)this.audioMixerManager).popUpWhooshWaitTime);
                ((Room4300AudioManager)this.audioMixerManager).PlayBGMFadeOut();
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                this.audioMixerManager.EnterBonus();
                SlotMachineEvent.DoUpdateGameMode(
                    SlotMachineCore.GameMode.NORMAL,
                    SlotMachineCore.GameMode.BONUS
                );

            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
        }

        public override void EnterFreeSpinMode()
        {
            if (currentSlotMachine.IsWinBgm())
            {
                // Switches the win music to its free-spin clip before the base class enters
                // free-spin mode.
                WinBgmGameAudioManager.ChangeWinBgmWith(this.audioMixerManager, audioMixerManager.clip.freeWinBgm);
            }
            // The pre-free-spin object is optional; when assigned, it is hidden as free spins
            // start.
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            base.EnterFreeSpinMode();
        }

        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            // While a sticky-wild sequence is running in free-spin mode, instant stop does
            // nothing, so the shooting animation cannot be cut short.
            if (disableInstantStop && enterFreeSpinMode)
                return;

            // Each stored coroutine is stopped before the base instant stop, so the stop and
            // reel-stopped sequences started by PreparingReelStop do not run alongside it.
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);
            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);
            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }

        public override void ExitFreeSpinMode()
        {
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.ChangeWinBgmWith(this.audioMixerManager, audioMixerManager.clip.normalWinBgm);
            }
            // The win total and the free-spin variant are reset before the base exit, so the next
            // free-spin round starts with freeType 0 until SelectFreeSpin sets it again.
            this.totalCoinsWin = 0;
            freeType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        protected override void SumSymbolsInThisReel(GameObject currentReelObject,
                                                     ref int bonusIconCount,
                                                     ref int freespinIconCount,
                                                     ref int jackpotIcon)
        {
            // Counts queued icon results row by row: id 2 raises freespinIconCount, 5 raises
            // jackpotIcon, 3 raises bonusIconCount, and other ids are ignored. Counts are added to
            // the caller's running totals.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case 2:
                        freespinIconCount++;
                        break;
                    case 5:
                        jackpotIcon++;
                        break;
                    case 3:
                        bonusIconCount++;
                        break;
                }
            }
        }

        protected override void ReelSpinCompleteAction(int index)
        {
            // Counts how many of the reels before index contain each special id, then adds the
            // reel that just stopped.
            int scatterCount = 0;
            int jackpotCount = 0;
            int bonusCount = 0;

            //Loop to that reel counter
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    jackpotCount++;
                }
                if (reelManager[i].IsReelContains(2))
                {
                    scatterCount++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    bonusCount++;
                }
            }

            // Id 5 is checked first, so a reel that holds both 5 and 2 zooms only the id 5
            // symbols.
            if (reelManager[index].IsReelContains(5))
            {
                jackpotCount++;
                // For example, if reels 0 and 1 both contain id 5 and reel 2 also does,
                // jackpotCount reaches 3 at index 2, and the R5_135 pattern with a target of 3
                // decides whether the zoom plays.
                if (CommonFunction.CheckCanPlaySoundScheme(index,
                                                           jackpotCount,
                                                           3,
                                                           ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                scatterCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index,
                                                           scatterCount,
                                                           3,
                                                           ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }
        }

        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            // The base class plays the climax and returns its length; this override adds an end
            // effect half a second before it ends.
            float climaxTime = base.PlayReelClimaxEffect(reelClimaxStageIndex, reelIndex);
            climaxIndex = reelIndex;

            Debug.LogWarning(reelClimaxStageIndex + "/" + reelIndex);
            // For example, a 2.0 second climax fires the callback at 1.5 seconds, which resets the
            // custom climax, shows that reel's end object and plays the climax-end sound.
            LeanTween.delayedCall(this.gameObject, climaxTime - 0.5f, () => {
                if (currentSlotMachine is ICustomEffect)
                    ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

                if (endClimax[climaxIndex] != null)
                {
                    endClimax[climaxIndex].SetActive(true);
                }
                audioMixerManager.PlaySfx(((Room4300AudioManager)audioMixerManager).climaxEnd);
            });
            return climaxTime;
        }

        void ResetEndClimaxObj()
        {
            // Called at the start of every result presentation, so all end-climax objects are
            // hidden again before the next reels stop.
            for(int i = 0; i < endClimax.Length; i++)
            {
                endClimax[i].SetActive(false);
            }
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, 
                                                           int totalFreeSpinIcon,
                                                           int totalJackpotIcon,
                                                           int currentReelIndex)
        {
            // The reel index is passed one-based. A climax is allowed when either the jackpot icon
            // count or the free-spin icon count can still reach 3 under the R5_135 pattern; bonus
            // icons are not considered.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                                                totalJackpotIcon,
                                                3,
                                                ReelPattern.R5_135))
            {
                return true;
            }
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1,
                                                totalFreeSpinIcon,
                                                3,
                                                ReelPattern.R5_135))
            {
                return true;
            }
            return false;
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Base parsing runs first, then the same raw JSON is read again for the free-spin
            // type.
            base.ProcessServerSpinData(rawJsonData);
            ProcessFreeSpinType(rawJsonData);
        }

        protected override void OnBigWinFinish(bool isShow)
        {
            // Runs only when the popup has closed and the spin paid coins; it replaces the
            // win-line flow that ResultPresentation skips for big wins.
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();
                }

                // After 0.1 seconds the wins are shown and the rest dimmed; after a further
                // symbolAnimationTime the icon animation stops and the line animation or finish
                // handler runs.
                StartCoroutine(OnCompleteAction(0.1f, () => {
                    ShowAllWins();
                    DimNotWinningIcon();

                    // Stored in completeActionCO so the pending step can be reached through that
                    // field.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
                        StopIconAnimate();

                        // Win lines are cycled only when there are some and auto spin is not
                        // available; otherwise the round finishes directly.
                        if (slotdata.winLineCount != 0 && IsAutoSpinAvailable() == false)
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

        public bool IsRandomBgm() {
            return this.isRandomBgm;
        }

        public override void StartFreeSpinInfo()
        {
            base.StartFreeSpinInfo();
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            // In free-spin mode the sticky-wild sequence runs to completion before the reels stop.
            if (enterFreeSpinMode)
            {
                yield return StartCoroutine(EnableWildAnimation());
            }

            float delay = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(delay);

            // Kept as an enumerator so PrepareInstantStop can stop this exact run.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            // The handle is stored for the same reason, letting an instant stop cancel the
            // reel-stopped processing.
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        IEnumerator EnableWildAnimation()
        {
            bool isRandomWild = false;
            int girlSymbolCount = 0;
            int boySymbolCount = 0;
            var _tempRM = new List<GameObject>();
            

            // freeType 1, set by SelectFreeSpin(0), selects the random sticky wild variant; other
            // values use the other branch.
            if (freeType == 1)  //Random Sticky WILD
            {
                isRandomWild = true;
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                ReelManager tempReelManager = slotReelsObject[i].GetComponent<ReelManager>();

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // Rows are read bottom-up while children are indexed top-down: with 3 rows, j
                    // = 0 reads row 2 and uses child 0 of that reel's sticky object.
                    if (tempReelManager.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == 8021)
                    {
                        girlSymbolCount++;
                        _tempRM.Add(stickyWildObj[i].transform.GetChild(j).gameObject);
                    }
                    else if (tempReelManager.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == 801301)
                    {
                        boySymbolCount++;
                        _tempRM.Add(stickyWildObj[i].transform.GetChild(j).gameObject);
                    }
                }
            }

            // The 8021 count is checked first, so when both ids appear only shootAnimationObj[0]
            // is activated; either count blocks instant stop for this sequence.
            if (girlSymbolCount > 0)
            {
                disableInstantStop = true;
                shootAnimationObj[0].SetActive(true);
            }
            else if (boySymbolCount > 0)
            {
                disableInstantStop = true;
                shootAnimationObj[1].SetActive(true);
            }
            // Gives the shooter time to appear before the first sticky object is shown.
            yield return new WaitForSeconds(delayStartShootAnimation);

            int countGirlSymbol = 0;
            for (int i = 0; i < _tempRM.Count; i++)
            {
                if (isRandomWild)
                {
                    // In the random variant the shots alternate, starting with Shoot2: three
                    // objects play Shoot2, Shoot1, Shoot2 with the matching sounds.
                    if (i % 2 != 0)
                    {
                        shootAnimationObj[0].GetComponent<Animator>().Play("Shoot1");
                        audioMixerManager.PlaySfx(
                            ((Room4300AudioManager)audioMixerManager).boyShootSfx1);
                    }
                    else
                    {
                        shootAnimationObj[0].GetComponent<Animator>().Play("Shoot2");
                        audioMixerManager.PlaySfx(
                            ((Room4300AudioManager)audioMixerManager).boyShootSfx2);
                    }
                }
                else //Girl side
                {
                    shootAnimationObj[1].GetComponent<Animator>().Play("Shoot");
                    // The shooting sound plays on every third object, so five objects play it on
                    // the first and fourth.
                    if (countGirlSymbol % 3 == 0)
                        audioMixerManager.PlaySfx(
                            ((Room4300AudioManager)audioMixerManager).girlShootSfx);

                    countGirlSymbol++;
                }
                // Objects appear one after another, delayAnimateIconBetweenTime apart, in reel
                // order and then row order within each reel.
                _tempRM[i].SetActive(true);

                if (isRandomWild)
                {
                    // The Animator's isRandom flag lets the sticky object show the variant that
                    // placed it.
                    _tempRM[i].GetComponent<Animator>().SetBool("isRandom", true);
                }
                else
                {
                    _tempRM[i].GetComponent<Animator>().SetBool("isRandom", false);
                }

                yield return new WaitForSeconds(delayAnimateIconBetweenTime);
            }

            yield return new WaitForSeconds(0.5f);
            // Only the non-random variant plays End on every sticky object and on
            // shootAnimationObj[1].
            if (!isRandomWild)//ฝั่งสาว
            {
                for (int i = 0; i < _tempRM.Count; i++)
                {
                    _tempRM[i].GetComponent<Animator>().Play("End");
                }
                shootAnimationObj[1].GetComponent<Animator>().Play("End");
            }

            // disableInstantStop is true only if a sticky symbol was found, so End on
            // shootAnimationObj[0] plays only after a sequence actually ran.
            if (disableInstantStop)
            {
                shootAnimationObj[0].GetComponent<Animator>().Play("End");
            }
            _tempRM = new List<GameObject>();
            // A final one-second hold before PreparingReelStop moves on to stopping the reels.
            yield return new WaitForSeconds(1f);
        }
        void ResetAllStickyObj()
        {
            for(int i = 0; i < stickyWildObj.Length; i++)
            {
                // Expects each sticky object to have at least three children, one per row slot
                // used by EnableWildAnimation.
                for(int j = 0; j < 3; j++)
                {
                    stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }
        public void SelectFreeSpin(int i)
        {
            // Converts a zero-based selection to the one-based freeType, so selection 0 becomes 1,
            // the random sticky wild variant, before DoPreFreeSpin is called.
            i += 1;
            freeType = i;
            DoPreFreeSpin(freeType);
        }
    }
}
