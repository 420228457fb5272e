/*
 * Picks each reel's stop sound and animates a reel's settle after it stops, for one slot room
 * built on ReelManagerV3. Four static counters are shared by every instance, so special symbols
 * are counted across reels as they stop in turn. The last reel's bounce-back clears the counters
 * for the next spin. RandomizeNonVisibleIcons schedules a delayed random-symbol event that
 * SetAllIconsFromTheQueue cancels, so that event fires only if results are not placed within 0.4
 * s. Placed large symbols are reported with this reel's multiplier, read from Room5300SpinManager.
 */
using UnityEngine;
using System.Collections;
using System;
using ValbeTia.SlotMachine.Controller;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine
{
	public class Room5300ReelManager : ReelManagerV3
	{
		/// <summary>
		/// Later checks overwrite the clip, so priority runs from lowest to highest: default stop,
		/// then 1, then 401, then the 5/25/3 scheme, then the free-spin kitten clip. The 5/25/3
		/// checks form an else-if chain, so at most one counter rises per reel. When a counter
		/// reaches N and CheckCanPlaySoundScheme allows it, entry N-1 of the matching array is
		/// used. For example, the second reel showing 5 selects reelJackpotSFX[1].
		/// </summary>
		public override void PlayReelStopSoundScheme(int reelNumber)
        {
			AudioClip playingClip = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(1))
            {
                if (audioManager.clip.reelWildSFX.Length > 0)
                    playingClip = audioManager.clip.reelWildSFX[0];
            }
            if (IsReelContains(401))
            {
                playingClip = (audioManager as Sound.Room5300AudioManager).symbolSfx[4];
            }
			if (IsReelContains(5))
            {
				jackpotCounter++;
				if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
				{
					playingClip = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
				}
            }
            else if (IsReelContains(25))
            {
				scatterCounter++;
				if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
				{
					playingClip = audioManager.clip.reelScatterSFX[scatterCounter-1];
				}
            }
            else if (IsReelContains(3))
            {
				bonusCounter++;
				if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
				{
					playingClip = audioManager.clip.reelScatterSFX[bonusCounter-1];
				}
            }
            if (spinManager.enterFreeSpinMode && (currentSlotMachine.spinManager as Room5300SpinManager).KittenPayAmount() > 0 && IsReelContains(405))
            {
                // The int overload of Random.Range excludes its maximum, so this picks a symbolSfx
                // entry from 6 to 13.
                playingClip = (audioManager as Sound.Room5300AudioManager).symbolSfx[UnityEngine.Random.Range(6, 14)];
            }

            // An array entry can be null, so a null clip plays nothing.
            if (playingClip != null)
            {
                audioManager.PlaySfx(playingClip, audioManager.asReels[reelNumber]);
            }
        }
		
		/// <summary>
		/// Tween id of the pending random-symbol call, kept so SetAllIconsFromTheQueue can cancel
		/// it.
		/// </summary>
		private int ltDelayCall;
		
		/// <summary>
		/// Static, so the count carries from one reel instance to the next during a spin, and stays
		/// until ResetStats runs.
		/// </summary>
		public static int scatterCounter;
		public static int jackpotCounter;
		public static int bonusCounter;
		public static int wildCounter;
		
		public override void ResetStats()
        {
            scatterCounter = 0;
			bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
		
		protected override IEnumerator ReelBounceBack()
        {
            // An immediate stop uses its own bounce duration.
            float bounceBackTime = this.stopReelParams.isImmediately ? this.bounceBackTime_Immediate : this.bounceBackTime_Auto;

            float timer = 0f;
            while (timer < bounceBackTime)
            {
                // Each frame y equals the rest position minus overSpinDeltaY scaled by (1 -
                // curve). With overSpinDeltaY 0.5 and a curve value of 0.4, the reel sits 0.3
                // below rest.
                transform.localPosition = new Vector3(transform.localPosition.x, this.originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The loop can end before the curve reaches its end, so the reel is snapped exactly to
            // rest here.
            transform.localPosition = new Vector3(transform.localPosition.x, this.originalReelsPosition, transform.localPosition.z);

            // The stop is reported only after the reel has settled.
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                if (audioManager != null)
                {
					if(spinManager.slotdata.totalWin == 0)
					{
						// The background music fades only when the spin won nothing, after a 2 s
						// delay. The tween id is kept in fadeOutBGMTween.
						fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut();
                }

                this.spinManager.inSpinning = false;

                // The static counters are cleared here so the next spin counts from zero.
                ResetStats();
            }
        }
		
		
		protected override void RandomizeNonVisibleIcons()
        {
            int[] pool = spinManager.currentMode == SlotMachineCore.GameMode.NORMAL ? this.randomSlotIconPool : this.randomFSIconPool;
            // Indices 0 through Rows() are kept. With 3 rows, randomizing starts at index 4.
            for (int i = currentSlotMachine.Rows() + 1; i < symbolArray.Length; i++)
            {
                symbolArray[i].RandomizeIcon(pool);
            }
			
			ltDelayCall = LeanTween.delayedCall(base.gameObject, 0.4f, new System.Action(() => {
                SlotMachineEvent.DoRandomSymbol();
            })).id;
        }
		
		/// <summary>
		/// The first loop fills the rows in reverse queue order. With 3 rows, row i receives
		/// queueIconResult[2 - i], so the last queued result lands at reelStartingIndex.
		/// </summary>
		protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            LeanTween.cancel(ltDelayCall);
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                SetIconOnRow(reelStartingIndex + i, this.queueIconResult[currentSlotMachine.Rows() - 1 - i]);
            }

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                // Only 403, 404, 405 and 2 with a "LargeSymbol" child are reported, together with
                // this reel's entry from the spin manager's multipliers.
                if (symbolArray[i].Icon ==  403 || symbolArray[i].Icon == 404 || symbolArray[i].Icon == 405 || symbolArray[i].Icon == 2)
                {
					if(symbolArray[i].transform.Find("LargeSymbol") != null)
					{
                    	SlotMachineEvent.DoReelAssignSymbol(this.reelNumber, symbolArray[i].Icon, (spinManager as Room5300SpinManager).GetReelMultiplier()[reelNumber]);
                	}
				}
            }
        }
	}
}
