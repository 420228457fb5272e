/*
 * Plays the game's sound effects on request. Most one-shot requests start a coroutine that adds a
 * new AudioSource to this GameObject, sets its volume from the scene's GameImpl, plays the clip
 * and removes the source once the clip's length has passed, so overlapping sounds each get their
 * own source. The ice and boss3 sounds instead use two shared sources that callers start and stop
 * explicitly. Laser and coin sounds are rate-limited by countdown fields that Update lowers every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish5
{
    public class FishSfxController : MonoBehaviour
    {
        [SerializeField]
        AudioClip shootSfx;
        [SerializeField]
        AudioClip laserSfx;
        [SerializeField]
        AudioClip coinSfx, coinGetSfx;
        [SerializeField]
        AudioClip moveSfx; 
        [SerializeField]
        AudioClip buttonSfx;
        [SerializeField]
        AudioClip hitfishSfx;
        [SerializeField]
        AudioClip[] fishSfx;
        [SerializeField]
        AudioClip[] fishVOSfx;
        [SerializeField]
        AudioClip[] bossSfx;
        [SerializeField]
        AudioClip bossMessage;
        [SerializeField]
        AudioClip specialFishSfx, specialFishSfx2, specialFishWinSfx;
        [SerializeField]
        AudioClip[] boomFishSfx;
        [SerializeField]
        AudioClip[] boomFishExp;
        [SerializeField]
        AudioClip[] boomBossSfx;
        [SerializeField]
        AudioClip[] boomBossDestroyExp;
        [SerializeField]
        AudioClip[] boomBossExp;
        [SerializeField]
        AudioClip stunSfx;
        [SerializeField]
        AudioClip bigcreepExp;
        [SerializeField]
        AudioClip[] titleExp;
        [SerializeField]
        AudioClip pointBtnSfx, gunChangeSfx;
        /// <summary>
        /// Last volume read from GameImpl; each play refreshes it when a GameImpl is found, and
        /// otherwise reuses the previous value.
        /// </summary>
        float sfxVolume;
        bool mute;
        /// <summary>
        /// Shared sources driven through Play and Stop rather than created per call, so each can be
        /// stopped later.
        /// </summary>
        public AudioSource iceSource, boss3Source;

        /// <summary>
        /// Countdowns in seconds, lowered by Time.deltaTime in Update. A rate-limited method plays
        /// only while its countdown is below zero, then resets it. All start at 0, so a call made
        /// before the first Update runs is dropped.
        /// </summary>
        float sfxCount,coinCount , moveCount,laserCount,coinGetCount;

        public void PlayGun()
        {
            StartCoroutine(PlaySfx(gunChangeSfx));
        }

        public void PlayPoint()
        {
            StartCoroutine(PlaySfx(pointBtnSfx));
        }

        /// <summary>
        /// Plays title clip i at once and the boss message two seconds later; i must be a valid
        /// index into titleExp.
        /// </summary>
        public void PlayTitle(int i) {
            StartCoroutine(PlaySfx(titleExp[i]));
            StartCoroutine(PlaySfxDelay(bossMessage, 2f));
        }

        private void Start()
        {
            CheckSfxStatus();
        }

        /// <summary>
        /// Unlike the play methods, this uses the GameImpl without a null check, so one must exist
        /// in the scene when Start runs.
        /// </summary>
        public void CheckSfxStatus()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            sfxVolume = impl.sfxVolume;
        }

        /// <summary>
        /// Same as PlaySfx after the wait; the volume is read when playback begins, not when the
        /// sound was requested.
        /// </summary>
        IEnumerator PlaySfxDelay(AudioClip a, float time)
        {
            yield return new WaitForSeconds(time);
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = a;
            // Ignoring the listener volume means only sfxVolume sets how loud this clip is.
            source.ignoreListenerVolume = true;
            GameImpl impl = FindObjectOfType<GameImpl>();
            if (impl != null)
            {
                sfxVolume = impl.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            // Waiting the clip's length before destroying the component keeps added sources from
            // piling up; the clip must be assigned, since its length is read here.
            yield return new WaitForSeconds(a.length);
            Destroy(source);
        }

        IEnumerator PlaySfx(AudioClip a)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = a;
            source.ignoreListenerVolume = true;
            GameImpl impl = FindObjectOfType<GameImpl>();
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
        /// Play on an already playing source restarts it from the beginning, so repeated calls do
        /// not stack.
        /// </summary>
        public void PlayIce()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            if (impl != null)
            {
                sfxVolume = impl.sfxVolume;
            }
            iceSource.volume = sfxVolume;
            iceSource.Play();
        }

        public void StopIce()
        {
            iceSource.Stop();
        }

        public void PlayBoss3()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            if (impl != null)
            {
                sfxVolume = impl.sfxVolume;
            }
            boss3Source.volume = sfxVolume;
            boss3Source.Play();
        }

        public void StopBoss3()
        {
            boss3Source.Stop();
        }

        public void PlayButton()
        {
            StartCoroutine(PlaySfx(buttonSfx));
        }

        public void PlayBoom(int i)
        {
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }

        public void PlayBoomExp(int i)
        {
            StartCoroutine(PlaySfx(boomFishExp[i]));
        }

        public void PlayBoomBoss(int i)
        {
            StartCoroutine(PlaySfx(boomBossSfx[i]));
        }

        public void PlayBoomBossExp(int i)
        {
            StartCoroutine(PlaySfx(boomBossExp[i]));
        }

        public void PlayBoomBossDestroy(int i)
        {
            StartCoroutine(PlaySfx(boomBossDestroyExp[i]));
        }

        public void PlaySpecialFish()
        {
            StartCoroutine(PlaySfx(specialFishSfx));
        }

        public void PlaySpecialFish2()
        {
            StartCoroutine(PlaySfx(specialFishSfx2));
        }

        public void PlaySpecialFishWin()
        {
            StartCoroutine(PlaySfx(specialFishWinSfx));
        }

        public void PlayShoot()
        {
            StartCoroutine(PlaySfx(shootSfx));
        }

        /// <summary>
        /// Plays at most once per second: after a play, laserCount is 1 and only drops below zero
        /// about a second later.
        /// </summary>
        public void PlayLaser()
        {
            if (laserCount < 0)
            {
                laserCount = 1;
                StartCoroutine(PlaySfx(laserSfx));
            }
        }

        /// <summary>
        /// Lowers every countdown each frame; they keep falling below zero until a play resets
        /// them.
        /// </summary>
        void Update()
        {
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
            coinGetCount -= Time.deltaTime;
        }

        public void PlayButtonPoint()
        {
            StartCoroutine(PlaySfx(hitfishSfx));
        }

        public void PlayHitFish()
        {
            if (sfxCount < 0)
            {
                sfxCount = 15;
            }
            StartCoroutine(PlaySfx(hitfishSfx));
        }

        /// <summary>
        /// A number of 16 or more also plays bigcreepExp, and then fishSfx is indexed by num minus
        /// 16; for example, 18 plays bigcreepExp and fishSfx[2].
        /// </summary>
        public void PlayFish(int num)
        {
            if(num >= 16)
            {
                StartCoroutine(PlaySfx(bigcreepExp));
            }
            num -= 16;

            StartCoroutine(PlaySfx(fishSfx[num]));
        }

        public void PlayFishVO()
        {
            // The integer Random.Range excludes its upper bound, so this picks an index from 0 to
            // Length minus 1.
            int i = Random.Range(0, fishVOSfx.Length);
            StartCoroutine(PlaySfx(fishVOSfx[i]));
        }

        public void PlayBoss(int random)
        {
            StartCoroutine(PlaySfx(bossSfx[random]));
        }

        /// <summary>
        /// At most one coin sound every two seconds; calls made during the cooldown are dropped,
        /// not queued.
        /// </summary>
        public void PlayCoin()
        {
            if (coinCount < 0)
            {
                coinCount = 2;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }

        /// <summary>
        /// At most once per second, tracked separately from PlayCoin's countdown.
        /// </summary>
        public void PlayCoinGet()
        {
            if (coinGetCount < 0)
            {
                coinGetCount = 1;
                StartCoroutine(PlaySfx(coinGetSfx));
            }
        }

        public void PlayMove()
        {
            if (moveCount < 0)
            {
                moveCount = 2;                
            }
        }
        
        public void PlayStun()
        {
            StartCoroutine(PlaySfx(stunSfx));
        }
    }
}
