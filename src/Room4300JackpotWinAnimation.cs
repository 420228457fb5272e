/*
 * Shows the jackpot win popup. ActivateJackpotAnimation opens it, and AnimateWIn schedules
 * LeanTween delayed calls that fade in a backdrop, start coin particles and music, then count the
 * amount up from zero. FadeOutJackpot slides the popup away and resets it through
 * ExitJackpotWinAnimation, then runs the caller's finish action. Two paths reach the fade-out: the
 * count-up finishing on its own, or a tap on the collect button. The tap cancels the count-up,
 * writes the final amount and exits through DoHideJackpot. The finish action, final amount and
 * tween id are kept in fields so the tap path can reach them, and the collect button's sprites
 * follow the locale passed to ChangeLanguage.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room4300JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
	{
		[SerializeField]
		public GameObject jackpotWinTxt;
		public GameObject jackpotTitle;
		public GameObject jackpotAmountTxt;
		public GameObject closeButtonObject;
		public GameObject jackpotFadeBG;
		public ParticleSystem backCoinParticle;
		public ParticleSystem frontCoinParticle;
		public float displayCoinLoopTime = 35f;
		public AudioClip coinLoopSfx;
		public AudioClip jackpotExitSfx;
		/// <summary>
		/// Runs at the end of every ExitJackpotWinAnimation, including the one made in Awake, once
		/// set through SetCallBackOnExit.
		/// </summary>
		private Action callBackOnExit;
		private long finalJackpotWinAmount;
		/// <summary>
		/// LeanTween id of the count-up tween, kept so SpeedUpJackpotWinAnimation can cancel it.
		/// </summary>
		private int jackpotWinAmountTween;
		/// <summary>
		/// Finish action from the latest AnimateWIn, used by the collect-button path; the
		/// natural-completion path uses the captured parameter instead.
		/// </summary>
		private Action onFinishAnimateAction;
		protected GameAudioManager audioManager;
		protected LocaleCode currentLanguage;
		private SpinManager spinManager;
		/// <summary>
		/// The lambdas are stored because each lambda expression creates a new delegate, so only
		/// the stored instance can be removed in OnDisable.
		/// </summary>
		private Action closeDownHandler, closeUpHandler;

		private void Awake()
		{
			spinManager = FindObjectOfType<SpinManager>();
			audioManager = FindObjectOfType<GameAudioManager>();
			// Starts the popup hidden, at its rest position and with the backdrop transparent.
			ExitJackpotWinAnimation();
			closeButtonObject.SetActive(false);
			LanguageManager.Register(this);
		}

		private void OnEnable()
		{
			// A method-group delegate compares equal to another made from the same method and
			// target, so the matching -= in OnDisable removes it.
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick += new Action(SpeedUpJackpotWinAnimation);
			closeButtonObject.GetComponent<tk2dUIItem>().OnDown += closeDownHandler = () => CloseButtonDown(true);
			closeButtonObject.GetComponent<tk2dUIItem>().OnUp += closeUpHandler = () => CloseButtonDown(false);
		}

		private void OnDisable()
		{
			closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= new Action(SpeedUpJackpotWinAnimation);
			closeButtonObject.GetComponent<tk2dUIItem>().OnDown -= closeDownHandler;
			closeButtonObject.GetComponent<tk2dUIItem>().OnUp -= closeUpHandler;
		}

		public void CloseButtonDown(bool pressDown)
		{
			// Only EN and CN have pressed sprites; for any other locale the button image is left
			// unchanged.
			if (currentLanguage == LocaleCode.EN)
			{
				if (pressDown)
				{
					closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_down");
					return;
				}
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
				return;
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if (pressDown)
				{
					closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN_down");
					return;
				}
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
			}
		}

		private void SpeedUpJackpotWinAnimation()
		{
			Debug.Log("Button clicked!!!!!!!!! ");
			if (audioManager != null && audioManager.clip.popUpBtnClick != null)
			{
				audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
			}
			// Cancelling stops the count-up before its end, so the final amount is written
			// directly two lines below.
			LeanTween.cancel(jackpotWinAmountTween);
			closeButtonObject.SetActive(false);
			// The format inserts a comma every three digits and always keeps one digit, e.g.
			// 1234567 shows as "1,234,567" and 0 as "0".
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
			audioManager.StopAudioSourceSFX();
			StopBurstParticle();
			// Keeps the full amount on screen for 1.5 s before the exit sequence.
			LeanTween.delayedCall(base.gameObject, 1.5f, new Action(DoHideJackpot));
		}

		private void DoHideJackpot()
		{
			// The cast requires the audio manager found in Awake to be a Room4300AudioManager; any
			// other type throws here.
			audioManager.PlaySfx(((Room4300AudioManager)(object)audioManager).popUpWhoosh);
			// The exit sound and the fade start only after the whoosh's configured wait time.
			LeanTween.delayedCall(base.gameObject, ((Room4300AudioManager)(object)audioManager).popUpWhooshWaitTime, (Action)delegate
			{
				if (jackpotExitSfx != null)
				{
					audioManager.PlaySfx(jackpotExitSfx);
				}
				SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
				FadeOutJackpot(onFinishAnimateAction);
			});
		}

		private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			onFinishAnimateAction = onFinishedAction;
			finalJackpotWinAmount = totalBonusAmount;
			// jackpotType does not affect the length; DisplayTime returns displayCoinLoopTime (35
			// s by default) for every type.
			float displayJackpotAnimationTime = DisplayTime(jackpotType);
			SwitchJackpotSpriteAsset(jackpotType);
			// Timeline from this call: backdrop half-opaque by 0.5 s, music and particles at 1 s,
			// count-up from 2 s, collect button at 6 s.
			LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
			LeanTween.delayedCall(base.gameObject, 1f, (Action)delegate
			{
				audioManager.PlayJackpotWinAnimationBGM();
				backCoinParticle.Play();
				frontCoinParticle.Play();
			});
			LeanTween.delayedCall(base.gameObject, 2f, (Action)delegate
			{
				audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
				jackpotAmountTxt.SetActive(true);
				// The tween runs from 0 to 1 over the display time, and each update shows that
				// fraction of the total, e.g. 0.25 of 2,000,000 shows "500,000".
				jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime).setOnUpdate(delegate(float modifier)
				{
					jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
				}).setOnComplete((Action)delegate
				{
					StopBurstParticle();
					audioManager.StopAudioSourceSFX();
					closeButtonObject.SetActive(false);
					Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
					// After the count-up ends, the full amount stays on screen for 6 s before the
					// popup closes.
					LeanTween.delayedCall(base.gameObject, 6f, (Action)delegate
					{
						SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
						FadeOutJackpot(onFinishedAction);
					});
				}).id;
			});
			// The button appears 4 s after the count-up starts, which with the default 35 s is
			// well before the count-up ends.
			LeanTween.delayedCall(base.gameObject, 6f, new Action(ShowJackpotWinButton));
		}

		private void StopBurstParticle()
		{
			backCoinParticle.Stop();
			frontCoinParticle.Stop();
		}

		private void ShowTotalAmount(float value)
		{
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
		}

		private void PlayCoinLoopSfx()
		{
			audioManager.PlaySfx(coinLoopSfx);
		}

		private float DisplayTime(int jackpotType)
		{
			return displayCoinLoopTime;
		}

		public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			// Reactivates the popup, which ExitJackpotWinAnimation leaves inactive.
			base.gameObject.SetActive(true);
			// Stops any particles still running so they restart cleanly at the 1 s mark.
			StopBurstParticle();
			Handheld.Vibrate();
			SM_TopUIBarManager.Instance.HideAllPopUp();
			AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
		}

		private void FadeOutJackpot(Action onFinishedAction = null)
		{
			LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
			// Slides the popup down while the backdrop fades; the reset to the rest position runs
			// only after this tween completes.
			LeanTween.moveY(base.gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete((Action)delegate
			{
				SlotMachineEvent.DoJackpotEvent(false);
				Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
				if (AudioManager.IsAvailable)
				{
					audioManager.StopAudioSourceBGM();
					audioManager.EnterDefault();
					Debug.Log("<color=red>Play Back Normal BGM</color>");
				}
				ExitJackpotWinAnimation();
				// Runs after ExitJackpotWinAnimation, so the caller finds the popup already hidden
				// and callBackOnExit already run.
				if (onFinishedAction != null)
				{
					onFinishedAction();
				}
			});
		}

		public void SetCallBackOnExit(Action callBackAction)
		{
			callBackOnExit = callBackAction;
		}

		private void ExitJackpotWinAnimation()
		{
			base.gameObject.SetActive(false);
			jackpotAmountTxt.SetActive(false);
			// Undoes the downward slide of FadeOutJackpot so the next activation starts centred.
			base.gameObject.transform.localPosition = new Vector3(0f, 0f, -3f);
			LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
			if (callBackOnExit != null)
			{
				callBackOnExit();
			}
			closeButtonObject.SetActive(false);
		}

		private void ShowJackpotWinButton()
		{
			closeButtonObject.SetActive(true);
		}

		public void ChangeLanguage(LanguageData data)
		{
			currentLanguage = data.localeCode;
			// Any locale other than CN gets the default collect sprite.
			if (data.localeCode == LocaleCode.CN)
			{
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
			}
			else
			{
				closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
			}
		}

		private void SwitchJackpotSpriteAsset(int jackpotType)
		{
			Debug.Log("languageType: " + LanguageManager.Locale);
			// Reads the global locale rather than currentLanguage, so every non-EN locale gets the
			// CN artwork.
			if (LanguageManager.Locale == LocaleCode.EN)
			{
				jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
				// Types 0 to 3 map to Grand, Major, Minor and Mini; any other value keeps the
				// previous title sprite.
				switch (jackpotType)
				{
					case 0:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
						return;
					case 1:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
						return;
					case 2:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
						return;
					case 3:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
						return;
					default:
						return;
				}
			}
			else
			{
				jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
				switch (jackpotType)
				{
					case 0:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
						return;
					case 1:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
						return;
					case 2:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
						return;
					case 3:
						jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
						return;
					default:
						return;
				}
			}
		}
	}
}
