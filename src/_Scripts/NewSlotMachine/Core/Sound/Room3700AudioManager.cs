/*
 * Handles a room's audio: symbol clips, a randomly chosen sticky-wild sound, stopping the
 * free-spin loop, and bonus and jackpot entry sounds added after the base behaviour. At spin end
 * it fades the in-spin BGM mixer group to -80 dB. That fade is skipped in Continuous mode, instant
 * in free spins, quick after a win and otherwise as long as bgmFadeOutTime. The remaining clip
 * fields are set in the inspector for other code to play.
 */
using UnityEngine;
using UnityEngine.Audio;
using ValbeTia.SlotMachine.Controller;
using UtilityBox;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3700AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioSource asLoopFreeSpinSpining;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        public AudioClip[] symbolSfx;
        public AudioClip enterFreeSpinBgm;
        public AudioClip freeSpinSelectSfx;
        public AudioClip[] freeSpinSelectionSfx;
        public AudioClip freeSpinIntroSfx;
        public AudioClip[] stickyWildSfx;
        public AudioClip appearStickyWildSfx;

        [Header("CustomSpartaAnimation")]
        public AudioClip arrowStrikeSfx;
        public AudioClip[] chracterDieSfx;
        public AudioClip shieldUpSfx;
        public AudioClip zoomInPanelSfx;
        public AudioClip zoomOutPanelSfx;
        public AudioClip groupSpartaDefendSfx;
        public AudioClip groupSpartaRestoreSfx;

        public AudioClip randomSpartaSfx;
        public AudioClip randomSpartaDeactiveSfx;

        /// <summary>
        /// Uses the inspector value, 4 seconds by default, instead of the base fade time.
        /// </summary>
        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;

        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// Unlike the muted start used elsewhere, the clip plays at the source's current volume;
        /// clipIndex must be inside symbolSfx.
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


        /// <summary>
        /// Play BGM with fade out effect
        /// </summary>
        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");

            if (playMode == BGMPlayMode.Continuous)
                return;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN)
            {
                // Free spins cut the BGM to -80 dB at once.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else
            {
                // A winning spin fades in 0.2 seconds and returns before the longer tween; for
                // example totalWin 300 gives 0.2 s, and totalWin 0 gives bgmFadeOutTime, 4 s by
                // default.
                if (spinManager.slotdata.totalWin > 0)
                {                 
                    fadeOutBGMTween = LeanTween.value(gameObject, 0, -80f, 0.2f)
                    .setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
                    return;
                }
                fadeOutBGMTween = LeanTween.value(gameObject, 0, -80f, FadeOutTime())
               .setOnUpdate((float val) =>
               {
                   mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
               }).id;
            }
        }

        public void PlayRandomStickyWild()
        {
            // The integer Random.Range excludes its upper bound, so the index is 0 to Length-1. An
            // empty array gives 0, and indexing then throws.
            var randomizer = Random.Range(0, stickyWildSfx.Length);
            PlaySfx(stickyWildSfx[randomizer]);
        }

        public void StopFreeSpinLoop()
        {
            // Only the free-spin loop source stops; the BGM mixer level is left as it is.
            asLoopFreeSpinSpining.Stop();
        }

    }
}
