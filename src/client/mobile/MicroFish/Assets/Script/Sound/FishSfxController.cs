/*
 * Plays the game's sound effects, each on a fresh AudioSource that is removed once its clip ends,
 * at the effect volume read from GameImpl. Update counts several timers down by the frame time.
 * The coin, move and big-win methods play only when their timer has gone below zero and then reset
 * it, which limits how often those sounds repeat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class FishSfxController : MonoBehaviour
	{
		[SerializeField] private AudioClip shootSfx;
		[SerializeField] private AudioClip laserSfx;
		[SerializeField] private AudioClip coinSfx;
		[SerializeField] private AudioClip moveSfx;
		[SerializeField] private AudioClip buttonSfx;
		[SerializeField] private AudioClip betBtnSfx;
		[SerializeField] private AudioClip[] bigWinSfx;
		[SerializeField] private AudioClip[] bossSfx;
		[SerializeField] private AudioClip specialFishSfx;
		[SerializeField] private AudioClip specialFishWinSfx;
		[SerializeField] private AudioClip[] boomFishSfx;
		[SerializeField] private AudioClip[] laserFishSfx;
		[SerializeField] private AudioClip[] titleSfx;
		private float sfxVolume;
		private bool mute = false;

		private float sfxCount;
		private float coinCount;
		private float moveCount;
		private float laserCount;

		private void Start()
		{
			CheckSfxStatus();
		}

		public void CheckSfxStatus()
		{
			// Requires a GameImpl in the scene at Start; the float volume is truncated to a whole
			// number, so 0.5 becomes 0.
			GameImpl gameImpl = FindObjectOfType<GameImpl>();

			sfxVolume = (int)gameImpl.sfxVolume;
		}

		private IEnumerator PlaySfx(AudioClip _clip)
		{
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = _clip;

			// Ignoring the listener volume makes sfxVolume alone set the loudness.
			source.ignoreListenerVolume = true;

			GameImpl gameImpl = FindObjectOfType<GameImpl>();
			// If no GameImpl is found, the last volume read is reused.
			if (gameImpl != null)
			{
				sfxVolume = (int)gameImpl.sfxVolume;
			}

			source.volume = sfxVolume;

			source.Play();
			yield return new WaitForSeconds(_clip.length);
			Destroy(source);
		}

		public void PlayBoom(int i)
		{
			StartCoroutine(PlaySfx(boomFishSfx[i]));
		}

		public void PlayLaserSW(int i)
		{
			StartCoroutine(PlaySfx(laserFishSfx[i]));
		}

		public void PlayButton()
		{
			StartCoroutine(PlaySfx(buttonSfx));
		}

		public void PlayBetButton()
		{
			StartCoroutine(PlaySfx(betBtnSfx));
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
			StartCoroutine(PlaySfx(laserSfx));
		}

		public void PlaySingleSfx(AudioClip audio)
		{
			StartCoroutine(PlaySfx(audio));
		}

		private void Update()
		{
			laserCount -= Time.deltaTime;
			sfxCount -= Time.deltaTime;
			coinCount -= Time.deltaTime;
			moveCount -= Time.deltaTime;
		}

		public void PlayFish()
		{
		}

		public void PlayBoss()
		{
		}

		public void PlayCoin()
		{
			// coinCount starts at 0, so a call before the first Update plays nothing; after that
			// at most one coin sound plays per second.
			if (coinCount < 0)
			{
				coinCount = 1;
				StartCoroutine(PlaySfx(coinSfx));
			}
		}

		public void PlayMove()
		{
			if (moveCount < 0)
			{
				moveCount = 1;
				StartCoroutine(PlaySfx(moveSfx));
			}
		}

		public void PlayBigWin(int i)
		{
			if (sfxCount < 0)
			{
				// Big-win sounds are spaced at least 3 seconds apart; i must be a valid index into
				// bigWinSfx.
				sfxCount = 3;
				StartCoroutine(PlaySfx(bigWinSfx[i]));
			}
		}

		public void PlayTitle(int i)
		{
			StartCoroutine(PlaySfx(titleSfx[i]));
		}

	}
}
