/*
 * Plays background music on two AudioSources that are added in Awake. `source` carries the main
 * looping track. `overlapSource` carries a looping overlay clip that belongs to the requester that
 * started it. While an overlay is active, the main source is muted rather than stopped, so it
 * keeps its place and becomes audible again on ResumeBGM. `volume` is the shared level, and
 * ApplyVolume writes it to whichever source is currently meant to be heard. SetBgm only stores the
 * track index; PlayBgm performs the switch, and PlaySwitchMusic runs a one-shot transition clip
 * before calling it.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FishMusicController : MonoBehaviour
    {
        [SerializeField] private AudioClip[] bgm;
        [SerializeField] private AudioClip switchBgm;
        [SerializeField] private AudioClip chaishenBGM;
        [SerializeField] private AudioClip rouletteGameBgm;
        [SerializeField] private AudioClip envelopeGameBgm;

        private AudioSource source;
        private AudioSource overlapSource;

        /// <summary>
        /// Last level passed to ApplyVolume. At 0, an overlay is marked active but is not started.
        /// </summary>
        private float volume = 0;

        /// <summary>
        /// True from OverlapBGM until the owning requester calls ResumeBGM. It selects which source
        /// ApplyVolume drives.
        /// </summary>
        private bool overlapped = false;

        private int musicId;

        private MonoBehaviour overlapRequester;

        private void Awake()
        {
            source = gameObject.AddComponent<AudioSource>();
            overlapSource = gameObject.AddComponent<AudioSource>();
        }

        public void ApplyVolume(float vol)
        {
            volume = vol;
            var appliedSource = overlapped ? overlapSource : source;
            // Both sources exist only after Awake, so an earlier call just stores the level.
            if (appliedSource == null) 
            {
                return;
            }
            appliedSource.volume = vol;
        }

        private void PlayMusic(AudioClip a)
        {
            // Requesting the clip that is already assigned does nothing, so repeated calls do not
            // restart the track from the beginning.
            if (source.clip != a) {
                source.clip = a;
                source.ignoreListenerVolume = true;
                // During an overlay the main source stays at 0 and only regains the level in
                // ResumeBGM.
                if (!overlapped) {
                    source.volume = volume;
                }
                source.loop = true;
                source.Play();
            }
        }

        public IEnumerator PlaySwitchMusic()
        {
            source.clip = switchBgm;
            source.ignoreListenerVolume = true;
            source.volume = volume;
            source.loop = false;
            source.Play();

            // Polls once per frame until the one-shot clip finishes. Because the switch clip
            // differs from the bgm entry, PlayBgm then restarts looping music. The coroutine must
            // be run with StartCoroutine.
            while(source.isPlaying) {
                yield return true;
            }

            PlayBgm();
        }

        public void SetBgm(int value) 
        {
            musicId = value;
        }

        public void PlayBgm()
        {
            // Example: with 3 clips and musicId 3, this logs an error and the current track keeps
            // playing.
            if (bgm == null || bgm.Length <= musicId) 
            {
                Debug.LogError($"Object:{gameObject.name}, Function:{nameof(PlayBgm)}, variable:{nameof(bgm)}, Error:{"index out of range"}");
                return;
            }

            PlayMusic(bgm[musicId]);
        }

        public void PlayChaiShenBgm()
        {
            PlayMusic(chaishenBGM);
        }

        public void StopChaiShenBGM()
        {
            // Returns to normal bgm only when the special track is the one assigned. Any other
            // active track is left alone.
            if (source.clip != chaishenBGM) 
            {
                return;
            }

            PlayBgm();
        }

        public void PlayRouletteGameBGM(MonoBehaviour requester)
        {
            ExecuteLoopingOverlapBGM(rouletteGameBgm, requester);
        }

        public void PlayEnvelopeGameBGM(MonoBehaviour requester)
        {
            ExecuteLoopingOverlapBGM(envelopeGameBgm, requester);
        }

        private void ExecuteLoopingOverlapBGM(AudioClip targetClip, MonoBehaviour requester)
        {
            // While an overlay is active, further requests are ignored and the first requester
            // stays the owner.
            if (overlapped)
            {
                return;
            }
            overlapRequester = requester;
            OverlapBGM(targetClip);
        }

        private void OverlapBGM(AudioClip targetClip)
        {
            overlapped = true;
            if (volume == 0)
            {
                return;
            }
            overlapSource.clip = targetClip;
            overlapSource.volume = volume;
            overlapSource.Play();
            // Loop is set after Play has started, and the clip still loops.
            overlapSource.loop = true;
            source.volume = 0;
        }

        public void ResumeBGM(MonoBehaviour requester)
        {
            // A call from a different requester, or one made when no overlay is active, changes
            // nothing.
            if (!overlapped || overlapRequester != requester )
            {
                return;
            }

            overlapped = false;
            if (volume == 0)
            {
                return;
            }
            // The overlay is silenced rather than stopped, so it keeps looping inaudibly.
            overlapSource.volume = 0;
            source.volume = volume;
        }
    }
}
