/*
 * Adds one shared symbol source with indexed clips and routes it to the SFX mixer. It makes the
 * fade length configurable and plays an extra sound after the base bonus and jackpot entry.
 */
using UnityEngine;
using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// Audio manager for 2700 with bgm fade out mechanism for jackpot
    /// </summary>
    public class Room2700AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;

        [Header("Symbol Sounds")]
        public AudioClip[] symbolSfx;
        public AudioClip wildSeperateSound;
        public AudioClip wildAnimateSound;
        public AudioClip wildExpandSound;
        public AudioClip expandedWildAnimateSound;

        private float startingValue;
        private float endingValue;
        private float startingTime;
        private float elapseTime;
        private float percentage;

        #region Audio/BGM Fade out time

        public float bgmFadeOutTime = 4;

        /// <summary>
        /// Replaces the base hook so the inspector value bgmFadeOutTime, 4 by default, sets the
        /// fade length.
        /// </summary>
        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;
        }
        #endregion

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            // All symbol sounds share one source, so a new call cuts off the previous symbol
            // sound.
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterBonus()
        {
            // The base entry logic runs before the entry sound is played through PlaySfx.
            base.EnterBonus();
            PlaySfx(clip.enterBonusSfx);
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);

        }
    }
}
