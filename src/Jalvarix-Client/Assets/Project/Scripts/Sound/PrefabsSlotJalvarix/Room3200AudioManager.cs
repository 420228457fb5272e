using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// Room audio that routes its extra mystery source to the effects group after the base binding.
    /// It plays mystery clips on that source and spreads bonus clips across the inherited rotating
    /// sources.
    /// </summary>
    public class Room3200AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asmystery;
        public AudioClip[] bonusAnimateSfx;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asmystery.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void MysteryAnimationSfx(AudioClip clip)
        {
            // Assigning the clip and calling Play restarts the source, which cuts off any mystery
            // clip already playing.
            asmystery.clip = clip;
            asmystery.Play();
        }

        public void BonusSkeletonSfx()
        {
            for( int i = 0; i < bonusAnimateSfx.Length; i++ )
            {
                // All the clips start in the same frame, one per source in rotation.
                PlayMultiSfx(bonusAnimateSfx[i], asMultiSource);
            }
        }
    }
}
