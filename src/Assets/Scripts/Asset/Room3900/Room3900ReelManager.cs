/*
 * Handles room 3900 reel stops: it picks each reel's stop sound from what it landed, runs the
 * bounce-back after a stop and, on the last reel, ends the spin. The four counters are static, so
 * every reel of this class shares them. They count scatter and jackpot reels over one spin until
 * ResetStats clears them at the last reel's stop. Reel faces are filled from the result queue,
 * with symbol 1 swapped for the current free-spin symbol.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room3900ReelManager : ReelManagerV3 {

		public static int scatterCounter;
		public static int jackpotCounter;
		public static int bonusCounter;
		public static int wildCounter;

		/// <summary>
		/// Later checks override earlier ones: first the default stop sound, then the wild sound
		/// for icon 1, then the jackpot sound for icon 5 or else the scatter sound for icon 25.
		/// </summary>
		public override void PlayReelStopSoundScheme(int reelNumber) 
		{
			AudioClip sfx = audioManager.clip.reelStopSfx[0];

			if (IsReelContains(1)) 
			{
				sfx = audioManager.clip.reelWildSFX[0];
			}

			if (IsReelContains(5)) 
			{
				jackpotCounter++;

				// Clamping keeps counter - 1 a valid index: with three clips, a fourth jackpot
				// reel still plays clip index 2.
				if (jackpotCounter >= audioManager.clip.reelJackpotSFX.Length)
					jackpotCounter = audioManager.clip.reelJackpotSFX.Length;


				if (reelNumber.CheckCanPlaySoundScheme(jackpotCounter, 3, ReelPattern.R5_123)) 
				{
					sfx = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
				}
			}

			else if (IsReelContains(25))
			{
				scatterCounter++;

				if (scatterCounter >= audioManager.clip.reelScatterSFX.Length)
					scatterCounter = audioManager.clip.reelScatterSFX.Length;


				if (reelNumber.CheckCanPlaySoundScheme(scatterCounter, 3, ReelPattern.R5_12345, true)) 
				{
					sfx = audioManager.clip.reelScatterSFX[scatterCounter-1];
				}

				// else play reel stop and do nothing
			}

			audioManager.PlaySfx(sfx, audioManager.asReels[reelNumber]);
		}

		protected override IEnumerator ReelBounceBack() {
			// Each frame the reel sits below its rest height by overSpinDeltaY times one minus the
			// curve value. After the loop it is set exactly to rest, so no partial-frame offset
			// remains.
			float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;

			float timer = 0.0f;
			while (timer < bounceBackTime) {
				transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1-bounceBackCurve.Evaluate(timer/bounceBackTime)),transform.localPosition.z);
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition,transform.localPosition.z);

			DelegateThisReelStop();

			if (stopReelParams.isLastReel) {
				Debug.Log("this is the last reel.");

				if (audioManager != null) {
					// When the spin won nothing, the music fades after two seconds.
					if (spinManager.slotdata.totalWin == 0) {
						fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
					}
				} else {
					SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
				}

				spinManager.inSpinning = false;
				ResetStats();
			}
		}

		protected override void SetAllIconsFromTheQueue(int reelStartingIndex) {
			// The queue is read in reverse: with three rows, row offset 0 takes queue entry 2.
			for (int i = 0; i < currentSlotMachine.Rows(); ++i) {
				int itr = (currentSlotMachine.Rows() - 1) - i;
				if (queueIconResult[itr] == 1) {
					SetIconOnRow(reelStartingIndex + i, checkFreeSpinTypeSymbol());
				}
				else {
					SetIconOnRow(reelStartingIndex + i, queueIconResult[itr]);
				}
			}
		}

		/// <summary>
		/// Any free-spin type outside the seven cases maps to the wild symbol.
		/// </summary>
		private int checkFreeSpinTypeSymbol() {
			int freeSpinType = 1;
			switch (((ReelSpinManagerV3)spinManager).GetFreeSpinType()) {
			case FreeSpinSymbol.FREE_SPIN_S1:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S1;
				break;
			case FreeSpinSymbol.FREE_SPIN_S2:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S2;
				break;
			case FreeSpinSymbol.FREE_SPIN_S3:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S3;
				break;
			case FreeSpinSymbol.FREE_SPIN_S4:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S4;
				break;
			case FreeSpinSymbol.FREE_SPIN_S5:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S5;
				break;
			case FreeSpinSymbol.FREE_SPIN_S6:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S6;
				break;
			case FreeSpinSymbol.FREE_SPIN_S7:
				freeSpinType = (int)HighPartEnum.FREE_SPIN_S7;
				break;
			default:
				freeSpinType = (int)HighPartEnum.WILD;
				break;
			}
			return freeSpinType;
		}


		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}
	}
}
