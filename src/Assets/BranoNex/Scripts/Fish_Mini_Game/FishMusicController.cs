using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MinoDex.BranoNex
{
    /// <summary>
    /// Music BGM controller
    /// </summary>
    public class FishMusicController : MonoBehaviour
    {

        /// <summary>
        /// assigned music on prefab
        /// </summary>
        [SerializeField]
        private AudioClip[] bgm;

        /// <summary>
        /// music when switch in special game
        /// </summary>
        [SerializeField]
        private AudioClip switchBgm;

        /// <summary>
        /// music source
        /// </summary>
        AudioSource source;

        /// <summary>
        /// music volume
        /// </summary>
        private float volume;

        /// <summary>
        /// music on/off
        /// </summary>
        private bool sfx;

        /// <summary>
        /// music volume store
        /// </summary>
        private float musicVolume;

        /// <summary>
        /// music player control
        /// </summary>
        private int musicId;

        /// <summary>
        /// Applies the stored volume. source is still null unless a play method ran first, so in
        /// that case only the cached value changes.
        /// </summary>
        void Start()
        {
            CheckMusicStatus();
        }

        /// <summary>
        /// check the music on/off and volume
        /// </summary>
        public void CheckMusicStatus()
        {
            // A GameImpl must exist in the scene when this runs.
            GameImpl impl = FindObjectOfType<GameImpl>();
            musicVolume = impl.musicVolume;
            volume = musicVolume;
            if (source != null)
            {
                source.volume = volume;
            }
        }

        /// <summary>
        /// choose which music will be played
        /// </summary>
        /// <param name="a">clip to play</param>
        private void PlayMusic(AudioClip a)
        {
            source = GetComponent<AudioSource>();
            // Restarts only when the clip differs or playback has stopped. Calling SetBgm again
            // with the same id does not restart the track.
            if (source.clip != a || !source.isPlaying)
            {
                source.clip = a;
                // The source ignores AudioListener.volume, so only the player's music volume
                // applies.
                source.ignoreListenerVolume = true;
                var impl = FindObjectOfType<GameImpl>();
                // Without a GameImpl, the last known volume is kept.
                if (impl != null)
                {
                    volume = impl.musicVolume;
                }
                source.volume = volume;
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// switch boss music, flush all music
        /// </summary>
        public IEnumerator PlaySwitchMusic()
        {
            source = GetComponent<AudioSource>();
            source.clip = switchBgm;
            source.ignoreListenerVolume = true;
            var impl = FindObjectOfType<GameImpl>();
            volume = impl.musicVolume;
            source.volume = volume;
            // Not looped, so isPlaying turns false when the clip ends. The wait loop below depends
            // on that.
            source.loop = false;
            source.Play();

            // Yields once per frame until the switch clip finishes, then goes back to the current
            // bgm. It must be started with StartCoroutine.
            while(source.isPlaying)
            {
                yield return true;
            }
            PlayBgm();
        }

        /// <summary>
        /// set the music id
        /// </summary>
        /// <param name="value">music id</param>
        public void SetBgm(int value)
        {
            musicId = value;
            PlayBgm();
        }

        public void PlayBgm()
        {
            // musicId must be a valid index into bgm. StopBgm resets it to 0.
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
