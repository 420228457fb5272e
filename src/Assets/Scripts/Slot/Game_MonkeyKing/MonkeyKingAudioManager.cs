/*
 * Plays the Monkey King game's music and sound effects through Unity AudioSources, and mutes music
 * and effects to follow the shared sound settings. The abstract base runs its setup in a fixed
 * order: Awake binds the sources, Start reads the AdaptiveGameManager sound state, and
 * ApplySetting stays subscribed to SoundSystem.OnSoundSettingChanged while the component is
 * enabled. The subclass sends each of its own sources to a mixer group and starts a random default
 * BGM during that binding. It also provides play and stop helpers that swap the clip on a
 * dedicated source. It publishes itself through a static instance that is set on enable and
 * cleared on disable.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.Arcade.MonkeyKing
{
    public abstract class AudioManager : MonoBehaviour
    {
        [Header("Inherited from AudioManager")]
        public BaseAudio baseAudio;

        public virtual void ApplySetting(bool hasMusic, bool hasSfx)
        {
            // settingController is only assigned in Awake by a scene search, so a
            // MonkeyKingSettingManager must exist in the scene before this runs.
            settingController.ChangeSoundImage(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasMusic);
            // With a mixer, each flag sets an exposed parameter to 0 dB (unchanged) or -80 dB
            // (Unity's floor, effectively silent). The mixer asset must expose parameters named
            // exactly "MKBGMVolume" and "MKSFXVolume". Without a mixer, only the two default
            // sources are muted, and the subclass's custom sources keep playing.
            if (baseAudio.mixer != null)
            {
                baseAudio.mixer.SetFloat("MKBGMVolume", (hasMusic ? 0f : -80f));
                baseAudio.mixer.SetFloat("MKSFXVolume", (hasSfx ? 0f : -80f));
            }
            else
            {
                baseAudio.asBGM.mute = !hasMusic;
                baseAudio.asSfx.mute = !hasSfx;
            }
        }

        #region Custom Class
        /// <summary>
        /// Serializable so Unity shows and saves these references as a nested group in the
        /// Inspector.
        /// </summary>
        [System.Serializable]
        public class BaseAudio
        {
            //Settings
            [Header("Mixers")]
            public AudioMixer mixer;
            public AudioMixerGroup mixerMaster;
            public AudioMixerGroup mixerGroupBGM, mixerGroupSfx, mixerGroupSfx_Win, mixerGroupSfx_Special;

            [Header("Default Sources")]
            public AudioSource asSfx;
            public AudioSource asBGM;

        }
        #endregion


        //SFX
        public float PlaySfx(AudioClip clip, AudioSource aSource = null, bool looping = false)
        {
            // Passing no source falls back to the default effects source.
            if (aSource == null)
                aSource = baseAudio.asSfx;

            aSource.loop = looping;
            // A looping sound replaces the source's clip and restarts it, so Stop can end it
            // later. A one-shot plays over whatever the source is already playing and leaves its
            // clip unchanged.
            if (looping == true)
            {
                aSource.clip = clip;
                aSource.Play();
            }
            else
                aSource.PlayOneShot(clip, 1f);

            // Returns the clip length in seconds so callers can wait for it to finish. A null clip
            // returns 0.
            return clip != null ? clip.length : 0f;
        }

        /// <summary>
        /// A round-robin counter shared by every array passed to PlayMultiSfx. Where one array's
        /// rotation starts therefore depends on earlier calls made with other arrays.
        /// </summary>
        int currentTarget;
        /// <summary>
        /// 多个SFX播放的时候调用的方法
        /// </summary>
        public float PlayMultiSfx(AudioClip clip, AudioSource[] aSourcesMulti, bool looping = false)
        {
            // Cycles through the sources so overlapping sounds don't cut each other off. With 3
            // sources, successive calls use indices 0, 1, 2, 0 and so on. An empty array makes the
            // modulo throw a divide-by-zero exception.
            return PlaySfx(clip, aSourcesMulti[currentTarget++ % aSourcesMulti.Length], looping);
        }

        /// <summary>
        /// Coin sfx play system
        /// </summary>
        public float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false)
        {
            return PlaySfx(clip, asCoin, looping);
        }

        //TO BE OVER WRITE
        //For specific audio configuration

        public abstract void BindBGMSources();
        public abstract void BindSfxSources();

        public static bool IsAvailable
        {
            // Runs a scene-wide search on every read, so avoid calling it per frame.
            get { return GameObject.FindObjectOfType<AudioManager>() != null; }
        }

        MonkeyKingSettingManager settingController;

        /// <summary>
        /// The settings controller must be found before binding. The subclass's BindBGMSources
        /// already starts the default music here.
        /// </summary>
        protected virtual void Awake()
        {
            settingController = GameObject.FindObjectOfType<MonkeyKingSettingManager>();
            BindBGMSources();
            BindSfxSources();
        }
        
        //游戏开始的时候获得来自Integrate的setting数据
        protected virtual void Start()
        {
            // Start runs after every Awake, so the controller and the sources are bound by this
            // point. The music flag is copied into the controller and its icon, and then both
            // flags are applied to the audio.
            settingController.hasSound = Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasMusic;
            settingController.ChangeSoundImage(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasMusic);
            ApplySetting(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasMusic, Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.Sound.HasSfx);
        }

        //加入事件监听
        protected virtual void OnEnable()
        {
            // Unsubscribing in OnDisable keeps a disabled or destroyed manager from receiving
            // setting changes.
            Integrate.SoundSystem.OnSoundSettingChanged += ApplySetting;
        }

        //取消事件监听
        protected virtual void OnDisable()
        {
            Integrate.SoundSystem.OnSoundSettingChanged -= ApplySetting;
        }
    }

    public class MonkeyKingAudioManager : AudioManager
    {
        [Header("Background Music")]
        public BGMPlayMode playMode;

        /// <summary>
        /// A LeanTween id, cancelled on disable so a fade doesn't keep acting on this component's
        /// audio.
        /// </summary>
        protected int fadeOutBGMTween;

        [Header("Custom AudioSources")]
        public AudioSource asUIComponent;
        public AudioSource asWinCharacterIcon;
        public AudioSource asBattleComponent;
        public AudioSource asCoinLoop;

        [Header("Custom MixerGroups")]
        public AudioMixerGroup mixerGroupUI;
        public AudioMixerGroup mixerGroupWin;
        public AudioMixerGroup mixerGroupBattle;
        public AudioMixerGroup mixerCoinLoop;


        /// <summary>
        /// In the Play helpers below, a parameter named clip hides this field, so there clip means
        /// the argument.
        /// </summary>
        public Clip clip;

        #region Custom Classes
        /// <summary>
        /// BGM Playability
        /// </summary>
        public enum BGMPlayMode
        {
            Continuous,
            OnlyWhenSpinning
        }

        [System.Serializable]
        public class Clip
        {
            public AudioClip[] defaultBgm;
            public AudioClip[] characterIconSfx;
            public AudioClip[] sideBetSfx;
            public AudioClip[] iconAnimationSfx;
            public AudioClip bonusBgm;
            public AudioClip rouletteSfx;
            public AudioClip startRunningSfx;
            public AudioClip playerPlaceBetSfx;
            public AudioClip playerStopBetSfx;
            public AudioClip bonusStopSfx;
            public AudioClip bonusAnimationSfx;
            public AudioClip bonusRunningSfx;
            public AudioClip waitNextRoundSfx;
            public AudioClip betPlacedSfx;
            public AudioClip betClearedSfx;


            public AudioClip battleTriggerSfx;
            public AudioClip flytoBattleSfx;
            public AudioClip vsScreenSfx;
            public AudioClip betCountdownSfx;
            public AudioClip betCoundownStopSfx;
            public AudioClip wukongHaikSfx;
            public AudioClip resultWinSfx;
            public AudioClip betResultSfx;

            public AudioClip betHold;
            public AudioClip betSingle;
            public AudioClip buttonSfx;
            public AudioClip winStampSfx;


            public AudioClip coinLoopSfx;

            [Header("Battle SFX")]
            [Header("WuKong")]
            public AudioClip wuKong_Attacking;
            public AudioClip wuKong_BeingAttacked;
            public AudioClip wuKong_BeingAttackedByELS;
            public AudioClip wuKong_Lose;
            public AudioClip wuKong_Win;
            [Header("Spider")]
            public AudioClip spider_Attacking;
            public AudioClip spider_BeingAttacked;
            public AudioClip spider_Lose;
            public AudioClip spider_Win;
            [Header("ErLang")]
            public AudioClip erlang_Attacking;
            public AudioClip erlang_BeingAttacked;
            public AudioClip erlang_Lose;
            public AudioClip erlang_Win;
            [Header("Dragon")]
            public AudioClip dragon_Attacking;
            public AudioClip dragon_BeingAttacked;
            public AudioClip dragon_Lose;
            public AudioClip dragon_Win;
            [Header("Princess")]
            public AudioClip princess_Attacking;
            public AudioClip princess_BeingAttacked;
            public AudioClip princess_Lose;
            public AudioClip princess_Win;
        }

   



        #endregion

        public float duckVolume = 1f;
        //General Functions
        public static MonkeyKingAudioManager instance;

        protected override void OnEnable()
        {
            // The most recently enabled manager becomes the global instance.
            instance = this;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            // Cleared unconditionally, so GetInstance returns null while this manager is disabled.
            instance = null;
            LeanTween.cancel(fadeOutBGMTween);
            base.OnDisable();
        }

        public static T GetInstance<T>() where T : MonkeyKingAudioManager
        {
            // A plain cast, so it throws InvalidCastException if the instance is not actually a T.
            return (T)instance;
        }
        //Change audio configuration on scene load
        public void EnterDefault()
        {
            switch (playMode)
            {
                case BGMPlayMode.Continuous:
                    {
                        // The integer Range excludes its maximum, so this picks 0, 1 or 2.
                        // defaultBgm needs at least three clips.
                        int randBgm = UnityEngine.Random.Range(0, 3);
                        baseAudio.asBGM.clip = clip.defaultBgm[randBgm];
                        baseAudio.asBGM.Play();
                        // Setting loop after Play still applies to the clip that is already
                        // playing.
                        baseAudio.asBGM.loop = true;
                        break;
                    }

                // Nothing starts here; in this mode the music is left for other code to start.
                case BGMPlayMode.OnlyWhenSpinning:
                    {
                        break;
                    }
            }
        }

        public void EnterBattle()
        {
            baseAudio.asBGM.clip = clip.bonusBgm;
            baseAudio.asBGM.Play();
            baseAudio.asBGM.loop = true;
        }

        public void PlayGeneralSfx(AudioClip clip)
        {
            // Unlike PlaySfx, this swaps the clip and restarts the source, which cuts off anything
            // the source was playing.
            baseAudio.asSfx.clip = clip;
            baseAudio.asSfx.Play();
        }

        public void PlayUISfx(AudioClip clip)
        {
            asUIComponent.clip = clip;
            asUIComponent.Play();
        }

        public void PlayBattleSfx(AudioClip clip)
        {
            asBattleComponent.clip = clip;
            asBattleComponent.Play();
        }

        public void PlayWinSfx(AudioClip clip)
        {
            asWinCharacterIcon.clip = clip;
            asWinCharacterIcon.Play();
        }

        /// <summary>
        /// Play character sound effect. 
        /// </summary>
        public void PlayCharacterSfx(int id)
        {
            // The tens digit picks a colour group from 1 to 4 and the units digit a character from
            // 1 to 3. The array index is (tens-1)*3 + (units-1); for example, id 32 gives index 7,
            // so characterIconSfx needs twelve clips.
            switch (id)
            {
                //Yellow
                case 11:
                    baseAudio.asSfx.clip = clip.characterIconSfx[0];
                    break;
                case 12:
                    baseAudio.asSfx.clip = clip.characterIconSfx[1];
                    break;
                case 13:
                    baseAudio.asSfx.clip = clip.characterIconSfx[2];
                    break;

                //Pink
                case 21:
                    baseAudio.asSfx.clip = clip.characterIconSfx[3];
                    break;
                case 22:
                    baseAudio.asSfx.clip = clip.characterIconSfx[4];
                    break;
                case 23:
                    baseAudio.asSfx.clip = clip.characterIconSfx[5];
                    break;

                //Green
                case 31:
                    baseAudio.asSfx.clip = clip.characterIconSfx[6];
                    break;
                case 32:
                    baseAudio.asSfx.clip = clip.characterIconSfx[7];
                    break;
                case 33:
                    baseAudio.asSfx.clip = clip.characterIconSfx[8];
                    break;

                //Black
                case 41:
                    baseAudio.asSfx.clip = clip.characterIconSfx[9];
                    break;
                case 42:
                    baseAudio.asSfx.clip = clip.characterIconSfx[10];
                    break;
                case 43:
                    baseAudio.asSfx.clip = clip.characterIconSfx[11];
                    break;
            }
            // An id that matches no case leaves the previous clip in place, and that clip is
            // replayed.
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// Play a different sound for each side bet.
        /// </summary>
        public void PlaySideBetSfx(string id)
        {
            // Accepts only "B", "P" and "T", mapped to indices 0 to 2. Any other string replays
            // the source's previous clip.
            switch (id)
            {
                case "B":
                    baseAudio.asSfx.clip = clip.sideBetSfx[0];
                    break;
                case "P":
                    baseAudio.asSfx.clip = clip.sideBetSfx[1];
                    break;
                case "T":
                    baseAudio.asSfx.clip = clip.sideBetSfx[2];
                    break;
            }
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// Play Icon Animation after credits animation played.
        /// </summary>
        public void PlayIconAnimationSfx(int id)
        {
            // Integer division drops the units digit, so every id in a colour group shares one
            // clip. For example, 32 gives 3 - 1 = 2. Ids below 10 give -1 and fail the array
            // lookup.
            int inner = id / 10 - 1;
            baseAudio.asSfx.clip = clip.iconAnimationSfx[inner];
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// This overload always uses the dedicated coin source, whereas the base overload takes the
        /// source as an argument. It restarts the coin source with the new clip.
        /// </summary>
        public void PlayCoinSfx(AudioClip clip, bool looping = false)
        {
            asCoinLoop.clip = clip;
            asCoinLoop.Play();
            asCoinLoop.loop = looping;
        }

        public void StopCoinSourceSfx()
        {
            // Stops only the coin source; the effects and BGM sources keep playing.
            asCoinLoop.Stop();
        }

        public void StopAudioSourceSFX()
        {
            this.baseAudio.asSfx.Stop();
        }

        public void StopAudioSourceBGM()
        {
            this.baseAudio.asBGM.Stop();
        }

        //继承所有类，不同之处只在于绑定的channel不同
        public override void BindBGMSources()
        {
            // The source is routed to its mixer group before EnterDefault starts playback, so the
            // music goes through the BGM group from its first frame.
            baseAudio.asBGM.outputAudioMixerGroup = this.baseAudio.mixerGroupBGM;
            EnterDefault();
        }

        public override void BindSfxSources()
        {
            // Each custom source is sent to its own group so the mixer can control it separately.
            // Every source and group must be assigned in the Inspector, because this runs from
            // Awake.
            baseAudio.asSfx.outputAudioMixerGroup = this.baseAudio.mixerGroupSfx;

            asUIComponent.outputAudioMixerGroup = mixerGroupUI;
            asWinCharacterIcon.outputAudioMixerGroup = mixerGroupWin;
            asBattleComponent.outputAudioMixerGroup = mixerGroupBattle;
            asCoinLoop.outputAudioMixerGroup = mixerCoinLoop;
        }

    }
}
