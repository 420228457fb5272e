/*
 * Customises a slot room with reel climax clips, a win-line sound chosen by the spin's
 * winning-line count, and a big-win panel. Both the sound choice and the big-win amount come from
 * spinManager.slotdata.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
    public class SlotRoom303PhantomCash : SlotMachineEgghead, ICustomAudio {
        [SerializeField] AudioClip[] reelClimaxSoundSet;
        public GameObject bigWinContent;
        public AudioClip lineSfx, lineWin2Sfx, lineWin3Sfx;

        #region === ICustomAudio Methods ===
        /// <summary>
        /// An index beyond reelClimaxSoundSet's length throws rather than returning null.
        /// </summary>
        public override AudioClip GetClimaxSoundSet(int index = 0)
        {
            return reelClimaxSoundSet[index];
        }
        #endregion === ICustomAudio Methods ===

        /// <summary>
        /// Requires a CustomBigWinRoom303 component on bigWinContent; the second argument is always
        /// 0 here.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom303>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }
        /// <summary>
        /// Tiers: 1 line plays lineSfx, 2 to 4 play lineWin2Sfx, and anything else, including 0,
        /// plays lineWin3Sfx. audioClipLength is the chosen clip's length.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
        }
    }
}
