/*
 * Plays room sounds over WinBgmGameAudioManager, with a symbol source that starts muted and is
 * unmuted by Update once asWinLine goes quiet, and a random default BGM picked on EnterDefault.
 * PlayBGMFadeOut leaves continuous BGM alone, cuts the in-spin BGM group at once during free
 * spins, and otherwise tweens its mixer volume down over FadeOutTime, which grows after a winning
 * spin.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5300AudioManager : WinBgmGameAudioManager
    {
        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        public AudioClip[] symbolSfx;

        bool isPlaySymbol = false;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            float fadeOut = fadeTime;
            // Any positive totalWin lengthens the fade from fadeTime to 15 seconds; a zero win
            // keeps fadeTime.
            if (spinManager.slotdata.totalWin > 0)
            {
                fadeOut = 15.0f;
            }
            return fadeOut;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        public override void EnterDefault()
        {
            RandomDefault();
            base.EnterDefault();
        }

        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0) return;

            // Int Random.Range excludes the max, so every index of a non-empty array can be
            // picked.
            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");

            if (playMode == BGMPlayMode.Continuous)
            {
                return;
            }
            else if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN)
            {
                // -80 dB is the mixer's floor, so free spins silence the in-spin BGM with no fade.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80.0f);
            }
            else
            {
                float fadeOut = FadeOutTime();

                // Tweens the exposed parameter from 0 dB to -80 dB over fadeOut seconds; the tween
                // id is stored in fadeOutBGMTween, the handle LeanTween uses to cancel or query a
                // tween.
                fadeOutBGMTween = LeanTween.value(this.gameObject, 0.0f, -80.0f, fadeOut)
                    .setOnUpdate((float val) => {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
            }
        }

        protected override void Update()
        {
            if(isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1f;
            }

            base.Update();
        }
    }
}
