/*
 * Adds one room's own sounds to WinBgmGameAudioManager: voice lines, jackpot results, respin and
 * symbol clips, each played on an indexed multi source. A separate symbol source stays silent
 * until the win-line source stops. In-spin music is muted at once in free spins. Otherwise it
 * fades over FadeOutTime, which grows to 15 s after a win.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5700AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip[] symbolSfx;
        public AudioClip enterFreeSpinBgm;
        public AudioClip[] respinCollectSfx;
        public AudioClip symbolDropSfx;
        public AudioClip sfxIntroVO;
        public AudioClip sfxJackpotIntroVO;
        public AudioClip[] sfxWinVO;

        [Header("Jackpot Sfx")]
        public AudioClip dimFadeSfx;
        public AudioClip resultGrandSfx;
        public AudioClip resultMajorSfx;
        public AudioClip resultRoseSfx;
        public AudioClip resultSkullSfx;
        public AudioClip lightGlowSfx;
        public AudioClip scaleWeighSfx;

        /// <summary>
        /// Set by PlaySymbolSfx. Update clears it and turns asSymbol back up once asWinLine has
        /// stopped.
        /// </summary>
        bool isPlaySymbol;
        public enum Symbol { S201, S202, S203, S204, W } // symbolSfx[]: the regular symbols 201-204 (icon - 201), then the wild

        public void PlaySfxIntroVO()
        {
            if (sfxIntroVO != null)
            {
                PlaySfx(sfxIntroVO, null);
            }
        }

        public void PlaySfxJackpotIntroVO()
        {
            if (sfxJackpotIntroVO != null)
            {
                PlaySfx(sfxJackpotIntroVO, asMultiSource[4]);
            }
        }

        public void PlaySfxWinVO()
        {
            // The int overload of Random.Range excludes the upper bound, so every index of
            // sfxWinVO can be picked. A null entry plays nothing.
            var rand = UnityEngine.Random.Range(0, sfxWinVO.Length);

            if(sfxWinVO[rand] != null)
            {
                PlaySfx(sfxWinVO[rand], asMultiSource[4]);
            }
        }

        /// <summary>
        /// Clips given the same asMultiSource index share one source: results use 3, skull and
        /// scale use 2, glow and drop use 1, and voice lines use 4.
        /// </summary>
        public void PlayDimFadeSfx()
        {
            PlaySfx(dimFadeSfx, asMultiSource[3]);
        }

        public void PlayResultGrandSfx()
        {
            PlaySfx(resultGrandSfx, asMultiSource[3]);
        }
        public void PlayResultMajorSfx()
        {
            PlaySfx(resultMajorSfx, asMultiSource[3]);
        }
        public void PlayResultRoseSfx()
        {
            PlaySfx(resultRoseSfx, asMultiSource[3]);
        }
        public void PlayResultSkullSfx()
        {
            PlaySfx(resultSkullSfx, asMultiSource[2]);
        }
        public void PlayLightGlowSfx()
        {
            PlaySfx(lightGlowSfx, asMultiSource[1]);
        }
        public void PlayScaleWeighSfx()
        {
            PlaySfx(scaleWeighSfx, asMultiSource[2]);
        }

        protected override float FadeOutTime()
        { 
            float fadeTime = this.fadeTime; 

            // Any win stretches the fade to 15 s; a spin with no win keeps the inherited fadeTime.
            if (spinManager.slotdata.totalWin > 0)
            { 
                fadeTime = 15f;
            }
            
            return fadeTime;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Runs after the base binding so the extra symbol source also outputs through the sfx
            // mixer group.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // Starts silent; Update raises it to 1 on the first frame asWinLine is not playing.
            // The clip is heard from the point it has reached by then.
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }



        public override void EnterJackpot()
        { 
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx, null);
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");

            if (playMode == BGMPlayMode.Continuous)
                return;
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE)
            {
                // Free spins drop the in-spin music group straight to -80 dB with no tween.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
            }
            else
            {
                float currentFadeTime = FadeOutTime();

                // Tweens the mixer parameter from 0 to -80 dB over FadeOutTime(), 15 s after a
                // win. The tween id is stored in fadeOutBGMTween.
                fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, currentFadeTime).setOnUpdate(
                    (float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
            }
        }

        protected override void Update()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }
            base.Update();
        }


        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        public void PlayRespinCollectSfx()
        {
            var rand = UnityEngine.Random.Range(0, respinCollectSfx.Length);

            var sfx = respinCollectSfx[rand];

            PlaySfx(sfx, asMultiSource[2]);
        }
        public void PlaySymbolDropSfx()
        {
            PlaySfx(symbolDropSfx, asMultiSource[1]);
        } 

        //FOR FREESPIN ///////////////

        public override void EnterFreeSpin()
        {
            // Swaps the base music clip for the free-spin one and restarts it, without calling the
            // base EnterFreeSpin.
            baseAudio.asBGM.clip = clip.freeSpinBgm;
            baseAudio.asBGM.Play();
        }
    }
}
