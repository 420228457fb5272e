/*
 * Room variant of GameAudioManager that adds a symbol sound source and plays an entry sound after
 * the bonus and jackpot music start. It also shortens the in-spin music fade when the spin
 * produced a win.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3300AudioManager : GameAudioManager
    {
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        [Header("Audio Source")]
        public AudioSource asSymbol;

        public AudioClip[] symbolSfx;
        public AudioClip transformWildSfx;
        public AudioClip lightShotOutSfx;
        public AudioClip freespinPanelUpSfx;
        public AudioClip freespinPanelDownSfx;

        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Symbol sounds go through the general SFX group; this runs after the base routing,
            // and asSymbol must be assigned.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            // clipIndex must be a valid index into symbolSfx; each call replaces whatever symbol
            // sound is playing.
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterBonus()
        {
            base.EnterBonus();
            // The base call comes first so the bonus music is already started when the entry sound
            // plays.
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
                return;
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80.0f);
            }
            else
            {
                // With a win, e.g. totalWin 120, the music drops over 0.2 s; with totalWin 0 it
                // fades over bgmFadeOutTime, 4 s by default.
                if (spinManager.slotdata.totalWin > 0)
                {
                    fadeOutBGMTween = LeanTween.value(gameObject, 0.0f, -80.0f, 0.2f).setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
                }
                else
                {
                    fadeOutBGMTween = LeanTween.value(gameObject, 0.0f, -80.0f, FadeOutTime()).setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
                }
            }
        }
    }
}
