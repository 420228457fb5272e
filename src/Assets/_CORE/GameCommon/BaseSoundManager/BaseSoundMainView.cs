/*
 * Plays a slot game's audio through dedicated AudioSources, one per kind of sound (music,
 * ambience, symbols, reels, pop-ups, climax, big wins and general effects), and turns music and
 * effects on or off through an AudioMixer. The enabled instance is published in a static field
 * that other code reads through GetInstance. Background music takes two steps: SwitchBGM stops the
 * source and loads a clip, and a later Start, EnableBGM, EnableFreeSpinBGM or BackFromSpecialEvent
 * plays it. BGMPattern decides whether one track loops for the session or a track is started per
 * spin by CheckIsPlaySpinBgm.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Fenrivia.Slot
{
    public class BaseSoundMainView : MonoBehaviour
    {
        /// <summary>
        /// Continuous loops a track from Start onward; OnlyWhenSpinning leaves music silent until a
        /// spin starts it through CheckIsPlaySpinBgm or EnableBGM.
        /// </summary>
        public enum BGMPattern : int
        {
            Continuous = 0,
            OnlyWhenSpinning = 1,
        }

        /// <summary>
        /// Current music and effects switches; Update pushes them to the mixer every frame, so the
        /// serialized values set the state at startup.
        /// </summary>
        [SerializeField]
        private bool music = true;

        [SerializeField]
        private bool sfx = true;

        [Header("Mixers")]
        public AudioMixer mixer;

        public AudioMixerGroup mixerMaster;

        public AudioMixerGroup mixerGroupBGM;

        public AudioMixerGroup mixerGroupSfx;

        [Header("Pattern")]
        public BGMPattern bgmPattern;

        [Header("Audio Source")]
        public AudioSource bgmSource;
        public AudioSource ambienceSource;
        public AudioSource symbolSource;
        public AudioSource customSource;
        public AudioSource reelSource;
        public AudioSource popUpSource;
        public AudioSource climaxSource;
        public AudioSource bigWinSource;


        [Header("Audio Clip")]
        public AudioClip normalBGMClip;       // Related To Normal Spin
        /// <summary>
        /// When non-empty, one of these is picked at random in place of normalBGMClip.
        /// </summary>
        public AudioClip[] normalBGMArrClip;     // Related To Normal Spin

        public AudioClip freespinBGMClip;        // Related To FreeSpin
        public AudioClip preFSBGMClip;          // Related To PreFreeSpinBGM
        public AudioClip bonusBGMClip;           // Related To Bonus
        public AudioClip introClip;          // Intro Clip

        public AudioClip normalAmbienceClip;    // Related To Normal Spin
        public AudioClip freespinAmbienceClip; // Related To FreeSpin

        public AudioClip[] bigWinClip;
        public AudioClip fiveOfKindClip;

        public AudioClip retriggerClip;

        [Header("Line Component")]
        public AudioClip winningLineClip;       // Related To Symbol Component
        public AudioClip winningLineFastClip;       // Related To Symbol Component

        [Header("Reel Component")]
        public AudioClip[] reelSpinningClip;    // Related To Reel Component
        public AudioClip reelStopClip;          // Related To Reel Component
        public AudioClip climaxClip;            // Related To Symbol Component
        /// <summary>
        /// When true, PlayClimaxEffect mutes bgmSource by setting its volume to 0 until
        /// PlayClimaxEffect is called with isPlay false.
        /// </summary>
        public bool isClimaxStopBGM;            // Related To Climax

        [Header("UI Button Component")]
        public AudioClip buttonClickClip;       // Related To Spin Button Click
        public AudioClip buttonTotalBetClip;    // Related To Total Bet Button Click
        public AudioClip autoSpinBtnStartClip;  // Related To Auto Spin Button Click
        public AudioClip autoSpinBtnStopClip;   // Related To Auto Spin Button Click

        [Header("Symbol Component")]
        public AudioClip[] symbolClip;          // Related To a Symbol
        public AudioClip[] symbolStopClip;      // Related To a Symbol

        [Header("FreeSpin")]
        public AudioClip freeSpinTrigger;

        [Header("Bonus")]
        public AudioClip bonusTrigger;

        [Header("PreFreeSpinTransition")]
        public AudioClip preFSTransitionClip;

        [Header("PreFreeSpin")]
        public AudioClip preFSSelectionClip;

        [Header("EnterFreeSpinPopUp")]
        public AudioClip enterFreeSpinClip;
        public bool isLoopEnterFreeSpin;

        [Header("ExitFreeSpinPopUp")]
        public AudioClip exitFreeSpinClip;
        public bool isLoopExitFreeSpin;

        [Header("EnterBonusPopUp")]
        public AudioClip enterBonusClip;
        public bool isLoopEnterBonus = false;

        [Header("ExitBonusPopUp")]
        public AudioClip exitBonusClip;
        public bool isLoopExitBonus = false;

        /// <summary>
        /// Set in OnEnable and cleared to null in OnDisable, so it is null while no instance is
        /// enabled.
        /// </summary>
        public static BaseSoundMainView instance = null;

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Maps each switch to an exposed mixer parameter, 0 dB for on and -80 dB, effectively
        /// silent, for off. The flags are stored only when a mixer is assigned, so without one a
        /// settings change is dropped.
        /// </summary>
        protected virtual void ApplySetting(bool hasMusic, bool hasSfx)
        {
            if (mixer != null)
            {
                mixer.SetFloat("PARAM_VOL_BGM", hasMusic ? 0f : -80f);
                mixer.SetFloat("PARAM_VOL_SFX", hasSfx ? 0f : -80f);

                music = hasMusic;
                sfx = hasSfx;
            }
        }

        /// <summary>
        /// Re-applies the stored switches every frame, which also overwrites any other change made
        /// to these two mixer parameters.
        /// </summary>
        void Update()
        {
            ApplySetting(music, sfx);
        }

        protected virtual void OnEnable()
        {
            instance = this;
            // Subscribing here and unsubscribing in OnDisable keeps a disabled view from receiving
            // setting changes.
            BaseTopPanelMainView.OnSoundSettingChanged += ApplySetting;
        }

        protected virtual void OnDisable()
        {
            instance = null;
            BaseTopPanelMainView.OnSoundSettingChanged -= ApplySetting;
        }

        /// <summary>
        /// Casts the shared instance to the caller's subclass; the cast throws InvalidCastException
        /// if the instance is not a T, and yields null when none is enabled.
        /// </summary>
        public static T GetInstance<T>() where T : BaseSoundMainView
        {
            return (T)instance;
        }

        public void Start()
        {
            if (introClip != null)
            {
                // Played as a one-shot on customSource, so it overlaps with the music started
                // below.
                PlayCustomSoundEffect(introClip);
            }

            // Loads a normal clip without playing it; only the Continuous pattern starts it here,
            // so OnlyWhenSpinning stays silent until a spin.
            SwitchBGM(0);

            if (bgmPattern == BGMPattern.Continuous)
            {
                bgmSource.Play();
                bgmSource.loop = bgmPattern == BGMPattern.Continuous;
            }
            SwitchAmbience(0);
        }

        public void EnableBGM(bool isEnable = true)
        {
            if (bgmSource == null)
                return;

            if (!isEnable)
            {
                bgmSource.Stop();
            }
            else
            {
                // In Continuous mode enabling only restores looping and does not call Play; in
                // OnlyWhenSpinning the current clip plays once without looping.
                if (bgmPattern != BGMPattern.Continuous)
                    bgmSource.Play();

                bgmSource.loop = bgmPattern == BGMPattern.Continuous;
            }
        }

        /// <summary>
        /// Only in Continuous mode: picks a fresh normal track and restarts it, leaving the loop
        /// flag as it was; in OnlyWhenSpinning the next spin chooses the music.
        /// </summary>
        public void BackFromSpecialEvent(bool isEnable = true)
        {
            if (bgmPattern == BGMPattern.Continuous)
            {
                SwitchBGM(0);
                bgmSource.Play();
            }
        }

        public void CheckIsPlaySpinBgm(bool isEnable = true)
        {
            // Returns in Continuous mode or when normalBGMArrClip is empty, so a lone
            // normalBGMClip is never started by this method.
            if (bgmSource == null || bgmPattern == BGMPattern.Continuous || normalBGMArrClip.Length == 0 )
                return;

            if (!isEnable)
            {
                bgmSource.Stop();
            }
            else
            {
                // Random.Range with int arguments excludes the upper bound: with 3 clips the index
                // is 0, 1 or 2.
                bgmSource.clip = normalBGMArrClip[UnityEngine.Random.Range(0, normalBGMArrClip.Length)];
                bgmSource.Play();
            }
        }

        public void EnableFreeSpinBGM(bool isEnable = true)
        {
            if (bgmSource == null)
                return;

            if (!isEnable)
            {
                bgmSource.Stop();
            }
            else
            {
                // Plays whatever clip bgmSource holds, so SwitchBGM(1) must load the free-spin
                // track first.
                bgmSource.Play();
                bgmSource.loop = true;
            }
        }

        /// <summary>
        /// Codes: 1 free spin, 2 pre-free-spin, 3 bonus, anything else normal. The source is
        /// stopped and given the new clip but not restarted, so the caller must play it; bgmSource
        /// is used without a null check.
        /// </summary>
        public void SwitchBGM(int i)
        {
            AudioClip scene = null;
            switch (i)
            {
                case 1:
                    scene = freespinBGMClip;
                    break;
                case 2:
                    scene = preFSBGMClip;
                    // This looping stays on for later clips until EnableBGM or another caller sets
                    // loop again.
                    bgmSource.loop = true;
                    break;
                case 3:
                    scene = bonusBGMClip;
                    break;
                default:
                    if (normalBGMArrClip.Length != 0)
                        scene = normalBGMArrClip[UnityEngine.Random.Range(0, normalBGMArrClip.Length)];
                    else
                        scene = normalBGMClip;
                    break;
            }
            bgmSource.Stop();

            bgmSource.clip = scene;
        }

        /// <summary>
        /// Codes: 1 free spin, 2 no ambience, anything else normal. A null clip skips
        /// EnableAmbience, so case 2 or an unassigned clip starts nothing.
        /// </summary>
        public void SwitchAmbience(int i)
        {
            AudioClip scene = null;
            switch (i)
            {
                case 1:
                    scene = freespinAmbienceClip;
                    break;
                case 2:
                    break;
                default:
                    scene = normalAmbienceClip;
                    break;
            }
            ambienceSource.clip = scene;
            if (scene != null)
                EnableAmbience();
        }

        public void EnableAmbience(bool isEnable = true)
        {
            if (ambienceSource == null)
                return;

            if (!isEnable) ambienceSource.Stop();
            else
            {
                // Stopping first makes a repeat call restart the loop from the beginning.
                if (ambienceSource.isPlaying) ambienceSource.Stop();
                ambienceSource.Play();
                ambienceSource.loop = true;
            }
        }
        /// <summary>
        /// The climax is stopped before the null checks, so even a null clip ends it; bgmSource
        /// volume is not restored here, only by PlayClimaxEffect with isPlay false, and
        /// climaxSource must be assigned.
        /// </summary>
        public void PlayBigWinEffect(AudioClip _clip)
        {
            climaxSource.Stop();
            if (_clip == null || bigWinSource == null) return;
            if (bigWinSource.isPlaying) bigWinSource.Stop();
            // PlayOneShot plays the clip without assigning it to bigWinSource.clip.
            bigWinSource.PlayOneShot(_clip);
        }

        public void StopBigWinSoundSource()
        {
            if (bigWinSource == null) return;
            bigWinSource.Stop();
        }

        public void PlayCustomSoundEffect(AudioClip _clip)
        {
            if (_clip == null) return;
            // PlayOneShot lets several effects overlap on customSource and leaves its assigned
            // clip unchanged.
            customSource.PlayOneShot(_clip);
        }

        /// <summary>
        /// Unlike PlayCustomSoundEffect, this replaces customSource.clip and restarts the source,
        /// with whatever loop setting it already has.
        /// </summary>
        public void PlayLineSoundEffect(AudioClip _clip)
        {
            if (_clip == null) return;
            customSource.Stop();
            customSource.clip = _clip;
            customSource.Play();
        }

        public void StopCustomSource()
        {
            if (customSource == null) return;
            customSource.Stop();
        }

        public void PlaySymbolEffect(AudioClip _clip, bool isEnable = true)
        {
            // Disabling stops the source whatever clip is passed; enabling with a null clip leaves
            // the current symbol sound playing.
            if (!isEnable)
            {
                symbolSource.Stop();
                return;
            }
            if (_clip == null) return;
            if (symbolSource.isPlaying) symbolSource.Stop();
            symbolSource.clip = _clip;
            symbolSource.Play();
        }

        public void PlayReelEffect(bool isPlay = true)
        {
            if (reelSource == null || reelSpinningClip.Length == 0)
            {
                return;
            }

            if (!isPlay)
            {
                reelSource.Stop();
            }
            else
            {
                // A new random spinning clip is chosen each time the reels start.
                reelSource.clip = reelSpinningClip[UnityEngine.Random.Range(0, reelSpinningClip.Length)];
                reelSource.loop = true;
                reelSource.Play();
            }

        }

        /// <summary>
        /// Stopping needs no clip; otherwise the clip replaces the current pop-up sound and loops
        /// when isLoop is true.
        /// </summary>
        public void PlayPopUpEffect(AudioClip _clip, bool isLoop, bool isPlay = true)
        {
            if (!isPlay)
            {
                popUpSource.Stop();
                return;
            }
            if (_clip == null) return;
            popUpSource.clip = _clip;
            popUpSource.loop = isLoop;
            popUpSource.Play();
        }

        /// <summary>
        /// Stopping always sets bgmSource.volume back to 1, even when isClimaxStopBGM never muted
        /// it; starting mutes the music only when isClimaxStopBGM is set.
        /// </summary>
        public void PlayClimaxEffect(AudioClip _clip, bool isLoop, bool isPlay = true)
        {
            if (!isPlay)
            {
                bgmSource.volume = 1;
                climaxSource.Stop();
                return;
            }
            if (_clip == null) return;
            if (isClimaxStopBGM) bgmSource.volume = 0;
            climaxSource.clip = _clip;
            climaxSource.loop = isLoop;
            climaxSource.Play();
        }
    }
}
