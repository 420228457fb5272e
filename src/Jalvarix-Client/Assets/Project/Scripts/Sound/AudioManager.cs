/*
 * Base Unity component for slot-machine audio that finds the scene's SlotMachineCore and
 * SpinManager on Awake. On Start, subclasses bind their music and effect sources, and then the
 * stored music and effects settings are applied. While enabled, it listens for setting changes and
 * reapplies them. Playback helpers send clips to a given source, the default effects source, or
 * the next source in a rotation.
 */
using UnityEngine;
using UnityEngine.Audio;
using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine.Sound
{
	public abstract class AudioManager : MonoBehaviour
	{
		[Header("Inherited from AudioManager")]
		public BaseAudio baseAudio;
        
		protected SlotMachineCore currentSlotMachine;
		protected SpinManager spinManager;

		protected virtual void Awake()
		{
			currentSlotMachine = FindObjectOfType<SlotMachineCore>();
			spinManager = FindObjectOfType<SpinManager>();
		}

		protected virtual void Start()
		{
			BindBGMSources();
			BindSfxSources();

			ApplySetting(Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic, Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx);
		}

		protected virtual void OnEnable()
		{
			SoundSystem.OnSoundSettingChanged += ApplySetting;
		}

		protected virtual void OnDisable()
		{
			SoundSystem.OnSoundSettingChanged -= ApplySetting;
		}

		protected virtual void ApplySetting(bool hasMusic, bool hasSfx)
		{
			if (baseAudio.mixer != null)
			{
				// 0 dB plays at full level and -80 dB is effectively silent; these parameter names
				// have to be exposed on the mixer for SetFloat to work.
				baseAudio.mixer.SetFloat("volumeBGM", hasMusic ? 0 : -80);
				baseAudio.mixer.SetFloat("volumeSfx", hasSfx ? 0 : -80);
			}
			else
			{
				// With no mixer assigned, it falls back to muting the two default sources
				// directly.
				baseAudio.asBGM.mute = !hasMusic;
				baseAudio.asSfx.mute = !hasSfx;
			}
		}

		public float PlaySfx(AudioClip clip, AudioSource aSource = null, bool looping = false)
		{
			if (aSource == null)
			{
				aSource = baseAudio.asSfx;
			}

			aSource.loop = looping;
			if (looping == true)
			{
				aSource.clip = clip;
				aSource.Play();
			}
			else
			{
				// PlayOneShot lets short effects overlap on one source without replacing its
				// assigned clip.
				aSource.PlayOneShot(clip);
			}

			// Returns the clip length so callers can wait for it to finish; a null clip gives 0.
			if (clip != null)
			{
				return clip.length;
			}
			return 0;
		}

		/// <summary>
		/// A single rotation counter is shared by every PlayMultiSfx call, whichever array is
		/// passed.
		/// </summary>
		int currentTarget;

		public float PlayMultiSfx(AudioClip clip, AudioSource[] aSourcesMulti, bool looping = false)
		{
			// With 3 sources, successive calls use index 0, 1, 2, then 0 again.
			return PlaySfx(clip, aSourcesMulti[currentTarget++ % aSourcesMulti.Length], looping);
		}

		public virtual float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false)
		{
			return PlaySfx(clip, asCoin, looping);
		}

		public static bool IsAvailable
		{
			// Searches the scene on every access.
			get { return FindObjectOfType<AudioManager>() != null; }
		}

		public abstract void BindBGMSources();
		public abstract void BindSfxSources();

		[System.Serializable]
		public class BaseAudio
		{
			[Header("Mixers")]
			public AudioMixer mixer;
			public AudioMixerGroup mixerMaster;

			public AudioMixerGroup mixerGroupBGM;
			public AudioMixerGroup mixerGroupSfx;
			public AudioMixerGroup mixerGroupSfx_Win;
			public AudioMixerGroup mixerGroupSfx_Special;
            
			[Header("Default Sources")]
			public AudioSource asSfx;
			public AudioSource asBGM;
		}
	}
}
