/*
 * Drives the volume of a separate win-music mixer group. ChangeWinBgm starts a clip muted, and
 * WinBgmFadeInOut arms a short fade that Update applies each frame, using the fade fields as
 * shared state. The static helpers let callers holding only a GameAudioManager reach these
 * methods. It also replaces the base BGM fade-out with one on the in-spin BGM mixer parameter.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{

    public class WinBgmGameAudioManager : GameAudioManager
    {
        #region Win BGM fade in fade out
        private float startingTime;
        private float elapseTime;
        private float percentage;
        private float startingValue;
        private float endingValue;
        private bool updateValue;
        private float expectedTime = 0.2f;

        [SerializeField] protected float fadeTime = 4f; //Time it takes to fullyReduce sound

        protected virtual void Update()
        {
            if (updateValue)
            {
                // Fraction of expectedTime since the fade was armed; e.g. 0.1 s into a -80 to 0
                // fade gives 0.5, so the mixer gets -40.
                elapseTime = Time.time - startingTime;
                percentage = elapseTime / expectedTime;

                // Clamping to 1 and clearing the flag lands exactly on endingValue and stops
                // further writes.
                if (percentage >= 1f)
                {
                    percentage = 1f;
                    updateValue = false;
                }
                mixerWinBgm.audioMixer.SetFloat("volumeWin", Mathf.Lerp(startingValue, endingValue, percentage));
            }
        }
        public void ChangeWinBgm(AudioClip soundToPlay, bool looping = true)
        {
            if (asWinBgm != null)
            {
                asWinBgm.clip = soundToPlay;
                asWinBgm.loop = looping;
                asWinBgm.Play();

                // A zero-length tween whose update writes -80 to the win volume, so the new clip
                // starts silent until a fade-in.
                LeanTween.value(gameObject, 0, -80, 0f).setOnUpdate((float val) =>
                {
                    mixerWinBgm.audioMixer.SetFloat("volumeWin", -80);
                });

                float winVolume;
                mixerWinBgm.audioMixer.GetFloat("volumeWin", out winVolume);
            }
        }
        public void WinBgmFadeInOut(bool fadeInOut = false)
        {
            if (spinManager.inBigWin)
                return;

            // true fades in from -80 to 0 dB and false fades out from 0 to -80; the fade always
            // starts from these fixed values, not from the current mixer value.
            startingValue = fadeInOut ? -80 : 0;
            endingValue = fadeInOut ? 0 : -80;

            float winVolume = 0;
            mixerWinBgm.audioMixer.GetFloat("volumeWin", out winVolume);

            // Skips the fade when the volume is already within 5 dB of the target, e.g. a reading
            // of -78 when fading out to -80.
            if (Mathf.Abs(winVolume - endingValue) > 5f)
            {
                startingTime = Time.time;
                updateValue = true;
            }

        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            if (playMode == BGMPlayMode.Continuous)
                return;
            // In free spins the in-spin BGM is cut to -80 at once instead of fading.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE_SPIN)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);

            }
            else
            {

                float currentFadeTime = FadeOutTime();
                // Fades from 0 to -80 over FadeOutTime(), keeping the tween id in fadeOutBGMTween.
                fadeOutBGMTween = LeanTween.value(gameObject, 0, -80f, currentFadeTime).setOnUpdate((float val) =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
            }
        }

        #endregion

        #region When mode active

        public static void BgmFadeInOutWith(GameAudioManager audioManager, bool isFadeInOut)
        {
            if (audioManager is WinBgmGameAudioManager)
            {
                var wbgm = (WinBgmGameAudioManager)audioManager;
                wbgm.WinBgmFadeInOut(isFadeInOut);
            }
            else
            {
                Debug.LogError("!! Not playing winBgmFadeInOut, due to mismatched GameAudioManager in the game scene. Please inherit the correct type: WinBgmGameAudioManager");
            }
        }

        public static void ChangeWinBgmWith(GameAudioManager audioManager, AudioClip soundToPlay, bool looping = true)
        {
            if (audioManager is WinBgmGameAudioManager)
            {
                var wbgm = (WinBgmGameAudioManager)audioManager;
                wbgm.ChangeWinBgm(soundToPlay, looping);
            }
            else
            {
                Debug.LogError("!! Not playing ChangeWinBgm, due to mismatched GameAudioManager in the game scene. Please inherit the correct type: WinBgmGameAudioManager");
            }
        }

        #endregion
    }

}
