/*
 * Gives one room its sounds. Win-line clips are chosen by the number of winning lines and duck the
 * music, bonus-spin playback returns its clip length, and reel-climax clips come from an array set
 * in the inspector.
 */
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
	public class SlotRoom204Muse : SlotMachineDragon, ICustomEffect, ICustomAudio
	{ 
		public AudioClip bonusSpinSfx;
		public AudioClip lineSfx;
		public AudioClip lineWin2Sfx;
		public AudioClip lineWin3Sfx;
		[SerializeField]
		AudioClip[] reelClimaxSoundSet;

		/// <summary>
		/// Chooses by winLineCount: 1 plays lineSfx, 2 to 4 play lineWin2Sfx, and anything else, 0
		/// or 5 and up, plays lineWin3Sfx. The clip length goes out through audioClipLength.
		/// </summary>
		public void WinLineSfx(out float audioClipLength)
		{
			if (spinManager.slotdata.winLineCount == 1) // win line sfx
			{
				audioClipLength = lineSfx.length;
				SoundManager.PlaySFX(lineSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
			}
			else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4) // win line 2 sfx
			{
				audioClipLength = lineWin2Sfx.length;
				SoundManager.PlaySFX(lineWin2Sfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
			}
			else // win line 3 sfx
			{
				audioClipLength = lineWin3Sfx.length;
				SoundManager.PlaySFX(lineWin3Sfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
			}
		}

		public override float PlayBonusSpinSfx()
		{
			bonusSpinSfx.PlaySfx();
			return bonusSpinSfx.length;
		}

		#region Implement ISlotMachineAssets


		#region IReelClimax
		
		/// <summary>
		/// The index defaults to 0 and must be within reelClimaxSoundSet's length, or the array
		/// access throws.
		/// </summary>
		public override AudioClip GetClimaxSoundSet(int index = 0)
		{
			return reelClimaxSoundSet[index];
		}

		#endregion
		#endregion
	}
}
