/*
 * Plays the looping background music and a one-shot switch track on this object's AudioSource,
 * taking the volume from the GameImpl found in the scene. SetBgm stores a track index that PlayBgm
 * and PlaySwitchMusic use. StopBgm stops playback and resets that index to the first track. The
 * volume is cast to an integer, so in effect music is either at full volume or silent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField] AudioClip[] bgm;
        [SerializeField] AudioClip switchBgm;

        AudioSource source;

        float volume;
        bool sfx;

        float musicVolume;

        private void Start()
        {
            CheckMusicStatus();
        }

        public void CheckMusicStatus()
        {
            GameImpl game = FindObjectOfType<GameImpl>();                        
            // Truncation means a setting of 0.8 gives volume 0; only a setting of 1 or more plays
            // at full volume.
            musicVolume = (int)game.musicVolume;           
            volume = musicVolume;

            // source is null until a track has played; in that case this value only stands until
            // PlayMusic reads the volume again.
            if (source != null)
            {
                source.volume = volume;
            }
        }

        private void PlayMusic(AudioClip music)
        {
            source = GetComponent<AudioSource>();
            // Nothing happens if the same track is already playing, so repeated SetBgm calls with
            // one index do not restart it.
            if (source.clip != music || !source.isPlaying)
            {
                source.clip = music;
                // Ignoring the listener volume keeps the global AudioListener level from scaling
                // this source.
                source.ignoreListenerVolume = true;

                GameImpl game = FindObjectOfType<GameImpl>();
                if (game != null)
                {
                    volume = (int)game.musicVolume;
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
            GameImpl game = FindObjectOfType<GameImpl>();
            volume = (int)game.musicVolume;
            source.volume = volume;
            source.loop = false;
            source.Play();
            // Yields once per frame until the switch track ends, then resumes the background track
            // at musicId.
            while (source.isPlaying)
            {
                yield return true;
            }
            PlayBgm();
        }

        int musicId;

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
    }
}
