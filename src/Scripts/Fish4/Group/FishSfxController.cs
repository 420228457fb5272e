/*
 * Plays the fish game's sound effects. Each one-shot sound gets its own AudioSource, added to this
 * object and destroyed after the clip's length. The volume is read again from GameImpl before
 * every sound. Countdown timers that Update lowers by the frame time throttle the laser, coin and
 * move sounds. The drill loop uses a dedicated source.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish4
{
    // The sound effects of the fish game, played at the volume the host set (GameImpl.sfxVolume).
    public class FishSfxController : MonoBehaviour
    {
        [SerializeField]
        AudioClip shootSfx;
        [SerializeField]
        AudioClip laserSfx;
        [SerializeField]
        AudioClip[] laserSpSfx;
        [SerializeField]
        AudioClip coinSfx;
        [SerializeField]
        AudioClip moveSfx;
        [SerializeField]
        AudioClip[] fishSfx;
        [SerializeField]
        AudioClip[] bossSfx;
        [SerializeField]
        AudioClip specialFishSfx;
        [SerializeField]
        AudioClip specialFishWinSfx;
        [SerializeField]
        AudioClip[] boomFishSfx;
        [SerializeField]
        AudioClip[] boomFishExp;
        [SerializeField]
        AudioClip[] boomBossExp;
        [SerializeField]
        AudioClip boomBossDestroyExp;
        [SerializeField]
        AudioClip[] drillSfx;
        [SerializeField]
        AudioSource drillLoopSource;

        /// <summary>
        /// Stays at 1 when no GameImpl is found.
        /// </summary>
        float sfxVolume = 1f;
        /// <summary>
        /// Seconds left before each throttled sound may play again. They start at 0 and the checks
        /// need a value below 0, so these sounds play only after the first Update has run.
        /// </summary>
        float coinCount, moveCount, laserCount;

        private void Start()
        {
            CheckSfxStatus();
        }

        private void Update()
        {
            laserCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
        }

        public void CheckSfxStatus()
        {
            // The scene search runs on every call, so a changed volume applies from the next sound
            // on.
            GameImpl impl = FindObjectOfType<GameImpl>();
            if (impl != null)
            {
                sfxVolume = impl.sfxVolume;
            }
            // This also updates a drill loop that is already playing.
            if (drillLoopSource != null)
            {
                drillLoopSource.volume = sfxVolume;
            }
        }

        IEnumerator PlaySfx(AudioClip clip)
        {
            // A null clip plays nothing and adds no source.
            if (clip == null)
            {
                yield break;
            }
            CheckSfxStatus();
            // A separate source per sound lets overlapping sounds play together without cutting
            // each other off. WaitForSeconds uses scaled time, so the source is removed later when
            // the game runs slowed.
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = sfxVolume;
            source.Play();
            yield return new WaitForSeconds(clip.length);
            Destroy(source);
        }

        void Play(AudioClip[] clips, int i)
        {
            // A null array or an index out of range plays nothing.
            if (clips != null && i >= 0 && i < clips.Length)
            {
                StartCoroutine(PlaySfx(clips[i]));
            }
        }

        public void PlayShoot()
        {
            StartCoroutine(PlaySfx(shootSfx));
        }

        public void PlayLaser()
        {
            // At most one laser sound per second. A call at t = 0 plays and sets the timer to 1,
            // and further calls are dropped until Update brings the timer below 0.
            if (laserCount < 0)
            {
                laserCount = 1;
                StartCoroutine(PlaySfx(laserSfx));
            }
        }

        public void PlayLaserSP(int i)
        {
            Play(laserSpSfx, i);
        }

        public void PlayFish()
        {
            if (fishSfx != null && fishSfx.Length > 0)
            {
                // Random.Range with int bounds excludes the maximum, so the index falls between 0
                // and Length − 1.
                Play(fishSfx, Random.Range(0, fishSfx.Length));
            }
        }

        public void PlayBoss()
        {
            if (bossSfx != null && bossSfx.Length > 0)
            {
                Play(bossSfx, Random.Range(0, bossSfx.Length));
            }
        }

        public void PlaySpecialFish()
        {
            StartCoroutine(PlaySfx(specialFishSfx));
        }

        public void PlaySpecialFishWin()
        {
            StartCoroutine(PlaySfx(specialFishWinSfx));
        }

        public void PlayBoom(int i)
        {
            Play(boomFishSfx, i);
        }

        public void PlayBoomExp(int i)
        {
            Play(boomFishExp, i);
        }

        public void PlayBoomBossExp(int i)
        {
            Play(boomBossExp, i);
        }

        public void PlayBoomBossDestroy()
        {
            StartCoroutine(PlaySfx(boomBossDestroyExp));
        }

        public void PlayDrill(int i)
        {
            Play(drillSfx, i);
        }

        // Loops drill sound i while the drill bores through the fish.
        public void PlayDrillLoop(int i)
        {
            if (drillLoopSource != null && drillSfx != null && i >= 0 && i < drillSfx.Length)
            {
                // Replaces any clip the loop source was playing. With loop set, the sound repeats
                // until the source is stopped.
                drillLoopSource.clip = drillSfx[i];
                drillLoopSource.loop = true;
                drillLoopSource.volume = sfxVolume;
                drillLoopSource.Play();
            }
        }

        public void PlayCoin()
        {
            if (coinCount < 0)
            {
                // The coin and move sounds are throttled to at most one every 2 seconds.
                coinCount = 2;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }

        public void PlayMove()
        {
            if (moveCount < 0)
            {
                moveCount = 2;
                StartCoroutine(PlaySfx(moveSfx));
            }
        }
    }
}
