/*
 * Other code reaches this manager through the static instance, which it claims in Awake, and it
 * makes sure both sources exist. SwitchBGM picks the music and EnableBGM starts or stops it.
 * Effects play as one-shots on their own source, so they overlap without touching the music.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    // The arcade games' sound: one background source (bet music, game music) and one source for the effects.
    public class ArcadeSoundManager : MonoBehaviour
    {
        public static ArcadeSoundManager instance = null;

        [Header("Audio Source")]
        public AudioSource bgmSource;
        public AudioSource customSource;

        [Header("BGM")]
        public AudioClip betBGMClip;
        public AudioClip gameBGMClip;

        [Header("Audio Clip")]
        public AudioClip uiBtnClip;
        public AudioClip betNumBtnClip;
        public AudioClip betPanelBtnClip;
        public AudioClip prepareBetClip;
        public AudioClip readyClip;
        public AudioClip goClip;
        public AudioClip noMoreBetClip;
        public AudioClip timeCountDownClip;
        public AudioClip loadingClip;
        public AudioClip winClip;
        public AudioClip specialWinClip;
        public AudioClip[] specialWinVoiceClip;
        public AudioClip specialLoopClip;

        void Awake()
        {
            // A manager that wakes later takes the instance over from an earlier one.
            instance = this;
            if (bgmSource == null)
            {
                bgmSource = gameObject.AddComponent<AudioSource>();
            }
            if (customSource == null)
            {
                customSource = gameObject.AddComponent<AudioSource>();
            }
        }

        void OnDestroy()
        {
            // Clearing only its own registration keeps a destroyed older manager from wiping out a
            // newer one.
            if (instance == this)
            {
                instance = null;
            }
        }

        public void SwitchBGM(int i)
        {
            bgmSource.Stop();
            // 1 picks the game music and any other number picks the bet music. The new clip stays
            // silent until EnableBGM(true, ...) plays it.
            bgmSource.clip = i == 1 ? gameBGMClip : betBGMClip;
        }

        public void EnableBGM(bool isEnable, bool isLoop)
        {
            if (!isEnable)
            {
                bgmSource.Stop();
                return;
            }
            // Loop is set on every enable, so each call decides again whether the music repeats.
            bgmSource.loop = isLoop;
            bgmSource.Play();
        }

        public void PlayCustomSoundEffect(AudioClip _clip)
        {
            if (_clip == null) return;
            // A null clip is skipped. One-shots stack on the same source rather than replacing
            // each other.
            customSource.PlayOneShot(_clip);
        }

        public void StopAllCustomSoundEffects()
        {
            // Stopping the source ends every one-shot still playing on it.
            customSource.Stop();
        }
    }
}
