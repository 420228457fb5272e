/*
 * Room variant built on WinBgmGameAudioManager that adds entry sounds for bonus and jackpot, a
 * 15-second music fade after winning spins, and symbol sounds held silent while the win line sound
 * plays. PlaySymbolSfx starts the symbol clip at volume zero and sets a flag; Update watches
 * asWinLine and restores full volume once it has stopped.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3500AudioManager : WinBgmGameAudioManager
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

        /// <summary>
        /// True from PlaySymbolSfx until Update sees asWinLine stopped and unmutes asSymbol.
        /// </summary>
        private bool isPlaySymbol;

        protected override float FadeOutTime()
        {
            float time = fadeTime;
            // Uses the inherited fadeTime when there is no win; any positive totalWin gives 15 s.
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
            isPlaySymbol = true;
            // The clip starts silent but keeps running, so once unmuted it is heard from partway
            // through rather than from the start.
            asSymbol.volume = 0;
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
                // Read once when the fade starts, so a later change to totalWin does not alter its
                // length.
                float currentFadeTime = FadeOutTime();
                fadeOutBGMTween = LeanTween.value(gameObject, 0.0f, -80.0f, currentFadeTime).setOnUpdate((float val) =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
            }
        }

        protected override void Update()
        {
            // If asWinLine is already idle when the symbol starts, the next frame unmutes it, so
            // the sound is silent for only about one frame.
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }

            base.Update();
        }
    }
}
