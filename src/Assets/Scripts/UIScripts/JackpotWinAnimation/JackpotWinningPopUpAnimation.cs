/*
 * Runs the jackpot pop-up: the title for the jackpot tier, a count-up of the amount, coin
 * particles, music, and a collect button. ActivateJackpotAnimation is the entry point and starts a
 * LeanTween timeline in AnimateWIn. The pop-up leaves through one of two paths. If the count-up
 * finishes, a fixed delay follows; if the player presses the button, SpeedUpJackpotWinAnimation
 * cancels the count and jumps to the final amount. Both paths update the total win display and end
 * in FadeOutJackpot. That in turn calls ExitJackpotWinAnimation to reset the object for next time
 * and then runs the finish callback.
 */
using UnityEngine;
using System;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	/// <summary>
	/// Jackpot winning pop up animation. Should only be called by <see cref="SpinManager"/>.
	/// </summary>
	public class JackpotWinningPopUpAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
	{
		[SerializeField] public GameObject jackpotWinTxt;
		public GameObject jackpotTitle_grand;
		public GameObject jackpotTitle_major;
		public GameObject jackpotTitle_minor;
		public GameObject jackpotTitle_mini;
		public GameObject jackpotAmountTxt;
		public GameObject closeButtonObject;
		public GameObject jackpotFadeBG;
		public ParticleSystem backCoinParticle;
		public ParticleSystem frontCoinParticle;
		public float displayCoinLoopTime = 35.0f;
		public AudioClip coinLoopSfx;
		public AudioClip jackpotEndCountSfx;
		public AudioClip jackpotExitSfx;

		/// <summary>
		/// Invoked from ExitJackpotWinAnimation each time the pop-up is reset.
		/// </summary>
		protected Action callBackOnExit;
		protected long finalJackpotWinAmount;

		/// <summary>
		/// LeanTween id of the count-up tween, kept so the button press can cancel it.
		/// </summary>
		protected int jackpotWinAmountTween;
		protected Action onFinishAnimateAction;

		protected ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
		protected SpinManager spinManager;

		/// <summary>
		/// Initiate sound manager and jackpot animation state and registering this to launguage manager
		/// </summary>
		protected virtual void Awake()
		{
			audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
			spinManager = FindObjectOfType<SpinManager>();
			ExitJackpotWinAnimation();

			ValbeTia.Utils.LanguageManager.Register(this);
		}

		/// <summary>
		/// Registering button clicked event
		/// </summary>
		protected void OnEnable()
		{
			// Adding the listener on each enable is balanced by removing all listeners in
			// OnDisable, so the handler is never attached twice.
			closeButtonObject.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.AddListener(SpeedUpJackpotWinAnimation);

			ActiveCollectButton(false);
		}

		/// <summary>
		/// Unregistering button clicked event
		/// </summary>
		protected void OnDisable()
		{
			closeButtonObject.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.RemoveAllListeners();
		}

		/// <summary>
		/// The enable or disable the collect button.
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		protected void ActiveCollectButton(bool isActive = true)
		{
			closeButtonObject.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// Plays button sfx, stops bgm and particle effect then fade out
		/// </summary>
		protected void SpeedUpJackpotWinAnimation()
		{
			Debug.Log("Button clicked!!!!!!!!! ");
			if (audioManager != null)
			{
				if (audioManager.clip.popUpBtnClick != null)
					audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
			}

			// Cancelling the count tween keeps its completion steps from running, so the win
			// display and fade-out happen once, through this path.
			LeanTween.cancel(jackpotWinAmountTween);
			if (SM_PlayControllerManager.Instance == null)
			{
				ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoWinning(spinManager.slotdata);
			}
			else
			{
				SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
			}

			ActiveCollectButton(false);
			// The format groups digits with commas and keeps a single 0, so 1234567 shows as
			// "1,234,567".
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

			audioManager.StopAudioSourceSFX();
			StopBurstParticle();
			// Hides after 1.5 s using the finish action stored by AnimateWIn.
			LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
		}

		/// <summary>
		/// Plays jackpot exit sfx then fade out
		/// </summary>
		protected void DoHideJackpot()
		{
			if (jackpotExitSfx != null)
			{
				audioManager.PlaySfx(jackpotExitSfx, null);
			}
			FadeOutJackpot(onFinishAnimateAction);
		}

		/// <summary>
		/// Animates the jackpot win pop up number by increase amount from 0 to total win amount and plays necessary sfx and particle effect.
		/// </summary>
		/// <param name="jackpotType">Jackpot type integer value.</param>
		/// <param name="totalBonusAmount">Total bonus amount.</param>
		/// <param name="onFinishedAction">On finished action.</param>
		protected virtual void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			onFinishAnimateAction = onFinishedAction;
			finalJackpotWinAmount = totalBonusAmount;
			float displayJackpotAnimationTime = DisplayTime(jackpotType);
			SwitchJackpotSpriteAsset(jackpotType);

			LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

			LeanTween.delayedCall(gameObject, 1f, delegate
			{
				audioManager.PlayJackpotWinAnimationBGM();
				backCoinParticle.Play();
				frontCoinParticle.Play();
			});
			LeanTween.delayedCall(gameObject, 2f, delegate
			{
				audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
				jackpotAmountTxt.SetActive(true);
				jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime)
					.setOnUpdate(modifier =>
					{
						// The tween goes from 0 to 1 and scales the total, so at 0.5 a total of
						// 1,000,000 shows "500,000".
						jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
					})
					.setOnComplete(delegate
					{
						StopBurstParticle();
						audioManager.StopAudioSourceSFX();
						ActiveCollectButton(false);
						Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
						LeanTween.delayedCall(this.gameObject, 6f, delegate
						{
							if (SM_PlayControllerManager.Instance == null)
							{
								ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoWinning(spinManager.slotdata);
							}
							else
							{
								SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
							}
							FadeOutJackpot(onFinishedAction);
						});
					})
					.id;
			});
			LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
		}

		/// <summary>
		/// Stops backCoinParticle and frontCoinParticle
		/// </summary>
		protected void StopBurstParticle()
		{
			backCoinParticle.Stop();
			frontCoinParticle.Stop();
		}

		/// <summary>
		/// The function is used for animation purposes only.
		/// </summary>
		/// <param name="value">Value.</param>
		protected void ShowTotalAmount(float value)
		{
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
		}

		protected void PlayCoinLoopSfx()
		{
			audioManager.PlaySfx(coinLoopSfx, null);
		}

		/// <summary>
		/// The function is for loops only.
		/// </summary>
		/// <returns>The time.</returns>
		/// <param name="jackpotType">Jackpot type.</param>
		protected float DisplayTime(int jackpotType)
		{
			return displayCoinLoopTime;
		}

		/// <summary>
		/// Activating the object triggers OnEnable, which hooks up the button before the animation
		/// starts.
		/// </summary>
		public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
		{
			gameObject.SetActive(true);
			StopBurstParticle();

			Handheld.Vibrate();

			SM_TopUIBarManager.Instance.HideAllPopUp();

			AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
		}

		/// <summary>
		/// Slides the pop-up down to y -3 while the background fades out. When that finishes, it
		/// clears the jackpot event, restores the default music if audio is available, resets the
		/// pop-up, and only then runs the finish action.
		/// </summary>
		protected void FadeOutJackpot(Action onFinishedAction = null)
		{
			LeanTween.alpha(jackpotFadeBG, 0, 0.5f);
			LeanTween.moveY(gameObject, -3f, 0.5f)
				.setEase(LeanTweenType.easeInBack)
				.setOnComplete(delegate
				{
					ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(false);
					Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
					if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
					{
						audioManager.StopAudioSourceBGM();
						audioManager.EnterDefault();
						Debug.Log("<color=red>Play Back Normal BGM</color>");
					}
					ExitJackpotWinAnimation();
					if (onFinishedAction != null)
						onFinishedAction();
				});
		}

		public void SetCallBackOnExit(Action callBackAction)
		{
			callBackOnExit = callBackAction;
		}

		/// <summary>
		/// Also called from Awake, so the pop-up starts hidden. Its local position returns to (0,
		/// 0, -3), undoing the y move from FadeOutJackpot.
		/// </summary>
		protected void ExitJackpotWinAnimation()
		{
			gameObject.SetActive(false);
			jackpotAmountTxt.SetActive(false);
			gameObject.transform.localPosition = new Vector3(0, 0, -3.0f);
			jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
			LeanTween.alpha(jackpotFadeBG, 0, 0.1f);
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

			if (callBackOnExit != null)
				callBackOnExit();

			ActiveCollectButton(false);
		}

		protected void ShowJackpotWinButton()
		{
			ActiveCollectButton(true);
		}

		public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
		{

		}

		/// <summary>
		/// Hides all four titles and shows only the one for the matching tier; an unknown type
		/// leaves every title hidden.
		/// </summary>
		protected void SwitchJackpotSpriteAsset(int jackpotType)
		{
			Debug.Log("languageType: " + LanguageManager.Locale);
			jackpotTitle_grand.SetActive(false);
			jackpotTitle_major.SetActive(false);
			jackpotTitle_minor.SetActive(false);
			jackpotTitle_mini.SetActive(false);
			switch (jackpotType)
            {
				case JackpotType.Grand:               
					jackpotTitle_grand.SetActive(true);
					break;
				case JackpotType.Major:
					jackpotTitle_major.SetActive(true);
					break;

				case JackpotType.Minor:
					jackpotTitle_minor.SetActive(true);
					break;

				case JackpotType.Mini:
					jackpotTitle_mini.SetActive(true);
					break;
				default:
					break;
            }
		}
	}
}
