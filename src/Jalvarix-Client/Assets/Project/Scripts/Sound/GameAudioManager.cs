/*
 * Plays and routes the slot machine's audio on top of the inherited AudioManager. It owns extra
 * AudioSources for in-spin music, ambience, win lines, symbols, reels and UI, plus a serializable
 * Clip bundle holding the game's clips. BindBGMSources and BindSfxSources assign each source to
 * its mixer group, and BindBGMSources then starts the default music. Background music follows
 * playMode: in Continuous it plays on the base BGM source, while in OnlyWhenSpinning it loops on
 * asBGMInSpin and is raised or faded through the exposed mixer parameter volumeBGMInSpin by
 * PlayBGMContinued and PlayBGMFadeOut. A static instance, set on enable and cleared on disable,
 * gives other code access to the active manager.
 */
using Integrate;
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// Base for per-room audio managers; subclasses override its virtual mode-entry, fade,
    /// fade-time and bind methods and add their own sources.
    /// </summary>
    public class GameAudioManager : AudioManager
    {
        [Header("Background Music")]
        public BGMPlayMode playMode = BGMPlayMode.Continuous;
        public float duckVolume = 1f;

        [Header("Custom AudioSources")]
        public AudioSource asBGMInSpin;

        public AudioSource asAmbience;
        public AudioSource asJackpot;

        public AudioSource asWinLine;
        public AudioSource asBigWin;
        public AudioSource asFiveOfAKind;

        public AudioSource asButtonClick;

        /// <summary>
        /// Every entry is routed to the UI group in BindSfxSources and stopped by
        /// StopMultiSourceSfx, so the array must hold no null entries.
        /// </summary>
        public AudioSource[] asMultiSource;
        public AudioSource asEnvironment;
        public AudioSource asExpandableWildSfx;
        public AudioSource asScatterSymbolAnimationSfx;
        public AudioSource asWildSymbolAnimationSfx;
        public AudioSource asJackpotSymbolAnimationSfx;

        public AudioSource asCoinSfx;
        public AudioSource asWinBgm;

        [Header("Custom Reels Audiosources")]
        public AudioSource[] asReels;

        [Header("Custom MixerGroups")]
        public AudioMixerGroup mixerGroupBGMInSpin;

        public AudioMixerGroup mixerGroupReel;
        public AudioMixerGroup mixerGroupUI;
        public AudioMixerGroup mixerEnvironment;
        public AudioMixerGroup mixerSpecialFeaturesComponent;
        public AudioMixerGroup mixerScatterSymbolAnimationComponent;
        public AudioMixerGroup mixerWildSymbolAnimationComponent;
        public AudioMixerGroup mixerJackpotSymbolAnimationComponent;
        public AudioMixerGroup mixerAmbienceComponent;
        public AudioMixerGroup mixerWinBgm;

        [System.Serializable]
        public class Clip
        {
            public AudioClip defaultBgm;
            public AudioClip[] defaultBgmArray;
            public AudioClip freeSpinBgm;
            public AudioClip bonusBgm;
            public AudioClip jackpotBgm;

            [Header("Top Menu Bar UI SFX")]
            public AudioClip topUIBtnSfx;
            public AudioClip jackpotPanelSlideIn, jackpotPanelSlideOut, jackpotPanelSwipeRoom, jackpotPanelTab;

            [Header("Player Controls UI SFX")]
            public AudioClip fastSpinBtnSfx;

            [Header("Paytable Paging SFX")]
            public AudioClip paytablePaging;

            [Header("Sound Effects")]
            public AudioClip spinSfx;

            public AudioClip stopBtnSfx, autoSpinBtnSfx, autoSpinSelectedSfx;
            public AudioClip startSpinSfx, stopSpinSfx, stopSpinLastReelSfx;

            [Header("Symbol Sounds")]
            public AudioClip wildSlotSfx;

            public AudioClip freeSpinSlotSfx, jackpotIconSfx, bonusSlotSfx, stackedWildSlotSfx, retriggerSfx, mysterySymbolSfx;

            [Header("Custom Wild")]
            public AudioClip animateExpandedWild;
            public AudioClip showExpandedWild, freeSpinShake;

            [Header("Win Sound Effects")]
            public AudioClip bigWinSfx;
            public AudioClip megaWinSfx, bigMegaCoinSplashSfx, bigMegaCoinSplashFadeSfx;
            public AudioClip enterFreeSpinSfx, exitFreeSpinSfx, enterBonusSfx, exitBonusSfx, extraFreeSpinSfx, coinSfx;
            public AudioClip coinCollectedSfx;
            public AudioClip buttonSfx, wildIconReelStopSfx, bonusIconReelStopSfx, freespinIconReelStopSfx, fiveOfAKind;
            public AudioClip[] customJackpotSound;
            /// <summary>
            /// Being const, this value is static and not serialized, so it is read as
            /// Clip.duckVolume and cannot be set per prefab.
            /// </summary>
            public const float duckVolume = 0.2f;
            public AudioClip enterJackpotSfx;

            [Header("Custom Win Line SFX")]
            public AudioClip[] lineSfx;

            public AudioClip[] lineWin2Sfx, lineWin3Sfx;

            [Header("Individual Reel SFX")]
            public AudioClip[] reelStopSfx;

            public AudioClip[] reelScatterSFX, reelJackpotSFX, reelBonusSFX, reelWildSFX;

            [Header("Line Bet SFX")]
            public AudioClip[] lineBetSfx;

            [Header("Reel Climax")]
            public AudioClip[] reelClimaxSequences;

            [Header("Voice Over for Environment")]
            public AudioClip[] environmentVoiceOvers;

            [Header("Pop Up Button Click")]
            public AudioClip popUpBtnClick;

            public AudioClip maxBetSfx;
            public AudioClip IncreaseBetSfx, DecreaseBetSfx;

            [Header("Ambience Sfx")]
            public AudioClip normalModeAmbience;

            public AudioClip freeModeAmbience, BonusAmbience, JackpotAmbience;

            [Header("Win Bgm")]
            public AudioClip normalWinBgm;

            public AudioClip freeWinBgm;

            [Header("Transition SFXs")]
            public AudioClip FreeSpinTransitionSfx;

            public AudioClip FreeSpinExitTransitionSfx, bonusTransitionSfx;
        }

        public Clip clip;

        public enum BGMPlayMode
        {
            Continuous,
            OnlyWhenSpinning
        }

        /// <summary>
        /// LeanTween id of the in-spin music fade, kept so PlayBGMContinued and OnDisable can
        /// cancel it.
        /// </summary>
        protected int fadeOutBGMTween;
        protected int fadeOutBigWinSfxTween;
        /// <summary>
        /// OnEnable overwrites it with the enabling manager and OnDisable sets it to null.
        /// </summary>
        public static GameAudioManager instance;

        protected override void OnEnable()
        {
            // Assigned before base.OnEnable runs, so instance already refers to this manager
            // during that call.
            instance = this;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            instance = null;
            // Cancels a fade still running so its update callback stops writing to the mixer after
            // disable.
            LeanTween.cancel(fadeOutBGMTween);
            // Puts volumeWin on the win group's mixer back to 0 dB, whatever value it was left at.
            baseAudio.mixerGroupSfx_Win.audioMixer.SetFloat("volumeWin", 0);
            base.OnDisable();
        }

        public static T GetInstance<T>() where T : GameAudioManager
        {
            // A null instance yields null; an instance that is not a T throws
            // InvalidCastException.
            return (T)instance;
        }

        public void StopAudioSourceSFX()
        {
            baseAudio.asSfx.Stop();
        }

        public void StopWinLineSFX()
        {
            asWinLine.Stop();
        }

        public void StopAudioSourceBGM()
        {
            baseAudio.asBGM.Stop();
        }

        public void StopASInSpinBgm()
        {
            asBGMInSpin.Stop();
        }

        public virtual void PlayBGMContinued()
        {
            // In Continuous mode the music runs on the base BGM source, so there is nothing to
            // raise.
            if (playMode == BGMPlayMode.Continuous)
                return;
            // Cancel any running fade first; otherwise its next update would pull volumeBGMInSpin
            // back toward -80 after it is set here.
            LeanTween.cancel(fadeOutBGMTween);
            // Free spins play their own music on the base BGM source, so the in-spin track stays
            // at -80 dB.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
            }
            else
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", 0f);
            }
        }

        public virtual void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            if (playMode == BGMPlayMode.Continuous)
                return;
            // During free spins the in-spin track is muted at once rather than faded.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80.0f);
            }
            else
            {
                Debug.Log("FadeOutTimeFadeOutTimeFadeOutTimeFadeOutTimeFadeOutTime???????");
                // Ramps volumeBGMInSpin from 0 to -80 dB over FadeOutTime() seconds, 5 by default;
                // the id is stored so PlayBGMContinued can cut the fade short.
                fadeOutBGMTween = LeanTween.value(gameObject, 0.0f, -80.0f, FadeOutTime()).setOnUpdate((float val) =>
                {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
            }
        }

        /// <summary>
        /// Length in seconds of the non-free fade; subclasses override it to change or vary the
        /// duration.
        /// </summary>
        protected virtual float FadeOutTime()
        {
            return 5f;
        }

        public virtual void EnterDefault()
        {
            // In Continuous mode the default track plays on the base BGM source; in
            // OnlyWhenSpinning it starts on asBGMInSpin but muted at -80 dB, waiting for
            // PlayBGMContinued to make it audible.
            switch (playMode)
            {
                case BGMPlayMode.Continuous:
                    baseAudio.asBGM.clip = clip.defaultBgm;
                    baseAudio.asBGM.Play();
                    break;

                case BGMPlayMode.OnlyWhenSpinning:
                    asBGMInSpin.clip = clip.defaultBgm;
                    asBGMInSpin.Play();
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                    break;
            }

            // Ambience is optional, and PlayAmbienceSfx uses asAmbience without a check, so every
            // mode-entry call to it is guarded here.
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience, true);
            }
        }

        /// <summary>
        /// Unlike EnterDefault, the free-spin, bonus and jackpot entries always replace the clip on
        /// the base BGM source, whatever playMode is.
        /// </summary>
        public virtual void EnterFreeSpin()
        {
            baseAudio.asBGM.clip = clip.freeSpinBgm;
            baseAudio.asBGM.Play();
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.freeModeAmbience, true);
            }
        }

        public virtual void EnterBonus()
        {
            baseAudio.asBGM.clip = clip.bonusBgm;
            baseAudio.asBGM.Play();
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.BonusAmbience, true);
            }
        }

        public virtual void EnterJackpot()
        {
            baseAudio.asBGM.clip = clip.jackpotBgm;
            baseAudio.asBGM.Play();
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.JackpotAmbience, true);
            }
        }

        public void PlayJackpotWinAnimationBGM()
        {
            // Uses the first customJackpotSound entry, so that array must not be empty.
            baseAudio.asBGM.clip = clip.customJackpotSound[0];
            baseAudio.asBGM.Play();
        }

        /// <summary>
        /// The parameter hides the clip field; a null clip is ignored and leaves the button source
        /// unchanged.
        /// </summary>
        public void UIButtonSfx(AudioClip clip)
        {
            if (clip != null)
            {
                asButtonClick.clip = clip;
                asButtonClick.Play();
            }
        }

        public void LineBetSfx(int param)
        {
            // Out-of-range indexes are logged and clamped to the nearest valid one: with five
            // clips, 7 plays index 4 and -2 plays index 0.
            if (param < 0 || param >= clip.lineBetSfx.Length)
            {
                Debug.LogWarning("Param" + param + " exceeded the available clips in the SFX array size:" + clip.lineBetSfx.Length);
                param = Mathf.Clamp(param, 0, clip.lineBetSfx.Length - 1);
            }
            asButtonClick.clip = clip.lineBetSfx[param];
            asButtonClick.Play();
        }

        public void EnvironmentSfx(AudioClip clip, bool looping = false)
        {
            // loop is set before branching, so a one-shot call also switches looping off on this
            // source.
            asEnvironment.loop = looping;
            // When looping, the clip is assigned and Play is called only if the source is not
            // already playing; the one-shot branch uses PlayOneShot, which overlaps whatever is
            // playing and leaves the source's clip unchanged.
            if (looping == true)
            {
                asEnvironment.clip = clip;
                if (!asEnvironment.isPlaying)
                {
                    asEnvironment.Play();
                }
            }
            else
            {
                asEnvironment.PlayOneShot(clip);
            }
        }

        public void StopEnvironmentSfx()
        {
            asEnvironment.Stop();
        }

        /// <summary>
        /// Empty hooks that subclasses can override to play and stop a high-pay symbol animation
        /// sound.
        /// </summary>
        public virtual void HighPay1AnimationSfx()
        {
        }

        public virtual void StopHighPay1AnimationSfx()
        {
        }

        public void MiscellaneousSfx(AudioClip clip)
        {
            // Replaces and restarts whatever is on the shared base SFX source, cutting off its
            // previous clip.
            baseAudio.asSfx.clip = clip;
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// Plays as a one-shot over the shared SFX source and returns the clip length in seconds,
        /// e.g. 2.5 for a 2.5 s clip, so the caller can time what follows.
        /// </summary>
        public float PlayClimaxSfx(AudioClip clip)
        {
            baseAudio.asSfx.PlayOneShot(clip);
            return clip.length;
        }

        /// <summary>
        /// Same looping and one-shot handling as EnvironmentSfx, on the ambience source; callers
        /// must check asAmbience for null first.
        /// </summary>
        public void PlayAmbienceSfx(AudioClip clip, bool looping = false)
        {
            asAmbience.loop = looping;
            if (looping == true)
            {
                asAmbience.clip = clip;
                if (!asAmbience.isPlaying)
                {
                    asAmbience.Play();
                }
            }
            else
            {
                asAmbience.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Returns the shared SFX source so the caller can watch or stop the exit sound;
        /// ExitBonusSfx does the same with the bonus exit clip.
        /// </summary>
        public AudioSource ExitFreeSpinSfx()
        {
            baseAudio.asSfx.clip = clip.exitFreeSpinSfx;
            baseAudio.asSfx.Play();
            return baseAudio.asSfx;
        }

        public AudioSource ExitBonusSfx()
        {
            baseAudio.asSfx.clip = clip.exitBonusSfx;
            baseAudio.asSfx.Play();
            return baseAudio.asSfx;
        }

        /// <summary>
        /// Same looping and one-shot handling as EnvironmentSfx, on the shared SFX source, which is
        /// returned to the caller.
        /// </summary>
        public AudioSource PlayCustomSFXAudioSource(AudioClip clip, bool looping = false)
        {
            baseAudio.asSfx.loop = looping;
            if (looping == true)
            {
                baseAudio.asSfx.clip = clip;
                if (!baseAudio.asSfx.isPlaying)
                {
                    baseAudio.asSfx.Play();
                }
            }
            else
            {
                baseAudio.asSfx.PlayOneShot(clip);
            }
            return baseAudio.asSfx;
        }

        public void ExpandableWildSfx(AudioClip clip)
        {
            asExpandableWildSfx.clip = clip;
            asExpandableWildSfx.Play();
        }

        public void StopExpandableWildSfx()
        {
            asExpandableWildSfx.Stop();
        }

        public void BigWinSfx(AudioClip clip)
        {
            asBigWin.clip = clip;
            asBigWin.Play();
        }

        /// <summary>
        /// Stops at once here; being virtual, a subclass can replace this with a fade.
        /// </summary>
        public virtual void FadeOutBigWinSfx()
        {
            asBigWin.Stop();
        }

        public void ScatterSymbolAnimationSfx(AudioClip clip)
        {
            asScatterSymbolAnimationSfx.clip = clip;
            asScatterSymbolAnimationSfx.Play();
        }

        public void WildSymbolAnimationSfx(AudioClip clip)
        {
            asWildSymbolAnimationSfx.clip = clip;
            asWildSymbolAnimationSfx.Play();
        }

        public void JackpotSymbolAnimationSfx(AudioClip clip)
        {
            asJackpotSymbolAnimationSfx.clip = clip;
            asJackpotSymbolAnimationSfx.Play();
        }

        /// <summary>
        /// Routes both music sources and only then starts the default music, so it begins with its
        /// mixer groups already set.
        /// </summary>
        public override void BindBGMSources()
        {
            baseAudio.asBGM.outputAudioMixerGroup = baseAudio.mixerGroupBGM;
            asBGMInSpin.outputAudioMixerGroup = mixerGroupBGMInSpin;
            EnterDefault();
        }

        public override void BindSfxSources()
        {
            // Sources used here without a check must be assigned; only asCoinSfx, asAmbience and
            // asWinBgm are null-checked, so those three may be left empty.
            baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asJackpot.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Special;
            asWinLine.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Win;
            asBigWin.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Win;
            asFiveOfAKind.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Win;
            asButtonClick.outputAudioMixerGroup = mixerGroupUI;
            if (asCoinSfx != null)
            {
                asCoinSfx.outputAudioMixerGroup = mixerGroupUI;
            }

            foreach (AudioSource aSource in asMultiSource)
            {
                aSource.outputAudioMixerGroup = mixerGroupUI;
            }

            // Only the first Cols() reel sources are routed; any extra entries keep their previous
            // output.
            for (int r = 0; r < currentSlotMachine.Cols(); r++)
            {
                asReels[r].outputAudioMixerGroup = mixerGroupReel;
            }

            asEnvironment.outputAudioMixerGroup = mixerEnvironment;
            asExpandableWildSfx.outputAudioMixerGroup = mixerSpecialFeaturesComponent;
            asScatterSymbolAnimationSfx.outputAudioMixerGroup = mixerScatterSymbolAnimationComponent;
            asWildSymbolAnimationSfx.outputAudioMixerGroup = mixerWildSymbolAnimationComponent;
            asJackpotSymbolAnimationSfx.outputAudioMixerGroup = mixerJackpotSymbolAnimationComponent;
            if (asAmbience != null)
            {
                asAmbience.outputAudioMixerGroup = mixerAmbienceComponent;
            }
            if (asWinBgm != null)
            {
                asWinBgm.outputAudioMixerGroup = mixerWinBgm;
            }
        }

        public void StopMultiSourceSfx()
        {
            foreach (AudioSource aSource in asMultiSource)
            {
                aSource.Stop();
            }
        }

        public void StopCoinSourceSfx()
        {
            asCoinSfx.Stop();
        }

        /// <summary>
        /// Mutes or restores the special and win sends before the base class applies the music and
        /// SFX settings.
        /// </summary>
        protected override void ApplySetting(bool hasMusic, bool hasSfx)
        {
            if (!hasSfx)
            {
                // -80 dB silences each send; the else branch sets 0 dB to restore it.
                baseAudio.mixerGroupSfx_Special.audioMixer.SetFloat("sfxSendSpecialLevel", -80);
                baseAudio.mixerGroupSfx_Win.audioMixer.SetFloat("sfxSendWinLevel", -80);
            }
            else
            {
                baseAudio.mixerGroupSfx_Special.audioMixer.SetFloat("sfxSendSpecialLevel", 0);
                baseAudio.mixerGroupSfx_Win.audioMixer.SetFloat("sfxSendWinLevel", 0);
            }

            base.ApplySetting(hasMusic, hasSfx);
        }
    }
}
