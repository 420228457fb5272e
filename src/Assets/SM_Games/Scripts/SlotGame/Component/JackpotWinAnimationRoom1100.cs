/*
 * Plays a full-screen jackpot celebration. ActivateJackpotAnimation shows the panel and chains
 * LeanTween tweens that scale in the crown, win text and title, then counts the amount text up to
 * the win total over a time set by the jackpot type, while a nested BurstSprite coroutine spawns
 * gem objects. Six seconds after the count ends, FadeOutJackpot slides the panel away, resets
 * everything through ExitJackpotWinAnimation and calls the caller's finish action. A close button,
 * shown 5 seconds in, cancels pending tweens, shows the final amount and fades out after 1.5
 * seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
	public class JackpotWinAnimationRoom1100 : MonoBehaviour, ILanguageManager
	{
		/// <summary>
		/// Inspector-filled settings class; its coroutine runs on the MonoBehaviour passed to
		/// StartBursting.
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

			/// <summary>
			/// Gives each gem a sideways force of up to ±0.1 times forcePower (±1 with the default
			/// 10). Its vertical force is tweened over 2 s from upForce to -upForce, where upForce
			/// is 1.5 to 3.5 and not scaled by forcePower, so gems are pushed up and then down. The
			/// prefab needs a ConstantForce component.
			/// </summary>
			private void BurstObject(GameObject targetObj)
			{
				float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
				float upForce = UnityEngine.Random.Range(1.5f, 3.5f);
				LeanTween.value(targetObj, upForce, -upForce, 2f).setOnUpdate(delegate(float val)
				{
					Vector3 force = new Vector3(xforce, val, 0f);
					targetObj.GetComponent<ConstantForce>().force = force;
				});
				// Removes the gem 2 seconds after its force tween ends.
				LeanTween.delayedCall(targetObj, 4f, (Action)delegate
				{
					UnityEngine.Object.Destroy(targetObj);
				});
			}

			/// <summary>
			/// Waves repeat while the summed 0.1 gaps stay at most durationSeconds, so a 7-second
			/// duration gives about 71 waves; gemVariation must not exceed the prefab array length.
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

		/// <summary>
		/// Start value of the count-up; it is only ever set to 0 here.
		/// </summary>
		private long tempAmountTxt;

		private Action callBackOnExit;

		/// <summary>
		/// Protected so a subclass overriding PlayJackpotBGSound can use it.
		/// </summary>
		protected GameAudioManager audioManager;

		private SpinManager spinManager;

		private float finalJackpotWinAmount;

		/// <summary>
		/// Id of the count-up tween, which lives on jackpotAmountTxt, so the skip handler must
		/// cancel it by id.
		/// </summary>
		private int jackpotWinAmountTween;

		/// <summary>
		/// Stored for the skip path, whose delayed call to DoHideJackpot carries no arguments.
		/// </summary>
		private Action onFinishAnimateAction;

		private void Awake()
		{
			audioManager = UnityEngine.Object.FindObjectOfType<GameAudioManager>();
			spinManager = UnityEngine.Object.FindObjectOfType<SpinManager>();
			// Runs after the lookups because the reset branches on whether a GameAudioManager was
			// found.
			ExitJackpotWinAnimation();
			closeButtonObject.SetActive(value: false);
		}

		private void Start()
		{
			LanguageManager.Register(this);
		}

		private void OnEnable()
		{
			// Paired with the removal in OnDisable so the handler is attached once.
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
		}

		private void OnDisable()
		{
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
		}

		/// <summary>
		/// Cancels the count-up by id and every tween on this gameObject, including the 5-second
		/// button and 6-second finish calls, so only the 1.5-second call here reaches the fade-out;
		/// this path only stops effects and plays no sound.
		/// </summary>
		private void SpeedUpJackpotWinAnimation()
		{
			LeanTween.cancel(jackpotWinAmountTween);
			LeanTween.cancel(base.gameObject);
			closeButtonObject.SetActive(value: false);
			jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = finalJackpotWinAmount.ToString("###,###,###,##0");
			audioManager.StopAudioSourceSFX();
			LeanTween.delayedCall(base.gameObject, 1.5f, DoHideJackpot);
		}

		private void DoHideJackpot()
		{
			FadeOutJackpot(onFinishAnimateAction);
		}

		/// <summary>
		/// Completion chain: a 0.5 s win-text scale, a 1 s elastic title, then background sound,
		/// the count-up over the display time, the exact total and a 6-second hold before fading;
		/// the crown, background fade, button and gems start in parallel. For jackpotType 0 the
		/// count lasts 35 s.
		/// </summary>
		private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			onFinishAnimateAction = onFinishedAction;
			finalJackpotWinAmount = totalBonusAmount;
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
					PlayJackpotBGSound();
					jackpotAmountTxt.SetActive(value: true);
					// LeanTween.value feeds interpolated floats to ShowTotalAmount each frame.
					jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, ShowTotalAmount, tempAmountTxt, totalBonusAmount, displayJackpotAnimationTime).setOnComplete((Action)delegate
					{
						jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = totalBonusAmount.ToString("###,###,###,##0");
						if (audioManager != null)
						{
							audioManager.StopAudioSourceSFX();
						}
						else
						{
							SoundManager.StopSFX();
						}
						// Scheduled on this gameObject so the skip handler's cancel removes it.
						LeanTween.delayedCall(base.gameObject, 6f, (Action)delegate
						{
							SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
							FadeOutJackpot(onFinishedAction);
						});
					}).id;
				});
			});
			LeanTween.delayedCall(base.gameObject, 5f, ShowJackpotWinButton);
			// With gemVariation 2, gems pick randomly between the first two prefabs, for 3 seconds
			// less than the count-up time.
			burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3f);
		}

		private void ShowJackpotWinButton()
		{
			closeButtonObject.SetActive(value: true);
		}

		public void ChangeLanguage(LanguageData data)
		{
			// Sets the text of the button's "TitleContinue" child from the locale data, and is
			// skipped when the button reference is null.
			if (closeButtonObject != null)
			{
				closeButtonObject.transform.Find("TitleContinue").GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
			}
		}

		/// <summary>
		/// Overridable hook for the background sound once the title lands; it uses GameAudioManager
		/// when one was found, otherwise SoundManager.
		/// </summary>
		public virtual void PlayJackpotBGSound()
		{
			if (audioManager != null)
			{
				audioManager.PlayJackpotWinAnimationBGM();
				audioManager.PlaySfx(audioManager.clip.customJackpotSound[2], null, true);
			}
			else
			{
				SoundManager.Play(SM_AudioManager.Instance.customJackpotSound[0], true, null);
			}
		}

		/// <summary>
		/// The format groups thousands and keeps at least one digit, e.g. 1234567.4 shows
		/// "1,234,567".
		/// </summary>
		private void ShowTotalAmount(float value)
		{
			jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = value.ToString("###,###,###,##0");
		}

		/// <summary>
		/// Maps jackpot type to count-up seconds: 0→35, 1→25, 2→20, 3→15, and any other value to
		/// 10.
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
		/// Public entry point; it shows the panel and hides top-bar popups before the tweens start.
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
		/// restores default audio through whichever audio manager is present.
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
				if (audioManager != null)
				{
					audioManager.EnterDefault();
				}
				else
				{
					SM_AudioManager.Instance.EnterDefault();
				}
			});
		}

		public void SetCallBackOnExit(Action callBackAction)
		{
			callBackOnExit = callBackAction;
		}

		/// <summary>
		/// Restores the start state: panel hidden at local (0, 0, -3), amount text "0" and hidden,
		/// background alpha to 0, and the three title elements scaled to 0. It also stops audio,
		/// re-enables the top-bar buttons and hides the skip button.
		/// </summary>
		private void ExitJackpotWinAnimation()
		{
			jackpotAnimationPanel.SetActive(value: false);
			jackpotAmountTxt.GetComponent<EasyFontTextMesh>().Text = "0";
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
				audioManager.StopAudioSourceBGM();
				audioManager.StopAudioSourceSFX();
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
		/// Reads the live locale; EN gets the plain sprite names and every other locale the CN set.
		/// A jackpotType outside 0 to 3 leaves the title sprite unchanged.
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
