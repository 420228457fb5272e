/*
 * Slot room that supplies its own win-line sound through ICustomAudio: WinLineSfx stops sound
 * effects, sets music volume to 20, then plays lineSfx.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom103WildBirthdayBlast : SlotMachineCoconut, Sound.ICustomAudio
    {
        public AudioClip lineSfx;

        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            SoundManager.SetVolumeMusic(20);
            // lineSfx must be assigned before this runs, and the caller gets its length in
            // seconds.
            audioClipLength = lineSfx.length;
            SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
        }
    }
}
