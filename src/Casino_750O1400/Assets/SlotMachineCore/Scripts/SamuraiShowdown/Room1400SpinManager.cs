/*
 * Runs one room's spin cycle on top of ReelSpinManagerV2. When the reels stop, OnReelStopped waits
 * while inSpinning is true, refreshes the display and starts ResultPresentation. It keeps that
 * coroutine's handle so the next spin or free-spin request can stop it. The result takes one of
 * three branches: a jackpot plays a timed icon animation and then raises
 * OnTriggerJackpotEventRoom1400, a coin win highlights, counts and animates lines, and no win
 * finishes at once. Entering and leaving free-spin mode swaps the win background music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine {
    public class Room1400SpinManager : ReelSpinManagerV2 {
    	/// <summary>
    	/// Returned by BigWinRatio as this room's big-win threshold ratio.
    	/// </summary>
    	private int bigWinRatioRoom1400 = 10;
    	private SM_FreeSpinControllerManagerV3 freeSpinController;

		/// <summary>
		/// Raised from DoJackpotTriggerEvent. ResultPresentation only takes the jackpot branch
		/// while it has a subscriber.
		/// </summary>
		public static event JackpotTriggerAction OnTriggerJackpotEventRoom1400;

		protected override void Awake () 
		{
            // Looked up once and used by the extra-free-spin tweens to toggle the spin button.
            freeSpinController = FindObjectOfType<SM_FreeSpinControllerManagerV3>();
            base.Awake();
		}

   
		protected override IEnumerator ResultPresentation(SpinManager.Type spinType) {
			SpecialEventChecking (spinType);
            // All three conditions must hold. Without a subscriber, a jackpot with coins still
            // takes the coin-win branch.
            if (OnTriggerJackpotEventRoom1400 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            } else if (totalCoinsWin > 0) {
				// The returned delay is added to a fixed 0.5 s wait before the big-win or
				// coin-count step.
				float needWaitToShowScatter = reelsLineManager.CheckFiveOfAKind (winningSymbolsList);
				ShowAllWins();
                DimNotWinningIcon();
		        
				// play the big win sound
				float delay = 0;
				bool bigWin = IsBigWin(currentMode, totalCoinsWin);
				if (currentSlotMachine is ICustomAudio) {
					((ICustomAudio)currentSlotMachine).WinLineSfx(out delay);
				}

				yield return new WaitForSeconds(needWaitToShowScatter + 0.5f); 
				if (bigWin) {
					slotdata.totalWin = this.totalCoinsWin;
					inBigWin = true;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin ();
				} else if (slotdata.totalWinOfAKind == 5) {
					// The argument is 1 for a five-of-a-kind win and 0 otherwise.
					StartCoroutine (UpdateCoinLoop (1)); // wait for counting the coin for playing the counting coin SFX
				} else {
					StartCoroutine (UpdateCoinLoop (0)); // wait for counting the coin for playing the counting coin SFX
				}

				// This applies only to a manual normal spin with no respin left and no auto spin.
				// The spin button returns after 0.3 s, and only when no free spins are pending. A
				// further 3 s passes before the line animation.
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable()) {
					if (currentMode == (int)SpinManager.Type.Spin && slotdata.freeSpinTotalCount == 0) {
						SM_PlayControllerManager.ShowSpinButton(0.3f);
					}
					yield return new WaitForSeconds(3f);
				}
				
				StopIconAnimate();
				PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
			} else {
				OnFinishPlayWinLineAnimation();	
			}
		}

        protected override void DoJackpotTriggerEvent()
        {
            // After 1 s, every visible icon whose Icon text starts with "5" (such as 5 or 500) is
            // moved to z -0.6, ahead of the dimmed winners. Each such icon plays a sound, scales
            // to 1.2, starts its animation, and 2.5 s later scales back.
            LeanTween.delayedCall(1.0f, () => {

                DimNotWinningIcon();
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        ReelManager targetReel = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager targetSlotIcon = targetReel.GetSlotIconManagerOnRow(j);

                        if (targetSlotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (targetSlotIcon != null)
                            {
                                targetSlotIcon.transform.localPosition = new Vector3(targetSlotIcon.transform.localPosition.x, targetSlotIcon.transform.localPosition.y, -0.6f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(targetSlotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), 0.5f)
                                .setEase(LeanTweenType.easeOutElastic)
                                .setOnComplete(() => {
                                    if (targetSlotIcon != null)
                                    {
                                        targetSlotIcon.GetSpriteAnimator().Play("5-Animate");
                                    }
                                LeanTween.delayedCall(2.5f, () => {
                                    if (targetSlotIcon != null)
                                    {
                                        LeanTween.scale(targetSlotIcon.gameObject, new Vector3(1, 1, 1), 0.5f)
                                            .setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        }
                    }
                }
            });
            
            // This delay is measured from the call, not chained to the icon tweens. The scale-up
            // ends at 1.5 s, the scale-back starts at 4.0 s and ends at 4.5 s, so subscribers get
            // the callback 1 s after the icons settle.
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom1400(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }        
        
        protected override void ShowExtraFreeSpin()
        {
            // The free-spin button stays disabled from the banner drop until HideExtraFreeSpin's
            // tween completes.
            freeSpinController.EnableSpinButton(false);
            float moveDuration = 1.0f;
            LeanTween.moveY(ExtraFreeSpinContent(), 0, moveDuration).setEase(LeanTweenType.easeInBounce).setOnComplete(HideExtraFreeSpin);
        }

        protected override void HideExtraFreeSpin()
        {
            float delayTime = 1.0f;
            float moveDuration = 1.0f;
            // After a 1 s pause the banner rises to y 3.5 over 1 s while the background fades. The
            // whole banner takes about 3 s before the next free spin is prepared.
            LeanTween.moveY(ExtraFreeSpinContent(), 3.5f, moveDuration).setDelay(delayTime).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
            {
                freeSpinController.EnableSpinButton(true);
                PrepareNextFreeSpin();
            });
            LeanTween.alpha(FadeBackground(), 0, moveDuration).setDelay(delayTime);
        }
		
		public override void ResetDisplay () {
			// Deferring the base reset by 0.5 s lets the current visuals linger before they are
			// cleared.
			LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
		}
        
		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType) {
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			// because reel have delay before start to spin
			float delay = GetWaitTimeIfQuickSpin();
			yield return new WaitForSeconds(delay);
			if (spinType == SpinManager.Type.Spin) {
				SM_PlayControllerManager.DisableSpinButton();	
			}

			// Zero counts, so the stop button is also disabled on the final free spin.
			if (remainingFreeSpin >= 0) {
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
			}
			
			// wait for all reel stop
			yield return StartCoroutine(StopReelAnimation());
			
			// result
			StartCoroutine(OnReelStopped(spinType));
		}

		private void InstantStopReelsSpin(SpinManager.Type spinType) {
			#region stop animation
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
			// Stops every column at once, firing the first-reel event once before column 0 and
			// flagging the last column. Results then follow through OnReelStopped, as with a
			// normal stop.
			for (int i = 0; i < currentSlotMachine.Cols(); i++) {
				if (i == 0) {
					TriggerFirstReelStopEvent();
				}
				bool isLastCol = (i == currentSlotMachine.LastCol());
				slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLastCol, true);
				OnThisReelStop(slotReelsObject[i], i);
			}		
			#endregion
			StartCoroutine(OnReelStopped(spinType));
		}
		
		protected override IEnumerator OnReelStopped(SpinManager.Type spinType) {
			ResetTotalWin();
			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

			// Only a non-jackpot, normal-mode spin without auto spin clears the flag here. In
			// every other case the loop below yields each frame until inSpinning turns false.
			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == (int)SpinManager.Type.Spin && !IsAutoSpinAvailable()) {
				inSpinning = false;
			}

			// wait for current spinning reel stop, because result must appear after reel stop
			while (inSpinning) {
	            yield return true;		
			}
					
			DispatchUpdateDisplayEvent();
			// Stored so that GetSpinInfo and GetFreeSpinInfo can stop this presentation when a new
			// spin begins.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}
		
		protected override IEnumerator GetSpinInfo (SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0) {
			// Cancelling the win lines and any running presentation first keeps the previous
			// result's animations from overlapping the new spin.
			reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null) {
				StopCoroutine(coResultPresentation);
			}
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));	
		}
	
		public override IEnumerator GetFreeSpinInfo (SpinManager.Type spinType = SpinManager.Type.FreeSpin) {
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			
			reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null) {
				StopCoroutine(coResultPresentation);
			}
			
			// While reels still spin, no free-spin request is made. The button has already been
			// hidden and the presentation cancelled.
			if (inSpinning == true) {
				yield break;
			}
			
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
			
		}

		protected override void CleanFreeSpinCoinWin () {
			// Deferred by 0.5 s. OnReelStopped calls the controller directly instead, so that
			// clear is immediate.
			LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
		}

		public override void ExitFreeSpinMode () {
			// Win total and coin text are reset, and normal win music restored, before base exit
			// logic runs.
			totalCoinsWin = 0;
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager, audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }
        
        protected override void DimNotWinningIcon()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager targetReel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager targetSlotIcon = targetReel.GetSlotIconManagerOnRow(j);
                    targetSlotIcon.HighLightWinAndSpecialSymbol();
                    if (targetSlotIcon.isWinningSymbol)
                    {
                        // The z value is -0.3 - row × 0.05: row 0 gets -0.3 and row 2 gets -0.4.
                        // Each winning icon's depth therefore differs by row, and all stay behind
                        // the jackpot icons at -0.6.
                        targetSlotIcon.transform.localPosition = new Vector3(targetSlotIcon.transform.localPosition.x, targetSlotIcon.transform.localPosition.y, -0.3f - (j * 0.05f));
                    } 
                }
            }
        }

		public override void EnterFreeSpinMode () {
            WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager, audioMixerManager.clip.freeWinBgm, true);
            base.EnterFreeSpinMode();
		}

		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin) {
			// Symbols are highlighted before the base coroutine is returned, so the highlight
			// happens at once rather than when the coroutine first runs.
			HighLightFreeSpinSymbol();
			return base.EnterFreeSpinEffect(callFromLogin);
		}

		private void HighLightFreeSpinSymbol() {
			for (int i = 0; i < slotReelsObject.Length; i++) {
				for (int j = 0; j < currentSlotMachine.Rows(); j++) {
					ReelManager targetReel = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager targetSlotIcon = targetReel.GetSlotIconManagerOnRow(j);
					targetSlotIcon.HighLightWinAndSpecialSymbol();
				}
			}
		}

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // The climax effect is checked only at reel index 1 and needs two or more jackpot or
            // free-spin icons. The bonus count plays no part.
            if (totalJackpotIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }
            else if (totalFreeSpinIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }
            return false;
        }

        public override int BigWinRatio()
        {
            return bigWinRatioRoom1400;
        }
        
        /// <summary>
        /// Called before PlayWinLineAnimation so icon animations from the win display don't run on
        /// into the line animation.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager targetReel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager targetSlotIcon = targetReel.GetSlotIconManagerOnRow(j);
                    targetSlotIcon.StopAnimateIcon();
                }
            }
        }
    }
}
