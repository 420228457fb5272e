/*
 * Runs the spin flow for one slot machine by overriding hooks of ReelSpinManagerV2: reel stop,
 * result presentation, jackpot, free-spin and bonus entry. As each reel stops, OnThisReelStop
 * records whether an expandable wild landed and lets expWild expand it. ResultPresentation then
 * takes one of three routes: the jackpot sequence, the win display, or straight to
 * OnFinishPlayWinLineAnimation. The haveExpandableWild flag and jackpotType carry state between
 * these steps, and ResetSpinStatus clears both before the next spin.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
	public class KiwiSpinManager : ReelSpinManagerV2 
	{
		/// <summary>
		/// The only value BigWinRatio returns; nothing in this class changes it.
		/// </summary>
		private int bigWinRatioKabuki = 10;

		public ExpandableWild expWild;

		[Header ("Sound Clip")]
		public AudioClip bellRingSfx;

		private int bonusCoinsWin;

		/// <summary>
		/// Set by OnThisReelStop and cleared in ResetSpinStatus. When set, ResultPresentation waits
		/// an extra 2 seconds before showing wins.
		/// </summary>
		private bool haveExpandableWild;

		CustomBigWinRoom900 bigWinRoom900;

		/// <summary>
		/// Static event, so subscribers are shared across instances. Handlers receive the jackpot
		/// type, the amount and OnFinishPlayWinLineAnimation as the callback that ends the spin.
		/// </summary>
		public static event JackpotTriggerAction OnTriggerJackpotEventRoom900;

		protected override void Awake ()
		{
			// expWild is initialised and the big-win room is looked up before base.Awake runs.
			expWild.Init ();

			bigWinRoom900 = FindObjectOfType<CustomBigWinRoom900>();
			base.Awake ();
		}

		protected override IEnumerator ResultPresentation (SpinManager.Type spinType)
		{
			
			SpecialEventChecking (spinType);
			Debug.Log ("jackpot type: " + jackpotType);
			// The jackpot route needs a subscriber, a type other than NONE and a positive amount.
			// If any of these is missing, the code falls through to the ordinary win check.
			if(OnTriggerJackpotEventRoom900 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0){

				SlotMachineEvent.DoJackpotEvent (true);
				DoJackpotTriggerEvent ();
			}
			else if(totalCoinsWin > 0)
			{
				if(haveExpandableWild){
					yield return new WaitForSeconds(2f);
				}
				// The delay returned for a five-of-a-kind check is waited out before the total win
				// text is updated.
				float delay = reelsLineManager.CheckFiveOfAKind (winningSymbolsList);
				ShowAllWins ();
				DimNotWinningIcon ();
				SM_AudioManager.Instance.WinLineSfx ();
				yield return new WaitForSeconds (delay);
				SM_PlayControllerManager.Instance.UpdateTotalWinTxt (totalCoinsWin);
				// On a big win, the total is stored in slotdata and the coroutine waits for the
				// room's big-win display time before continuing.
				if (IsBigWin (currentMode, totalCoinsWin)) {
					Debug.Log ("BIG WIN");
					inBigWin = true;
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent (true);
					currentSlotMachine.ShowBigWin ();
					yield return new WaitForSeconds(bigWinRoom900.BigWinDisplayTime());
				
				}
				// Win lines are animated only on a manual Spin with no respins left and auto spin
				// unavailable. In every other case the spin finishes at once.
				if ((spinType == SpinManager.Type.Spin)  && (reSpin <= 0) && (!IsAutoSpinAvailable()))
				{
					if(currentMode == GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton (0.3f);
					}
					if (slotdata.winLineCount > 0) {
						yield return new WaitForSeconds(1.5f);
					}
					
					PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
				}
				else
				{
					OnFinishPlayWinLineAnimation();
				}
			}
			else
			{
				OnFinishPlayWinLineAnimation();
			}
		}


		protected override void PlayWinLineAnimation (ReelsLineManager.CallbackFunction callbackFunction)
		{
			
			// When a bonus is pending, the line animation is skipped but the callback still runs,
			// so the spin flow does not stall.
			if (slotdata.bonusAmount > 0)
			{

				callbackFunction ();
				return;
			}
			base.PlayWinLineAnimation (callbackFunction);
		}

		protected override IEnumerator GetSpinInfo (SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
		{
			// The previous spin's sounds, win-line coroutine and result presentation are stopped
			// first, so they cannot overlap the new spin.
			SoundManager.StopSFX ();
			reelsLineManager.CancelWinLineCoroutine ();
			if (coResultPresentation != null) {
				StopCoroutine (coResultPresentation);
			}

			yield return StartCoroutine (base.GetSpinInfo (spinType, delay));


		}

		/// <summary>
		/// Left empty so the base bonus-icon animation does not play.
		/// </summary>
		protected override void DoBonusIconAnimation ()
		{
			
		}

		protected override void DoJackpotTriggerEvent ()
		{
			// After 1 s, each icon whose name starts with "5" is brought forward and scaled up
			// over 0.5 s. It holds for 2.5 s, then scales back over 0.5 s and plays its animation.
			// That finishes by 4.5 s, before the 5.5 s event below.
			LeanTween.delayedCall (1f, () => {
				DimNotWinningIcon ();
				for (int i = 0; i < slotReelsObject.Length; i++)
				{
					for (int j = 0; j < currentSlotMachine.Rows (); j++)
					{
						ReelManager reelManager = slotReelsObject [i].GetComponent<ReelManager> ();
						SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow (j);

						if (slotIcon.Icon.ToString ().StartsWith ("5")) {

							if (slotIcon != null)
								slotIcon.transform.localPosition = new Vector3 (slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
							SoundManager.PlaySFX (SM_AudioManager.Instance.jackpotIconSfx);
							LeanTween.scale (slotIcon.gameObject, new Vector3 (1.2f, 1.2f, 1f), 0.5f).setEase (LeanTweenType.easeOutElastic).setOnComplete (() => {
								LeanTween.delayedCall (2.5f, () => {
									if (slotIcon != null) {
										LeanTween.scale (slotIcon.gameObject, new Vector3 (1f, 1f, 1f), 0.5f).setOnComplete (() => {
											slotIcon.GetSpriteAnimator ().Play ("5-Animate");
										}).setEase (LeanTweenType.easeOutElastic);
									}
								});
							});

						}
					}
				}

			});

			// The spin only completes if a handler invokes the callback it receives.
			LeanTween.delayedCall (5.5f, () => {
				
				OnTriggerJackpotEventRoom900 (jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
			});


		}

		protected override void DimNotWinningIcon ()
		{
			for (int i = 0; i < slotReelsObject.Length; i++) {
				for (int j = 0; j < currentSlotMachine.Rows (); j++) {
					ReelManager reelManager = slotReelsObject [i].GetComponent<ReelManager> ();
					SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow (j);
						// Each icon decides its own highlight or dim state.
						slotIcon.HighLightWinAndSpecialSymbol ();
				}
			}
		}

		protected override IEnumerator PreparingReelStop (SpinManager.Type spinType)
		{
			Debug.Log ("<color=cyan>Prepare Reel Stop!</color>");
			// The spin button is disabled only for manual spins. OnReelStopped is started without
			// waiting for it to finish.
			yield return new WaitForSeconds (GetWaitTimeIfQuickSpin ());
			if (spinType == SpinManager.Type.Spin) 
			{
				SM_PlayControllerManager.DisableSpinButton ();
			}
			if(remainingFreeSpin >= 0)
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn ();
			yield return StartCoroutine (StopReelAnimation ());
			StartCoroutine (OnReelStopped (spinType));
		}

		protected override void OnThisReelStop(GameObject slotReelObject, int index)
		{
			// The flag is recorded before CheckAndExpand runs on the same reel.
			if (expWild.IsThisExpandableWildReel(slotReelObject, index))
			{
				haveExpandableWild = true;
			}
			expWild.CheckAndExpand(slotReelObject, index);
		}

		public override void ResetSpinStatus ()
		{
			haveExpandableWild = false;
			// -1 marks that no jackpot has been decided for the next spin.
			jackpotType = -1;
			expWild.CancelWildTween();
			base.ResetSpinStatus ();
		}

		protected override void CleanFreeSpinCoinWin ()
		{

			// Deferred by 0.5 s, as is ResetDisplay below.
			LeanTween.delayedCall (0.5f, () => {
				SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
			});
		}
		public override void ResetDisplay ()
		{
			LeanTween.delayedCall (0.5f, () => {
				base.ResetDisplay ();
			});

		}
		protected override IEnumerator EnterFreeSpinEffect (bool callFromLogin)
		{
			isFreeSpinFromLogin = callFromLogin;
			StartCoroutine (SM_PlayControllerManager.Instance.TempPressEffect ());
			SlotMachineEvent.DoInputDisabled (true);

			if (currentSlotMachine is SlotMachineFrozen)
				currentAudioCore.RestoreBGMStateAccordingly (true);

			// Icons are dimmed only when free spins are entered from a live spin, not from login.
			if (!callFromLogin) {
				DimNotWinningIcon ();
			}

			yield return new WaitForSeconds (0.5f);
			currentAudioCore.FreeSpinWinSfx();
			GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
			// Waits one second less than the free-spin clip; for example, a 4.5 s clip gives a 3.5
			// s wait.
			yield return new WaitForSeconds (FreeSpinTimeDelay ());

			SM_PlayControllerManager.Show (false);
			AutoSpinStopFunction ();

			enterFreeSpinMode = true;
			SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
			StartCoroutine (PopUpManagerV1.GetInstance ().ShowFreeSpin ());
			Debug.Log ("freespin is active!");
		}


		protected override IEnumerator EnterBonusGameEffect ()
		{
			currentAudioCore.RestoreBGMStateAccordingly (true);
			StartCoroutine (SM_PlayControllerManager.Instance.TempPressEffect ());
			SlotMachineEvent.DoInputDisabled (true);
			DimNotWinningIcon ();
			yield return new WaitForSeconds (0.5f);
			SoundManager.PlaySFX (SM_AudioManager.Instance.bonusSlotSfx);
			GetReelSymbolsDoAnimation(ReelAnimation.Bonus);
			yield return new WaitForSeconds (4f);
			SM_PlayControllerManager.Show (false);
			AutoSpinStopFunction ();

			enterBonusMode = true;
			PopUpManagerV1.GetInstance ().ShowBonus ();
			Debug.Log ("bonus is active!");
			SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_BONUS);
		}

		protected override float FreeSpinTimeDelay ()
		{
			return SM_AudioManager.Instance.freeSpinSlotSfx.length - 1;
		}

		protected override bool CanDoClimaxEffectCondition (int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon,
			int currentReelIndex)
		{
			// Jackpot and bonus icons trigger the climax only at reel index 1, while free-spin
			// icons trigger it from index 1 onward. For example, two bonus icons at index 3 return
			// false, but two free-spin icons at index 3 return true.
			if (totalJackpotIcon >= 2 && currentReelIndex == 1) {
				return true;
			} else if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1) { 
				return true;
			} else if (totalBonusIcon >= 2 && currentReelIndex == 1) {
				return true;
			}
			return false;
		}

		public override int BigWinRatio ()
		{
			return bigWinRatioKabuki;
		}

	}
}
