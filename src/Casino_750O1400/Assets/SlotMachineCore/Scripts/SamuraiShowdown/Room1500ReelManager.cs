/*
 * Chooses each reel's stop sound for another room from three static counters shared by all its
 * reels. Reels holding symbol 5 or 4 raise a tally, and ResetStats clears the counters between
 * spins.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room1500ReelManager : ReelManagerV2 {
		public static int scatterCounter = 0;
		public static int jackpotCounter = 0;
		public static int bonusCounter = 0;

		public override void PlayReelStopSoundScheme(int reelNumber) {
			AudioClip soundToPlay = audioManager.clip.reelStopSfx[0];
			if (IsReelContains(5)) {
				jackpotCounter++;
				// The jackpot clip index follows the count. Reel 0 as the first gives 0 ≤ 0 and
				// clip 0, and reel 2 as the second gives 2 ≤ 2 and clip 1.
				if (reelNumber <= (jackpotCounter-1)*2) {
					soundToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
				}
			} else if (IsReelContains(4)) {
				scatterCounter++;
				// Reel 3 needs one scatter so far and reel 4 needs two; lower reels always
				// qualify.
				if (scatterCounter > reelNumber-3) {
					soundToPlay = audioManager.clip.reelScatterSFX[scatterCounter-1];
				}
			} 
			audioManager.PlaySfx(soundToPlay, audioManager.asReels[reelNumber]);	
		}
		
		public override void ResetStats() {
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
		}
    }        
}
