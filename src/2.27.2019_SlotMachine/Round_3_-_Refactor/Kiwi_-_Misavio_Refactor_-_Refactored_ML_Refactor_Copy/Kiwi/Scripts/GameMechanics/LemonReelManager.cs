/*
 * Chooses each reel's stop sound. A reel containing icon 5 advances jackpotCounter, and otherwise
 * icon 2 advances scatterCounter. The counter value picks an escalating clip. The counters are
 * static, so they persist across spins until ResetStats.
 */
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;
using ValbeTia.SlotMachine;
namespace ValbeTia.SlotMachine
{
	public class LemonReelManager : ReelManagerV2
	{
		public static int scatterCounter;
		public static int jackpotCounter;
		public static int bonusCounter;


		public override void PlayReelStopSoundScheme (int reelNumber)
		{
			AudioClip reelStopClip = audioManager.clip.reelStopSfx [0];
			if (IsReelContains (5)) {
				jackpotCounter++;
				// Example: the second icon-5 reel (counter 2) plays reelJackpotSFX[1] only if
				// reelNumber is at most 2, otherwise the default clip.
				if (reelNumber <= ((jackpotCounter - 1) * 2)) {
					reelStopClip = audioManager.clip.reelJackpotSFX [jackpotCounter - 1];
				}
			}
			else if (IsReelContains (2)) {
				scatterCounter++;
				// Example: reel 3 with counter 2 gives 2 > 1, so reelScatterSFX[1] plays.
				if (reelNumber < 3 || scatterCounter > reelNumber-2) {
					reelStopClip = audioManager.clip.reelScatterSFX [scatterCounter - 1];
				}
			}
			audioManager.PlaySfx (reelStopClip, audioManager.asReels [reelNumber], false);
		}

		public override void ResetStats ()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
		}
	}
}
