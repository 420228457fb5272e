/*
 * Gives each symbol its own source, routes these sources to the SFX mixer group after the base
 * binding, and plays each symbol's clip on its source.
 */
using UnityEngine;
using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3000AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource[] asSymbol;
        [Header("Symbol Sounds")]
        public AudioClip coinCollectedSfx;
        public AudioClip[] symbolSfx;
        public AudioClip expandingWildSfx;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            for (int i = 0; i < asSymbol.Length; i++)
            {
                asSymbol[i].outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            }
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            // clipIndex selects both the source and the clip, so asSymbol and symbolSfx must have
            // the same length and order.
            asSymbol[clipIndex].clip = symbolSfx[clipIndex];
            asSymbol[clipIndex].Play();
        }
    }
}
