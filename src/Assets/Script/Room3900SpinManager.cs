/*
 * Drives the spin and free-spin flow of one slot room on top of ReelSpinManagerV3 and adds
 * handling for free-spin retriggers. ProcessServerFreeSpinData reads the server's TotalRetrigger
 * and sets checkRetrigger when that count has gone up. CheckFreeSpinNextMove and
 * ResultPresentation read that flag to play the extra-spin icon animation and popup before the
 * next spin. When a round runs out, ContinueNextFreeSpin either starts another round from a stored
 * retrigger or returns to normal play; the retrigger path sets checkEnterWithRetrigger, which
 * EnterFreeSpinMode reads. EnterFreeSpinEffect spends one stored retrigger per round entered
 * outside login, and the remaining count is shown as "x" plus the count in retriggerText.
 */
using UnityEngine;
using System;
using System.Collections;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using SimpleJSON;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class Room3900SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Badge for the stored retrigger count. UpdateRetriggerObj only ever shows it, so callers
        /// hide it themselves when the count reaches zero.
        /// </summary>
        public GameObject retriggerTextObj;
        public tk2dTextMesh retriggerText;
        /// <summary>
        /// True when the latest free-spin response raised TotalRetrigger above the stored value;
        /// CheckFreeSpinNextMove and ResultPresentation branch on it.
        /// </summary>
        private bool checkRetrigger = false; 
        /// <summary>
        /// Set when a new round starts from a stored retrigger, so the next EnterFreeSpinMode
        /// refills the total-win label; it is cleared there after one use.
        /// </summary>
        private bool checkEnterWithRetrigger = false;

        public delegate void PreFreeSpinResponse(int freeType, int subType);
        public event PreFreeSpinResponse OnPreFreeSpinResponse;

        /// <summary>
        /// The base call must run first, because it fills the inherited freeType and subType that
        /// are then passed to subscribers.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            base.ProcessPreFreeSpinData(response);
            DoPreFreeSpinResponse(freeType, subType);
        }

        public void DoPreFreeSpinResponse(int freeType, int subType)
        {
            // With no subscriber the response is simply not forwarded.
            if (OnPreFreeSpinResponse != null)
            {
                OnPreFreeSpinResponse(freeType, subType);
            }
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
            // Restores the retrigger badge from the last login result; a count of zero leaves the
            // badge as it was.
            UpdateRetriggerObj(totalRetrigger);
        }

        /// <summary>
        /// After the base exit, the win music is switched back to the normal clip;
        /// audioMixerManager must be a Room3900AudioManager, or the as-cast yields null.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            freeType = 0;
            base.ExitFreeSpinMode();
            (audioMixerManager as Room3900AudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm);
        }

        protected override IEnumerator CheckFreeSpinNextMove()
        {
            // Waits one frame at a time while another check is still running, so two checks never
            // overlap.
            while (inChecking)
            {
                yield return true;
            }
            inChecking = true;

            // A newly granted retrigger takes priority: popups are closed and the extra-free-spin
            // display runs instead of preparing the next spin.
            if (totalRetrigger > 0 && checkRetrigger)
            {
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                ShowExtraFreeSpin();
            }
            else if (remainingFreeSpin >= 0)
            {
                // After a winning spin the pause uses the win delay; otherwise it uses the room's
                // normal result wait.
                if(slotdata.totalWin > 0)
                {
                    yield return new WaitForSeconds(NextFreeSpinWinDelay());
                }
                else
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                }
                
                PrepareNextFreeSpin(); 
            }
            else
            {
                // A negative remaining count prepares the next spin at once, without a pause.
                PrepareNextFreeSpin(); 
            }

            inChecking = false;
        }


        /// <summary>
        /// Order matters here: the stored totalRetrigger must be compared with the server value
        /// before it is overwritten. Example: stored 1 and server 2 set checkRetrigger, and the
        /// badge update waits for ShowExtraFreeSpin; stored 2 and server 2 clear it, and the badge
        /// updates at once.
        /// </summary>
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            base.ProcessServerFreeSpinData(jsonData);

            JSONNode parsedJSON = JSON.Parse(jsonData);

            if (totalRetrigger < parsedJSON["TotalRetrigger"].AsInt)
            {
                checkRetrigger = true;
            }
            else
            {
                checkRetrigger = false;
            }

            totalRetrigger = parsedJSON["TotalRetrigger"].AsInt;

            if (!checkRetrigger)
            {
                UpdateRetriggerObj(totalRetrigger);
            }

            // UpdateRetriggerObj never hides the badge, so a zero count is hidden here.
            if (totalRetrigger == 0)
            {
                retriggerTextObj.SetActive(false);
            }
        }

        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            {
                // The round is over but retriggers remain: control passes to CheckNextMove, the
                // background music stops, and the flag tells EnterFreeSpinMode that this round
                // came from a retrigger.
                if (totalRetrigger > 0)
                {
                    StartCoroutine(CheckNextMove(false));

                    audioMixerManager.StopAudioSourceBGM();

                    checkEnterWithRetrigger = true;
                }
                else if (totalRetrigger == 0)
                {
                    inSpinning = false;
                    enterFreeSpinMode = false;
                    exitFreeSpinMode = true;
                    remainingFreeSpin = 0;
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					PopUpManagerV2.GetInstance ().PlayFreeSpinPopup (true);
                    SlotMachineEvent.DoInputDisabled(false);
                }
            }
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            // Input is disabled here and is not re-enabled anywhere in this coroutine.
            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            
            PlayFreeSpinWinSFX();
            
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            // Entering a round with retriggers stored spends one of them, unless the round is
            // restored at login. Example: 2 stored, not from login, becomes 1 and the badge shows
            // x1; 1 becomes 0 and the badge is hidden.
            if (totalRetrigger > 0)
            {
                if (!callFromLogin)
                {
                    totalRetrigger--;
                }

                if (totalRetrigger == 0)
                {
                    retriggerTextObj.SetActive(false);
                }

                UpdateRetriggerObj(totalRetrigger);

                SM_FreeSpinControllerManager.Instance.FreeSpinButton(true);
                SM_FreeSpinControllerManager.Instance.ShowStopBtn(false);
            }

            // Free mode opens the free-spin selection; any other mode plays the free-spin popup
            // instead.
            if (currentMode == SlotMode.Free)
            {
				PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
				PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        public override void EnterFreeSpinMode()
        {
            base.EnterFreeSpinMode();
            (audioMixerManager as Room3900AudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm);
            
            if (checkEnterWithRetrigger)
            {
                // After a retrigger the label is refilled from freeSpinsTotalCoinsWin with
                // thousands separators, so the running total carries into the new round; for
                // example 1234567 shows as 1,234,567 and 0 shows as 0.
                SM_FreeSpinControllerManager.Instance.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = 
                    SM_FreeSpinControllerManager.Instance.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
            
            checkEnterWithRetrigger = false;
        }


        protected override void ShowExtraFreeSpin()
        {
            // The badge update fires 1.5 seconds later on retriggerTextObj, which is when a count
            // deferred by ProcessServerFreeSpinData becomes visible.
            EnableRetriggerObj();
            base.ShowExtraFreeSpin();
        }

        private void EnableRetriggerObj()
        {
            LeanTween.delayedCall(retriggerTextObj, 1.5f, () =>
            {
                UpdateRetriggerObj(totalRetrigger);
            });
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            //cek jika Jackpot
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                // A big win first holds for bigWinHoldTime and later skips the line display,
                // high-symbol sound and symbol animation in favour of the big-win popup.
                inBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (inBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // A five-of-a-kind win passes 2.5 to the coin count-up instead of using its
                // default.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop()); 
                }
            }
            
            float getLength = 0;
			// The returned length is the wait before further effects; zero or less means no wait.
			getLength = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

            if (currentSlotMachine is ISupportCustomAudioV2)
            {
				((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
            }

            if (getLength > 0)
            {
                yield return new WaitForSeconds(getLength);
            }

            if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
            {
                ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
            }

            if (!inBigWin)
            {
                ShowAllWins();
                PlayHighSymbolSfx();
            }
            
            DimNotWinningIcon();

            if (inBigWin)
            {
                Debug.Log("BIG WIN");
                // totalWin is set before ShowBigWin because the machine's ShowBigWin reads
                // slotdata.totalWin.
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                currentSlotMachine.ShowBigWin();
            }
            
            // On a plain normal spin with no respin and no auto spin, the spin button returns only
            // when no free spins were won. With free spins won, the finish callback runs at once;
            // otherwise the winning symbols animate.
            if(spinType == SpinManager.Type.Normal && reSpin <= 0 && !IsAutoSpinAvailable())
            {
                if(currentMode == SlotMode.Normal && slotdata.freeSpinTotalCount == 0)
                {
                    SM_PlayControllerManager.ShowSpinButton(0.3f);
                }
                if (!inBigWin)
                {
                    if (slotdata.freeSpinTotalCount > 0)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                    else
                    {
                        PlayWinSymbolAnimation(symbolAnimationTime);
                    }
                }
            }
            else
            {
                // Free spins, respins and auto spins go straight to the finish callback, except
                // that a new retrigger first runs the icon animation, which takes two seconds.
                if (checkRetrigger)
                {
                    StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
        }

        /// <summary>
        /// Scans every row of every reel for icon 2 or icons 20 to 29, restarts their animation and
        /// moves them to z -0.8. The sound plays only when such an icon is found, but the
        /// two-second wait and the callback always happen.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            bool isIconFound = false;
            
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
					SlotIconManager tempSlotIconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					if (tempSlotIconManager.Icon == 2 || (tempSlotIconManager.Icon >= 20 && tempSlotIconManager.Icon < 30))
                    {
                        tempSlotIconManager.GetSpriteAnimator().StopAndResetFrame();
						tempSlotIconManager.AnimateIcon();
						tempSlotIconManager.transform.localPosition = new Vector3(tempSlotIconManager.transform.localPosition.x, tempSlotIconManager.transform.localPosition.y, z: -0.8f);
                        isIconFound = true;
                    }
                }
            }

            if (isIconFound)
            {
                PlayExtraFreeSpinSFX();
                (audioMixerManager as Room3900AudioManager).PlaySymbolSfx(6);
            }

            yield return new WaitForSeconds(2f);
            callBackFunction();
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // CheckCanDoClimax takes a one-based reel number. Jackpot icons are checked with
            // pattern R5_123 and free-spin icons with R5_12345, each with a count of 3; either
            // check is enough.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, 
                                                     totalFreeSpinIcon, 
                                                     3, 
                                                     ReelPattern.R5_12345, 
                                                     true))
            {
                return true;
            }

            return false;
        }

        protected override void ReelSpinCompleteAction(int index)
        {
            int totalFreespin = 0;
            int totalBonus = 0;

            // Tallies the reels already stopped, one count per reel. Example: index 2 with
            // RedMonkey on reels 0 and 1 gives totalBonus 2, and RedMonkey on reel 2 makes it 3
            // before CheckCanPlaySoundScheme(2, 3, 3, R5_123) decides the zoom.
            for (int j = 0; j < index; j++)
            {
                if (reelManager[j].IsReelContains((int)SlotIcon.RedMonkey))
                {
                    totalBonus++;
                }

                if (reelManager[j].IsReelContains((int)SlotIcon.ExtraFreeSpin))
                {
                    totalFreespin++;
                }
            }
            
            if (reelManager[index].IsReelContains((int)SlotIcon.RedMonkey))
            {
                totalBonus++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalBonus, 3, ReelPattern.R5_123))
                {
                    reelManager[index].ZoomSymbolOfType((int)SlotIcon.RedMonkey);
                }
            }
            else if (reelManager[index].IsReelContains((int)SlotIcon.Wild) || reelManager[index].IsReelContains((int)SlotIcon.ExtraFreeSpin))
            {
                totalFreespin++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreespin, 3, ReelPattern.R5_12345, true))
                {
                    reelManager[index].ZoomSymbolOfType((int)SlotIcon.Wild);
                }
            }
        }

        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            // Counts per row, so two matching symbols on one reel add two. RedMonkey goes into
            // jackpotIcon, ExtraFreeSpin into freespinIconCount, and bonusIconCount is left
            // unchanged.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int icon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);

                if (icon == (int)SlotIcon.RedMonkey)
                {
                    jackpotIcon += 1;
                }
                else if (icon == (int)SlotIcon.ExtraFreeSpin)
                {
                    freespinIconCount += 1;
                }
            }
        }

        /// <summary>
        /// Empty override, so the base class's version does nothing for this room.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        private void UpdateRetriggerObj(int _totalRetrigger)
        {
            // A count of zero changes nothing, so the badge is never hidden here.
            if (_totalRetrigger != 0)
            {
                retriggerTextObj.SetActive(true);
                retriggerText.text = "x" + _totalRetrigger;
            }
        }
        
    }


}
