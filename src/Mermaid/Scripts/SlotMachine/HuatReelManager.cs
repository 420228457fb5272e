/*
 * Chooses each reel-stop sound by what the reel holds: icons 51, 52 or 801301 play the jackpot
 * clip, icon 21 plays the next scatter clip, and anything else plays the plain stop clip.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class HuatReelManager : ReelManagerV2
	{
		[Header("Reel Stop Audio")]
		public AudioClip sfxReelStop;
		public AudioClip sfxJackpotHit;
		public AudioClip[] sfxScatters;

		public static int scatterCounter;
		
		public override void PlayReelStopSoundScheme(int reelNumber)
		{
			if (IsReelContains(51) || IsReelContains(52))
			{
				SoundManager.PlaySFX(sfxJackpotHit);
			}
			else if (IsReelContains(801301))
			{
				SoundManager.PlaySFX(sfxJackpotHit);
			}
			else if (IsReelContains(21))
			{
				// A static counter steps through the clips, so the second scatter stop plays
				// sfxScatters[1] until ResetStats sets it back to zero.
				SoundManager.PlaySFX(sfxScatters[scatterCounter], false);
				scatterCounter++;
			}
			else
			{
				SoundManager.PlaySFX(sfxReelStop, false);
			}
		}

		public override void ResetStats()
		{
			scatterCounter = 0;
		}
	}
}
