/*
 * Supplies one room's sounds: win-line clips chosen by the of-a-kind count, a bonus-spin clip
 * whose length is returned, and a spinning clip taken from three in turn. The only state is
 * randomSpinningSfxCount, which each PlaySpinningSfx call advances, so the spins cycle
 * bonusSpinningSfx, spinningSfx1 and spinningSfx2. The free-spin spinning hook returns null and
 * plays nothing.
 */
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
        public class SlotRoom200ChineseNewYear : SlotMachineDragon, ICustomAudio
        {
                public AudioClip lineSfx;
                public AudioClip lineWin2Sfx;
                public AudioClip lineWin3Sfx;

                public AudioClip bonusSpinSfx;
                public AudioClip spinningSfx1;
                public AudioClip spinningSfx2;
                public AudioClip bonusSpinningSfx;

                /// <summary>
                /// Turn index for PlaySpinningSfx. It starts at 0, so the first spin plays
                /// bonusSpinningSfx, and the modulo after each call keeps it in 0..2.
                /// </summary>
                private int randomSpinningSfxCount;

                /// <summary>
                /// Chooses by totalWinOfAKind: 3 plays lineSfx, 4 plays lineWin2Sfx, and any other
                /// value, 5 or 0 included, falls to lineWin3Sfx. The chosen clip's length goes out
                /// through audioClipLength so the caller can wait for it, and music is ducked while
                /// it plays.
                /// </summary>
                public void WinLineSfx(out float audioClipLength)
                {
                        if (spinManager.slotdata.totalWinOfAKind == 3) // win line sfx
                        {
                                audioClipLength = lineSfx.length;
                                SoundManager.PlaySFX(lineSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1.0f);
                        }
                        else if (spinManager.slotdata.totalWinOfAKind == 4) // win line 2 sfx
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

                /// <summary>
                /// Plays the clip and returns its length in seconds.
                /// </summary>
                public override float PlayBonusSpinSfx()
                {
                        bonusSpinSfx.PlaySfx();
                        return bonusSpinSfx.length;
                }

                /// <summary>
                /// Returning null means no spinning sound is started in free-spin mode.
                /// </summary>
                public override AudioSource PlaySpinningSfxInFreeSpinMode()
                {
                        return null;
                }
                public override AudioSource PlaySpinningSfx()
                {
                        AudioSource asPlaySpinning;

                        // The choice is sequential, not random: calls go 0, 1, 2 and then repeat.
                        if (randomSpinningSfxCount == 0)
                        {
                                asPlaySpinning = bonusSpinningSfx.PlaySfx();
                        }
                        else if (randomSpinningSfxCount == 1) 
                        {
                                asPlaySpinning = spinningSfx1.PlaySfx();
                        }
                        else 
                        {
                                asPlaySpinning = spinningSfx2.PlaySfx();
                        }
                        
                        // Trace: 0 becomes 1, 1 becomes 2, and 2 becomes 3, which the modulo turns
                        // back to 0.
                        randomSpinningSfxCount++;
                        randomSpinningSfxCount %= 3;

                        return asPlaySpinning;
                }
        }
}
