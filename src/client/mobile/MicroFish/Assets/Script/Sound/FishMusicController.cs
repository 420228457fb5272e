/*
 * Plays background music on this object's AudioSource, choosing a random looping clip from bgm. It
 * can also play a one-shot switch clip, then hand back to random background music. The volume
 * comes from a GameImpl found in the scene and is cast to int before use, which drops any
 * fractional part.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class FishMusicController : MonoBehaviour
	{
		[SerializeField] private AudioClip[] bgm;
		[SerializeField] private AudioClip switchBgm;
		private AudioSource source;

		private float volume;
		private bool sfx = false;
		private float musicVolume;
		private int musicId;

		// Use this for initialization
		private void Start()
		{
			CheckMusicStatus();
		}

		/// <summary>
		/// Only updates the live source once a play call has fetched it, because source starts out
		/// null.
		/// </summary>
		public void CheckMusicStatus()
		{
			GameImpl gameImpl = FindObjectOfType<GameImpl>();

			musicVolume = (int)gameImpl.musicVolume;

			volume = musicVolume;

			if (source != null)
			{
				source.volume = volume;
			}
		}

		private void PlayMusic(AudioClip _clip)
		{
			source = GetComponent<AudioSource>();

			// Restarts only if the clip differs or playback has stopped, so a repeat call with the
			// playing clip does nothing.
			if (source.clip != _clip || !source.isPlaying)
			{
				source.clip = _clip;
				source.ignoreListenerVolume = true;

				GameImpl gameImpl = FindObjectOfType<GameImpl>();
				if (gameImpl != null)
				{
					volume = (int)gameImpl.musicVolume;
				}

				source.volume = volume;


				source.loop = true;
				source.Play();
			}
		}

		public IEnumerator PlaySwitchMusic()
		{
			source = GetComponent<AudioSource>();
			source.clip = switchBgm;
			source.ignoreListenerVolume = true;

			GameImpl gameImpl = FindObjectOfType<GameImpl>();

			volume = (int)gameImpl.musicVolume;

			source.volume = volume;

			source.loop = false;
			source.Play();

			// Yields once per frame until the non-looping clip ends. This only works if the method
			// is started as a coroutine.
			while (source.isPlaying)
				yield return true;

			PlayBgm();
		}

		public void SetBgm(int value)
		{
			musicId = value;

			PlayBgm();
		}

		public void PlayBgm()
		{
			// With int arguments, Random.Range excludes its upper bound, so the index runs from 0
			// to bgm.Length - 1.
			PlayMusic(bgm[Random.Range(0, bgm.Length)]);
		}

		public void StopBgm()
		{
			source = GetComponent<AudioSource>();
			source.Stop();
			musicId = 0;
		}
	}
}
