/*
 * Extends the win-BGM audio manager for this room with a symbol audio source routed to the SFX
 * mixer group, a jackpot entry sound, and a BGM fade-out that pushes the in-spin mixer volume down
 * to -80 dB.
 */
using UnityEngine;
using UnityEngine.Audio;
using ValbeTia.SlotMachine.Controller;
using UtilityBox;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3800AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        public AudioClip[] symbolSfx;
        public AudioClip[] betvalueSfx;     

        public override float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false)
        {
            return PlaySfx(clip , asCoin , looping);
        }

        protected override float FadeOutTime()
        {
            float fadeOutTime = fadeTime;

            // After any win the fade-out stretches to 15s; otherwise the inherited fadeTime
            // applies.
            if (spinManager.slotdata.totalWin > 0)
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
            // Setting the clip and calling Play restarts the source and cuts off any symbol sound
            // still playing; the index must be within symbolSfx.
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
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

            // Continuous mode leaves the BGM untouched.
            if (playMode == BGMPlayMode.Continuous)
                return;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN)
            {
                // In free spins the BGM is cut at once instead of faded.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else
            {
                float fadeOutTime = FadeOutTime();

                // Tweens the exposed mixer parameter from 0 to -80 dB, the mixer's floor, over
                // FadeOutTime, for example 15s after a win; the tween id is stored in
                // fadeOutBGMTween.
                fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, fadeOutTime)
               .setOnUpdate((float val) =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;

                

            }
        }
    }
}
