/*
 * Room-specific audio manager with a symbol-effect source, extra clips and a configurable music
 * fade time. Bonus and jackpot entry run the base behaviour, then play their entry sound.
 * PlayBGMFadeOut lowers the exposed mixer parameter volumeBGMInSpin to -80 dB: immediately in free
 * spins, over 0.2 s after a winning spin, and over bgmFadeOutTime otherwise. Each tween id is
 * stored in the inherited fadeOutBGMTween.
 */
using UnityEngine;
using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3100AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;

        public AudioClip[] symbolSfx;
        public AudioClip freeSpinNoHit;
        public AudioClip popUpBGM;
        public AudioClip gamePanel;
        public AudioClip enterBasespinSfx;

        #region Audio/BGM Fade out time

        [Header("Sounds")]
        public float bgmFadeOutTime = 4;

        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;
        }
        #endregion

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Routes the symbol source into the same SFX mixer group the base binding uses.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// clipIndex must lie within symbolSfx.
        /// </summary>
        public void PlaySymbolSfx(int clipIndex)
        {
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterBonus()
        {
            base.EnterBonus();
            PlaySfx(clip.enterBonusSfx);
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);

        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            if (playMode == BGMPlayMode.Continuous)
            {
                return;
            }

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE)
            {
                // In free spins the in-spin music is silenced at once instead of faded.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
                return;
            }

            if (spinManager.slotdata.totalWin > 0)
            {

                // After a winning spin the fade is shortened to 0.2 s.
                fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, 0.2f)
                    .setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;


                return;
            }

            // The tween always starts from 0 dB, so with the default 4 the level goes from 0 to
            // -80 dB over 4 s, even if it was lower before.
            fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, FadeOutTime())
                 .setOnUpdate((float val) =>
                 {
                     mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                 }).id;


        }
    }
}
