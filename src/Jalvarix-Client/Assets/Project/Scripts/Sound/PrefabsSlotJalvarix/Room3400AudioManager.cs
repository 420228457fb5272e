/*
 * Room variant built on WinBgmGameAudioManager that adds a symbol source shared by symbol,
 * line-loop and mystery-scatter sounds. It sends coin sounds through the inherited PlaySfx and
 * lengthens the in-spin music fade to 15 seconds after a winning spin.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3400AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;

        public AudioClip[] symbolSfx;
        public AudioClip freespinTrans;
        public AudioClip freespinRandomSpin;
        public AudioClip mysteryScatterPopSfx;
        public AudioClip lineLoopSfx;

        /// <summary>
        /// Passes the clip, target source and looping flag straight to the inherited PlaySfx
        /// overload and returns its result.
        /// </summary>
        public override float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false)
        {
            return PlaySfx(clip, asCoin, looping);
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
                // The duration is read once here, so a later change to totalWin does not alter a
                // fade already running.
                float currentFadeTime = FadeOutTime();
                fadeOutBGMTween = LeanTween.value(gameObject, 0.0f, -80.0f, currentFadeTime).setOnUpdate((float val) =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
            }
        }

        protected override float FadeOutTime()
        {
            // Starts from the inherited fadeTime; any positive totalWin, e.g. 50, makes it 15 s
            // instead.
            float time = fadeTime;
            if (spinManager.slotdata.totalWin > 0)
            {
                time = 15f;
            }
            return time;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        /// <summary>
        /// All three play methods use asSymbol, so each one replaces the sound started by the
        /// others; the two optional clips are skipped when unassigned.
        /// </summary>
        public void PlayLineLoopSfx()
        {
            if (lineLoopSfx != null)
            {
                asSymbol.clip = lineLoopSfx;
                asSymbol.Play();
            }
        }

        public void PlayMysteryScatterPopSfx()
        {
            if (mysteryScatterPopSfx != null)
            {
                asSymbol.clip = mysteryScatterPopSfx;
                asSymbol.Play();
            }
        }
    }
}
