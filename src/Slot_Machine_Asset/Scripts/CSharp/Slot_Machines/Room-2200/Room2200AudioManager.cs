/*
 * Gives the room its own sources for two high-pay symbols and a mystery symbol, routes them to the
 * shared SFX mixer group, and plays clips passed in by callers on them.
 */
using UnityEngine;
using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2200AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource ashighpay1;
        public AudioSource ashighpay2;
        public AudioSource asmystery;

        [Header("Symbol Sounds")]
        public AudioClip highPay1;
        public AudioClip highPay2;
        public AudioClip megaBigWin;
        public AudioClip coinCollectedSfx;

        public override void BindSfxSources()
        {
            // The base binding runs first, then each extra source is sent to the same SFX mixer
            // group so that the mixer's SFX settings also cover them.
            base.BindSfxSources();
            ashighpay1.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            ashighpay2.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asmystery.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void HighPay1AnimationSfx(AudioClip clip)
        {
            // Setting the clip and calling Play restarts this source, which cuts off any sound
            // still playing on it.
            ashighpay1.clip = clip;
            ashighpay1.Play();
        }

        public void HighPay2AnimationSfx(AudioClip clip)
        {
            ashighpay2.clip = clip;
            ashighpay2.Play();
        }

        public void MysteryAnimationSfx(AudioClip clip)
        {
            asmystery.clip = clip;
            asmystery.Play();
        }

        public void MegaBigWinSfx()
        {
            // Reuses the inherited big-win source, so this replaces any big-win clip already
            // playing.
            asBigWin.clip = megaBigWin;
            asBigWin.Play();
        }
    }
}
