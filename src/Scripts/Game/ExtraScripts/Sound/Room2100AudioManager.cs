/*
 * Adds an array of high-pay sources and a bonus source, which are routed to the SFX mixer group
 * after the base binding, plus a helper that plays a given clip on a given source.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{

    public class Room2100AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource[] ashighpay;
        public AudioSource asBonus;

        [Header("Symbol Sounds")]
        public AudioClip[] highPaySfx;
        public AudioClip wildAnimSfx;
        public AudioClip bonusAnimSfx;
        public AudioClip megaBigWin;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            foreach (AudioSource e in ashighpay)
            {
                e.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            }
            asBonus.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// The caller chooses the source, for example one element of ashighpay. Calling again on
        /// the same source cuts off whatever it was playing.
        /// </summary>
        public void TargetedSymbolAnimationSfx(AudioSource asClip, AudioClip clip)
        {
            AudioClip tempClip = clip;
            asClip.clip = tempClip;
            asClip.Play();
        }

    }
}
