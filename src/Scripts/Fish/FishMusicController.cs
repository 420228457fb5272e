/*
 * Plays looping background music on its own object's AudioSource, with the volume taken from a
 * GameImpl in the scene. SetBgm selects a track by index, PlayBossBgm switches to the boss clip,
 * and the PlaySwitchMusic coroutine plays a one-shot transition clip and then resumes the selected
 * track. The AudioSource is fetched only by the play and stop methods, so CheckMusicStatus reaches
 * it only after one of them has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField] private AudioClip[] bgm;
		[SerializeField] private AudioClip switchBgm;
		[SerializeField] private AudioClip bgmBoss;
		AudioSource source;
		float volume;
		bool sfx;
		float musicVolume;
		int musicId;
		
		void Start()
		{
			CheckMusicStatus();
		}
		
		public void CheckMusicStatus()
		{
			GameImpl imp = FindObjectOfType<GameImpl>();
			if(imp != null) musicVolume = imp.musicVolume;
			volume = musicVolume;	
			
			if(source != null) source.volume = volume;
		}
		
		void PlayMusic(AudioClip clip)
		{
			source = GetComponent<AudioSource>();
			
			// An identical clip that is already playing is left alone, so repeated PlayBgm calls
			// do not rewind it.
			if(source.clip != clip || !source.isPlaying)
			{
				source.clip = clip;
				source.ignoreListenerVolume = true;
				GameImpl imp = FindObjectOfType<GameImpl>();
				if(imp != null) volume = imp.musicVolume;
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
			GameImpl imp = FindObjectOfType<GameImpl>();
			volume = imp.musicVolume;
            source.volume = volume;
            source.loop = false;
            source.Play();
			
			while(source.isPlaying)
			{
				yield return true;
			}
			
			PlayBgm();
		}
		
		public void SetBgm(int value)
		{
			musicId = value;
			PlayBgm();
		}
		
		public void PlayBgm()
		{
			PlayMusic(bgm[musicId]);
		}
		
		public void StopBgm()
		{
			source = GetComponent<AudioSource>();
			source.Stop();
			musicId = 0;
		}
		
		public void PlayBossBgm()
		{
			PlayMusic(bgmBoss);
		}
    }
}
