/*
 * Plays this room's win-line and bonus-spin clips and returns their lengths. The bonus-spin sound
 * is used as is, with no bonus-spin symbol animation.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom207WonkyWabbits : SlotMachineDragon, ICustomAudio
    {
        public AudioClip lineSfx, lineWin2Sfx, lineWin3Sfx;
        [SerializeField] private AudioClip bonusSpinSfx;

        public void WinLineSfx(out float audioClipLength)
        {
            // A count of 1 plays lineSfx, 2 to 4 play lineWin2Sfx (so 3 lines use lineWin2Sfx),
            // and 0 or 5 and above fall to lineWin3Sfx.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false);
            }
            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false);
            }

        }

        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }
    }
}
