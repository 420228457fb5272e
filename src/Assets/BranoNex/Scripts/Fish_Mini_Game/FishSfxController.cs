using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace MinoDex.BranoNex
{
    /// <summary>
    /// sfx controller
    /// </summary>
    public class FishSfxController : MonoBehaviour
    {
        /// <summary>
        /// sfx source
        /// </summary>
        [SerializeField]
        private AudioClip shootSfx, laserSfx, coinSfx, moveSfx;

        /// <summary>
        /// sfx source specified to fish
        /// </summary>
        [SerializeField]
        private AudioClip[] fishSfx;

        /// <summary>
        /// sfx source specified to win
        /// </summary>
        [SerializeField]
        private AudioClip[] bigWinSfx;

        /// <summary>
        /// gun rotating sfx while player use auto shoot
        /// </summary>
        [SerializeField]
        private AudioClip rotateSfx;

        /// <summary>
        /// boss appear sfx
        /// </summary>
        [SerializeField]
        private AudioClip[] bossSfx;

        /// <summary>
        /// special fish sfx
        /// </summary>
        [SerializeField]
        private AudioClip specialFishSfx;
        
        /// <summary>
        /// special fish win sfx
        /// </summary>
        [SerializeField]
        private AudioClip specialFishWinSfx;
        /// <summary>
        /// bomb fish sfx
        /// </summary>
        [SerializeField]
        private AudioClip[] boomFishSfx;

        /// <summary>
        /// bomb fish explode sfx
        /// </summary>
        [SerializeField]
        private AudioClip[] boomFishExp;

        /// <summary>
        /// button on the screen sfx
        /// </summary>
        [SerializeField]
        private AudioClip buttonSfx;

        /// <summary>
        /// hit fish sfx
        /// </summary>
        [SerializeField]
        private AudioClip hitFishSfx;

        /// <summary>
        /// maxbet button sfx
        /// </summary>
        [SerializeField]
        private AudioClip maxBetSfx;

        /// <summary>
        /// stun effect sfx
        /// </summary>
        [SerializeField]
        private AudioClip stunSfx;
        
        /// <summary>
        /// sfx volume store
        /// </summary>
        private float sfxVolume;

        /// <summary>
        /// mute on/off
        /// </summary>
        private bool mute;

        //avoid delayed sfx bug
        private float sfxCount, bigWinSfxCount, coinCount, moveCount, laserCount;

        void Start()
        {
            CheckSfxStatus();
        }

        /// <summary>
        /// check whether player mute all sfx or set the sfx volume
        /// </summary>
        public void CheckSfxStatus()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            sfxVolume = impl.sfxVolume;
        }

        /// <summary>
        /// play sfx specified to action
        /// </summary>
        /// <param name="a">clip to play</param>
        IEnumerator PlaySfx(AudioClip a)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = a;
            source.ignoreListenerVolume = true;
            var impl = FindObjectOfType<GameImpl>();
            if (impl != null)
            {
                sfxVolume = impl.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            yield return new WaitForSeconds(a.length);
            Destroy(source);
        }

        /// <summary>
        /// button on the screen
        /// </summary>
        public void PlayButton()
        {
            StartCoroutine(PlaySfx(buttonSfx));
        }

        /// <summary>
        /// boom fish sfx
        /// </summary>
        /// <param name="i">boom id</param>
        public void PlayBoom(int i)
        {
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }

        /// <summary>
        /// bomb fish exp sfx
        /// </summary>
        /// <param name="i">boom id</param>
        public void PlayBoomExp(int i)
        {
            StartCoroutine(PlaySfx(boomFishExp[i]));
        }

        /// <summary>
        /// special fish sfx
        /// </summary>
        public void PlaySpecialFish()
        {
            StartCoroutine(PlaySfx(specialFishSfx));
        }

        /// <summary>
        /// special fish win sfx
        /// </summary>
        public void PlaySpecialFishWin()
        {
            StartCoroutine(PlaySfx(specialFishWinSfx));
        }

        /// <summary>
        /// gun shooting sfx
        /// </summary>
        public void PlayShoot()
        {
            StartCoroutine(PlaySfx(shootSfx));
        }

        /// <summary>
        /// gun rotating sfx
        /// </summary>
        public void PlayRotate()
        {
            StartCoroutine(PlaySfx(rotateSfx));
        }

        public void PlayLaser()
        {
            if (laserCount < 0f)
            {
                laserCount = 1f;
                StartCoroutine(PlaySfx(laserSfx));
            }
        }
        /// <summary>
        /// hit fish sfx
        /// </summary>
        public void PlayHit()
        {
            if (laserCount < 0f)
            {
                laserCount = 0.5f;
                StartCoroutine(PlaySfx(hitFishSfx));
            }
        }
        void Update()
        {
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            bigWinSfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
        }

        /// <summary>
        /// fish ranodom sfx on screen with 5 seconds minimum interval
        /// </summary>
        public void PlayFish()
        {
            if (sfxCount < 0f)
            {
                sfxCount = 5f;
                int i = UnityEngine.Random.Range(0, fishSfx.Length);
                StartCoroutine(PlaySfx(fishSfx[i]));
            }
        }

        /// <summary>
        /// player high payout bgm (over x1000 fish will notify and play sfx)
        /// </summary>
        public void PlayBigWin()
        {
            if (bigWinSfxCount < 0f)
            {
                bigWinSfxCount = 5f;
                int i = UnityEngine.Random.Range(0, bigWinSfx.Length);
                StartCoroutine(PlaySfx(bigWinSfx[i]));
            }
        }

        /// <summary>
        /// play boss sfx when the boss is in this map
        /// </summary>
        public void PlayBoss()
        {
            int i = 0;
            StartCoroutine(PlaySfx(bossSfx[i]));
        }

        /// <summary>
        /// play coin sfx (this will play when new fish appear and move around)
        /// </summary>
        public void PlayCoin()
        {
            if (coinSfx == null)
            {
                return;
            }
            else
            if (coinCount < 0f)
            {
                coinCount = 2f;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }

        /// <summary>
        /// while map moving sfx
        /// </summary>
        public void PlayMove()
        {
            if (moveCount < 0f)
            {
                moveCount = 1f;
                StartCoroutine(PlaySfx(moveSfx));
            }
        }

        /// <summary>
        /// maxbet sfx
        /// </summary>
        public void PlayMaxBet()
        {
            StartCoroutine(PlaySfx(maxBetSfx));
        }

        /// <summary>
        /// stun effect sfx
        /// </summary>
        public void PlayStun()
        {
            StartCoroutine(PlaySfx(stunSfx));
        }
    }
}
