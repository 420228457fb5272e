/*
 * Routes slot-machine audio through the static SoundManager: background music for each game phase,
 * one-shot effects for buttons, reel stops and wins, and mute settings. Awake finds the scene's
 * SlotMachineCore. Start then applies the current music and sfx settings, sets the starting music
 * volume for the play mode, and begins the default music. While enabled, the component follows
 * later setting changes. In OnlyWhenSpinning mode, music is ramped up by PlayBGMContinued and
 * faded out after a delay by PlayBGMFadeOut (also triggered by the last reel stop); Continuous
 * mode makes both return at once. Win-line and reel-stop sounds are handed to the slot machine
 * when it implements ICustomAudio or CustomReelStopSound.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine.Sound
{
    public class SlotAudioCore : MonoBehaviour {
        /// <summary>
        /// Chooses whether music keeps its volume between spins or is raised for a spin and faded
        /// out after it.
        /// </summary>
        public enum BGMPlayMode {
            Continuous,
            OnlyWhenSpinning
        }

        /// <summary>
        /// A slot machine implementing this takes over the whole choice and playback of reel-stop
        /// sounds in PlayStopReelSound.
        /// </summary>
        public interface CustomReelStopSound {
            AudioSource PlayStopReelSound(int reelNumber = -1,int symbolCode = 0,bool isLastReel = false,bool immediately = false);
        }

        [Header("Background Music")]
        public BGMPlayMode playMode;
        [Space(10)]
        public AudioClip defaultBgm;
        public AudioClip freeSpinBgm;
        public AudioClip bonusBgm;
        public AudioClip jackpotBgm;

        [Header("Sound Effects")]
        public AudioClip spinSfx;
        public AudioClip lineSfx;
        public AudioClip startSpinSfx;
        /// <summary>
        /// The reel-stop clips used by PlayStopReelSound are read from SM_AudioManager.Instance,
        /// not from this component's own fields.
        /// </summary>
        [SerializeField]
        AudioClip stopSpinSfx;
        [SerializeField]
        AudioClip stopSpinLastReelSfx;
        public AudioClip stopBtnSfx;
        public AudioClip autoSpinBtnSfx;
        public AudioClip autoSpinSelectedSfx;
        public AudioClip wildSlotSfx;
        public AudioClip freeSpinSlotSfx;
        public AudioClip jackpotIconSfx;
        public AudioClip bonusSlotSfx;
        public AudioClip stackedWildSlotSfx;
        public AudioClip bigWinSfx;
        public AudioClip enterFeaturesSfx;
        public AudioClip exitFeaturesSfx;
        public AudioClip extraFreeSpinSfx;
        public AudioClip coinSfx;
        public AudioClip buttonSfx;
        public AudioClip wildIconReelStopSfx;
        public AudioClip bonusIconReelStopSfx;
        public AudioClip freespinIconReelStopSfx;
        public AudioClip fiveOfAKind;
        public AudioClip[] customJackpotSound;

        /// <summary>
        /// Ducking level passed to PlaySFX by the effects that duck music (or everything, in
        /// ExitFeaturesSfx).
        /// </summary>
        public const float duckVolume = 0.2f;

        /// <summary>
        /// Set once in Awake. Used for the custom-audio interface checks and, during music fades,
        /// for the inBigWin check.
        /// </summary>
        private SlotMachineCore currentSlotMachine;

        void Awake()
        {
            // If the scene has no SlotMachineCore, this stays null. The interface checks then fall
            // to the built-in sounds, but the fade-out update reads spinManager from it.
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        }

        // Use this for initialization
        void Start()
        {
            // Applied before any music starts, so default music begins already muted when music is
            // switched off.
            RunSoundManagerSetting(Integrate.AdaptiveGameManager.Instance.Sound.HasMusic, Integrate.AdaptiveGameManager.Instance.Sound.HasSfx);

            // In OnlyWhenSpinning this sets music volume to 0, so the fade in EnterDefault finds
            // nothing to fade; in Continuous that fade returns at once.
            RestoreBGMStateAccordingly();
            EnterDefault();
        }

        void OnEnable()
        {
            // Paired with the removal in OnDisable so a disabled or destroyed component no longer
            // receives setting events.
            Integrate.SoundSystem.OnSoundSettingChanged += RunSoundManagerSetting;
        }

        void OnDisable()
        {
            Integrate.SoundSystem.OnSoundSettingChanged -= RunSoundManagerSetting;
        }

        void RunSoundManagerSetting(bool hasMusic, bool hasSfx)
        {
            // The settings report what is on, so each flag is inverted into a mute state.
            SoundManager.MuteSFX(!hasSfx);
            SoundManager.MuteMusic(!hasMusic);
        }

        public void EnterDefault()
        {
            // Stops the previous track first so only one looping music track plays.
            SoundManager.StopMusic();

            if (defaultBgm != null)
            {
                SoundManager.Play(defaultBgm, true);
                SoundManager.GetCurrentAudioSource().spatialBlend = 0; // 0: 2D 1:3D
                // In OnlyWhenSpinning with audible music, waits 1 s, then fades to 0 over 2 s.
                PlayBGMFadeOut(1, 2);
            }
        }

        /// <summary>
        /// Static so callers can stop a source returned by BigWinSfx or ExitFeaturesSfx. With
        /// clearDucking, music and sfx volumes are reset to the user's settings and both pitches to
        /// 1, even when the source is null and nothing was stopped.
        /// </summary>
        public static void StopAudioSource(AudioSource audioSource, bool clearDucking = true)
        {
            if (audioSource != null)
            {
                SoundManager.StopSFXObject(audioSource);
                Debug.Log(audioSource.name + " has been stopped");
            }
            else
            {
                Debug.Log("fail stop sfx: " + audioSource);
            }

            if (clearDucking)
            {
                SoundManager.SetVolumeMusic(Integrate.AdaptiveGameManager.Instance.GetMusicVolume());
                SoundManager.SetVolumeSFX(Integrate.AdaptiveGameManager.Instance.GetSfxVolume());
                SoundManager.SetPitchMusic(1f);
                SoundManager.SetPitchSFX(1f);
            }
        }

        /// <summary>
        /// Unlike EnterDefault, this leaves spatialBlend as the current source already has it.
        /// </summary>
        public void EnterFreeSpin()
        {
            SoundManager.StopMusic();
            SoundManager.Play(freeSpinBgm, true);
            PlayBGMFadeOut(1, 2);
        }

        /// <summary>
        /// Cancels the pending delayed fade on this object and any volume tween on SoundManager's
        /// object, so neither can override the ramp. It then tweens music volume from 0 to 100 over
        /// accelerateTime seconds.
        /// </summary>
        public void PlayBGMContinued(float accelerateTime = 1f)
        {
            if (playMode == BGMPlayMode.Continuous)
            {
                return;
            }
            Debug.Log("BGM Ram up");
            LeanTween.cancel(this.gameObject);
            LeanTween.cancel(SoundManager.Instance.gameObject);
            LeanTween.value(SoundManager.Instance.gameObject, 0, 100, accelerateTime)
                .setOnUpdate((float value) => { SoundManager.SetVolumeMusic(value); });

        }

        /// <summary>
        /// The start volume is captured at call time, so a fade requested while volume is 0 does
        /// nothing. Cancelling tweens on this object drops an earlier pending delayed fade, so the
        /// latest request wins; the fade itself runs on SoundManager's object, which
        /// PlayBGMContinued also cancels.
        /// </summary>
        public void PlayBGMFadeOut(float delayTime = 1f, float fadeOutTime = 2f)
        {
            if (playMode == BGMPlayMode.Continuous)
            {
                return;
            }

            float currentVolume = SoundManager.GetVolumeMusic();
            if (currentVolume > 0)
            {
                Debug.Log("BGM Fade out");
                LeanTween.cancel(this.gameObject);
                LeanTween.delayedCall(this.gameObject, delayTime, () =>
                {
                    LeanTween.value(SoundManager.Instance.gameObject, currentVolume, 0, fadeOutTime)
                        .setOnUpdate((float value) => {
                            // During a big win, each update pins music at 100 instead of fading,
                            // until the tween's duration runs out.
                            if (currentSlotMachine.spinManager && currentSlotMachine.spinManager.inBigWin)
                            {
                                SoundManager.SetVolumeMusic(100);
                                return;
                            }
                            SoundManager.SetVolumeMusic(value);
                        });
                });
            }
        }

        public void RestoreBGMStateAccordingly(bool forceMusicOn = false)
        {
            // Forces volume 1 whatever the play mode.
            if (forceMusicOn)
            {
                SoundManager.SetVolumeMusic(1);
                return;
            }

            switch (playMode)
            {
                case BGMPlayMode.Continuous:
                    SoundManager.SetVolumeMusic(1);
                    break;
                case BGMPlayMode.OnlyWhenSpinning:
                    SoundManager.SetVolumeMusic(0);
                    break;
            }
        }

        /// <summary>
        /// No fade is scheduled here, so in OnlyWhenSpinning bonus music keeps whatever volume is
        /// current.
        /// </summary>
        public void EnterBonus()
        {
            SoundManager.StopMusic();
            SoundManager.Play(bonusBgm,true);
        }

        public void StartSpinSfx()
        {
            SoundManager.PlaySFX(startSpinSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
        }

        public void StopBtnSfx()
        {
            if (stopBtnSfx != null)
            {
                SoundManager.PlaySFX(stopBtnSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
            }
        }

        public void AutoSpinBtnSfx()
        {

            if (autoSpinBtnSfx != null)
            {
                SoundManager.PlaySFX(autoSpinBtnSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
            }
        }

        public void AutoSpinSelectedSfx()
        {
            if (autoSpinSelectedSfx != null)
            {
                SoundManager.PlaySFX(autoSpinSelectedSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
            }
        }

        /// <summary>
        /// When the slot machine implements ICustomAudio, it plays the win-line sound itself.
        /// Otherwise lineSfx plays, ducking only music to duckVolume.
        /// </summary>
        public void WinLineSfx()
        {
            var clipLength = 0f;

            if(currentSlotMachine is ICustomAudio) {
                ((ICustomAudio)currentSlotMachine).WinLineSfx(out clipLength);
            } else {
                clipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
            }
        }

        /// <summary>
        /// Default path, traced for symbolCode 3, not the last reel and not immediate:
        /// bonusIconReelStopSfx plays, or stopSpinSfx if that clip is unassigned. Codes 1 and 2
        /// pick the wild and free-spin clips; other codes pick stopSpinSfx. reelNumber is only
        /// passed on to a custom implementation.
        /// </summary>
        public AudioSource PlayStopReelSound(int reelNumber = -1,int symbolCode = 0,bool isLastReel = false,bool immediately = false) {
            if (currentSlotMachine is CustomReelStopSound) {
                return ((CustomReelStopSound)currentSlotMachine).PlayStopReelSound(reelNumber,symbolCode,isLastReel,immediately);
            } else {
                AudioClip audioClip;
                switch (symbolCode) {
                    case 3:
                        audioClip = SM_AudioManager.Instance.bonusIconReelStopSfx; 
                        break;
                    case 2:
                        audioClip = SM_AudioManager.Instance.freespinIconReelStopSfx;
                        break;
                    case 1:
                        audioClip = SM_AudioManager.Instance.wildIconReelStopSfx;
                        break;
                    default:
                        audioClip = SM_AudioManager.Instance.stopSpinSfx;
                        break;
                }
                
                // The last reel replaces any symbol-specific clip and starts the default music
                // fade (1 s delay, 2 s fade).
                if (isLastReel) {
                    PlayBGMFadeOut();
                    audioClip = SM_AudioManager.Instance.stopSpinLastReelSfx;
                }

                // The fallback is skipped when immediately is set, because that case plays nothing
                // unless it is the last reel.
                if (audioClip == null && !immediately) {
                    audioClip = SM_AudioManager.Instance.stopSpinSfx;
                }

                // Result table: not immediate gives a playing source; immediate on the last reel
                // plays the last-reel clip; immediate on any other reel gives null and no sound.
                if (!immediately) {
                    return audioClip.PlaySfx(duck: SoundDuckingSetting.DoNotDuck);
                } else if (isLastReel) {
                    return audioClip.PlaySfx(duck: SoundDuckingSetting.DoNotDuck);
                } else {
                    return null;
                }
            }
        }

        public void WildSlotWinSfx()
        {
            SoundManager.PlaySFX(wildSlotSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void FreeSpinWinSfx()
        {
            SoundManager.PlaySFX(freeSpinSlotSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void JackpotIconSfx()
        {
            SoundManager.PlaySFX(jackpotIconSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void BonusWinSfx(SoundManager.SongCallBack callBackFunction = null)
        {
            SoundManager.PlaySFX(bonusSlotSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, callBackFunction, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void StackedWildSlotWinSfx()
        {
            SoundManager.PlaySFX(stackedWildSlotSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        /// <summary>
        /// Clears all other effects first and returns the source, so the caller can end the big-win
        /// sound later, for example with StopAudioSource.
        /// </summary>
        public AudioSource BigWinSfx()
        {
            StopSfx();
            
            return SoundManager.PlaySFX(bigWinSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void EnterFeaturesSfx()
        {
            StopSfx();
            SoundManager.PlaySFX(enterFeaturesSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
        }

        /// <summary>
        /// In Continuous mode music is audible, so the exit sound ducks everything to duckVolume;
        /// otherwise it plays without ducking.
        /// </summary>
        public AudioSource ExitFeaturesSfx()
        {
            StopSfx();
            if (playMode == BGMPlayMode.Continuous)
            {
                return SoundManager.PlaySFX(exitFeaturesSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DuckAll, duckVolume);
            }
            return SoundManager.PlaySFX(exitFeaturesSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
        }

        public void ExtraFreeSpinSfx()
        {          
            SoundManager.PlaySFX(extraFreeSpinSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void CoinSfx()
        {
            // Stops every other effect so coin sounds don't stack on earlier effects.
            StopSfx();
            SoundManager.PlaySFX(coinSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.OnlyDuckMusic, duckVolume);
        }

        public void ButtonSfx()
        {          
            SoundManager.PlaySFX(buttonSfx, false, 0, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck);
        }

        public void FiveOfAKindSfx() {
            SoundManager.PlaySFX(fiveOfAKind,false,0,float.MaxValue,float.MaxValue,Vector3.zero,null,SoundDuckingSetting.DoNotDuck);
        }

        /// <summary>
        /// Stops all effects through SoundManager. BigWinSfx, EnterFeaturesSfx, ExitFeaturesSfx and
        /// CoinSfx call this first.
        /// </summary>
        public void StopSfx()
        {
            Debug.Log("<color=orange>WL:</color>Stop SFX");
            SoundManager.StopSFX();
        }

        public void Mute()
        {
            SoundManager.Mute(true);
        }

        public void UnMute()
        {
            SoundManager.Mute(false);
        }

        public void MuteMusic(bool mute)
        {
            SoundManager.MuteMusic(mute);
        }

        public void MuteSoundEffect(bool mute)
        {
            SoundManager.MuteSFX(mute);
        }

        /// <summary>
        /// Stops music and effects only; volumes, pitches and the settings subscription are left as
        /// they are.
        /// </summary>
        public void ExitAudio()
        {
            SoundManager.StopMusic();
            SoundManager.StopSFX();
        }
    }
}
