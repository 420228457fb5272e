/*
 * Plays looping background music on this object's AudioSource and takes its volume from the
 * scene's GameImpl. Each track is chosen from the bgm array by index. SetBgm stores the index and
 * starts playback. PlaySwitchMusic is a coroutine that plays the one-shot switch clip, waits for
 * it to end, then resumes the stored track. The source field is filled only once a play or stop
 * method has run, so until then CheckMusicStatus updates the stored volume but no live source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish5
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField]
        AudioClip[] bgm;
        [SerializeField]
        AudioClip switchBgm;
        AudioSource source;
        float volume;
        bool sfx;
        float musicVolume;
        int musicId;


        private void Start()
        {
            CheckMusicStatus();
        }

        public void CheckMusicStatus()
        {
            // Expects a GameImpl in the scene and copies its current music volume.
            GameImpl impl = FindObjectOfType<GameImpl>();
            musicVolume = impl.musicVolume;
            volume = musicVolume;

            if (source != null)
            {
                source.volume = volume;
            }
        }

        void PlayMusic(AudioClip a)
        {
            source = GetComponent<AudioSource>();
            // Restarts only when the clip differs or has stopped, so repeated PlayBgm calls with
            // the same track do not restart it.
            if (source.clip != a || !source.isPlaying)
            {
                source.clip = a;
                // Volume is then independent of AudioListener.volume, so only the GameImpl music
                // setting scales this source.
                source.ignoreListenerVolume = true;
                GameImpl impl = FindObjectOfType<GameImpl>();
                if (impl != null)
                {
                    volume = impl.musicVolume;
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
            GameImpl impl = FindObjectOfType<GameImpl>();
            volume = impl.musicVolume;
            source.volume = volume;
            source.loop = false;
            source.Play();
            // Checks once per frame until the non-looping clip ends, then falls through to resume
            // the current track.
            while (source.isPlaying)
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
            // musicId must be a valid index into bgm; StopBgm resets it to 0, so the next PlayBgm
            // starts the first track.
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
