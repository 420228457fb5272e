/*
 * Picks and plays each reel's stop sound for room 4900 and eases the reel back to rest after it
 * stops. Static counters are shared by every instance. They count the reels this spin that showed
 * symbol codes 5, 25 or 3, and each count picks the next clip in its array. On the last reel the
 * bounce-back coroutine ends the spin, may fade the music, and clears the counters through
 * ResetStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
	public class Room4900ReelManager : ReelManagerV3
	{
		public static int scatterCounter = 0;
		public static int jackpotCounter = 0;
		public static int bonusCounter = 0;
		public static int wildCounter = 0;
		[SerializeField] private int count = 0;
		
		protected override void Awake ()
		{
			base.Awake ();
		}

		public override void PlayReelStopSoundScheme (int reelNumber)
		{
			AudioClip playAudio = audioManager.clip.reelStopSfx [0];
			if (IsReelContains (61) && audioManager.clip.reelWildSFX.Length > 0) {
				playAudio = audioManager.clip.reelWildSFX [0];
			}

			if (IsReelContains (5)) {
				jackpotCounter++;
				if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, jackpotCounter, 3, ReelPattern.R5_135)) {
					// The counter is 1 on the first matching reel, so it picks clip 0, then clip
					// 1, and so on.
					playAudio = audioManager.clip.reelJackpotSFX [jackpotCounter - 1];
				}
			} else if (IsReelContains (25)) {
				scatterCounter++;
				if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, scatterCounter, 3, ReelPattern.R5_12345)) {
					playAudio = audioManager.clip.reelScatterSFX [scatterCounter - 1];
				}
			} else if (IsReelContains (3)) {
				bonusCounter++;
				if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, bonusCounter, 3, ReelPattern.R5_135)) {
					playAudio = audioManager.clip.reelBonusSFX [bonusCounter - 1];
				}
			}

			if(playAudio != null){
				audioManager.PlaySfx (playAudio, audioManager.asReels[reelNumber], false);
			}
		}

		public override void ResetStats ()
		{
			// These fields are static, so this clears the counts for all reel instances and the
			// next spin starts from zero.
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}

		protected override IEnumerator ReelBounceBack ()
		{
			float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
			float timer = 0;
			while (timer < bounceBackTime) {
				// The offset shrinks as the curve rises: with overSpinDeltaY 20 and a curve value
				// of 0.25, the reel sits 15 below its rest height.
				transform.localPosition = new Vector3 (transform.localPosition.x
					, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate (timer / bounceBackTime))
					, transform.localPosition.z);
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			transform.localPosition = new Vector3 (transform.localPosition.x, originalReelsPosition, transform.localPosition.z);

			DelegateThisReelStop ();

			//Last reel check
			if (stopReelParams.isLastReel) {
				Debug.Log ("this is the last reel.");
				if (audioManager != null) {
					// With an audioManager, the music fades only after a spin with no win, 2
					// seconds later. Without one, the shared audio singleton always fades.
					if (spinManager.slotdata.totalWin == 0) {
						fadeOutBGMTween = LeanTween.delayedCall (gameObject, 2f, AudioMixerFadeOutBGM).id;
					}
				}
				else {
					SM_AudioManager.Instance.PlayBGMFadeOut (1f, 2f);
				}
				spinManager.inSpinning = false;
				ResetStats ();
			}
		}
	}
}
