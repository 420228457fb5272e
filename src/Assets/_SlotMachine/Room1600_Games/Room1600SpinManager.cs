/*
 * Room-specific reel spin manager that overrides the base manager's reel-stop timing, win
 * presentation, jackpot icon animation and normal/free-spin background cross-fade. A spin's stop
 * runs through PreparingReelStop, which waits, runs StopReelAnimation and then OnReelStopped.
 * OnReelStopped clears the previous win display, waits until inSpinning is false and starts
 * ResultPresentation. ResultPresentation reaches OnFinishPlayWinLineAnimation by one of three
 * routes: directly, through the win-line animation callback, or through the jackpot event. The
 * coroutine handles stopReelCo and coResultPresentation are kept so that an instant stop or a new
 * spin request can cancel work still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using TMPro;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
	public class Room1600SpinManager : ReelSpinManagerV2
	{
		/// <summary>
		/// ResultPresentation sets this to zero on every coin win, and nothing in this class sets
		/// it back.
		/// </summary>
		public float spinWaitTime = 0.6f;
		/// <summary>
		/// DelayForEnableSpinButton returns this value, and Start resets it to zero, so this class
		/// adds no delay before the spin button is re-enabled.
		/// </summary>
		private float delayEnableSpinTime = 0;

		/// <summary>
		/// Holds the StopReelAnimation coroutine started in PreparingReelStop, so
		/// InstantReelStopTime can stop it partway through.
		/// </summary>
		protected IEnumerator stopReelCo;

		public GameObject freespinFrameBG;

        public GameObject normalSpinFrameBG;

		/// <summary>
		/// The jackpot branch of ResultPresentation is taken only when this event has a subscriber.
		/// The handler receives the jackpot type, the amount and OnFinishPlayWinLineAnimation as
		/// the continuation to run.
		/// </summary>
		public static event JackpotTriggerAction OnTriggerJackpotEventRoom1600;

		private int _room1600BigWinRatio = 10;

		protected override void Start()
		{
			base.Start();

			delayEnableSpinTime = 0;
		}

		protected override float DelayForEnableSpinButton() {
			return delayEnableSpinTime;
		}

		/// <summary>
		/// The order of checks matters: a jackpot type with a zero amount, or with no subscriber,
		/// falls through to the coin-win or no-win branches.
		/// </summary>
		protected override IEnumerator ResultPresentation (SpinManager.Type spinType)
		{
			SpecialEventChecking(spinType);

			if (OnTriggerJackpotEventRoom1600 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
			{
				SlotMachineEvent.DoJackpotEvent();
				DoJackpotTriggerEvent();
			}
			else if (totalCoinsWin > 0)
			{
				spinWaitTime = 0f;
				bool isBigWin = IsBigWin(currentMode, totalCoinsWin);

				float fiveOfAKindtime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

				ShowAllWins ();
				DimNotWinningIcon ();
				float winLineSFXTime = 0f;
				if (currentSlotMachine is ICustomAudio)
					((ICustomAudio)currentSlotMachine).WinLineSfx(out winLineSFXTime);

				// The wait is measured from the five-of-a-kind time; for example, a result of 2 s
				// waits 1.5 s before the big-win or coin-count step.
				yield return new WaitForSeconds(fiveOfAKindtime - 0.5f);

				if (isBigWin) 
				{
					Debug.Log ("BIG WIN");

					slotdata.totalWin = totalCoinsWin;
					inBigWin = true;

					SlotMachineEvent.DoBigWinEvent (true);
					currentSlotMachine.ShowBigWin ();
				} 
				else 
				{
					// A five-of-a-kind win delays the coin counter by 1.5 s, so it starts after
					// the longer celebration.
					if (slotdata.totalWinOfAKind == 5) 
						StartCoroutine (UpdateCoinLoop (1.5f));
					else
						StartCoroutine (UpdateCoinLoop (0f));
				}

				// Only a manual spin with no respin and no auto spin pauses for 3 s here, and it
				// shows the spin button only in normal mode with no free spins. Auto and free
				// spins go straight on to cycling the win lines.
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable ()) 
				{
					if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0) 
						SM_PlayControllerManager.ShowSpinButton (0.3f);

					yield return new WaitForSeconds(3f);
				} 

				StopIconAnimate ();
				PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
			}
			else
				OnFinishPlayWinLineAnimation ();
		}

		/// <summary>
		/// The icon animation and the event call are scheduled separately. Lift and grow start at 1
		/// s, the elastic grow takes 0.5 s, the hold lasts 2.5 s and the shrink takes 0.5 s, so the
		/// icons are back to size at 4.5 s, before the event fires at 5.5 s.
		/// </summary>
		protected override void DoJackpotTriggerEvent()
		{
			LeanTween.delayedCall(1f, () => {
				
				DimNotWinningIcon ();
				
				for (int i = 0; i < slotReelsObject.Length; i++)
				{
					for(int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
					{
						ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager> ();
						SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow (rowIndex);

						// Matches any icon id whose decimal text starts with 5, such as 5, 50 or
						// 512.
						if(slotIcon.Icon.ToString().StartsWith("5"))
						{
							if (slotIcon != null)
								slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
							
							audioMixerManager.PlaySfx (audioMixerManager.clip.jackpotIconSfx);

							LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=>{

								if(slotIcon!=null)
									slotIcon.GetSpriteAnimator().Play("5-Animate");

								LeanTween.delayedCall(2.5f, () => {
									
									if (slotIcon != null) 
									{
										LeanTween.scale (slotIcon.gameObject, new Vector3 (1f, 1f, 1f), 0.5f)
																	.setEase (LeanTweenType.easeOutElastic);
									}
								});
							});
						}
					}
				}
					
			});

			LeanTween.delayedCall(5.5f, () => {
				
				// No subscriber check happens here; ResultPresentation checks for one before
				// calling this method.
				OnTriggerJackpotEventRoom1600(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
			});
		}

		/// <summary>
		/// Sets the free-spin background and frame to alpha 0 before base.Awake, so the first fade
		/// in EnableFreeSpinBG starts from fully transparent.
		/// </summary>
		protected override void Awake()
		{
			var bg = FreeSpinBackground ().transform.Find ("Background").GetComponent<SpriteRenderer> ();
			var frame = freespinFrameBG.GetComponent<SpriteRenderer> ();
			bg.color = new Color (1f, 1f, 1f, 0f);
			frame.color = new Color (1f, 1f, 1f, 0f);
			
			base.Awake();
		}

		private void StopIconAnimate()
		{
			for (int i = 0; i < slotReelsObject.Length; i++) {
				for (int j = 0; j < currentSlotMachine.Rows (); j++) {
					slotReelsObject [i].GetComponent<ReelManager> ().GetSlotIconManagerOnRow (j).StopAnimateIcon ();
				}
			}
		}

		/// <summary>
		/// Cross-fades over 0.5 s: the incoming background and frame are forced to alpha 0 and
		/// faded to 1, while the outgoing ones fade to 0. The outgoing background object is
		/// deactivated only when the incoming background's fade completes, so both stay visible
		/// during the transition.
		/// </summary>
		protected override void EnableFreeSpinBG(bool enable)
		{
			SpriteUtility anim = new SpriteUtility ();
			var trans = new Color (1f, 1f, 1f, 0f);
			
			if (enable == true) 
			{
				FreeSpinBackground().SetActive (enable);
				FreeSpinBackground().transform.Find("Background").GetComponent<SpriteRenderer> ().color = trans;
				freespinFrameBG.GetComponent<SpriteRenderer>().color = trans;

				anim.SetTransparency(FreeSpinBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 1f, 0.5f, ()=>{
					NormalBackground().SetActive (!enable);
				});

				anim.SetTransparency(freespinFrameBG.GetComponent<SpriteRenderer>(), 1f, 0.5f);
				
				anim.SetTransparency(NormalBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 0f, 0.5f);
				anim.SetTransparency(normalSpinFrameBG.GetComponent<SpriteRenderer>(), 0f, 0.5f);
			} 
			else 
			{
				NormalBackground().SetActive (!enable);
				NormalBackground().transform.Find("Background").GetComponent<SpriteRenderer> ().color = trans;
				normalSpinFrameBG.GetComponent<SpriteRenderer>().color = trans;

				anim.SetTransparency(NormalBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 1f, 0.5f, ()=>{
					FreeSpinBackground().SetActive (enable);
				});
				anim.SetTransparency(normalSpinFrameBG.GetComponent<SpriteRenderer>(), 1f, 0.5f);
				
				anim.SetTransparency(FreeSpinBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 0f, 0.5f);
				anim.SetTransparency(freespinFrameBG.GetComponent<SpriteRenderer>(), 0f, 0.5f);
			}
		}

		/// <summary>
		/// Cancels the running stop-reel and selected-icon coroutines, resets the first reel's
		/// stats and any custom climax effect, then reports a 0.05 s stop time.
		/// </summary>
		protected override float InstantReelStopTime()
		{
			if (stopReelCo != null)
				StopCoroutine (stopReelCo);
			
			if (coProcessSlotSelectedIcon != null)
				StopCoroutine(coProcessSlotSelectedIcon);

			slotReelsObject [0].GetComponent<ReelManager> ().ResetStats ();
			
			if (currentSlotMachine is ICustomEffect)
				(currentSlotMachine as ICustomEffect).ResetCustomReelClimax ();
			
			return 0.05f;
		}

		public override void ResetDisplay()
		{
			StartCoroutine (CleanPlayControllerCoin ());
		}

		protected override void CleanFreeSpinCoinWin()
		{
			StartCoroutine (CleanFreeSpinPlayControllerCoin ());
		}
		
		/// <summary>
		/// Clears the accumulated win and the free-spin button state before the base class leaves
		/// free-spin mode.
		/// </summary>
		public override void ExitFreeSpinMode()
		{
			totalCoinsWin = 0;
			
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			
			base.ExitFreeSpinMode();
		}

		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			float waitTime = GetWaitTimeIfQuickSpin ();

			yield return new WaitForSeconds(waitTime);
			
			// The handle is stored before the coroutine starts, so an instant stop can cancel it
			// while this method is waiting on it.
			stopReelCo = StopReelAnimation();

			yield return StartCoroutine(stopReelCo);

			StartCoroutine(OnReelStopped(spinType));
		}
		
		protected override float GetWaitTimeIfQuickSpin()
		{
			// GameId must parse as an integer. For example, GameId 1600 with auto spin, or any
			// free-mode spin, forces IsQuickSpin to true and returns 0.2 s; IsQuickSpin then stays
			// on.
			if ( ( int.Parse (GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE )
			{
				IsQuickSpin = true;
				UpdateQuickSpinState();
				return 0.2f;
			}
			
			return IsQuickSpin == false ? 0.5f : 0.2f;
		}

		protected override float ReelWaitTime()
		{
			return REEL_WAIT_TIME;
		}
		
		protected override float DeductQuickSpinReelWaitTime()
		{
			return 0.15f;
		}
		
		/// <summary>
		/// Stops each column in order. The first-reel event fires before column 0, and only the
		/// last column is asked to resize, before stop handling continues in OnReelStopped.
		/// </summary>
		private void InstantStopReelsSpin(SpinManager.Type spinType)
		{
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
			
			for (int idx = 0; idx < currentSlotMachine.Cols(); idx++) 
			{
				if (idx == 0) 
					TriggerFirstReelStopEvent();

				bool resizeReel =  (idx == currentSlotMachine.LastCol());
				slotReelsObject[idx].GetComponent<ReelManager>().StopSpinningReel(idx, true, resizeReel, true); 
				
				OnThisReelStop(slotReelsObject[idx],idx);
			}

			StartCoroutine(OnReelStopped(spinType));
		}

		protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
		{
			if (spinType == SpinManager.Type.Spin)
				SM_PlayControllerManager.DisableSpinButton();

			// A remaining free-spin count of zero still disables the free-spin stop button.
			if (remainingFreeSpin >= 0)
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();

			audioMixerManager.StopAudioSourceSFX();

			ResetTotalWin();
			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
			
			// Only a normal-mode, no-jackpot, manual spin clears inSpinning here. In every other
			// case the loop below yields each frame until something else clears it.
			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable ())
			{
				inSpinning = false;
			}

			while( inSpinning )
			{
				yield return true;
			}

			DispatchUpdateDisplayEvent();

			// The handle is stored so GetSpinInfo and GetFreeSpinInfo can stop this presentation
			// when the next spin starts.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

		/// <summary>
		/// Cancels win-line cycling and any running result presentation, so the previous win
		/// display does not overlap the new spin.
		/// </summary>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
			reelsLineManager.CancelWinLineCoroutine();
			
			if (coResultPresentation != null)
				StopCoroutine(coResultPresentation);

			yield return StartCoroutine(base.GetSpinInfo(spinType,delay));
		}

		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			
			reelsLineManager.CancelWinLineCoroutine();
			
			if (coResultPresentation != null)
				StopCoroutine(coResultPresentation);

			// A free-spin request that arrives while the reels are still spinning returns without
			// requesting new spin info.
			if (inSpinning)
				yield break;
			
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		/// <summary>
		/// zValue is not reset per icon. Once a winning icon 201, 202, 203 or 1 is found, it and
		/// every later winning icon in reel-then-row order use -0.7 instead of -0.6.
		/// </summary>
		protected override void DimNotWinningIcon()
		{
			float zValue = -0.6f;

			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for(int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
				{
					ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager> ();
					SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow (rowIndex);

					if ( slotIcon.isWinningSymbol && slotIcon.Icon == 201 ||
						slotIcon.isWinningSymbol && slotIcon.Icon == 202 ||
						slotIcon.isWinningSymbol && slotIcon.Icon == 203 ||
						 slotIcon.isWinningSymbol && slotIcon.Icon == 1 ) 
					{
						 zValue = -0.7f;
					}

					slotIcon.HighLightWinAndSpecialSymbol();

					if(slotIcon.isWinningSymbol)
						slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, zValue);
				}
			}
		}

		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
		{
			HighLightFreeSpinSymbol();

			return base.EnterFreeSpinEffect(callFromLogin);
		}

		/// <summary>
		/// Lifts every icon 2 on the reels to z -0.8 after the highlight pass.
		/// </summary>
		private void HighLightFreeSpinSymbol()
		{
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for(int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
				{
					ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager> ();
					SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow (rowIndex);

					slotIcon.HighLightWinAndSpecialSymbol ();

					if ( slotIcon.Icon == 2)
						slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
				}
			}
		}

		/// <summary>
		/// currentReelIndex + 1 must be a valid reel index, and that reel must carry ReelManagerV3.
		/// The result is true only while the next reel still spins and either there are at least 2
		/// jackpot icons at reel index 1 exactly, or at least 2 free-spin icons at index 1 or
		/// later. For example, 2 jackpot icons at index 2 alone return false.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			bool isNextReelSpinning = slotReelsObject[currentReelIndex + 1].GetComponent<ReelManagerV3>().isSpinning;
			if (isNextReelSpinning)
			{
				if (totalJackpotIcon >= 2 && currentReelIndex == 1) {
					return true;
				}
				if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1) {
					return true;
				}
			}

			return false;
		}

		public override int BigWinRatio ()
		{
			return _room1600BigWinRatio;
		}
	}
}
