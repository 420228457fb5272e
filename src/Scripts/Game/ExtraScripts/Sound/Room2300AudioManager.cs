/*
 * Holds wild, bonus and mega big win clips, and a helper that plays a clip on a source, both
 * chosen by the caller, replacing whatever that source was playing.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{

    public class Room2300AudioManager : GameAudioManager
    {
        public AudioClip wildAnimSfx;
        public AudioClip bonusAnimSfx;
        public AudioClip megaBigWin;

        public void TargetedSymbolAnimationSfx(AudioSource asClip, AudioClip clip)
        {
            AudioClip tempClip = clip;
            asClip.clip = tempClip;
            asClip.Play();
        }
    }
}
