/*
 * Chooses each reel's stop sound and runs the reel's settling motion after it stops. The static
 * counters are shared by every reel instance, so they count how many stopped reels so far held a
 * given symbol. Each count then picks the next clip in a rising sound array. The last reel to
 * settle clears the counters through ResetStats.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class Room4700ReelManager : ReelManagerV3 
	{
		/// <summary>
		/// Static so that all reels add to one tally per spin; ResetStats zeroes them once the last
		/// reel has settled.
		/// </summary>
		public static int scatterCounter = 0;
		public static int jackpotCounter = 0;
		public static int bonusCounter = 0;
		public static int wildCounter = 0;
		[SerializeField] private int count;
		private Room4700SpinManager room4700SpinManager;
		protected override void Awake()
		{
			base.Awake ();
			room4700SpinManager = FindObjectOfType<Room4700SpinManager> ();
		}

		public override void PlayReelStopSoundScheme(int reelNumber)
		{
			// The plain stop sound is the fallback; a later passing check in the chain below
			// replaces the wild clip.
			AudioClip select_clip = audioManager.clip.reelStopSfx [0];
			if(IsReelContains(1))
			if(audioManager.clip.reelWildSFX.Length > 0)
				select_clip  = audioManager.clip.reelWildSFX [0];
			if(IsReelContains(5))
			{
				// The count becomes an index after the increment; for example, the second reel
				// holding symbol 5 sets it to 2 and can play reelJackpotSFX[1].
				jackpotCounter ++;
				
				if(CommonFunction.CheckCanPlaySoundScheme(reelNumber,jackpotCounter,2,ReelPattern.R5_15))
					select_clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
			}
			else if(IsReelContains(25))
			{
				scatterCounter ++;
				
				if(CommonFunction.CheckCanPlaySoundScheme(reelNumber,scatterCounter,3,ReelPattern.R5_12345))
					select_clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
			}
			else if(IsReelContains(3))
			{
				bonusCounter ++;
				
				if(CommonFunction.CheckCanPlaySoundScheme(reelNumber,bonusCounter,3,ReelPattern.R5_12345))
					select_clip = audioManager.clip.reelScatterSFX[bonusCounter - 1];
			}
			if(select_clip != null)
				audioManager.PlaySfx(select_clip, audioManager.asReels[reelNumber]);
		}

		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}

		public override void ZoomSymbolOfType(int symbol)
		{
			base.ZoomSymbolOfType(symbol);
			if (symbol == 212) {
				audioManager.PlaySfx (((Room4700AudioManager)audioManager).goldFishAppear,audioManager.asMultiSource[1]);
			}
		}

		public override void SetAllIconsFromTheQueue()
		{
			// Icons are filled from queue position 0 before this reel's number goes to SetFake.
			SetAllIconsFromTheQueue (0);
			room4700SpinManager.SetFake (reelNumber);
		}

		protected override IEnumerator ReelBounceBack ()
		{
			float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;

			float timer = 0;
			while (timer < bounceBackTime)
			{
				// Offset is overSpinDeltaY*(1-curve); with a curve value of 0.5, the reel sits
				// half the overshoot below its rest height.
				transform.localPosition = new Vector3 (
					transform.localPosition.x,
					originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate (timer / bounceBackTime)),
					transform.localPosition.z);

				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			// The loop ends with timer at or past the duration, so the last frame may fall short
			// of rest; this snaps it exactly.
			transform.localPosition = new Vector3 (
				transform.localPosition.x,
				originalReelsPosition,
				transform.localPosition.z);

			DelegateThisReelStop ();

			if (stopReelParams.isLastReel) {
				Debug.Log ("this is the last reel.");
				if(audioManager != null)
				{
					// The BGM fade is scheduled 2 seconds out only when the spin won nothing.
					if(spinManager.slotdata.totalWin == 0) 
						fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
				}
				else
					SM_AudioManager.Instance.PlayBGMFadeOut(1f,2f);

				spinManager.inSpinning = false;
				ResetStats ();
			}
		}
	}
}
