/*
 * Plays a room's symbol sounds muted and restores their volume once the win-line source stops, and
 * fades the in-spin BGM mixer group down to -80 dB when a spin ends. The fade is skipped in
 * Continuous play mode, is instant in free spins, and otherwise takes longer after a winning spin.
 * Bonus and jackpot entry add their own sound after the base behaviour.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using UtilityBox;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3600AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        public AudioClip[] symbolSfx;
        public AudioClip enterFreeSpinBgm;
        public AudioClip bonusSelectSfx;
        public AudioClip freeSpinSelectSfx;

        bool isPlaySymbol;

        /// <summary>
        /// Returns the base fadeTime, or 15 seconds when the current spin won; for example totalWin
        /// 0 gives fadeTime and totalWin 200 gives 15.
        /// </summary>
        protected override float FadeOutTime()
        {
            float fadeOutTime = fadeTime;

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0)
            {
                fadeOutTime = 15f;
            }

            return fadeOutTime;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            // The clip starts at volume 0 and Update sets it to 1 once asWinLine stops, so the
            // symbol sound is heard only after the win-line sound ends.
            isPlaySymbol = true;
            asSymbol.volume = 0;
            // clipIndex must be inside symbolSfx, or indexing throws.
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



        /// <summary>
        /// Play BGM with fade out effect
        /// </summary>
        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");

            // Continuous mode leaves the BGM level unchanged.
            if (playMode == BGMPlayMode.Continuous)
                return;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN)
            {
                // During free spins the BGM is cut straight to -80 dB with no tween.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else
            {
                float endTime = FadeOutTime();
                // Tweens the mixer parameter from 0 to -80 dB over FadeOutTime and keeps the tween
                // id in fadeOutBGMTween.
                fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, endTime)
               .setOnUpdate((float val) =>
               {
                   mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
               }).id;

            }
        }

        protected override void Update()
        {
            // Runs every frame until the win-line source stops, then unmutes the symbol source
            // once.
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }
            base.Update();
        }
    }
}
