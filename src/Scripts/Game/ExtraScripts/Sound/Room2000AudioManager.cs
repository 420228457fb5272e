/*
 * Adds two high-pay animation sources with their clips, a mega big win clip and dragon wild clips
 * to the game audio manager. BindSfxSources runs the base routing first, then sends both new
 * sources to the SFX mixer group.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{

    public class Room2000AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource ashighpay1;
        public AudioSource ashighpay2;

        [Header("Symbol Sounds")]
        public AudioClip highPay1;
        public AudioClip highPay2;
        public AudioClip megaBigWin;

        [Header("Dragon Wild Sounds")]
        public AudioClip dragon_Alert_Sfx;
        public AudioClip dragon_Enter_Sfx;
        public AudioClip dragon_Exit_Sfx;
        public AudioClip dragon_Wild_Landing_Sfx;
        public AudioClip dragon_Return_Sfx;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            ashighpay1.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            ashighpay2.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public override void HighPay1AnimationSfx()
        {
            // Assigning the clip and calling Play restarts the source, so a repeated trigger cuts
            // off the previous high-pay sound.
            ashighpay1.clip = highPay1;
            ashighpay1.Play();
        }
        public override void StopHighPay1AnimationSfx()
        {
            // Only the first high-pay source is stopped; anything playing on ashighpay2 carries
            // on.
            ashighpay1.Stop();
        }

        /// <summary>
        /// The clip comes from the caller, so this can play any clip on the second high-pay source.
        /// </summary>
        public void HighPay2AnimationSfx(AudioClip clip)
        {
            ashighpay2.clip = clip;
            ashighpay2.Play();
        }

        public void MegaBigWinSfx()
        {
            asBigWin.clip = megaBigWin;
            asBigWin.Play();
        }

    }
}
