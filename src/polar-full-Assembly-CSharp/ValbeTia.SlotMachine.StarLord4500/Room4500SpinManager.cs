/*
 * Customizes the reel spin flow for one slot room by overriding hooks of ReelSpinManagerV3. Before
 * the reels stop, it plays a feature intro chosen by subFeatureType (wild reel, mystery wild or
 * random wild). After they stop, it runs the win presentation. Mystery-wild cells are first
 * covered by a "fakeSym" placeholder that plays the subFeatureSymbol animation while the real
 * symbol sits at zero scale, and MysteryWild later shrinks the placeholder and grows the real
 * symbol back. Instant stop is blocked through this class's flag and the flags on the two found
 * controllers while intros or result presentation run, and unblocked again when the next spin
 * request starts. Jackpot and free-spin symbols are counted reel by reel to decide symbol zooms
 * and climax effects.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room4500SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Symbol ids compared with queued icon results: RANDOM_WILD cells get Fu_FeatureSymbol,
		/// reels containing WILD_REEL get Lu_FeatureAnimation, and MYSTERY_WILD cells get the
		/// placeholder swap and reveal.
		/// </summary>
		private const int RANDOM_WILD = 8021;
		private const int WILD_REEL = 801301;
		private const int MYSTERY_WILD = 8031;
		private const int SYMBOL_FREESPIN = GameConstants.Symbol.FREESPIN, SYMBOL_BONUS = GameConstants.Symbol.BONUS, SYMBOL_JACKPOT = GameConstants.Symbol.JACKPOT;

		/// <summary>
		/// Values of subFeatureType that select the intro in EnableSpecialWildFeature; zero means
		/// no sub-feature and skips it entirely.
		/// </summary>
		private const int TYPE_WILDREEL = 1;
		private const int TYPE_MYSTERYWILD = 2;
		private const int TYPE_RANDOMWILD = 3;

		/// <summary>
		/// Hidden when free-spin mode begins; left untouched if it is not assigned.
		/// </summary>
		public GameObject preFreeSpin;
		
		private Room4500FeatureAnimation featureAnimation;
		private Room4500AudioManager room4500audioManager;
		private PlayControllerManagerV5 playControllerV5;
		private FreeSpinControllerV4 freeSpinControllerV4;
		
		/// <summary>
		/// While set, PrepareInstantStop returns without acting. It is raised when a stop button
		/// appears during a sub-feature spin and cleared once the feature intro finishes.
		/// </summary>
		private bool disableInstantStop = false;
		private bool randomWild = false;

		protected override void Awake()
		{
			room4500audioManager = FindObjectOfType<Room4500AudioManager>();
			featureAnimation = FindObjectOfType<Room4500FeatureAnimation>();
			playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
			freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
			
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
			// Starts with every placeholder scaled to zero and every particle child turned off, so
			// no reveal artwork shows before the first spin.
			CleanFakeSym();
		}
	
		/// <summary>
		/// Runs once the reels have stopped. A jackpot result with a positive amount ends the
		/// coroutine here, so none of the win presentation below runs for it.
		/// </summary>
		protected override IEnumerator ResultPresentation(Type spinType)
		{
			// Instant stop stays blocked on both controllers for the whole presentation;
			// GetSpinInfo and GetFreeSpinInfo lift the block at the next spin.
			playControllerV5.disableInstantStop = true;
			freeSpinControllerV4.disableInstantStop = true;
			
			SpecialEventChecking(spinType);
			if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
			{
				yield break;
			}
			
			// Evaluated once and reused for the hold, the big-win popup and the win-line choice
			// below.
			var bigWinCondition = IsBigWin(currentMode, totalCoinsWin);
			// Input stays disabled for the whole reveal. Without a mystery wild, leftover feature
			// animation objects are cleared instead.
			if (subFeatureType == TYPE_MYSTERYWILD)
			{
				SlotMachineEvent.DoInputDisabled(true);
				yield return StartCoroutine(MysteryWild());
				
				SlotMachineEvent.DoInputDisabled(false);
			}else{
				featureAnimation.CleanUp();
			}

			if (totalCoinsWin > 0)
			{
				if (bigWinCondition)
				{
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}
				else
				{
					// A five-of-a-kind win passes 2.5 to UpdateCoinLoop instead of using its
					// default argument.
					if (slotdata.totalWinOfAKind == 5)
					{
						StartCoroutine(UpdateCoinLoop(2.5f));
					}
					else
					{
						StartCoroutine(UpdateCoinLoop());
					}
				}

				float fiveOfAKindplayingTime = 0f;

				// A positive return is used as a wait: presentation pauses for that time plus half
				// a second, so a return of 1.5 waits 2.0 seconds. Zero skips the wait.
				fiveOfAKindplayingTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
				if (currentSlotMachine is ISupportCustomAudioV2)
				{
					((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
				}

				if (fiveOfAKindplayingTime > 0)
				{
					yield return new WaitForSeconds(fiveOfAKindplayingTime + 0.5f);
				}

				if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
				{
					((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
				}

				// During a big win, ShowAllWins is not called here; OnBigWinFinish calls it after
				// the big-win display closes.
				if (!inBigWin)
				{
					ShowAllWins();
					PlayHighSymbolSfx();
				}

				DimNotWinningIcon();

				if (bigWinCondition)
				{
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}

				// The spin button comes back here only after a manual normal-mode spin with no
				// respin pending and no free spins awarded. Input is re-enabled only when no
				// big-win popup is coming.
				if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					if (currentMode == SlotMachineCore.GameMode.NORMAL
						&& slotdata.freeSpinTotalCount == 0)
					{
						if (!bigWinCondition)
						{
							SlotMachineEvent.DoInputDisabled(false);
						}

						SM_PlayControllerManager.ShowSpinButton(0.3f);
					}
				}

				// After a big win, the win-line step is started from OnBigWinFinish instead.
				if (!bigWinCondition)
				{
					// Don't show Win Lines if Trigger Bonus Feature
					if (slotdata.freeSpinTotalCount > 0
						|| slotdata.bonusAmount > 0
						|| slotdata.winLineCount == 0)
					{
						OnFinishPlayWinLineAnimation();
					}
					else
					{
						// winLineCount is always positive in this branch, so the all-wins display
						// holds for 2 seconds before individual lines start cycling.
						if (slotdata.winLineCount > 0)
						{
							yield return new WaitForSeconds(2f);
						}
						PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
					}
				}
		    }
		    else if (slotdata.winLineCount == 0)
		    {
				// No coins and no lines: the symbol animations are given their time before the
				// presentation finishes.
				yield return new WaitForSeconds(symbolAnimationTime);
				if (!bigWinCondition)
				{
					OnFinishPlayWinLineAnimation();
				}
			}
			else
		    {
				// No coins but some win lines: the presentation finishes immediately.
				OnFinishPlayWinLineAnimation();
		    }
		}

		/// <summary>
		/// Free-spin entry sequence. It disables input and zeroes the total win, then waits
		/// REEL_WAIT_TIME. Next it highlights and animates the free-spin symbols and waits
		/// FreeSpinTimeDelay. Finally it hides the play controls, stops auto spin and opens the
		/// entry popup. From bonus mode, it plays the selection popup and raises a game-mode update
		/// with NORMAL and BONUS.
		/// </summary>
		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
		{
			isFreeSpinFromLogin = callFromLogin;
			StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
			SlotMachineEvent.DoInputDisabled(true);
			slotdata.totalWin = 0;
			yield return new WaitForSeconds(REEL_WAIT_TIME);
			PlayFreeSpinWinSFX();
			StopIconAnimate();
			HighLightFreeSpinSymbol();
			GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
			yield return new WaitForSeconds(FreeSpinTimeDelay());
			SM_PlayControllerManager.Show(false);
			AutoSpinStopFunction();
			enterFreeSpinMode = true;
			audioMixerManager.StopAudioSourceSFX();
			SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
			if (currentMode == SlotMachineCore.GameMode.BONUS)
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
		/// Hides the toast by scaling it to zero, rather than deactivating it, and switches the win
		/// music to the free-spin track before base entry. ExitFreeSpinMode restores the scale to
		/// one.
		/// </summary>
		public override void EnterFreeSpinMode()
		{
			((Room4500ThreeStarGod)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0f,0f,0f);
			((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
			if(preFreeSpin != null){
				preFreeSpin.SetActive(false);
			}
			base.EnterFreeSpinMode();
		}

		public override void ExitFreeSpinMode()
		{
			// Clears the free-spin win total, and the FreeType stored by ProcessPreFreeSpinData,
			// before the base exit runs.
			totalCoinsWin = 0;
			freeType = 0;
			((Room4500ThreeStarGod)currentSlotMachine).ToastMessageObject().transform.localScale = Vector3.one;
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
			base.ExitFreeSpinMode();
		}
	
		/// <summary>
		/// Reads the reel's queued result row by row and adds one to the matching counter for each
		/// jackpot, bonus or free-spin symbol. A reel holding two free-spin symbols adds two; other
		/// symbols are ignored.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (var row = 0; row < currentSlotMachine.Rows(); row++)
			{
				var icon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(row);
				switch (icon)
				{
					case SYMBOL_JACKPOT:
						jackpotIcon++;
						break;
					
					case SYMBOL_BONUS:
						bonusIconCount++;
						break;
					
					case SYMBOL_FREESPIN:
						freespinIconCount++;
						break;
				}
			}
		}

		/// <summary>
		/// When reel index stops, counts the earlier reels that contain each special symbol, one
		/// per reel however many copies it holds, and then adds the current reel. The symbol is
		/// zoomed if CommonFunction accepts that count against 3 for the reel pattern. Example:
		/// free-spin symbols on reels 0 and 2 and on stopping reel 3 give a count of 3 under
		/// R5_12345. Jackpot is checked first, so a reel holding both only considers jackpot.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
			var freespinIconCountInPreviousReels = 0;
			var jackpotIconCountInPreviousReels = 0;
			var bonusIconCountInPreviousReels = 0;
			for (int n = 0; n < index; n++)
			{
				if (reelManager[n].IsReelContains(SYMBOL_JACKPOT))
				{
					jackpotIconCountInPreviousReels++;
				}
				if (reelManager[n].IsReelContains(SYMBOL_FREESPIN))
				{
					freespinIconCountInPreviousReels++;
				}
				if(reelManager[n].IsReelContains(SYMBOL_BONUS))
				{
					bonusIconCountInPreviousReels++;
				}
			}

			if (reelManager[index].IsReelContains(SYMBOL_JACKPOT))
			{
				jackpotIconCountInPreviousReels++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotIconCountInPreviousReels, 3, ReelPattern.R5_135))
				{
					reelManager[index].ZoomSymbolOfType(SYMBOL_JACKPOT);
				}
			}
			else if (reelManager[index].IsReelContains(SYMBOL_FREESPIN))
			{
				freespinIconCountInPreviousReels++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, freespinIconCountInPreviousReels, 3, ReelPattern.R5_12345))
				{
					reelManager[index].ZoomSymbolOfType(SYMBOL_FREESPIN);
				}
			}
		}

		/// <summary>
		/// Passes a 1-based reel number, so currentReelIndex 2 becomes 3. Returns true if
		/// CheckCanDoClimax accepts either the jackpot count under R5_135 or the free-spin count
		/// under R5_12345; the bonus count is not consulted.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalJackpotIcon, 3, ReelPattern.R5_135))
			{
				return true;
			}

			if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalFreeSpinIcon, 3, ReelPattern.R5_12345))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Before the spin request, lifts the instant-stop block set by ResultPresentation and
		/// clears feature animations. It also restores every symbol to scale one, undoing the zero
		/// scale that RandomMysteryWildSymbol applies to mystery-wild cells.
		/// </summary>
		protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			
			featureAnimation.CleanUp();
			
			for (int x = 0; x < reelManager.Length; x++)
			{
				for (int y = 0; y < currentSlotMachine.Rows(); y++)
				{
					reelManager[x].GetSlotIconManagerOnRow(y).GetSymbolObject().transform.localScale = Vector3.one;
				}
			}

			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}
		
		/// <summary>
		/// Same reset as GetSpinInfo, done before a free-spin request.
		/// </summary>
		public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			
			featureAnimation.CleanUp();
			for (int x = 0; x < reelManager.Length; x++)
			{
				for (int y = 0; y < currentSlotMachine.Rows(); y++)
				{
					reelManager[x].GetSlotIconManagerOnRow(y).GetSymbolObject().transform.localScale = Vector3.one;
				}
			}

			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}
		
		/// <summary>
		/// Stores the total and current free-spin counts and FreeType from the response, then shows
		/// the free-spin popup.
		/// </summary>
		protected override void ProcessPreFreeSpinData(string response)
		{
			var data = JSON.Parse(response);
			slotdata.freeSpinTotalCount = data["TotalFreeSpins"].AsInt;
			slotdata.freeSpinCurrentCount = data["CurrentFreeSpins"].AsInt;
			freeType = data["FreeType"].AsInt;
			
			PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
		}

		/// <summary>
		/// Runs only when the big-win display closes (isShow false) and coins were won. After 0.1
		/// seconds it shows all wins and dims the rest. After symbolAnimationTime more, it stops
		/// icon animation and either cycles win lines or finishes. During auto spin, win lines are
		/// skipped.
		/// </summary>
		protected override void OnBigWinFinish(bool isShow)
		{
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
						StopIconAnimate();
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
		
		public override void PrepareInstantStop(Type spinType)
		{
			if (disableInstantStop)
			{
				return;
			}

			// Reached only when no sub-feature spin has raised the local block.
			base.PrepareInstantStop(spinType);
		}

		/// <summary>
		/// Waits for the feature intro, then for the quick-spin delay. RandomMysteryWildSymbol runs
		/// after the stop coroutine is created but before it is started, so the placeholders are in
		/// place as the reels land. OnReelStopped starts only after the stop animation completes.
		/// </summary>
		protected override IEnumerator PreparingReelStop(Type spinType)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			yield return StartCoroutine(EnableSpecialWildFeature());
			
			float delayTime = GetWaitTimeIfQuickSpin();
			yield return new WaitForSeconds(delayTime);
			
			stopReelCo = StopReelAnimation();
			RandomMysteryWildSymbol();
			yield return StartCoroutine(stopReelCo);
			onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
			
		}
		
		/// <summary>
		/// inSpinning is cleared here only for manual normal-mode spins without a jackpot.
		/// Otherwise the loop below yields frame by frame until it is cleared elsewhere. The
		/// placeholder swap is applied once more after the stop.
		/// </summary>
		protected override IEnumerator OnReelStopped(Type spinType)
		{
			ResetTotalWin();
			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
			audioMixerManager.StopAudioSourceSFX();
			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
			{
				inSpinning = false;
			}

			if (IsAutoSpinAvailable())
			{
				SM_PlayControllerManager.DisableSpinButton();
			}
			
			RandomMysteryWildSymbol();
			while (inSpinning)
			{
				yield return true;
			}
			
			DispatchUpdateDisplayEvent();
			
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}
		
		protected override void ShowStopBtn()
		{
			// Any sub-feature spin blocks instant stop from the moment the stop button appears;
			// EnableSpecialWildFeature clears the block after its intro.
			if (subFeatureType != 0)
			{
				disableInstantStop = true;
			}

			SM_PlayControllerManager.ShowStopButton ();
		}
	
		protected override void ShowFreeSpinStopBtn()
		{
			if (subFeatureType != 0)
			{
				disableInstantStop = true;
			}
			SM_FreeSpinControllerManager.Instance.EnableStopSpinBtn();
		}
		
		/// <summary>
		/// After a 0.1 second pause, plays the intro for the current sub-feature while instant stop
		/// is blocked here and on both controllers. It then waits 2 seconds, or 0.2 for mystery
		/// wild, before unblocking. With no sub-feature it returns after the pause alone.
		/// </summary>
		private IEnumerator EnableSpecialWildFeature()
		{
			float waitTime = 0f;
			yield return new WaitForSeconds(0.1f);
			if (subFeatureType != 0)
			{
				disableInstantStop = true;
				
				featureAnimation.CleanUpFu();
				featureAnimation.CleanUpLu();
				featureAnimation.CleanUpShou();
				if (playControllerV5 != null)
				{
					playControllerV5.disableInstantStop = disableInstantStop; 
				}
				if (freeSpinControllerV4 != null)
				{
					freeSpinControllerV4.disableInstantStop = disableInstantStop; 
				}
			
				if (subFeatureType == TYPE_RANDOMWILD)
				{
					yield return StartCoroutine(featureAnimation.PlayFuAnimation());
					for (int r = 0; r < reelManager.Length; r++)
					{
						for (int g = 0; g < currentSlotMachine.Rows(); g++)
						{
							// On-screen row g reads queued row Rows()-1-g, so with 3 rows g=0
							// reads queued row 2.
							if (reelManager[r].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - g) == RANDOM_WILD)
							{
								featureAnimation.Fu_FeatureSymbol(r, g);
							}
						}
					}
				}
				else if (subFeatureType == TYPE_WILDREEL)
				{
					yield return StartCoroutine(featureAnimation.PlayLuAnimation()); 
					for (int r = 0; r < reelManager.Length; r++)
					{
						if (reelManager[r].IsReelContains(WILD_REEL))
						{
							// Started without waiting, so every wild reel animates at once.
							StartCoroutine(featureAnimation.Lu_FeatureAnimation(r));
						}
					}
				}
				else if (subFeatureType == TYPE_MYSTERYWILD)
				{
					yield return StartCoroutine(featureAnimation.PlayShouAnimation(subFeatureSymbol));
				}
			
				waitTime = 2f;
				if (subFeatureType == TYPE_MYSTERYWILD)
				{
					waitTime = 0.2f;
				}
				yield return new WaitForSeconds(waitTime);
				disableInstantStop = false;
				if (playControllerV5 != null)
				{
					playControllerV5.disableInstantStop = disableInstantStop; 
				}
				if (freeSpinControllerV4 != null)
				{
					freeSpinControllerV4.disableInstantStop = disableInstantStop; 
				}
			}
		}
		/// <summary>
		/// For each MYSTERY_WILD cell, tweens the placeholder to zero over REEL_WAIT_TIME. It then
		/// turns on the particle child, grows the real symbol to scale one over 0.5 seconds and
		/// plays its animation. The reveal sound plays only on the first cell found. The final
		/// 2-second wait is fixed and is not tied to REEL_WAIT_TIME.
		/// </summary>
		private IEnumerator MysteryWild()
		{
			//------------------------------------ MysteryWild
			// finding MysteryWild(Fake Symbol)

			SlotMachineEvent.DoInputDisabled(true);
			var mwAmnt = 0;
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					int icon = reelManager[i].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j);
					SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

					if (icon == MYSTERY_WILD)
					{
						mwAmnt++;
						if (mwAmnt == 1)
						{
							room4500audioManager.PlaySfx(room4500audioManager.mysterySymReveal);
						}

						LeanTween.scale(slotIcon.transform.Find("fakeSym").gameObject, new Vector3(0, 0, 0),
							REEL_WAIT_TIME).setOnComplete(() =>
						{
							slotIcon.transform.Find("ShouParticle").gameObject.SetActive(true);
							LeanTween.scale(slotIcon.GetSymbolObject().gameObject, new Vector3(1, 1, 1), 0.5f);
							slotIcon.GetSpriteAnimator().Play("" + MYSTERY_WILD);
						});
					}
				}
			}

			// animating reveal of MysteryWild
			yield return new WaitForSeconds(2f);
		}
		
		/// <summary>
		/// Same reveal as MysteryWild, but without input handling or a final wait. It also forces
		/// scale one once the grow tween completes.
		/// </summary>
		private void MysteryWild1()
		{
			//------------------------------------ MysteryWild
			// finding MysteryWild(Fake Symbol)

			int mwAmnt = 0;
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					int icon = reelManager[i].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j);
					SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

					if (icon == MYSTERY_WILD)
					{
						mwAmnt++;
						if (mwAmnt == 1)
						{
							room4500audioManager.PlaySfx(room4500audioManager.mysterySymReveal);
						}

						LeanTween.scale(slotIcon.transform.Find("fakeSym").gameObject, new Vector3(0, 0, 0),
							REEL_WAIT_TIME).setOnComplete(() =>
						{
							slotIcon.transform.Find("ShouParticle").gameObject.SetActive(true);
							LeanTween.scale(slotIcon.GetSymbolObject().gameObject, new Vector3(1, 1, 1), 0.5f)
								.setOnComplete(() =>
								{
									slotIcon.GetSymbolObject().gameObject.transform.localScale = Vector3.one;
								});
							slotIcon.GetSpriteAnimator().Play("" + MYSTERY_WILD);
						});
					}
				}
			}
		}

		/// <summary>
		/// Resets every placeholder first, so repeated calls never leave stale ones showing. Each
		/// MYSTERY_WILD cell then has its real symbol scaled to zero and its placeholder shown,
		/// playing the animation named by subFeatureSymbol.
		/// </summary>
		private void RandomMysteryWildSymbol()
		{
			CleanFakeSym();
			
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					int icon = reelManager[i].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j);
					SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

					if (icon == MYSTERY_WILD)
					{
						var fakeSym = slotIcon.transform.Find("fakeSym").gameObject;
						slotIcon.GetSymbolObject().transform.localScale = new Vector3(0, 0, 0);
						fakeSym.transform.localScale = new Vector3(1, 1, 1);
						fakeSym.GetComponent<tk2dSpriteAnimator>().Play("" + subFeatureSymbol);
					}
				}
			}
		}

		/// <summary>
		/// Every icon on every reel is expected to carry children named fakeSym and ShouParticle.
		/// </summary>
		private void CleanFakeSym()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
					slotIcon.transform.Find("fakeSym").gameObject.transform.localScale = new Vector3(0, 0, 0);
					slotIcon.transform.Find("ShouParticle").gameObject.SetActive(false);
				}
			}
		}
	}
}
