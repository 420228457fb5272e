/*
 * Plays game sound effects by adding a temporary AudioSource to this object for each clip and
 * removing it once the clip's length has passed. Each public Play method picks a clip, some by
 * index into a clip array, and starts that coroutine. The ice and boss3 effects instead use fixed
 * sources assigned in the scene. Volume is re-read from GameImpl on each play when one is found;
 * otherwise the last cached value is used. Update counts several timers down each frame, and the
 * laser and coin methods use them to throttle repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class FishSfxController : MonoBehaviour
    {

        [SerializeField]
        private AudioClip shootSfx;
        [SerializeField]
        private AudioClip laserSfx;
        [SerializeField]
        private AudioClip coinSfx;
        [SerializeField]
        private AudioClip coinGetSfx;
        [SerializeField]
        private AudioClip moveSfx;
        [SerializeField]
        private AudioClip buttonSfx;
        [SerializeField]
        private AudioClip hitfishSfx;
        [SerializeField]
        private AudioClip[] fishSfx;
        [SerializeField]
        private AudioClip[] bossSfx;
        [SerializeField]
        private AudioClip bossMessage;

        [SerializeField]
        private AudioClip specialFishSfx;
        [SerializeField]
        private AudioClip specialFishSfx2;
        [SerializeField]
        private AudioClip specialFishWinSfx;

        [SerializeField]
        private AudioClip[] boomFishSfx;
        [SerializeField]
        private AudioClip[] boomFishExp;
        [SerializeField]
        private AudioClip[] boomBossSfx;
        [SerializeField]
        private AudioClip[] boomBossDestroyExp;
        [SerializeField]
        private AudioClip[] boomBossExp;

        [SerializeField]
        private AudioClip stunSfx;
        [SerializeField]
        private AudioClip bigcreepExp;

        [SerializeField]
        private AudioClip[] titleExp;
        [SerializeField]
        private AudioClip pointBtnSfx;
        [SerializeField]
        private AudioClip gunChangeSfx;

        /// <summary>
        /// Cached effect volume, refreshed from GameImpl before most plays and kept at its last
        /// value when none is found.
        /// </summary>
        float sfxVolume;
        bool mute;

        public AudioSource iceSource;
        public AudioSource boss3Source;

		/// <summary>
		/// Countdown timers in seconds, decremented by Update. A throttled method plays only once
		/// its timer is below zero. Starting at 0 means the first call can play only after at least
		/// one Update has run.
		/// </summary>
		float sfxCount = 0;
		float coinCount = 0;
		float moveCount = 0;
		float laserCount = 0;
		float coinGetCount = 0;

        public void PlayGun()
        {
			StartCoroutine(PlaySfx(gunChangeSfx));
		}

		public void PlayPoint()
        {
			StartCoroutine(PlaySfx(pointBtnSfx));
		}

		/// <summary>
		/// Starts the title clip at index i right away and the boss message two seconds later, as
		/// two independent coroutines. i must be a valid index into titleExp.
		/// </summary>
		public void PlayTitle (int i)
        {
			StartCoroutine(PlaySfx(titleExp[i]));
			StartCoroutine(PlaySfxDelay(bossMessage, 2));
        }


		// Use this for initialization
		void Start ()
        {
			CheckSfxStatus();
		}

		/// <summary>
		/// Called once from Start, so a GameImpl is expected in the scene by then.
		/// </summary>
		public void CheckSfxStatus()
        {
			var server = FindObjectOfType<GameImpl>();

			sfxVolume = server.sfxVolume;
		}

		/// <summary>
		/// Same as PlaySfx but waits first. The volume is read after the wait, so a change made
		/// during the delay still applies.
		/// </summary>
		IEnumerator PlaySfxDelay(AudioClip clip, float time)
        {
			yield return new WaitForSeconds(time);

			// A fresh source per call lets overlapping clips play together instead of cutting each
			// other off.
			var source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			// Only sfxVolume scales this source; the listener's global volume is ignored.
			source.ignoreListenerVolume = true;
			var server = FindObjectOfType<GameImpl>();
			if (null != server)
			{
				sfxVolume = server.sfxVolume;
			}
			source.volume = sfxVolume;
			source.Play();


			// Waits the clip's length before removing the component.
			yield return new WaitForSeconds(clip.length);

			Destroy(source);
		}

		IEnumerator PlaySfx(AudioClip clip)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.ignoreListenerVolume = true;
            var server = FindObjectOfType<GameImpl>();
            if(null != server)
            {
                sfxVolume = server.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();


            yield return new WaitForSeconds(clip.length);

            Destroy(source);
        }

		/// <summary>
		/// Reuses one scene source, so calling this again restarts the ice sound; StopIce ends it.
		/// </summary>
		public void PlayIce()
        {
			var server = FindObjectOfType<GameImpl>();
			if (null != server)
			{
				sfxVolume = server.sfxVolume;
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
			var server = FindObjectOfType<GameImpl>();
			if (null != server)
			{
				sfxVolume = server.sfxVolume;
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
		/// Throttled: after a play the timer is set to 1, so further calls within about a second
		/// are dropped.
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
		/// Timers keep going negative while idle; only the below-zero checks use them.
		/// </summary>
		private void Update()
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
				sfxCount = 15f;
			}
			StartCoroutine(PlaySfx(hitfishSfx));
        }

		/// <summary>
		/// Values of 16 or more also play bigcreepExp. The fishSfx index is num minus 16, so num 18
		/// plays fishSfx[2].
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

		/// <summary>
		/// The caller chooses the index, which must be within bossSfx.
		/// </summary>
		public void PlayBoss (int random)
        {
            StartCoroutine(PlaySfx(bossSfx[random]));
        }

        /// <summary>
        /// Plays at most one coin clip about every two seconds; PlayCoinGet below does the same
        /// with a one-second gap.
        /// </summary>
        public void PlayCoin()
        {
            if (coinCount < 0 )
            {
                coinCount = 2f;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }
        public void PlayCoinGet()
        {
            if (coinGetCount < 0)
            {
                coinGetCount = 1f;
                StartCoroutine(PlaySfx(coinGetSfx));
            }
        }

        public void PlayMove()
        {
            if (moveCount < 0)
            {
                moveCount = 2f;
            }
        }

		public void PlayStun()
        {
            StartCoroutine(PlaySfx(stunSfx));
        }
    }
}
