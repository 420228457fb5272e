/*
 * Plays a full-screen jackpot celebration. ActivateJackpotAnimation shows the panel and starts a
 * chain of LeanTween tweens that scale in the crown, win text and title, then counts the amount
 * text up from tempAmountTxt to the win total. The count-up time depends on the jackpot type, and
 * meanwhile the nested BurstSprite coroutine spawns and launches gem objects. Six seconds after
 * the count ends, FadeOutJackpot slides the panel away, resets everything through
 * ExitJackpotWinAnimation and invokes the caller's finish action. A close button, shown 5 seconds
 * in, jumps the text to the final amount and takes a 1.5-second path to the same fade-out.
 */
using System;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
	public class JackpotWinAnimationRoom1000 : MonoBehaviour, ILanguageManager
	{
		/// <summary>
		/// Plain serializable settings class filled in the Inspector; it cannot start coroutines
		/// itself, so StartBursting borrows the MonoBehaviour it is given.
		/// </summary>
		[Serializable]
		public class BurstSprite
		{
			[SerializeField]
			private GameObject[] prefabGemObject;

			[SerializeField]
			private GameObject spawnPoint;

			[SerializeField]
			private float forcePower = 10f;

			public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
			{
				// Each wave spawns 2 gems, and waves come 0.1 seconds apart.
				mono.StartCoroutine(PoppingOutGems(gemVariation, duration, 2, 0.1f));
			}

			private void BurstObject(GameObject targetObj)
			{
				// Each gem is moved to a random world x from -3 to 3, keeping the spawn point's y
				// and z, so the burst spreads sideways.
				float positionX = UnityEngine.Random.Range(-3f, 3f);
				targetObj.transform.position = new Vector3(positionX, targetObj.transform.position.y, targetObj.transform.position.z);
				// The prefab must carry a ConstantForce component; the upward force is 1 to 5
				// times forcePower, e.g. 10 to 50 with the default 10.
				float upForce = UnityEngine.Random.Range(1f, 5f) * forcePower;
				Vector3 force = new Vector3(0f, upForce, 0f);
				targetObj.GetComponent<ConstantForce>().force = force;
				float rotateZ = 45f;
				// The int overload of Random.Range excludes its upper bound, so rotateType is 0, 1
				// or 2 and the swing is 45, 75 or 90 degrees with equal odds.
				int rotateType = UnityEngine.Random.Range(0, 3);
				if (rotateType == 1)
				{
					rotateZ = 75f;
				}
				else if (rotateType == 2)
				{
					rotateZ = 90f;
				}
				YuanbaoAnimation(targetObj, rotateZ, isMax: false);
				// Each gem is removed 4.5 seconds after launch.
				LeanTween.delayedCall(targetObj, 4.5f, (Action)delegate
				{
					UnityEngine.Object.Destroy(targetObj);
				});
			}

			/// <summary>
			/// Swings obj about Z: each 0.3-second tween ends by calling this method again with
			/// isMax flipped. Called with isMax false, it goes to -rotateZ, then +rotateZ, and so
			/// on; the method has no stop condition of its own.
			/// </summary>
			public void YuanbaoAnimation(GameObject obj, float rotateZ, bool isMax)
			{
				float targetRotateZ = rotateZ;
				if (!isMax)
				{
					isMax = true;
					targetRotateZ = -rotateZ;
				}
				else
				{
					isMax = false;
					targetRotateZ = rotateZ;
				}
				LeanTween.rotateZ(obj, targetRotateZ, 0.3f).setOnComplete((Action)delegate
				{
					YuanbaoAnimation(obj, rotateZ, isMax);
				});
			}

			/// <summary>
			/// Spawns waves while the summed gap time is at most durationSeconds, counting 0.1 per
			/// wave rather than real time; a 7-second duration gives about 71 waves of 2 gems, and
			/// a negative duration spawns none. gemVariation is an exclusive index bound, so it
			/// must not exceed the prefab array length.
			/// </summary>
			private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
			{
				float tempDuration = 0f;
				while (tempDuration <= durationSeconds)
				{
					for (int i = 0; i < repetition; i++)
					{
						GameObject gem = UnityEngine.Object.Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
						gem.transform.SetParent(spawnPoint.transform);
						BurstObject(gem);
					}
					yield return new WaitForSeconds(spawnGapDurationSeconds);
					tempDuration += spawnGapDurationSeconds;
				}
			}
		}

		[SerializeField]
		private BurstSprite burstSprite;

		public GameObject jackpotAnimationPanel;

		public GameObject crown;

		public GameObject jackpotWinTxt;

		public GameObject jackpotTitle;

		public GameObject jackpotAmountTxt;

		public GameObject closeButtonObject;

		public GameObject jackpotFadeBG;

		public AudioClip coinLoopSfx;

		public AudioClip jackpotEndCountSfx;

		public AudioClip jackpotExitSfx;

		/// <summary>
		/// Start value of the count-up; it is only ever set to 0 here, so the count starts from 0.
		/// </summary>
		private long tempAmountTxt;

		/// <summary>
		/// Invoked at the end of every ExitJackpotWinAnimation, including the one in Awake if it
		/// has already been set.
		/// </summary>
		private Action callBackOnExit;

		private GameAudioManager audioManager;

		private SpinManager spinManager;

		private float finalJackpotWinAmount;

		/// <summary>
		/// Id of the count-up tween, which is attached to jackpotAmountTxt rather than this
		/// gameObject, so cancelling by gameObject alone would leave it running.
		/// </summary>
		private int jackpotWinAmountTween;

		/// <summary>
		/// Stored because the skip path reaches FadeOutJackpot through a delayed call that takes no
		/// arguments.
		/// </summary>
		private Action onFinishAnimateAction;

		private void Awake()
		{
			// The lookups must come before ExitJackpotWinAnimation, which branches on whether a
			// GameAudioManager was found.
			audioManager = UnityEngine.Object.FindObjectOfType<GameAudioManager>();
			spinManager = UnityEngine.Object.FindObjectOfType<SpinManager>();
			// Puts the panel into the hidden, zero-scale start state that AnimateWIn animates out
			// of.
			ExitJackpotWinAnimation();
			closeButtonObject.SetActive(value: false);
		}

		private void Start()
		{
			LanguageManager.Register(this);
		}

		private void OnEnable()
		{
			// Paired with the removal in OnDisable so the handler is not attached twice.
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
		}

		private void OnDisable()
		{
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
		}

		/// <summary>
		/// Skip handler: cancels the count-up by id and every tween on this gameObject, including
		/// the pending 5-second button call and the 6-second finish call, so only the 1.5-second
		/// call scheduled here reaches the fade-out.
		/// </summary>
		private void SpeedUpJackpotWinAnimation()
		{
			Debug.Log("Button clicked!!!!!!!!! ");
			if ((audioManager != null) && (audioManager.clip.popUpBtnClick != null))
			{
				audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
			}
			LeanTween.cancel(jackpotWinAmountTween);
			LeanTween.cancel(base.gameObject);
			closeButtonObject.SetActive(value: false);
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
			audioManager.StopAudioSourceSFX();
			audioManager.PlaySfx(jackpotEndCountSfx);
			LeanTween.delayedCall(base.gameObject, 1.5f, DoHideJackpot);
		}

		private void DoHideJackpot()
		{
			audioManager.PlaySfx(jackpotExitSfx);
			FadeOutJackpot(onFinishAnimateAction);
		}

		/// <summary>
		/// Runs a completion chain: a 0.5 s win-text scale, a 1 s elastic title, then audio, the
		/// count-up and a 6-second hold before fading. In parallel come the crown, the background
		/// fade, the 5-second button and the gem burst. For jackpotType 0 the count lasts 35 s and
		/// fading starts about 42.5 s in.
		/// </summary>
		private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			onFinishAnimateAction = onFinishedAction;
			finalJackpotWinAmount = totalBonusAmount;
			// Refreshes the button sprite for the current locale on every win, not only on
			// language-change events.
			ChangeLanguage(LanguageManager.CurrentLocaleData());
			if (audioManager != null)
			{
				audioManager.PlaySfx(audioManager.clip.customJackpotSound[1]);
			}
			else
			{
				SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[1]);
				SoundManager.SetVolumeMusic(100f);
			}
			float displayJackpotAnimationTime = DisplayTime(jackpotType);
			SwitchJackpotSpriteAsset(jackpotType);
			LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
			LeanTween.scale(crown, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack);
			LeanTween.scale(jackpotWinTxt, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete((Action)delegate
			{
				LeanTween.scale(jackpotTitle, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete((Action)delegate
				{
					if (audioManager != null)
					{
						audioManager.PlayJackpotWinAnimationBGM();
						audioManager.PlaySfx(coinLoopSfx);
					}
					else
					{
						SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true, null);
						SoundManager.PlaySFX(coinLoopSfx, true);
					}
					jackpotAmountTxt.SetActive(value: true);
					// LeanTween.value feeds interpolated floats to ShowTotalAmount each frame.
					jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete((Action)delegate
					{
						// Writes the exact long total over the last interpolated float.
						jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = totalBonusAmount.ToString("###,###,###,##0");
						if (audioManager != null)
						{
							audioManager.StopAudioSourceSFX();
							audioManager.PlaySfx(jackpotEndCountSfx);
						}
						else
						{
							SoundManager.StopSFX();
							SoundManager.PlaySFX(jackpotEndCountSfx);
						}
						// Scheduled on this gameObject so the skip handler's cancel removes it.
						LeanTween.delayedCall(base.gameObject, 6f, (Action)delegate
						{
							SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
							if (audioManager != null)
							{
								audioManager.PlaySfx(jackpotExitSfx);
							}
							else
							{
								SoundManager.StopSFX();
								SoundManager.PlaySFX(jackpotExitSfx);
							}
							FadeOutJackpot(onFinishedAction);
						});
					}).id;
				});
			});
			LeanTween.delayedCall(base.gameObject, 5f, ShowJackpotWinButton);
			// With gemVariation 1, only the first prefab is used; the burst runs 3 seconds shorter
			// than the count-up.
			burstSprite.StartBursting(this, 1, displayJackpotAnimationTime - 3f);
		}

		private void ShowJackpotWinButton()
		{
			closeButtonObject.SetActive(value: true);
		}

		public void ChangeLanguage(LanguageData data)
		{
			if (data.localeCode == LocaleCode.CN)
			{
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continueCN");
			}
			else
			{
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
			}
		}

		/// <summary>
		/// The format groups thousands and keeps at least one digit, e.g. 1234567.4 shows
		/// "1,234,567" and 0 shows "0".
		/// </summary>
		private void ShowTotalAmount(float value)
		{
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
		}

		private void PlayCoinLoopSfx()
		{
			if (audioManager != null)
			{
				audioManager.PlaySfx(coinLoopSfx);
			}
			else
			{
				SoundManager.PlaySFX(coinLoopSfx);
			}
		}

		/// <summary>
		/// Maps jackpot type to count-up seconds: 0→35, 1→25, 2→20, 3→15, and any other value,
		/// negative included, to 10.
		/// </summary>
		private float DisplayTime(int jackpotType)
		{
			float result = 10f;
			if (jackpotType == 0)
			{
				result = 35f;
			}
			else if (jackpotType == 1)
			{
				result = 25f;
			}
			else if (jackpotType == 2)
			{
				result = 20f;
			}
			else if (jackpotType == 3)
			{
				result = 15f;
			}
			else
			{
				result = 10f;
			}
			Debug.Log("Jackpot type: " + jackpotType);
			return result;
		}

		/// <summary>
		/// Public entry point; the panel is activated first so the objects AnimateWIn tweens are
		/// shown.
		/// </summary>
		public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			jackpotAnimationPanel.SetActive(value: true);
			Handheld.Vibrate();
			SM_TopUIBarManager.Instance.HideAllPopUp();
			AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
		}

		/// <summary>
		/// Slides the panel to world y 3 over 0.5 s while the background fades. On completion it
		/// raises the jackpot event with false, resets state, runs the caller's action, and then
		/// returns audio to default after Exit has stopped the jackpot sounds.
		/// </summary>
		private void FadeOutJackpot(Action onFinishedAction = null)
		{
			LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
			LeanTween.moveY(jackpotAnimationPanel, 3f, 0.5f).setEase(LeanTweenType.easeOutQuart).setOnComplete((Action)delegate
			{
				SlotMachineEvent.DoJackpotEvent(false);
				ExitJackpotWinAnimation();
				if (onFinishedAction != null)
				{
					onFinishedAction();
				}
				audioManager.EnterDefault();
			});
		}

		public void SetCallBackOnExit(Action callBackAction)
		{
			callBackOnExit = callBackAction;
		}

		/// <summary>
		/// Restores the start state: the panel is hidden and moved back to local (0, 0, -3) after
		/// the slide-out, the amount text reads "0", and the crown, win text and title are scaled
		/// to 0 for the next scale-in. It also stops audio, re-enables the top-bar buttons and
		/// hides the skip button.
		/// </summary>
		private void ExitJackpotWinAnimation()
		{
			jackpotAnimationPanel.SetActive(value: false);
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
			jackpotAmountTxt.SetActive(value: false);
			jackpotAnimationPanel.transform.localPosition = new Vector3(0f, 0f, -3f);
			jackpotFadeBG.transform.localPosition = new Vector3(0f, 0.13f, -3f);
			LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);
			jackpotWinTxt.transform.localScale = new Vector3(0f, 0f, 0f);
			crown.transform.localScale = new Vector3(0f, 0f, 0f);
			jackpotTitle.transform.localScale = new Vector3(0f, 0f, 0f);
			tempAmountTxt = 0L;
			if (audioManager != null)
			{
				audioManager.StopAudioSourceSFX();
				audioManager.StopAudioSourceBGM();
			}
			else
			{
				SoundManager.Stop();
			}
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
			if (callBackOnExit != null)
			{
				callBackOnExit();
			}
			closeButtonObject.SetActive(value: false);
		}

		/// <summary>
		/// Reads the live locale rather than the data passed to ChangeLanguage; EN gets the plain
		/// sprite names and every other locale the CN set. A jackpotType outside 0 to 3 leaves the
		/// title sprite unchanged.
		/// </summary>
		private void SwitchJackpotSpriteAsset(int jackpotType)
		{
			Debug.Log("languageType: " + LanguageManager.Locale);
			switch (LanguageManager.Locale)
			{
			case LocaleCode.EN:
				jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
				switch (jackpotType)
				{
				case 0:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
					break;
				case 1:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
					break;
				case 2:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
					break;
				case 3:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
					break;
				}
				break;
			default:
				jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
				switch (jackpotType)
				{
				case 0:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
					break;
				case 1:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
					break;
				case 2:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
					break;
				case 3:
					jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
					break;
				}
				break;
			}
		}
	}
}
