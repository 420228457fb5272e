/*
 * Runs one slot room's reel-stop and result flow on top of ReelSpinManagerV3 by overriding its
 * hooks. Each reel stop counts certain icons on that reel and the earlier reels and zooms them,
 * and the symbol counts also decide the climax effect. After the reels stop, ResultPresentation
 * plays the fish feature when subFeatureType is above zero, then puts back any fake symbols, then
 * plays the win, big-win and win-line steps. The wild-row vector and the top/mid/btm flags are set
 * during a result and cleared by ResetSpinStatus. ResultPresentation sets the instant-stop lock on
 * the play controller, and GetSpinInfo releases it at the start of the next spin.
 */
using UnityEngine;
using System.Collections;
using System;

using SimpleJSON;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class Room4700SpinManager : ReelSpinManagerV3 
	{
		#region EffectObject Feature
		[SerializeField] private GameObject[] goldFishEffects;
		/// <summary>
		/// One flag per row: x, y and z are set to 1 when row 0, 1 or 2 holds icon 8021 on any
		/// reel.
		/// </summary>
		[SerializeField] private Vector3 rowContainWild = Vector3.zero;
		public GameObject preFreeSpin;
		public GameObject baseSpinFrame;
		public GameObject freeSpinFrame;
		public Canvas[] lotusObjects;
		bool isFirstTime = true;

		/// <summary>
		/// Set only to true by DetermineRowHaveWild and cleared in ResetSpinStatus, so they keep
		/// their value until the spin status is reset.
		/// </summary>
		[SerializeField] private bool topWild;
		[SerializeField] private bool midWild;
		[SerializeField] private bool btmWild;

		private Room4700AudioManager room4700audioManager;
		private PlayControllerManagerV5 playControllerV5;
		private FreeSpinControllerV4 freeSpinControllerV4;
		private Room4700FishAnimation fishFeature;

		private bool disableInstantStop;
		/// <summary>
		/// Finds the scene singletons before base.Awake runs, so they are already set when the base
		/// setup runs.
		/// </summary>
		protected override void Awake()
		{
			room4700audioManager = FindObjectOfType<Room4700AudioManager> ();
			fishFeature = FindObjectOfType<Room4700FishAnimation> ();
			playControllerV5 = FindObjectOfType<PlayControllerManagerV5> ();
			freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4> ();

			base.Awake ();
		}

		/// <summary>
		/// Presents a finished spin. If there is a jackpot with an amount above zero, it stops
		/// after the fake-symbol reset and leaves the rest to other code. With no coins won it only
		/// calls OnFinishPlayWinLineAnimation. Otherwise it starts the coin count-up, holds for a
		/// big win, waits for the five-of-a-kind effect, shows the wins and dims the other icons,
		/// and then either plays the win lines or finishes.
		/// </summary>
		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			SpecialEventChecking(spinType);
			// Locks instant stop while the result plays; GetSpinInfo unlocks it for the next spin.
			playControllerV5.disableInstantStop = true;
			int totalRowHaveWild = 0;

			if (subFeatureType > 0) {
				CheckWildInRow ();
				totalRowHaveWild = DetermineRowHaveWild ();
				yield return StartCoroutine(DisplayFishAnimation (totalRowHaveWild));
			}
			// Runs even when the fish feature did not play, so any FakeSym swap made by SetFake is
			// undone before wins are shown.
			ResetFakeSym ();
			if(jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
				yield break;

			if(spinType == SpinManager.Type.FreeSpin) SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);

			if(totalCoinsWin > 0) 
			{
				yield return new WaitForSeconds(0.2f);
				// The coin count-up runs 2.5 seconds when totalWinOfAKind is 5, otherwise 0.2
				// seconds.
				if(slotdata.totalWinOfAKind == 5) StartCoroutine(UpdateCoinLoop(2.5f));
				else StartCoroutine(UpdateCoinLoop(0.2f));
				bool bigWin = IsBigWin(currentMode,totalCoinsWin);
				
				if(bigWin) 
				{ 
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}

				float fiveOfAKindTime = 0;
				fiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
				if(currentSlotMachine is ISupportCustomAudioV2)
					((ISupportCustomAudioV2) currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();

				if(fiveOfAKindTime > 0)
				{
					// The extra half second is added to the length that CheckFiveOfAKind returns,
					// e.g. 1.5 gives a 2-second wait.
					yield return new WaitForSeconds(fiveOfAKindTime+0.5f);
				}
			
				if(currentSlotMachine is ISupportCustomAudioV2 && !inBigWin) 
					((ISupportCustomAudioV2) currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
				
				if(!inBigWin)
				{
					ShowAllWins(); PlayHighSymbolSfx();
				}
				
				DimNotWinningIcon();
				
				if(bigWin) 
				{ 
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}
						
				// This is a manual base-game spin with no respin left and auto spin not available.
				// Only then is the spin button shown and the win-line loop run. Every other case
				// finishes straight away, or after symbolAnimationTime when there are no win
				// lines.
				if(spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					if(currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
						SM_PlayControllerManager.ShowSpinButton(0.3f);
					if(!bigWin) 
					{
						if(slotdata.freeSpinTotalCount <= 0 && slotdata.bonusAmount <= 0 && slotdata.winLineCount == 0) 
						{
							OnFinishPlayWinLineAnimation();
						}
						else if(slotdata.winLineCount > 0) 
						{
							yield return new WaitForSeconds(2f);
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
					}
				}
				else
				{
					if(slotdata.winLineCount == 0) yield return new WaitForSeconds(symbolAnimationTime);
					if(!bigWin) OnFinishPlayWinLineAnimation();
				}
			}
			else	//case for: totalCoinsWin == 0
			{
				OnFinishPlayWinLineAnimation();
			}
		}

		/// <summary>
		/// Overrides the base with an empty body, so no free-spin info is synced in this room.
		/// </summary>
		protected override void SyncFreeSpinInfo()
		{
			
		}

		/// <summary>
		/// Plays the lead-in to free spins with input disabled and the win total reset. After
		/// REEL_WAIT_TIME it highlights the free-spin symbols and waits FreeSpinTimeDelay, then
		/// hides the play controls, stops auto spin and opens the feature popup. In NORMAL mode it
		/// opens the free-spin selection, fades the BGM and switches the mode to BONUS. In any
		/// other mode it only plays the transition sound and the free-spin popup.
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

			GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
			yield return new WaitForSeconds(FreeSpinTimeDelay());

			SM_PlayControllerManager.Show(false);
			AutoSpinStopFunction();
			enterFreeSpinMode = true;
			audioMixerManager.StopAudioSourceSFX();

			SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
			if (currentMode == SlotMachineCore.GameMode.NORMAL)
			{
				PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
				((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
				SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL,SlotMachineCore.GameMode.BONUS);
			}
			else
			{
				
				room4700audioManager.PlayFreeSpinTransSfx();
				PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
			}

			Debug.Log("freespin is active!");
		}

		/// <summary>
		/// Swaps in the free-spin frame, hides the toast by scaling it to zero and switches to the
		/// free-win BGM, and only then runs the base free-spin setup.
		/// </summary>
		public override void EnterFreeSpinMode()
		{
			baseSpinFrame.SetActive (false);
			freeSpinFrame.SetActive (true);
			((SlotRoom4700LakeOfMysteryPearl)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0,0,0);

			((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm,true);

			if(preFreeSpin != null) 
			{
				preFreeSpin.SetActive(false);
			}

			base.EnterFreeSpinMode();
		}
		
		/// <summary>
		/// Mirrors EnterFreeSpinMode: it clears totalCoinsWin and freeType, brings back the base
		/// frame and the toast scale, and restores the normal BGM before the base exit logic runs.
		/// </summary>
		public override void ExitFreeSpinMode()
		{
			totalCoinsWin = 0;
			freeType = 0;
			baseSpinFrame.SetActive (true);
			freeSpinFrame.SetActive (false);
			((SlotRoom4700LakeOfMysteryPearl)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1,1,1);

			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
		
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			
			((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm,true);
			
			base.ExitFreeSpinMode();
		}
		#endregion

		/// <summary>
		/// Reads the queued result for each row of one reel and puts each cell into at most one
		/// counter: icon 5 counts as jackpot, 3 as bonus and 25 as free spin.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject,ref int bonusIconCount,ref int freespinIconCount,ref int jackpotIcon)
		{
			for(int icon_index = 0 ; icon_index < currentSlotMachine.Rows() ; icon_index++)
			{
				int newIcon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(icon_index);
				
				if(newIcon == 5) // count for jackpot icon
				{ 
					jackpotIcon++;
				}
				else if(newIcon == 3) // count for triple bonus icon
				{ 
					bonusIconCount++;
				}
				else if(newIcon == 25) // count for free spin icon
				{ 
					freespinIconCount++;
				}
			}		
		}

		
		/// <summary>
		/// Counts how many reels before this one contain each icon, then adds this reel. For
		/// example, when reels 0 and 1 both hold 25 and reel 2 stops with 25, scatterCounter
		/// becomes 3 and is checked against 3 with R5_12345. Because of the else-if, a reel holding
		/// both 5 and 25 is only checked for 5.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
			int scatterCounter = 0;	
			int bonusCounter = 0;
			int jackpotCounter = 0;

			for(int i=0; i < index; i++)
			{
				if(reelManager[i].IsReelContains(5)) jackpotCounter++;
				if(reelManager[i].IsReelContains(25)) scatterCounter++;
				if(reelManager[i].IsReelContains(3)) bonusCounter++;
			}
			if(reelManager[index].IsReelContains(212)) {
				reelManager[index].ZoomSymbolOfType(212);

			}
			// The feature row is 3 minus subFeatureType: 1 gives row 2, 2 gives row 1 and 3 gives
			// row 0. Icon 8021 in that row on reel 2 gets the 212 zoom.
			if (subFeatureType > 0) {
				for (int i = 0; i < currentSlotMachine.Rows(); i++) {
					SlotIconManager iconManager = slotReelsObject [2].GetComponent<ReelManager> ().GetSlotIconManagerOnRow (i);
					if(i == 3-subFeatureType && iconManager.Icon == 8021) reelManager[2].ZoomSymbolOfType(212);
				}
			}

			if(reelManager[index].IsReelContains(5))
			{
				jackpotCounter++;
				if(CommonFunction.CheckCanPlaySoundScheme(index,jackpotCounter,2,ReelPattern.R5_15)) reelManager[index].ZoomSymbolOfType(5);
			}
			else if(reelManager[index].IsReelContains(25))
			{
				
				scatterCounter++;
				if(CommonFunction.CheckCanPlaySoundScheme(index,scatterCounter,3,ReelPattern.R5_12345)) reelManager[index].ZoomSymbolOfType(25);
			}
		
		}
		
		

		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon,int totalFreeSpinIcon,int totalJackpotIcon,int currentReelIndex)
		{
			
			// The checks get a reel count, not an index: after reel index 1 stops, 2 is passed.
			// The jackpot check needs 2 icons on R5_15 and the free-spin check needs 3 on
			// R5_12345.
			if(CommonFunction.CheckCanDoClimax(currentReelIndex+1,totalJackpotIcon,2,ReelPattern.R5_15)) 
				return true;
			else if(CommonFunction.CheckCanDoClimax(currentReelIndex+1,totalFreeSpinIcon,3,ReelPattern.R5_12345))
				return true;
			return false;
		}

		#region EffectObject Feature
		/// <summary>
		/// Runs only when the big-win display closes and coins were won. After 0.1 seconds it shows
		/// the wins. After symbolAnimationTime it stops the icon animations and enables the
		/// free-spin button. It then plays the win lines if there are any and auto spin is not
		/// available, otherwise it finishes. The inner coroutine is stored in completeActionCO.
		/// </summary>
		protected override void OnBigWinFinish(bool isShow)
		{
			if(!isShow && totalCoinsWin > 0)
			{
				if(currentSlotMachine is ICustomAudioV2) ((ICustomAudioV2) currentSlotMachine).AllWinSfx();
				StartCoroutine(OnCompleteAction(0.1f,() => 
				                                {
					ShowAllWins();
					
					DimNotWinningIcon();
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime,() => 
					                                                   {
						StopIconAnimate();
						EnableFreeSpinButton();
						
						if(slotdata.winLineCount != 0 && !IsAutoSpinAvailable()) 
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
		/// Keeps input disabled for the whole feature: it clears old effects, lights the gold fish,
		/// waits half a second, then waits for as long as AnimateFish reports.
		/// </summary>
		protected IEnumerator DisplayFishAnimation(int totalRowHaveWild)
		{
			SlotMachineEvent.DoInputDisabled(true);
			float animationLength = 0;
			CleanUpGoldFishEffect ();
			GoldFishAppearAnimation ();
			yield return new WaitForSeconds (0.5f);
			animationLength = fishFeature.AnimateFish (totalRowHaveWild, topWild, midWild, btmWild);
			yield return new WaitForSeconds (animationLength);
			SlotMachineEvent.DoInputDisabled(false);
		}

		/// <summary>
		/// Rebuilds the row vector from the icons shown on every reel. Only rows 0 to 2 are
		/// recorded, even if Rows() returns more.
		/// </summary>
		private void CheckWildInRow()
		{
			rowContainWild = Vector3.zero;
			for (int j = 0; j < slotReelsObject.Length; j++)
			{
				for (int i = 0; i < currentSlotMachine.Rows(); i++)
				{
					if (slotReelsObject[j].GetComponent<ReelManager>().GetSlotIconManagerOnRow(i).Icon == 8021)
					{
						if (i == 0) rowContainWild.x = 1;
						else if (i == 1) rowContainWild.y = 1;
						else if (i == 2) rowContainWild.z = 1;
					}
				}
			}
		}

		/// <summary>
		/// Turns the row vector into a count and sets the matching flags, e.g. wilds in rows 0 and
		/// 2 return 2 with topWild and btmWild true.
		/// </summary>
		private int DetermineRowHaveWild()
		{
			int whichRow = 0;
			if (rowContainWild.x == 1) 
			{
				whichRow++;
				topWild = true;
			}
			if (rowContainWild.y == 1) 
			{
				whichRow++;
				midWild = true;
			}
			if (rowContainWild.z == 1) 
			{
				whichRow++;
				btmWild = true;
			}

			return whichRow;
		}

		/// <summary>
		/// PlayWildAppearObject will be play the animation for a specific row.
		/// </summary>
		/// <returns>Play the wild appear object animation.</returns>
		/// <param name="rowToAction">Row to determine which row to animate.</param>
		public IEnumerator PlayWildAppearObject(int rowToAction, bool isGoLeft = true)
		{
			yield return new WaitForSeconds(1f);
			if (!isGoLeft)
			{
				for(int i = 0; i < slotReelsObject.Length; i++)
				{
					SlotIconManager iconmanager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowToAction);
					if (iconmanager.Icon == 8021)
					{
						iconmanager.gameObject.transform.Find("WildAppearObject").gameObject.SetActive(true);
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
			else
			{
				for (int i = 4; i >= 0; i--)
				{
					SlotIconManager iconmanager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(rowToAction);
					if (iconmanager.Icon == 8021)
					{
						iconmanager.gameObject.transform.Find("WildAppearObject").gameObject.SetActive(true);
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
		}

		/// <summary>
		/// Only the cell on reel 2 in row 3 minus subFeatureType can get its GoldFishEffect, and
		/// only when it holds 212 or 8021. The glow sound plays either way.
		/// </summary>
		private void GoldFishAppearAnimation()
		{
			for (int j = 0; j < slotReelsObject.Length; j++)
			{
				for(int i = 0 ; i < currentSlotMachine.Rows(); i++)
				{
					ReelManager reelmanager = slotReelsObject[j].GetComponent<ReelManager>();
					SlotIconManager slotIconManager = reelmanager.GetSlotIconManagerOnRow(i);
					if (j == 2 && i == 3-subFeatureType)
					{
						if (slotIconManager.Icon == 212 || slotIconManager.Icon == 8021)
						{
							reelmanager.GetSlotIconManagerOnRow(i).gameObject.transform.Find("GoldFishEffect").gameObject.SetActive(true);
						}
					}
				}
			}
			audioMixerManager.PlaySfx (room4700audioManager.wildGlow, null);
		}

		/// <summary>
		/// Turns off the serialized gold fish effects and every cell's WildAppearObject.
		/// </summary>
		private void CleanUpGoldFishEffect()
		{
			for (int i = 0; i < goldFishEffects.Length; i++)
			{
				goldFishEffects[i].SetActive(false);
			}
			for (int j = 0; j < slotReelsObject.Length; j++)
			{
				for(int i = 0 ; i < currentSlotMachine.Rows(); i++)
				{
					ReelManager reelmanager = slotReelsObject[j].GetComponent<ReelManager>();
					SlotIconManager slotIconManager = reelmanager.GetSlotIconManagerOnRow(i);
					slotIconManager.gameObject.transform.Find ("WildAppearObject").gameObject.SetActive (false);

				}
			}
		}

		/// <summary>
		/// Undoes SetFake on every cell by giving the real symbol a scale of one and the FakeSym a
		/// scale of zero. Scale is used here, not SetActive.
		/// </summary>
		private void ResetFakeSym()
		{
			CleanUpGoldFishEffect ();
			for (int j = 0; j < slotReelsObject.Length; j++)
			{
				for(int i = 0 ; i < currentSlotMachine.Rows(); i++)
				{
					ReelManager reelmanager = slotReelsObject[j].GetComponent<ReelManager>();
					SlotIconManager slotIconManager = reelmanager.GetSlotIconManagerOnRow(i);
					GameObject fakeSym = slotIconManager.gameObject.transform.Find ("FakeSym").gameObject;
					slotIconManager.gameObject.transform.Find ("symbol").transform.localScale = Vector3.one;
					fakeSym.transform.localScale = Vector3.zero;
				}
			}
		}


		/// <summary>
		/// On one reel, hides every 8021 cell's real symbol and plays a random animation from the
		/// list on its FakeSym; Random.Range with int bounds picks an index from 0 to 8. On reel 2
		/// at the feature row, an 8021 cell shows the "212" animation instead. ResetFakeSym
		/// reverses all of this.
		/// </summary>
		public void SetFake(int col)
		{
			int[] possibleIcons = {201, 202, 203, 204, 101, 102, 103, 104, 105};
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				ReelManager reelmanager = slotReelsObject[col].GetComponent<ReelManager>();
				SlotIconManager slotIconManager = reelmanager.GetSlotIconManagerOnRow(i);
				GameObject fakeSym = slotIconManager.gameObject.transform.Find ("FakeSym").gameObject;
				if (slotIconManager.Icon == 8021)
				{
					slotIconManager.gameObject.transform.Find ("symbol").transform.localScale = Vector3.zero;
					fakeSym.transform.localScale = Vector3.one;
					fakeSym.GetComponent<tk2dSpriteAnimator> ().Play (possibleIcons[UnityEngine.Random.Range (0, possibleIcons.Length)].ToString ());
				}
				if (col == 2 && i == 3-subFeatureType)
				{
					SlotIconManager slotIconManager2 = reelmanager.GetSlotIconManagerOnRow(i);
					GameObject fakeSym2 = slotIconManager2.gameObject.transform.Find ("FakeSym").gameObject;
					if (slotIconManager2.Icon == 8021)
					{
						slotIconManager2.gameObject.transform.Find ("symbol").transform.localScale = Vector3.zero;
						fakeSym2.transform.localScale = Vector3.one;
						fakeSym2.GetComponent<tk2dSpriteAnimator> ().Play ("212");
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Releases the instant-stop lock set in ResultPresentation before the base fetches the
		/// next spin.
		/// </summary>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
		{
			playControllerV5.disableInstantStop = false;
			yield return StartCoroutine(base.GetSpinInfo (spinType, delay));
		}
	
			
		#region EffectObject Feature
		/// <summary>
		/// Clears the wild rows, flags, fake symbols and effects before the base reset, so the next
		/// result starts with no feature state.
		/// </summary>
		public override void ResetSpinStatus()
		{
			rowContainWild = Vector3.zero;
			ResetFakeSym ();
			topWild = false;
			midWild = false;
			btmWild = false;

			CleanUpGoldFishEffect ();
			base.ResetSpinStatus();
		}
		#endregion
	}
}
