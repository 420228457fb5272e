/*
 * Gives each paying symbol its own source and clip, matched by index, and routes all of these
 * sources to the SFX mixer group.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2600AudioManager : GameAudioManager {

        [Header("Symbol Sounds")]
        public AudioClip coinCollectedSfx;
        public AudioSource[] asSymbolPay;
        public AudioClip[] symbolPaySfx;

        public override void BindSfxSources()
        {
            for (int i = 0; i < asSymbolPay.Length; i++)
            {
                asSymbolPay[i].outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            }
            base.BindSfxSources();
        }

        public void SymbolPayAnimationSfx(int num)
        {
            // num indexes both arrays, so they must line up; a call made while that symbol's
            // source is still playing is ignored instead of restarting it.
            if (asSymbolPay[num].isPlaying)
            {
                return;
            }
            asSymbolPay[num].clip = symbolPaySfx[num];
            asSymbolPay[num].Play();
        }
    }
}
