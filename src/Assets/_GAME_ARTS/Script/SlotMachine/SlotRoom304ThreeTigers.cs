/*
 * Customises a slot room with climax clips, a big-win panel fed by slotdata.totalWin, and a
 * win-line sound. The sound is picked by winning-line count after the SFX are stopped and the
 * music volume is set.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
    public class SlotRoom304ThreeTigers : SlotMachineEgghead, ICustomAudio {
        public AudioClip lineSfx, lineWin2Sfx, lineWin3Sfx;
        public GameObject bigWinContent;
        [SerializeField] AudioClip[] reelClimaxSoundSet;

        /// <summary>
        /// A count of 1 plays lineSfx, 2 to 4 play lineWin2Sfx, and all other counts, 0 included,
        /// play lineWin3Sfx. audioClipLength returns the chosen clip's length.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            // This sets the music volume on every call, before any clip starts, and this method
            // never restores it.
            SoundManager.SetVolumeMusic(20f);
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }
            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }
        }

        /// <summary>
        /// Needs a CustomBigWinRoom304 on bigWinContent; totalWin is passed with 0 as the second
        /// argument.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom304>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /// <summary>
        /// Indexes the serialized clip array directly, so out-of-range indices throw.
        /// </summary>
        public override AudioClip GetClimaxSoundSet(int index = 0)
        {
            return reelClimaxSoundSet[index];
        }
    }
}
