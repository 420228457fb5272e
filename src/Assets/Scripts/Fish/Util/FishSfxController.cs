/*
 * Plays sound effects, each on its own AudioSource added to this object and removed when the clip
 * ends, so effects can overlap. Volume comes from GameImpl's sfxVolume cast to an integer. Laser,
 * fish and coin sounds are rate-limited by timers that Update counts down every frame. Each of
 * those methods plays only when its timer is below zero and then resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    public class FishSfxController : MonoBehaviour
    {        
        [SerializeField] AudioClip shootSfx;
        [SerializeField] AudioClip laserSfx;
        [SerializeField] AudioClip coinSfx;
        [SerializeField] AudioClip moveSfx;

        [SerializeField] AudioClip[] fishSfx;
        [SerializeField] AudioClip[] bossSfx;

        [SerializeField] AudioClip specialFishSfx;
        [SerializeField] AudioClip specialFishWinSfx;

        [SerializeField] AudioClip[] boomFishSfx;
        [SerializeField] AudioClip[] boomFishExp;

        float sfxVolume;
        bool mute;
        float sfxCount;
        float coinCount;
        float moveCount;
        float laserCount;

        private void Start()
        {
            CheckSfxStatus();
        }

        public void CheckSfxStatus()
        {
            GameImpl game = FindObjectOfType<GameImpl>();           
            sfxVolume = (int)game.sfxVolume;
        }

        /// <summary>
        /// Reads the volume again on every play, so a changed setting applies to the next effect;
        /// if no GameImpl is found, the last value is kept.
        /// </summary>
        IEnumerator PlaySfx(AudioClip sfx)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = sfx;
            source.ignoreListenerVolume = true;

            GameImpl game = FindObjectOfType<GameImpl>();
            if (game != null)
            {
                sfxVolume = (int)game.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            // Waits for the clip's length in scaled time before removing the source, so a paused
            // time scale delays the removal.
            yield return new WaitForSeconds(sfx.length);
            Destroy(source);
        }

        public void PlayBoom(int i)
        {
            // i must be a valid index into boomFishSfx, or the array access throws before any
            // sound starts.
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }

        public void PlayBoomExp(int i)
        {
            StartCoroutine(PlaySfx(boomFishExp[i]));
        }

        public void PlaySpecialFish()
        {
            StartCoroutine(PlaySfx(specialFishSfx));
        }

        public void PlaySpecialFishWin()
        {
            StartCoroutine(PlaySfx(specialFishWinSfx));
        }

        public void PlayShoot()
        {
            StartCoroutine(PlaySfx(shootSfx));
        }

        public void PlayLaser()
        {
            // Timers start at 0, so the first call succeeds only after an Update has pushed the
            // timer below zero. After that the laser plays at most once per second.
            if (laserCount < 0)
            {
                laserCount = 1;
                StartCoroutine(PlaySfx(laserSfx));
            }
        }

        private void Update()
        {
            // Timers keep falling below zero while idle; the play methods check only the sign.
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
        }

        public void PlayFish()
        {
            if (sfxCount < 0)
            {
                // Fish sounds are spaced at least 15 seconds apart, and the clip is picked at
                // random. Random.Range excludes its int upper bound, so the index is valid
                // whenever fishSfx is not empty.
                sfxCount = 15;
                int sfxIndex = Random.Range(0, fishSfx.Length);
                StartCoroutine(PlaySfx(fishSfx[sfxIndex]));
            }
        }

        public void PlayBoss()
        {
            // Always plays the first boss clip.
            int temp = 0;
            StartCoroutine(PlaySfx(bossSfx[temp]));
        }

        public void PlayCoin()
        {
            if (coinCount < 0)
            {
                // Coin sounds play at most once every 2 seconds, even when many coins land
                // together.
                coinCount = 2;
                StartCoroutine(PlaySfx(coinSfx));                
            }
        }

        public void PlayMove()
        {
            if (moveCount < 0)
            {
                moveCount = 2;                
            }
        }
    }
}
