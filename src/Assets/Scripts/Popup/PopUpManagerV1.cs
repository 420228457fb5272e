using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class PopUpManagerV1 : PopUpManager , ILanguageManager
	{
		public GameObject fadeBackground;
		public GameObject[] titleContinue;

		[Header ("Bonus")]
		public GameObject bonusPopUp;
		public GameObject popUpBonusButton;
		public GameObject textBonus;
		public GameObject titleBonus;
		public GameObject freeSpinPopUp;
		public GameObject popUpFreeSpinButton;
		public GameObject textFreeSpin;
		public GameObject titleFreeSpin;
		[Header ("FreeSpin")]
		[Tooltip("in newer games.. we decide not to show loading when entering freespin mode..")]
		public bool showFsLoading = true;

		private tk2dUIItem freeSpinButton;
		private tk2dUIItem bonusButton;

		protected SM_BaseBonusManager bonusManager;
		protected SpinManager spinManager;
		protected AudioSource audioSrcExitFeature;
		protected GameAudioManager audioMixerManager;

		public delegate void BonusPopupDelegate (bool exitMode, GameObject popUp);
		public delegate void FreeSpinPopupDelegate (bool isShow, bool exitMode, GameObject popUp, float delay);
		public static event BonusPopupDelegate OnBonusPopupEvent;
		public static event FreeSpinPopupDelegate OnFreeSpinPopupEvent;

		protected virtual void Awake ()
		{
			bonusManager = FindObjectOfType<SM_BaseBonusManager> ();
			spinManager = FindObjectOfType<SpinManager> ();
			audioMixerManager = FindObjectOfType<GameAudioManager> ();
			LeanTween.alpha (fadeBackground, 0f, 0.1f);

			if (popUpFreeSpinButton != null) {
				freeSpinButton = popUpFreeSpinButton.GetComponent<tk2dUIItem> ();
			}
			if (popUpBonusButton != null) {
				bonusButton = popUpBonusButton.GetComponent<tk2dUIItem> ();
			}
		}

		protected virtual void Start () {
			LanguageManager.Register (this);
		}

		public static PopUpManagerV1 GetInstance ()
		{
			return (PopUpManagerV1)instance;
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();
			if (freeSpinButton != null) {
				freeSpinButton.OnClick += PressFreeSpinButton;
			}
			if (bonusButton != null) {
				bonusButton.OnClick += PressBonus;
			}
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
			if (freeSpinButton != null) {
				freeSpinButton.OnClick -= PressFreeSpinButton;
			}
			if (bonusButton != null) {
				bonusButton.OnClick -= PressBonus;
			}
		}

		public IEnumerator ShowFreeSpin ()
		{
			if (spinManager.enterFreeSpinMode) {
				Handheld.Vibrate ();
				LeanTween.alpha (fadeBackground, 0.5f, 1f);
				PlayEnterFeaturesSFX ();
				SM_TopUIBarManager.Instance.HideAllPopUp ();
				ChangeLanguage (LanguageManager.CurrentLocaleData ());
				ShowFreeSpinPopup (true);
			} else if (spinManager.exitFreeSpinMode) {
				audioSrcExitFeature = PlayExitFeaturesSFX ();
				yield return new WaitForSeconds (1f);
				SM_TopUIBarManager.Instance.HideAllPopUp ();
				ChangeLanguage (LanguageManager.CurrentLocaleData ());

				ShowFreeSpinPopup (true, 1f, true);
				LeanTween.alpha (fadeBackground, 0.5f, 1f);
			}
		}

		protected virtual AudioSource PlayExitFeaturesSFX () {
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null) {
						return audioMixerManager.ExitFreeSpinSfx ();
					} else {
						return SM_AudioManager.Instance.ExitFeaturesSfx ();
					}
			#else
					return SM_AudioManager.Instance.ExitFeaturesSfx ();
			#endif
		}

		protected virtual AudioSource PlayExitBonusSFX () {
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null) {
						return audioMixerManager.ExitBonusSfx ();
					} else {
						return SM_AudioManager.Instance.ExitFeaturesSfx ();
					}
			#else
					return SM_AudioManager.Instance.ExitFeaturesSfx ();
			#endif
		}

		protected virtual void PlayEnterFeaturesSFX () {
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null) {
						audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.enterFreeSpinSfx);
					} else {
						SM_AudioManager.Instance.EnterFeaturesSfx ();
					}
			#else
					SM_AudioManager.Instance.EnterFeaturesSfx ();
			#endif
		}

		protected virtual void PlayEnterBonusSFX () {
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null) {
						audioMixerManager.MiscellaneousSfx (audioMixerManager.clip.enterFreeSpinSfx);
					} else {
						SM_AudioManager.Instance.EnterFeaturesSfx ();
					}
			#else
					SM_AudioManager.Instance.EnterFeaturesSfx ();
			#endif
		}

		protected virtual void ShowFreeSpinPopup (bool isShow = true, float delay = 0f, bool exitMode = false) {
			if (OnFreeSpinPopupEvent != null) {
				Debug.Log ("triggered the OnFreeSpinPopupEvent");
				OnFreeSpinPopupEvent (isShow, exitMode, freeSpinPopUp, delay);
			} else if (isShow) {
				LeanTween.move (freeSpinPopUp, new Vector3 (0, 0, -2.5f), 1f).setEase (LeanTweenType.easeInOutBack).setDelay (delay);
			} else {
				
				LeanTween.move (freeSpinPopUp, new Vector3 (0, -3.5f, -2.5f), 0.1f);
			}
		}

		public virtual void PressFreeSpinButton () {
			Debug.Log ("press free spin button");
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null && audioMixerManager.clip.popUpBtnClick != null) {
						audioMixerManager.UIButtonSfx (audioMixerManager.clip.popUpBtnClick);
					}
			#endif
			if (spinManager.enterFreeSpinMode) {
				SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
				ShowFreeSpinPopup (false);
				LeanTween.alpha (fadeBackground, 0f, 0.1f);
				if (showFsLoading) {
					StartCoroutine (EnterFreeSpinChangeScene ());
				} else {
					spinManager.EnterFreeSpinMode ();
				}
			} else if (spinManager.exitFreeSpinMode) {
				ExitFeaturesPlayAudioSourceType ();
				ShowFreeSpinPopup (false);
				LeanTween.alpha (fadeBackground, 0f, 0.1f);
				if (showFsLoading) {
					StartCoroutine (ExitFreeSpinChangeScene ());
				} else {
					spinManager.ExitFreeSpinMode ();
				}
				SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
				SM_TopUIBarManager.Instance.TopInfoIntegration (null);
				spinManager.exitFreeSpinMode = false;
			}
		}

		void ExitFeaturesPlayAudioSourceType () {
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null) {
						audioMixerManager.StopAudioSourceSFX();
						audioMixerManager.StopAudioSourceBGM();
					} else {
						SlotAudioCore.StopAudioSource(audioSrcExitFeature);
					}
			#else
					SlotAudioCore.StopAudioSource (audioSrcExitFeature);
			#endif
		}

		IEnumerator EnterFreeSpinChangeScene ()
		{
			LoadingIndicatorManager.Show ();
			yield return new WaitForSeconds (1f);
			LoadingIndicatorManager.Hide ();
			spinManager.EnterFreeSpinMode ();
		}

		IEnumerator ExitFreeSpinChangeScene ()
		{
			LoadingIndicatorManager.Show ();
			yield return new WaitForSeconds (1f);
			LoadingIndicatorManager.Hide ();
			spinManager.ExitFreeSpinMode ();
		}

		public virtual void ShowBonus ()
		{
			if (spinManager.enterBonusMode) {
				Handheld.Vibrate ();
				PlayEnterBonusSFX ();
				SM_TopUIBarManager.Instance.HideAllPopUp ();
				ChangeLanguage (LanguageManager.CurrentLocaleData ());
				ShowBonusPopup (true);
				LeanTween.alpha (fadeBackground, 0.5f, 1f);
			} else if (spinManager.exitBonusMode) {
				spinManager.inChecking = true;
				audioSrcExitFeature = PlayExitBonusSFX ();
				SM_TopUIBarManager.Instance.HideAllPopUp ();
				ChangeLanguage (LanguageManager.CurrentLocaleData ());

				ShowBonusPopup (true, 1f, true);
				LeanTween.alpha (fadeBackground, 0.5f, 1f).setDelay (1f);
			}
		}

		protected virtual void ShowBonusPopup (bool isShow = true, float delay = 0f, bool exitMode = false) {
			if (OnBonusPopupEvent != null) {
				OnBonusPopupEvent (exitMode, bonusPopUp);
			}
			if (isShow) {
				LeanTween.move (bonusPopUp, new Vector3 (0, 0, -2.5f), 1f).setEase (LeanTweenType.easeInOutBack).setDelay (delay);
			} else {
				LeanTween.move (bonusPopUp, new Vector3 (0, -3.5f, -2.5f), 0.1f);
			}
		}

		public void PressBonus ()
		{
			#if UNITY_5_5_OR_NEWER
					if (audioMixerManager != null && audioMixerManager.clip.popUpBtnClick != null) {
						audioMixerManager.UIButtonSfx (audioMixerManager.clip.popUpBtnClick);
					}
			#endif
			if (spinManager.enterBonusMode) {
				SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
				ShowBonusPopup (false);
				LeanTween.alpha (fadeBackground, 0f, 0.1f);
				LoadingIndicatorManager.Show ();
				StartCoroutine (bonusManager.EnterBonusMode ());
			} else if (spinManager.exitBonusMode) {
				ExitFeaturesPlayAudioSourceType ();
				ShowBonusPopup (false);
				LeanTween.alpha (fadeBackground, 0f, 0.1f);
				ExitBonusChangeScene ();
			}
		}

	    public void ExitBonusChangeScene ()
		{
			LoadingIndicatorManager.Show ();
			spinManager.inChecking = false; // held while the exit pop-up showed (ShowBonus)
			bonusManager.ExitBonusMode ();
			LoadingIndicatorManager.Hide ();
			SM_TopUIBarManager.EnableSettingButtonAndHelpButton ();
			spinManager.exitBonusMode = false;
			SM_TopUIBarManager.Instance.TopInfoIntegration (null);
			if (!spinManager.inChecking) // the bonus manager's ExitBonusMode may have started it
				StartCoroutine (spinManager.CheckNextMove (false));
		}

		public virtual void ChangeLanguage (LanguageData data) {
			HandleLanguage (data);
		}

		protected virtual void HandleLanguage (LanguageData data) {
			if (spinManager.enterFreeSpinMode) {
				long freeSpinTotalCount = spinManager.slotdata.freeSpinTotalCount;
				long freeSpinCurrentCount = spinManager.slotdata.freeSpinCurrentCount;
				long tempResult = freeSpinTotalCount - freeSpinCurrentCount + 1;
				if (textFreeSpin != null) {
					textFreeSpin.GetComponent<EasyFontTextMesh> ().Text = tempResult.ToString ();
				}
				if (titleFreeSpin != null) {
					titleFreeSpin.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleCongratulationFreeSpins;
				}
			} else if (spinManager.exitFreeSpinMode) {
				long freeSpinsTotalCoin = spinManager.slotdata.freeSpinsTotalCoinsWin;
				if (textFreeSpin != null) {
					textFreeSpin.GetComponent<EasyFontTextMesh> ().Text = freeSpinsTotalCoin.ToString ("###,###,###,##0");
				}
				if (titleFreeSpin != null) {
					titleFreeSpin.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleCongratulationCoins;
				}
			}

			if (spinManager.enterBonusMode) {
				if (textBonus != null) {
					textBonus.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleBonusGame;
				}
				if (titleBonus != null) {
					titleBonus.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleCongratulationBonus;
				}
			} else if (spinManager.exitBonusMode) {
				long bonusWin = spinManager.slotdata.totalWin;
				if (textBonus != null) {
					textBonus.GetComponent<EasyFontTextMesh> ().Text = bonusWin.ToString ("###,###,###,##0");
				}
				if (titleBonus != null) {
					titleBonus.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleCongratulationCoins;
				}
			}

			for (int i = 0; i < titleContinue.Length; i++) {
				if (titleContinue [i] != null) {
					titleContinue [i].GetComponent<EasyFontTextMesh> ().Text = data.titleContinue;
				}
			}
		}
	}
}
