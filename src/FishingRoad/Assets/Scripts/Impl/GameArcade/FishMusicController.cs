/*
 * Plays background music on this object's AudioSource and takes its volume from the musicVolume of
 * the scene's GameImpl. PlayBgm plays the clip at index musicId in bgm. SetBgm changes that index
 * and then plays it. StopBgm stops playback and resets the index to 0. PlaySwitchMusic is a
 * coroutine: it plays the transition clip once, waits until that clip ends, and then goes back to
 * the current background track. The source field is only assigned once a play or stop method has
 * run, so calling CheckMusicStatus before that only caches the volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] bgm;
        [SerializeField]
        private AudioClip switchBgm;

        AudioSource source;

        float volume;
        bool sfx;
        float musicVolume;
        int musicId = 0;

        void Start()
        {
            CheckMusicStatus();
        }

        public void CheckMusicStatus()
        {
            var server = FindObjectOfType<GameImpl>();

            musicVolume = server.musicVolume;
            volume = musicVolume;


            // source is still null until PlayMusic, PlaySwitchMusic or StopBgm has fetched the
            // AudioSource, so early calls skip applying the volume.
            if (null != source)
            {
                source.volume = volume;
            }
        }

        void PlayMusic(AudioClip clip)
        {
            source = GetComponent<AudioSource>();
            // This skips restarting when the same clip is already playing, so calling SetBgm with
            // the current id does not restart the track from the beginning.
            if (source.clip != clip || !source.isPlaying)
            {
                source.clip = clip;
                // With this flag set, AudioListener.volume does not scale this source, so only the
                // GameImpl musicVolume controls its loudness.
                source.ignoreListenerVolume = true;
                var server = FindObjectOfType<GameImpl>();
                // If no GameImpl is found, the volume last cached by CheckMusicStatus or an
                // earlier play is used instead.
                if (null != server)
                {
                    volume = server.musicVolume;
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
            var server = FindObjectOfType<GameImpl>();
            volume = server.musicVolume;
            source.volume = volume;
            // The transition clip does not loop, so isPlaying eventually turns false and the wait
            // loop below can end.
            source.loop = false;
            source.Play();

            while (source.isPlaying)
            {
                // Inside a Unity coroutine this yields once per frame until the clip finishes.
                yield return true;
            }

            // The current clip is switchBgm, so PlayMusic sees a different clip and restarts the
            // looping track at the saved musicId.
            PlayBgm();
        }

        public void SetBgm(int value)
        {
            musicId = value;
            PlayBgm();
        }

        public void PlayBgm()
        {
            // musicId must be a valid index into bgm; a value out of range throws
            // IndexOutOfRangeException.
            PlayMusic(bgm[musicId]);
        }

        public void StopBgm()
        {
            source = GetComponent<AudioSource>();
            source.Stop();
            // This resets the index so the next PlayBgm starts from the first clip in bgm.
            musicId = 0;
        }
    }
}
