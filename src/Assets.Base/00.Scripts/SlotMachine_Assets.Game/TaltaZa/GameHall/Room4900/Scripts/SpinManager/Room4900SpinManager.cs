/*
 * Customizes the shared reel-spin flow for one room around a respin counter, nextRespin, which is
 * refreshed from the JSON of every spin and login result. That counter decides which reels stay
 * locked, which background music plays, what the respin display shows and whether the bet is
 * deducted. Before the reels stop, PreparingReelStop runs a random door-glow pass and then
 * DetectWildReel, whose returned delay holds the stop while trail and mask animations play on
 * wildReels. After the stop, ResultPresentation locks reels holding icon 61, shows fake overlays
 * and sequences the win, big-win and win-line presentation. reelManager, wildReels and
 * fakeWildReels share one reel index, and playControllerV5.disableInstantStop is switched on
 * around each animated phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DuloGames.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using Shell.Stucture;
using Integrate;
using UnityEngine.SceneManagement;

namespace ValbeTia.SlotMachine
{
	public class Room4900SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Hidden in Awake and ResetSpinStatus, and shown while all wins are displayed, either
		/// directly after a normal win or after a big win closes.
		/// </summary>
		[SerializeField] private GameObject dimObject;

		public GameObject preFreeSpin;
		public GameObject[] fakeWildReels;
		public Room4900RaReelManager[] wildReels;
		/// <summary>
		/// The last three rolls made by IsRandomDoorGlow; as serialized fields they stay visible in
		/// the Inspector.
		/// </summary>
		[SerializeField] private int rand1 = 0;
		[SerializeField] private int rand2 = 0;
		[SerializeField] private int rand3 = 0;
		[SerializeField] private Vector3 rowContainWild = Vector3.zero;
		/// <summary>
		/// Rebuilt by DetectWildReel on every stop, listing reels with icon 61 whose wildReels
		/// entry is not already locked.
		/// </summary>
		[SerializeField] private List<int> reelWildList = new List<int>();
		/// <summary>
		/// Rebuilt by DetectWildReel and cleared by ResetSpinStatus; CanDoClimaxEffectCondition
		/// reads it to block the climax when reel 4 is listed.
		/// </summary>
		[SerializeField] private List<int> reelHighPayList = new List<int>();
		[SerializeField] private List<int> reelGlowList = new List<int>();
		private Room4900AudioManager room4900audioManager;

		private ValbeTia.SlotMachine.Controller.PlayControllerManagerV5 playControllerV5;

		/// <summary>
		/// Both managers are found by scene search, so each must exist in the scene, or later
		/// member access throws NullReferenceException; overlays are hidden before the base setup
		/// runs.
		/// </summary>
		protected override void Awake ()
		{
			room4900audioManager = GameObject.FindObjectOfType<Room4900AudioManager> ();
			dimObject.SetActive (false);
			playControllerV5 = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Controller.PlayControllerManagerV5> ();
			ResetFakeWildReel ();
			base.Awake ();
		}

		protected override bool CheckRespin ()
		{
			return nextRespin > 0;
		}

		/// <summary>
		/// Runs after the reels stop and ends, on most paths, in OnFinishPlayWinLineAnimation. The
		/// exceptions are the jackpot path and the big-win path, where OnBigWinFinish continues the
		/// sequence.
		/// </summary>
		protected override IEnumerator ResultPresentation (SpinManager.Type spinType)
		{
			// Instant stop stays disabled for the whole presentation and is turned back on in
			// GetSpinInfo when the next spin starts.
			playControllerV5.disableInstantStop = true;
			EnableClimaxObject (false, 3);
			// Any reel with icon 61 in any row is locked and gets its overlay. The lock holds
			// until ResetSpinStatus runs with nextRespin at 0.
			for (int i = 0; i < reelManager.Length; i++) {
				if (IsWildReel (i)) {
					reelManager [i].isReelLocked = true;
					ActiveFakeWildReel (i);
				}
				wildReels [i].ActiveReelDarkBlue (false);
				wildReels [i].ResetMaskImage ();
			}
			// Shifts the last-row symbol of each reel to z = -0.07; ResetSpinStatus puts it back
			// to 0.
			ShowSymbol (-0.07f);
			if (nextRespin == 0) {
				wildReels [0].SetRespinAmount (nextRespin);
				wildReels [0].ActiveRespinAmountObject (false);
			}

			SpecialEventChecking (spinType);
			// A jackpot ends the presentation here without calling OnFinishPlayWinLineAnimation.
			if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) {
				yield break;
			}
			if (spinType == SpinManager.Type.FreeSpin) {
				SlotMachineEvent.DoUpdateFreeSpinDisplay (slotdata);
			}
			if (totalCoinsWin > 0) {
				yield return new WaitForSeconds (0.2f);
				// inBigWin is set only here, and it also gates the win sound and the all-wins
				// display further down.
				bool inGameBigwin = IsBigWin (currentMode, totalCoinsWin);
				if (inGameBigwin) {
					inBigWin = true;
					yield return new WaitForSeconds (bigWinHoldTime);
				}

				//Play All Win Coins Animation
				if (slotdata.totalWinOfAKind == 5) {
					StartCoroutine (UpdateCoinLoop (2.5f));
				} else {
					StartCoroutine (UpdateCoinLoop (0.2f));
				}

				float timerFiveKind = 0;
				timerFiveKind = reelsLineManager.CheckFiveOfAKind (winningSymbolsList);

				if (currentSlotMachine is ISupportCustomAudioV2) {
					((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2 ().FiveOfAKindSfx ();
				}

				// CheckFiveOfAKind returns the animation length; the wait adds 0.5 s, so 2 s
				// becomes 2.5 s.
				if (timerFiveKind > 0) {
					yield return new WaitForSeconds (timerFiveKind + 0.5f);
				}

				//Play win audio..
				if (currentSlotMachine is ISupportCustomAudioV2) {
					if (!inBigWin) {
						((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2 ().GeneralWinSfx ();
					}
				}
				// On a big win the dim and all-wins display are skipped here and are shown later
				// by OnBigWinFinish.
				if (!inBigWin) {
					dimObject.SetActive (true);
					ShowAllWins ();
					PlayHighSymbolSfx ();
				}

				DimNotWinningIcon ();
				if (inGameBigwin) {
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent (true);
					currentSlotMachine.ShowBigWin ();
				}
				// This branch is taken only for a plain spin with no respin pending, no auto spin
				// and no bonus, so only then can the win lines cycle.
				if (spinType == SpinManager.Type.Spin && nextRespin == 0 && IsAutoSpinAvailable () == false && slotdata.bonusAmount == 0) {
					if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0) {
						SM_PlayControllerManager.ShowSpinButton (0.3f);
					}

					if (inGameBigwin == false) {
						if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0) {
							OnFinishPlayWinLineAnimation ();
						} else if (slotdata.winLineCount > 0) {
							// nextRespin is checked again after the 2 s wait before the win-line
							// cycle starts.
							yield return new WaitForSeconds (2f);
							if (nextRespin == 0) {
								PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
							} else {
								OnFinishPlayWinLineAnimation ();
							}
						}
					}
				} else {
					// Covers free spins, pending respins, auto spin and bonus. When no win lines
					// exist, it waits out the symbol animation before finishing.
					if (slotdata.winLineCount == 0) {
						yield return new WaitForSeconds (symbolAnimationTime);
					}
					if (inGameBigwin == false) {
						OnFinishPlayWinLineAnimation ();
					}
				}
			} else {
				OnFinishPlayWinLineAnimation ();
			}
		}

		/// <summary>
		/// Locks are cleared only once respins run out, so reels locked during a respin sequence
		/// stay locked across it.
		/// </summary>
		public override void ResetSpinStatus ()
		{
			if (nextRespin == 0) {
				for (int i = 0; i < reelManager.Length; i++) {
					reelManager [i].isReelLocked = false;
				}
			}
			ShowSymbol (0);
			dimObject.SetActive (false);
			reelHighPayList = new List<int> ();
			base.ResetSpinStatus ();
		}

		/// <summary>
		/// Way slots highlight the winning symbols, and line slots show every winning line; the
		/// returned value is the display duration.
		/// </summary>
		protected override float ShowAllWins ()
		{
			Debug.Log ("Show All Winning Symbols");
			SlotMachineEvent.DoUpdateAllWinLine ();
			float duration = 0;
			if (isWaySlot) {
				duration = reelsLineManager.ShowWinningSymbols (winningSymbolsList);
			} else {
				duration = reelsLineManager.ShowAllWinLines (winningLineList);
			}
			return duration;
		}

		/// <summary>
		/// Empty override, so the base implementation does not run for this room.
		/// </summary>
		protected override void SyncReSpinData (int respin)
		{
		}

		/// <summary>
		/// Empty override, so the base free-spin sync does not run here.
		/// </summary>
		protected override void SyncFreeSpinInfo ()
		{
		}

		public override void ProcessServerSpinData (string rawJsonData)
		{
			// nextRespin is updated before the base parses the spin, so overrides called from the
			// base see the new count.
			ProcessServerNextRespin (rawJsonData);
			base.ProcessServerSpinData (rawJsonData);
		}

		/// <summary>
		/// Restores a pending respin state on login. Overlays are cleared and reapplied for reels
		/// with icon 61, those reels are locked only if respins remain, and the spin button is
		/// disabled whenever at least one such reel exists.
		/// </summary>
		public override void ProcessLoginLastResult (string jsonData)
		{
			ProcessServerNextRespin (jsonData);
			base.ProcessLoginLastResult (jsonData);
			ResetFakeWildReel ();
			wildReels [0].SetRespinAmount (nextRespin);
			for (int i = 0; i < reelManager.Length; i++) {
				if (IsWildReel (i)) {
					ActiveFakeWildReel (i);
					if (nextRespin > 0) {
						reelManager [i].isReelLocked = true;
					} else {
						reelManager [i].isReelLocked = false;
					}
					SM_PlayControllerManager.DisableSpinButton ();
				}
			}
		}

		protected override IEnumerator GetSpinInfo (SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
			// Re-enables instant stop that was disabled during the previous presentation.
			playControllerV5.disableInstantStop = false;
			if (nextRespin > 0) {
				room4900audioManager.PlayRespinBGM ();
			}
			if (nextRespin == 0) {
				room4900audioManager.PlayNormalBGM ();
				wildReels [0].ActiveRespinAmountObject (false);
				CleanWildReel ();
			} else {
				// The display shows one less than nextRespin, so a count of 3 shows 2 while this
				// spin runs.
				wildReels [0].SetRespinAmount (nextRespin - 1);
			}
			// Overlays are hidden 0.5 s after the spin starts, through a LeanTween call tied to
			// this GameObject.
			LeanTween.delayedCall (this.gameObject, 0.5f, ResetFakeWildReel);
			yield return StartCoroutine (base.GetSpinInfo (spinType, delay));
		}

		/// <summary>
		/// Waits 1 s, then starts a default spin with no delay; the new coroutine is not awaited.
		/// </summary>
		protected override IEnumerator RunBonusSpinAnimation ()
		{
			yield return new WaitForSeconds (1);

			//Start spin...
			StartCoroutine (GetSpinInfo ());
		}

		/// <summary>
		/// The steps run in order: door glow, then the DetectWildReel delay (0, 3, 4 or 6 s), then
		/// clearing of the dark backgrounds, then the quick-spin wait, and last the stop.
		/// </summary>
		protected override IEnumerator PreparingReelStop (SpinManager.Type spinType)
		{
			Debug.Log ("<color=cyan>Prepare Reel Stop!</color>");
			yield return StartCoroutine (RandomActiveDoorGlow ());
			yield return new WaitForSeconds (DetectWildReel ());
			playControllerV5.disableInstantStop = false;

			CleanDarkBlueBg ();

			float waitTime = GetWaitTimeIfQuickSpin ();
			yield return new WaitForSeconds (waitTime);
			stopReelCo = StopReelAnimation ();
			yield return StartCoroutine (stopReelCo);

			onReelStoppedCo = StartCoroutine (OnReelStopped (spinType));
		}

		protected override void OnThisReelStop (GameObject slotReelObject, int index)
		{
			// Checked only when the reel at index 3 stops. Icons 3 and 5 are each tested on reels
			// 0 and 2, so both highlights can turn on together.
			if (index == 3) {
				if (IsHighLightReel (0, 3) && IsHighLightReel (2, 3)) {
					EnableClimaxObject (true, 3);
				}
				if (IsHighLightReel (0, 5) && IsHighLightReel (2, 5)) {
					EnableClimaxObject (true, 5);
				}
			}
		}

		/// <summary>
		/// True if any row of the queued result on that reel equals the icon.
		/// </summary>
		private bool IsHighLightReel (int reelIndex, int icon)
		{
			for (int i = 0; i < currentSlotMachine.Rows (); i++) {
				if (reelManager [reelIndex].GetQueuedIconResult (i) == icon) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Covers every reel except the last. Enabling plays the animation named after the code,
		/// for example "3", and scales matching highlights to one. Disabling zeroes every highlight
		/// whatever its code. Symbols without a HighLightObject child are skipped.
		/// </summary>
		private void EnableClimaxObject (bool isEnable = true, int symbolCode = 3)
		{
			if (isEnable) {
				for (int reelIndex = 0; reelIndex < reelManager.Length - 1; reelIndex++) {
					for (int i = 0; i < currentSlotMachine.Rows (); i++) {
						SlotIconManager sl = reelManager [reelIndex].GetSlotIconManagerOnRow (i);
						if (sl.Icon == symbolCode && sl.gameObject.transform.Find ("HighLightObject") != null) {
							sl.gameObject.transform.Find ("HighLightObject").transform.Find ("symbol").GetComponent<tk2dSpriteAnimator> ().Play (symbolCode.ToString ());
							sl.gameObject.transform.Find ("HighLightObject").transform.localScale = Vector3.one;
						}
					}
				}
			} else {
				for (int reelIndex = 0; reelIndex < reelManager.Length - 1; reelIndex++) {
					for (int i = 0; i < currentSlotMachine.Rows (); i++) {
						SlotIconManager sl = reelManager [reelIndex].GetSlotIconManagerOnRow (i);
						if (sl.gameObject.transform.Find ("HighLightObject") != null) {
							sl.gameObject.transform.Find ("HighLightObject").transform.localScale = Vector3.zero;
						}
					}
				}
			}
		}

		/// <summary>
		/// The waits total 3.5 s (1.5 + 0.5 + 1.5) before auto spin stops and the bonus popup
		/// opens; ShowSymbol() runs 1 s after that.
		/// </summary>
		protected override IEnumerator EnterBonusGameEffect ()
		{
			SlotMachineEvent.DoInputDisabled (true);
			StopIconAnimate ();
			yield return new WaitForSeconds (1.5f);
			HighLightBonusSymbol ();
			yield return new WaitForSeconds (0.5f);
			reelsLineManager.CancelWinLineCoroutine ();
			audioMixerManager.MiscellaneousSfx (audioMixerManager.clip.bonusSlotSfx);
			GetReelSymbolsDoAnimation (SpinManager.ReelAnimation.Bonus);
			yield return new WaitForSeconds (1.5f);

			AutoSpinStopFunction ();
			enterBonusMode = true;
			audioMixerManager.EnterBonus ();
			PopUpManagerV2.GetInstance ().PlayBonusPopup ();

			LeanTween.delayedCall (this.gameObject, 1, () => {
				ShowSymbol ();
			});

			Debug.Log ("bonus is active!");
		}

		/// <summary>
		/// True when any row on the reel holds icon 61; ResultPresentation, DetectWildReel and
		/// ProcessLoginLastResult all use it.
		/// </summary>
		private bool IsWildReel (int reelIndex)
		{
			for (int i = 0; i < currentSlotMachine.Rows (); i++) {
				if (reelManager [reelIndex].GetQueuedIconResult (i) == 61) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the last row is moved, and that symbol must be a Room4900SymbolManager, or the cast
		/// throws InvalidCastException.
		/// </summary>
		private void ShowSymbol (float posZ = 0)
		{
			for (int i = 0; i < reelManager.Length; i++) {
				int rowEnd = currentSlotMachine.Rows () - 1;
				Room4900SymbolManager sm = (Room4900SymbolManager)reelManager [i].GetSlotIconManagerOnRow (rowEnd);
				sm.SetLayerAndPosition (posZ);
			}
		}

		/// <summary>
		/// Every row must hold 201 or 202. For rows {201, 202, 201} the result is true, while a
		/// single other icon returns false at once.
		/// </summary>
		private bool IsHighPayReel (int reelIndex)
		{
			bool isHighPayReel = true;
			for (int i = 0; i < currentSlotMachine.Rows (); i++) {
				isHighPayReel &= (reelManager [reelIndex].GetQueuedIconResult (i) == 201 || reelManager [reelIndex].GetQueuedIconResult (i) == 202);
				if (isHighPayReel == false) {
					return false;
				}
			}
			return isHighPayReel;
		}

		/// <summary>
		/// Each roll is 1 to 4, so all three match with odd 4/64, which is 1/16; the glow never
		/// fires while nextRespin is 3.
		/// </summary>
		private bool IsRandomDoorGlow ()
		{
			rand1 = Random.Range (1, 5);
			rand2 = Random.Range (1, 5);
			rand3 = Random.Range (1, 5);

			if (rand1 == rand2 && rand2 == rand3 && nextRespin != 3) {
				return true;
			}
			return false;
		}

		private void ActiveDarkBlueBg ()
		{
			for (int index = 0; index < reelManager.Length; index++) {
				wildReels [index].ActiveReelDarkBlue (true);
			}
		}

		/// <summary>
		/// Returns the delay before the reels stop. During respins it is 6 s with new wild reels or
		/// 3 s without them; otherwise it is 4 s with high-pay reels or 0.
		/// </summary>
		private float DetectWildReel ()
		{
			float timeReelDelayStop = 0;
			reelWildList = new List<int> ();
			reelHighPayList = new List<int> ();
			if (nextRespin > 0) {
				timeReelDelayStop = 6;
				playControllerV5.disableInstantStop = true;
				for (int i = 0; i < reelManager.Length; i++) {
					// Reels whose wildReels entry already reports a lock are left out, so only new
					// wild reels animate.
					if (IsWildReel (i) && !wildReels [i].isRaReelLock ()) {
						reelWildList.Add (i);
					}

					if (IsHighPayReel (i)) {
						reelHighPayList.Add (i);
					}
				}

				if (reelHighPayList.Count > 0) {
					ActiveDarkBlueBg ();
					for (int i = 0; i < reelHighPayList.Count; i++) {
						for (int j = 0; j < currentSlotMachine.Rows (); j++) {
							// Each row mask gets 201 when the row holds 201; every other row gets
							// 202, which IsHighPayReel already guarantees.
							if (reelManager [reelHighPayList [i]].GetQueuedIconResult (j) == 201) {
								wildReels [reelHighPayList [i]].SetMaskImage (j, 201);
							} else {
								wildReels [reelHighPayList [i]].SetMaskImage (j, 202);
							}

							StartCoroutine (wildReels [reelHighPayList [i]].StartMaskAnimation ());
						}
					}
				}
						
				if (reelWildList.Count == 0) {
					timeReelDelayStop = 3;
				} else {
					ActiveDarkBlueBg ();
					for (int i = 0; i < reelWildList.Count; i++) {
						// Each trail animation receives the current respin count.
						StartCoroutine (wildReels [reelWildList [i]].AnimateTrailPos (nextRespin));
					}
				}
			} else {
				for (int i = 0; i < reelManager.Length; i++) {
					if (IsHighPayReel (i)) {
						reelHighPayList.Add (i);
					}
				}

				if (reelHighPayList.Count > 0) {
					timeReelDelayStop = 4;
					playControllerV5.disableInstantStop = true;
					ActiveDarkBlueBg ();
					// The high-pay sound plays only outside respins, and only when at least one
					// reel fully qualifies.
					room4900audioManager.PlayHighPayReelSfx ();
					for (int i = 0; i < reelHighPayList.Count; i++) {
						for (int j = 0; j < currentSlotMachine.Rows (); j++) {
							if (reelManager [reelHighPayList [i]].GetQueuedIconResult (j) == 201) {
								wildReels [reelHighPayList [i]].SetMaskImage (j, 201);
							} else {
								wildReels [reelHighPayList [i]].SetMaskImage (j, 202);
							}
						}
						StartCoroutine (wildReels [reelHighPayList [i]].StartMaskAnimation ());
					}
				}
			}

			return timeReelDelayStop;
		}

		/// <summary>
		/// When the random glow fires, each unlocked reel is lit in turn with 1 s between glows;
		/// afterwards backgrounds are cleared and instant stop is re-enabled. Otherwise it only
		/// waits 0.01 s.
		/// </summary>
		private IEnumerator RandomActiveDoorGlow ()
		{
			reelGlowList = new List<int> ();
			float timeWait = 0.1f;
			if (IsRandomDoorGlow ()) {
				playControllerV5.disableInstantStop = true;
				timeWait = 1;
				ActiveDarkBlueBg ();
				for (int index = 0; index < wildReels.Length; index++) {
					if (!wildReels [index].isRaReelLock ()) {
						reelGlowList.Add (index);
					}
				}

				for (int i = 0; i < reelGlowList.Count; i++) {
					// Picks a random position in the candidate list to light next.
					int j = Random.Range (0, reelGlowList.Count);
					wildReels [reelGlowList [j]].ActiveReelGlow (true);
					reelGlowList.Remove (j);
					yield return new WaitForSeconds (timeWait);
				}
				CleanDarkBlueBg ();
				playControllerV5.disableInstantStop = false;
			} else {
				timeWait = 0.01f;
				yield return new WaitForSeconds (timeWait);
			}
		}

		/// <summary>
		/// Sorting order 2 lifts the overlay armature, and ResetFakeWildReel sets it back to 0.
		/// </summary>
		private void ActiveFakeWildReel (int index)
		{
			fakeWildReels [index].SetActive (true);
			fakeWildReels [index].GetComponent<DragonBones.UnityArmatureComponent> ().sortingOrder = 2;
		}

		private void CleanDarkBlueBg ()
		{
			for (int i = 0; i < wildReels.Length; i++) {
				wildReels [i].ActiveReelDarkBlue (false);
				wildReels [i].ActiveReelGlow (false);
			}
		}

		/// <summary>
		/// Only overlays active in the hierarchy are reset and hidden.
		/// </summary>
		private void ResetFakeWildReel ()
		{
			for (int i = 0; i < fakeWildReels.Length; i++) {
				if (fakeWildReels [i].gameObject.activeInHierarchy == true) {
					fakeWildReels [i].GetComponent<DragonBones.UnityArmatureComponent> ().sortingOrder = 0;
					fakeWildReels [i].SetActive (false);
				}
			}
		}

		private void CleanWildReel ()
		{
			for (int i = 0; i < wildReels.Length; i++) {
				wildReels [i].ActiveWildObject (false);
			}
		}

		public int NextRespinCount ()
		{
			return this.nextRespin;
		}

		/// <summary>
		/// Adds, row by row, one count per jackpot, bonus or scatter icon to the matching ref
		/// counter; other icons are ignored.
		/// </summary>
		protected override void SumSymbolsInThisReel (GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int i = 0; i < currentSlotMachine.Rows (); i++) {
				int winningIcon = currentReelObject.GetComponent<ReelManager> ().GetQueuedIconResult (i);
				switch (winningIcon) {
				//SYMBOL_JACKPOT
				case (int)SM_SlotMath.SYMBOL_CODE.SYMBOL_JACKPOT:
					jackpotIcon += 1;
					break;
				//SYMBOL_BONUS
				case (int)SM_SlotMath.SYMBOL_CODE.SYMBOL_BONUS:
					bonusIconCount += 1;
					break;
				//SYMBOL_SCATTER
				case (int)SM_SlotMath.SYMBOL_CODE.SYMBOL_SCATTER:
					freespinIconCount += 1; 
					break;
				}
			}
		}

		/// <summary>
		/// Counts the earlier reels containing each symbol, then adds the reel that just stopped.
		/// Jackpot is checked before bonus. If reels 0 and 1 hold a jackpot and reel 2 does too,
		/// countSun reaches 3 before the sound-scheme check decides whether to zoom.
		/// </summary>
		protected override void ReelSpinCompleteAction (int index)
		{
			int countScar = 0;
			int countMoon = 0;
			int countSun = 0;
			for (int i = 0; i < index; i++) {
				//Jackpot
				if (reelManager [i].IsReelContains ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_JACKPOT)) {
					countSun += 1;
				}
				//Scatter
				if (reelManager [i].IsReelContains ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_SCATTER)) {
					countScar += 1;
				}
				//Bonus
				if (reelManager [i].IsReelContains ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_BONUS)) {
					countMoon += 1;
				}
			}
			if (reelManager [index].IsReelContains ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_JACKPOT)) {
				countSun += 1;
				if (CommonFunction.CheckCanPlaySoundScheme (index, countSun, 3, ReelPattern.R5_135)) {
					reelManager [index].ZoomSymbolOfType ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_JACKPOT);
				}
			} else if (reelManager [index].IsReelContains ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_BONUS)) {
				countMoon += 1;
				if (CommonFunction.CheckCanPlaySoundScheme (index, countMoon, 3, ReelPattern.R5_135)) {
					reelManager [index].ZoomSymbolOfType ((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_BONUS);
				}
			}
		}

		/// <summary>
		/// The climax is refused when reel 4 is a high-pay reel or the last reel holds a wild.
		/// Otherwise the jackpot count and then the bonus count are tested against a target of 3
		/// for the 1-based reel position.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition (int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			for (int i = 0; i < reelHighPayList.Count; i++) {
				if (reelHighPayList [i] == 4) {
					return false;
				}
			}

            //Check reel contain WILD
            if (reelManager[reelManager.Length - 1].IsReelContains((int)SM_SlotMath.SYMBOL_CODE.SYMBOL_WILD))
            {
                return false;
            }
            if (CommonFunction.CheckCanDoClimax (currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135)) {
				return true;
			} else if (CommonFunction.CheckCanDoClimax (currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R5_135)) {
				return true;
			}
			return false;
		}
		protected override void UpdatePlayerBalanceAfterSpin ()
		{
			// The bet is deducted from the local balance only when no respin is pending; otherwise
			// the balance stays unchanged.
			if (nextRespin == 0) {
				AdaptiveGameManager.Instance.loginData.coinBalance -= slotdata.totalBet;	
			} else {
				AdaptiveGameManager.Instance.loginData.coinBalance = AdaptiveGameManager.Instance.loginData.coinBalance;
			}
		}

		protected override void OnBigWinFinish (bool isShow)
		{
			#region ON FINISH BIG WIN ACTION
			// Runs when the big-win display closes with a win. After 0.1 s it shows all wins, and
			// after symbolAnimationTime more it stops the icon animations and finishes the
			// win-line step.
			if (!isShow && totalCoinsWin > 0) {
				if (currentSlotMachine is ICustomAudioV2) {
					((ICustomAudioV2)currentSlotMachine).AllWinSfx ();
				}
				StartCoroutine (OnCompleteAction (0.1f, () => {
					dimObject.SetActive (true);
					ShowAllWins ();
					DimNotWinningIcon ();
					completeActionCO = StartCoroutine (OnCompleteAction (symbolAnimationTime, () => {
						StopIconAnimate ();
						EnableFreeSpinButton ();
						if (slotdata.winLineCount != 0) {
							if (IsAutoSpinAvailable () == false && nextRespin == 0) {
								PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
							}
							else {
								OnFinishPlayWinLineAnimation ();
							}
						} else {
							OnFinishPlayWinLineAnimation ();
						}
						// While respins remain, the play panel is disabled instead of showing the
						// spin button.
						if (nextRespin == 0) {
							SM_PlayControllerManager.ShowSpinButton (REEL_WAIT_TIME);
						} else {
							currentSlotMachine.playController.DoDisablePlayControlPanel (true);
						}
					}));
				}));
			}
			#endregion
		}
	}
}
