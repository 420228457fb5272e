/*
 * Drives one slot room's spin cycle on top of ReelSpinManagerV2: it starts the reels, stops them,
 * presents the result and, in free-spin mode, turns reels 1 and 3 into locked wild columns. After
 * a spin, control runs from StartReelAnimation through PreparingReelStop and OnReelStopped into
 * ResultPresentation. ResultPresentation shows jackpot, big-win, scatter and line wins, then ends
 * in PlayWinLineAnimation or OnFinishPlayWinLineAnimation. A big win pauses that chain, and
 * OnBigWinFinish resumes it when the big-win display closes. Scatter data parsed from the server
 * JSON sets sCoinWin before the base class processes the spin, and ShowAllWins and
 * DimNotWinningIcon read it. The coroutine handles stored here are stopped by GetSpinInfo and
 * GetFreeSpinInfo before the next request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2600SpinManager : ReelSpinManagerV2 {
        
        /// <summary>
        /// Returned by BigWinRatio, so the base big-win test uses 10 for this room.
        /// </summary>
        private int room2600BigWinRatio = 10;
        /// <summary>
        /// Seconds that all-win symbol animations stay up before line animation or the next step;
        /// used both in ResultPresentation and in OnBigWinFinish.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
		private PlayControllerManagerV4 playController;

		public float reelWaitTime = 0.3f;
		public float deductReelWaitTime = 0.1f;
		public float startReelTime = 0.1f;

		public float getQuickSpinWaitTime = 0.2f;
		/// <summary>
		/// Handle of the inner delayed action in OnBigWinFinish, kept so a new spin request can
		/// stop it before it replays old wins.
		/// </summary>
		Coroutine completeActionCO;
		/// <summary>
		/// Set to 0 in Start and returned unchanged by DelayForEnableSpinButton.
		/// </summary>
		float delayEnableSpinTime;

		/// <summary>
		/// The running StopReelAnimation iterator, kept so InstantReelStopTime can stop it
		/// part-way.
		/// </summary>
		protected IEnumerator stopReelCo;
		protected int scatterSymbol;
		protected int numberOfScatterSymbolsInLine;
        /// <summary>
        /// Coins from the last entry of the parsed WinningScatter array; a value above zero turns
        /// on scatter animation and keeps icons 402 and 21 undimmed.
        /// </summary>
        protected int sCoinWin;

        public AudioClip alertSfx;
        public float bigWinOnHoldTime = 2;

        [Header("FreeSpinTransition")]
        public GameObject[] expandStickyWilds;
        public GameObject[] climax;
        public GameObject expandParent;
        public GameObject smokeEffect;
        
        public float timeDifferent;
        public float animationTime;
        public float delayClimaxAnimation;
        public float delayExpandWildAnimation;

        public AnimationCurve reelupAnimation;
        public AnimationCurve reeldownAnimation;

        public Animator subObj;

        public AudioClip freespinTransitionSfx;
        public float maxTimeInstantStop;

        /// <summary>
        /// LeanTween id of the most recently scheduled reel-start call in StartReelAnimation, which
        /// is the last column's.
        /// </summary>
        int startReelCount;

        /// <summary>
        /// Counts free spins shown; ResultPresentation adds one per free-mode presentation and
        /// PlayWinLineAnimation resyncs it with slotdata.freeSpinCurrentCount.
        /// </summary>
        public int freeSpinCounter;
        
        protected override void Start() {
			base.Start();
			// Found once at start; UpdateQuickSpinState skips it when no PlayControllerManagerV4
			// exists in the scene.
			playController = FindObjectOfType<PlayControllerManagerV4>();
			
            // Quick spin starts off on each load and the settings toggle is synced to match;
            // GetWaitTimeIfQuickSpin may later force it on.
            IsQuickSpin = false;
            delayEnableSpinTime = 0.0f;
            
            if (settingManager != null) {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

		/// <summary>
		/// Subscription is paired with OnDisable so a disabled manager stops reacting to the shared
		/// static big-win event.
		/// </summary>
		private void OnEnable() {
			SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
		}
		
		private void OnDisable() {
			SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
		}

		/// <summary>
		/// Runs when the big-win display reports hidden (isShow false) and coins were won. After
		/// 0.1s it replays all wins and dims the other icons. After symbolAnimationTime more it
		/// stops icon animation and plays win lines, unless there are no lines or auto spin is on,
		/// in which case it goes straight to OnFinishPlayWinLineAnimation.
		/// </summary>
		private void OnBigWinFinish(bool isShow) {
			if (!isShow && totalCoinsWin > 0) {
				if (currentSlotMachine is ICustomAudioV2 v2) {
					v2.AllWinSfx();
				}
				StartCoroutine(OnCompleteAction(0.1f,() => {
					ShowAllWins();
					DimNotWinningIcon();
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
						StopIconAnimate();
						if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable()) {
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
						else {
							OnFinishPlayWinLineAnimation();
						}
					}));
				}));
			}
		}


		protected override float DelayForEnableSpinButton() {
			return delayEnableSpinTime;
		}
		
		/// <summary>
		/// This function is used for doing any special operation/highlight before the Winning Line Animation,
		/// like: Jackpot, Bonus Game, ...etc.
		/// </summary>
		/// <returns>if having any special events like: Jackpot, Bonus Game, Multiplier....etc. </returns>
		protected override IEnumerator ResultPresentation(SpinManager.Type spinType) {
			// Half-second pause after the reels settle before any highlight begins.
			yield return new WaitForSeconds(0.5f);
            SpecialEventChecking(spinType);

            HighLightJackpotSymbol();

            // Jackpot
            if (OnTriggerJackpotEventRoom2600 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            // Normal Win
            else if (totalCoinsWin > 0) {
                // big win Check
                bool isBigWins = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWins) {
	                // inBigWin makes DimNotWinningIcon return early, so icons are not dimmed while
	                // the big-win display runs.
	                inBigWin = true;
	                audioMixerManager.PlaySfx(alertSfx, null, false);
					// Holds presentation for bigWinOnHoldTime after the alert so the alert plays
					// before wins are shown.
					yield return new WaitForSeconds(bigWinOnHoldTime);
                }
            }

            // A five-of-a-kind result delays the coin count-up by 2.5s; every other result starts
            // it at once.
            if (slotdata.totalWinOfAKind == 5) {
                StartCoroutine(UpdateCoinLoop(2.5f));
            }
            else {
                StartCoroutine(UpdateCoinLoop(0));
            }
			
            //show initial reel winning combo
            float showSpecialWin = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

			if (currentSlotMachine is ICustomAudioV2 audioV2) {
				audioV2.FiveOfAKindSfx();
			}

            // Waits for the five-of-a-kind display to finish plus 0.5s; with a result of 0 nothing
            // is awaited.
            if (showSpecialWin > 0) {
                yield return new WaitForSeconds(showSpecialWin + 0.5f);
            }

            //show all winning combo
            if (currentSlotMachine is ICustomAudioV2 customAudioV2) {
            	customAudioV2.GeneralWinSfx();
            }
            
            ShowAllWins();

            DimNotWinningIcon();
			
            // Four outcomes follow. A big win hands off to the big-win display and resumes in
            // OnBigWinFinish. A manual spin with no respin and no auto spin shows the spin button,
            // in normal mode with no free spins, and only waits. Auto spin with no free spins
            // finishes at once. All other cases wait symbolAnimationTime, then play lines or
            // finish.
            if (IsBigWin(currentMode, totalCoinsWin)) {
                Debug.Log("BIG WIN");
                // The big-win display reads slotdata.totalWin, so it is set before the event
                // fires.
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                currentSlotMachine.ShowBigWin();
            }
            else if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable()) {
                if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0) {
                    SM_PlayControllerManager.ShowSpinButton(0.3f);
                }
                
				yield return new WaitForSeconds(symbolAnimationTime);
				
			}
			else if (!IsBigWin(currentMode, totalCoinsWin) && IsAutoSpinAvailable() && slotdata.freeSpinTotalCount == 0) {
				OnFinishPlayWinLineAnimation();
			}
			else {
                yield return new WaitForSeconds(symbolAnimationTime);
                if (!IsBigWin(currentMode, totalCoinsWin) && slotdata.winLineCount != 0) {
	                StopIconAnimate();
	                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else if (!IsBigWin(currentMode, totalCoinsWin)) {
	                OnFinishPlayWinLineAnimation();
                }
			}
            // Counted after presentation, so PlayWinLineAnimation calls made earlier in this pass
            // see the value from before this spin.
            if (currentMode == SlotMachineCore.GameMode.FREE) {
                freeSpinCounter += 1;
            }
		}

		/// <summary>
		/// Scatter icons animate before the base all-wins display, and expanded wilds are animated
		/// after it; the base method's return value is passed through.
		/// </summary>
		protected override float ShowAllWins() {
            if (sCoinWin > 0) {
                DoScatterTriggerEvent();
            }
			float showWildTime = base.ShowAllWins();
			CheckAndPlayWildAnimation();
			return showWildTime;
		}

        private void DoScatterTriggerEvent() {
			// Walks every reel and row; icon 402 always animates, and icon 21 animates only when
			// not entering free-spin mode. Each animated icon is moved to z -1.
			for(int i=0;i<slotReelsObject.Length;i++) {
				for(int j=0;j<currentSlotMachine.Rows();j++) {
					SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					int icon = iconManager.Icon;
					
					if (icon == 402) {
						iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y,-1f);
                        iconManager.GetSpriteAnimator().Play("402-Animate");
					}
                    else if (icon == 21 && !enterFreeSpinMode) {
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y,-1f);
                        iconManager.GetSpriteAnimator().Play("21-Animate");
					}
				}
			}
        }

		protected override void DoJackpotTriggerEvent() {
            // After 1s, each icon whose id text begins with "5" (so 5, and also ids such as 51)
            // comes forward to z -0.8, scales to 1.2 over 0.5s, then plays "5-Animate" with its
            // first child shown for 2.5s before scaling back over 0.5s. That sequence ends about
            // 4.5s after the call.
            LeanTween.delayedCall(1f, () => {
                DimNotWinningIcon();
                for(int i=0;i<slotReelsObject.Length;i++) {
                    for(int j=0;j<currentSlotMachine.Rows();j++) {
                        ReelManager currentReel = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = currentReel.GetSlotIconManagerOnRow(j);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null) {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            // The sound plays once per matching icon, so several matching icons
                            // overlap the sound.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f,1.2f,1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() => {
                                if (slotIcon != null) {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    slotIcon.GetSymbolObject().transform.GetChild(0).gameObject.SetActive(true);
                                }
                                
                                LeanTween.delayedCall(2.5f, () => {
                                    if (slotIcon != null) {
                                        slotIcon.GetSymbolObject().transform.GetChild(0).gameObject.SetActive(false);
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f,1f,1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        }
                    }
                }
            });
	      
            // Fires 5.5s after the call, about 1s after the icon sequence ends, and hands the
            // jackpot popup OnFinishPlayWinLineAnimation as its completion callback.
            LeanTween.delayedCall(5.5f, () => {
                OnTriggerJackpotEventRoom2600(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction) {
			// A null callback ends the method before any button state changes.
			if (callbackFunction == null) return;
			
			if (enterFreeSpinMode) {
				EnableFreeSpinButton();
			}
			else if (IsAutoSpinAvailable()) {
                SM_PlayControllerManager.OnlyShowSpinButton();
            }

            // Outside free-spin entry, any remaining free spins skip line animation and continue
            // at once.
            if (!enterFreeSpinMode && slotdata.freeSpinCurrentCount > 0) {
                callbackFunction();
                return;
            }

            if (currentMode == SlotMachineCore.GameMode.FREE) {
                // In free mode the counter is resynced. If it equals the current count and is
                // non-zero, it becomes count + 1 (3 and 3 gives 4). Otherwise it takes the count
                // (0 and 2 gives 2). A current count of 5 with the counter at 0, or a resulting
                // value of 6, skips line animation and calls the callback directly.
                if (slotdata.freeSpinCurrentCount == 5 && freeSpinCounter == 0) {
                    callbackFunction();
                    return;
                }

                if (freeSpinCounter == slotdata.freeSpinCurrentCount && freeSpinCounter != 0) {
                    freeSpinCounter = slotdata.freeSpinCurrentCount;
                    freeSpinCounter++;
                }
                else {
                    freeSpinCounter = slotdata.freeSpinCurrentCount;
                }
                
                if (freeSpinCounter == 6) {
                    callbackFunction();
                    return;
                }
            }
            
            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
		}

        /// <summary>
        /// Stops the animation on every visible icon of every reel.
        /// </summary>
        void StopIconAnimate () {
            for(int i=0;i<slotReelsObject.Length;i++) {
                for(int j=0;j<currentSlotMachine.Rows();j++) {
                    ReelManager currentReel = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = currentReel.GetSlotIconManagerOnRow(j);
                    slotIcon.StopAnimateIcon();
                }
            }
        }

        protected override void UpdateQuickSpinState() {
            if (settingManager != null) {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (playController != null) {
                playController.NormalStateButton();
            }

        }

        public override int BigWinRatio() {
            return room2600BigWinRatio;
        }

        protected override float InstantReelStopTime() {
			// Cancels only the last stored reel-start tween, then stops the stop-animation and
			// icon-selection coroutines and resets the first reel's stats and any custom climax
			// effect.
			LeanTween.cancel(startReelCount);
	        if (stopReelCo != null) StopCoroutine(stopReelCo);
	        if (coProcessSlotSelectedIcon != null) StopCoroutine(coProcessSlotSelectedIcon);
			slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
			if (currentSlotMachine is ICustomEffect ice) ice.ResetCustomReelClimax();
	        
            // Random.Range with integer bounds 0 and 2 yields 0 or 1, so maxTimeInstantStop and 0
            // are each returned half the time.
            return UnityEngine.Random.Range(0, 2) != 0 ? maxTimeInstantStop : 0;
        }

        public override void ResetDisplay() {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin() {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        public override void ExitFreeSpinMode() {
            // Undoes the free-spin layout. Reels 1 and 3 are unlocked and returned to y 0, and the
            // expanded-wild parent slides back up to y 2.14, where FreespinTransition had lowered
            // it to 0. Then the base exit runs.
            totalCoinsWin = 0;
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            slotReelsObject[1].GetComponent<ReelManagerV3>().isReelLocked = false;
            slotReelsObject[3].GetComponent<ReelManagerV3>().isReelLocked = false;
            slotReelsObject[1].transform.localPosition = new Vector3(slotReelsObject[1].transform.localPosition.x, 0, slotReelsObject[1].transform.localPosition.z);
            slotReelsObject[3].transform.localPosition = new Vector3(slotReelsObject[3].transform.localPosition.x, 0, slotReelsObject[3].transform.localPosition.z);
            LeanTween.moveLocalY(expandParent, 2.14f, animationTime).setEase(reeldownAnimation);
            base.ExitFreeSpinMode();
        }
		
		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType) {
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			// Reels begin stopping only after the quick-spin wait; StopReelAnimation must finish
			// before OnReelStopped starts.
			float quickSpinDelayTime = GetWaitTimeIfQuickSpin();
			yield return new WaitForSeconds(quickSpinDelayTime);
			

			stopReelCo = StopReelAnimation();
			yield return StartCoroutine(stopReelCo);

			StartCoroutine(OnReelStopped(spinType));
		}

		protected override float GetWaitTimeIfQuickSpin()
		{
			// GameId is parsed as an integer on every call, so a non-numeric GameId makes
			// Int32.Parse throw. Free mode, or auto spin with an id of 400 or more, forces quick
			// spin on and refreshes the buttons as a side effect.
			if ((Int32.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE) {
				IsQuickSpin = true;
				UpdateQuickSpinState();
				return 0.2f;
			} else {
				return getQuickSpinWaitTime;
			}
		}

		protected override float ReelWaitTime() {
			return reelWaitTime;
		}
		
		protected override float DeductQuickSpinReelWaitTime() {
			return deductReelWaitTime;
		}

		protected override IEnumerator OnReelStopped(SpinManager.Type spinType) {
			if(spinType == SpinManager.Type.Spin) SM_PlayControllerManager.DisableSpinButton();
			if(remainingFreeSpin >=0) SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
			ResetTotalWin();
			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
			audioMixerManager.StopAudioSourceSFX();

			// Only a normal-mode, non-jackpot, manual spin clears inSpinning here; in every other
			// case the loop below waits until inSpinning is false.
			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable()) {
				inSpinning = false;
			}
			
			if (IsAutoSpinAvailable()) {
				SM_PlayControllerManager.DisableSpinButton();
			}
			
			while (inSpinning) {
				// Yielding a plain value makes the coroutine resume next frame, so this polls once
				// per frame.
				yield return true;
			}
			
			DispatchUpdateDisplayEvent();
			// The handle is stored so the next spin request can stop a presentation still running.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));

			// Climax objects turned on by StartReelAnimation for free spins are hidden once the
			// result is being presented.
			if (currentMode == SlotMachineCore.GameMode.FREE) {
				for (int i = 0; i < climax.Length; i++) {
					climax[i].SetActive(false);
				}
			}
		}
		
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType=SpinManager.Type.Spin, float delay=0)
		{
			// Leftover win sounds, the big-win follow-up, win-line playback and the previous
			// presentation are stopped before the base request, so no old callback acts on the new
			// reels.
			audioMixerManager.StopWinLineSFX();
			if (completeActionCO != null) {
				StopCoroutine(this.completeActionCO);
			}
			
			reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null) {
				StopCoroutine(this.coResultPresentation);
			}
			
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}
		
		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType=SpinManager.Type.FreeSpin)
		{
			audioMixerManager.StopWinLineSFX();
			if (completeActionCO != null) {
				StopCoroutine(this.completeActionCO);
			}
			
			// Besides the same cleanup as GetSpinInfo, the free-spin button is hidden while the
			// request runs.
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			reelsLineManager.CancelWinLineCoroutine();
			if (coResultPresentation != null) {
				StopCoroutine(this.coResultPresentation);
			}
			
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		private void HighLightJackpotSymbol() {
			float iconSpriteZ = -0.6f;
			for(int i=0;i<slotReelsObject.Length;i++) {
				for(int j=0;j<currentSlotMachine.Rows();j++) {
					SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					int icon = iconManager.Icon;
					
					// Only icon 5 is brought forward, to z -0.7; iconSpriteZ is used only inside
					// this branch.
					if (icon == 5) {
						iconSpriteZ = -0.7f;
						iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, iconSpriteZ);
					}
				}
			}
        }

		public override void StartReelAnimation(SpinManager.Type spinType) {

		    // Free spins use the free-mode spinning sound and turn on every climax object;
		    // OnReelStopped turns them off again.
		    if (spinType == SpinManager.Type.FreeSpin) {
		        audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();

		        for (int i = 0; i < climax.Length; i++) {
                    climax[i].SetActive(true);
                }
		    }
            else {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();
            }

		    if (SM_TopUIBarManager.Instance != null)
		    {
		    	SM_TopUIBarManager.Instance.HideAllPopUp();
		    }
			// Column 0 starts at once and every other column after the same startReelTime, so with
			// 0.1 column 0 starts at 0s and all others together at 0.1s. temp gives each closure
			// its own index, since a for-loop variable is shared by all closures.
			for(int i=0;i<currentSlotMachine.Cols();i++) {
				SlotMachineEvent.DoUpdateReelStatus(true, i);
				int temp = i;
				float waitTime = (i == 0) ? 0 : startReelTime;
				startReelCount = LeanTween.delayedCall(waitTime, () => {
					slotReelsObject[temp].GetComponent<ReelManager>().StartReelAnimation("reel" + (1 + temp));
				}).id;
			}
		}

		protected override void DimNotWinningIcon() {
			// Skipped during a big win, so the big-win display sees icons undimmed.
			if (inBigWin) {
				return;
			}
			float iconSpriteZ = -0.6f;
			for(int i=0;i<slotReelsObject.Length;i++) {
				for(int j=0;j<currentSlotMachine.Rows();j++) {
					SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					iconManager.HighLightWinAndSpecialSymbol();
					
					if (iconManager.Icon == 402 || iconManager.Icon == 21) {
                        if (sCoinWin > 0) {
							// Icons 402 and 21 get full white colour back when a scatter paid,
							// after HighLightWinAndSpecialSymbol has set their look.
							iconManager.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
                        }
                    }

					// Winning icons are set to z -0.6.
					if (iconManager.isWinningSymbol) {
						iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, iconSpriteZ);
					}
				}
			}
		}

		/// <summary>
		/// Not an iterator, so the highlight and button hiding run as soon as this is called; only
		/// the returned base enumerator is deferred.
		/// </summary>
		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin) {
			HighLightFreeSpinSymbol();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			return base.EnterFreeSpinEffect(callFromLogin);
		}
		
		private void HighLightFreeSpinSymbol() {
			for(int i=0;i<slotReelsObject.Length;i++) {
				for(int j=0;j<currentSlotMachine.Rows();j++) {
					SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
					iconManager.GetSpriteAnimator().StopAndResetFrame();
					iconManager.HighLightWinAndSpecialSymbol();
					
					if (iconManager.Icon == 21) {
						iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, -0.8f);
					}
				}
			}
		}

		/// <summary>
		/// Reads each row's queued result, the icon the reel will land on. 5 is counted into
		/// jackpotIcon, 3 into bonusIconCount and 21 into freespinIconCount.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon) {
			for(int i=0;i<currentSlotMachine.Rows();i++) {
				int queuedIconResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
				if (queuedIconResult == 5) {
					jackpotIcon += 1;
				}
				else if (queuedIconResult == 3) {
					bonusIconCount += 1;
				}
				else if (queuedIconResult == 21) {
					freespinIconCount += 1;
				}
			}
		}
		
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex) {
			// Looks at the next reel, so currentReelIndex + 1 must be a valid index in
			// slotReelsObject. It returns true only while that reel still spins and either jackpot
			// or free-spin icons pass CheckCanDoClimax with threshold 2.
			if (slotReelsObject[(currentReelIndex + 1)].GetComponent<ReelManagerV3>().isSpinning) {
				if (CommonFunction.CheckCanDoClimax(currentReelIndex+1,totalJackpotIcon, 2, ReelPattern.R5_24)) {
					return true;
				}
				if (CommonFunction.CheckCanDoClimax(currentReelIndex+1,totalFreeSpinIcon, 2, ReelPattern.R5_24)) {
					return true;
				}
			}
			return false;
		}

        public override void ChangeIntoFreeSpin() {
            
            float delay = 0;
            StartCoroutine(FreespinTransition());
            // The panel appears 6s after the transition starts; this fixed delay is not derived
            // from FreespinTransition's waits. The call is tied to this object, so it is dropped
            // if the object is destroyed.
            delay = 6f;
            LeanTween.delayedCall(gameObject, delay, () => {
                if (SM_FreeSpinControllerManager.Instance != null) {
                    SM_FreeSpinControllerManager.Instance.ShowPanel(true);
                }
                
            });
        }

		public override void ProcessServerSpinData(string rawJsonData) {
			// Scatter fields are filled before base processing, so base logic and later
			// presentation see this spin's sCoinWin.
			ProcessWinningScatterData(rawJsonData);
			base.ProcessServerSpinData(rawJsonData);
		}

		public override void ProcessServerFreeSpinData(string jsonData) {
			ProcessWinningScatterData(jsonData);
			base.ProcessServerFreeSpinData(jsonData);
		}

		private void ProcessWinningScatterData(string rawJsonData) {

		    JSONArray winningScatters = JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
		            
		    // Clears the list before reading scatters. Each array entry overwrites the three
		    // scatter fields, so with several entries only the last remains there, while every
		    // entry's CoinsWin is appended to coinsWin.
		    winningLineList.Clear();

		    foreach (KeyValuePair<string, JSONNode> item in winningScatters) {
                JSONNode scatterData = item.Value;

                scatterSymbol = scatterData["Symbol"].AsInt;
                sCoinWin = scatterData["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = scatterData["NumberOfSymbol"].AsInt; 
                                
                coinsWin.Add(sCoinWin);
            }

		}

		private void ResetWinningScatter() {
			scatterSymbol = 0;
			sCoinWin = 0;
			numberOfScatterSymbolsInLine = 0;
		}

		public override void ResetSpinStatus() {
			// Clears jackpot and scatter state so a spin without them does not replay the previous
			// spin's effects.
			jackpotType = -1;
			ResetWinningScatter();
			base.ResetSpinStatus();
        }

        #region Free Spin Effects

        /// <summary>
        /// Upward moves dip to y -0.1 over 0.1s and then rise to 1.75 on reelupAnimation; downward
        /// moves go to y 0 on reeldownAnimation. Both start after time seconds, tied to obj.
        /// </summary>
        void MovingUp(GameObject obj, float time, bool movingup = true) {
            if (movingup) {
                LeanTween.delayedCall(obj, time , () => {
                    LeanTween.moveLocalY(obj, -0.1f, 0.1f).setOnComplete(() => {
                        LeanTween.moveLocalY(obj, 1.75f, animationTime).setEase(reelupAnimation);
                    });
                });
            }
            else {
                LeanTween.delayedCall(obj, time, () => {
                    LeanTween.moveLocalY(obj, 0, animationTime).setEase(reeldownAnimation);
                });
            }
        }

        IEnumerator FreespinTransition()
        {
            audioMixerManager.PlaySfx(freespinTransitionSfx, null, false);
            
            // Reels rise in sequence: reel i starts after i * timeDifferent.
            for (int i = 0; i < slotReelsObject.Length; i++) {
                MovingUp(slotReelsObject[i], i * timeDifferent);
            }

            yield return new WaitForSeconds(0.5f);

            // The free-spin background is switched on only when it differs from the normal one.
            if (NormalBackground() != FreeSpinBackground()) {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }

            yield return new WaitForSeconds(0.5f);

            for (int i = 0; i < slotReelsObject.Length; i++) {
                // Reels 1 and 3 stay raised; the other reels come back down.
                if (i != 3 && i != 1) {
                    MovingUp(slotReelsObject[i], i * timeDifferent, false);
                }
            }
            
            yield return new WaitForSeconds(1f);
            
            // Slides the expanded-wild columns down to y 0, into the space left by the raised
            // reels 1 and 3.
            LeanTween.moveLocalY(expandParent, 0 , animationTime).setEase(reeldownAnimation);

            yield return new WaitForSeconds(animationTime);

            subObj.Play("Jump");
            smokeEffect.SetActive(true);

            // Shakes the camera by looping a small offset move five times, then sets its local
            // position to (0, 0, -20).
            LeanTween.move(Camera.main.gameObject, new Vector3(Camera.main.gameObject.transform.position.x - 0.01f, Camera.main.gameObject.transform.position.y + 0.01f, Camera.main.gameObject.transform.position.z), 0.2f).setLoopCount(5).setOnComplete(() => {
                Camera.main.gameObject.transform.localPosition = new Vector3(0,0, -20);
            });

            yield return new WaitForSeconds(delayClimaxAnimation);

            smokeEffect.SetActive(false);
            for (int i = 0; i < climax.Length; i++) {
                climax[i].SetActive(true);
            }

            // The first two climax objects are hidden 1s later and the rest stay on, so climax
            // needs at least two entries.
            LeanTween.delayedCall(smokeEffect, 1f, () => {
                climax[0].SetActive(false);
                climax[1].SetActive(false);
            });

            yield return new WaitForSeconds(delayExpandWildAnimation);

            PlayExpandWildAnimation();
            
            for (int i = 0; i < slotReelsObject.Length; i++) {
                for (int j = 0; j < currentSlotMachine.Rows(); j++) {
                    SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    // Every row of reels 1 and 3 is set to icon 61, and those reels are then
                    // locked until ExitFreeSpinMode unlocks them.
                    if (i == 1 || i == 3) {
                        iconManager.Icon = 61;
                    }
                }
            }
            
            slotReelsObject[1].GetComponent<ReelManagerV3>().isReelLocked = true;
            slotReelsObject[3].GetComponent<ReelManagerV3>().isReelLocked = true;
        }

        void PlayExpandWildAnimation(bool ischeck = false, int numAnimate = 0) {
            // With ischeck, counts how many of reels 1 and 3 hold a winning symbol, giving 0 to 2.
            // Setting j to Rows() ends that reel's row loop after the first hit. Without ischeck
            // both columns animate.
            if (ischeck == true) {
                numAnimate = 0;
                for (int i = 0; i < slotReelsObject.Length; i++) {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++) {
                        SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                        if (iconManager.isWinningSymbol) {
                            if (i == 1 || i == 3) {
                                numAnimate += 1;
                                j = currentSlotMachine.Rows();
                            }
                        }
                    }
                }
            }
            else {
                numAnimate = 2;
            }
            PlayAnimation(numAnimate);
        }

        public void PlayAnimation(int _numAnimate) {
            // Does nothing outside free mode or with zero. The sound starts only when the effects
            // source is idle, and the first _numAnimate children of expandParent play "Normal" in
            // child order.
            if (_numAnimate == 0 || currentMode != SlotMachineCore.GameMode.FREE) {
                return;
            }
            if (audioMixerManager.baseAudio.asSfx.isPlaying == false) {
                audioMixerManager.PlaySfx(audioMixerManager.clip.animateExpandedWild, null, false);
            }
            for (int i = 0; i < _numAnimate; i++) {
                expandParent.transform.GetChild(i).gameObject.GetComponent<Animator>().Play("Normal");
            }
        }

        public void CheckAndPlayWildAnimation() {
            // Called from ShowAllWins, so expanded wilds react to wins only in free mode.
            if (currentMode == SlotMachineCore.GameMode.FREE) {
                PlayExpandWildAnimation(true);
            }
        }

        #endregion

        public override void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true) {
			// During auto spin the stored AutoSpinCount replaces whatever count the caller passed.
			if (IsAutoSpinAvailable()) {
				autoSpinCount = AutoSpinCount;
			}
			base.StartSpining(autoSpinCount, canUpdateAutoSpinCount);
        }

        /// <summary>
        /// Static, so it is shared by every instance. ResultPresentation checks it for a subscriber
        /// before taking the jackpot path, and DoJackpotTriggerEvent raises it 5.5s later.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom2600;
    }
}
