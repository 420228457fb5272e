/*
 * Shows a full-screen jackpot win popup and returns control through a callback when it closes.
 * ActivateJackpotAnimation opens it and calls AnimateWIn, which fades in the background, starts
 * coin particles and music after 1 s, counts the amount up from 2 s, and shows the collect button
 * at 6 s. The popup closes by one of two paths: the count finishing and waiting 6 s, or a collect
 * click (SpeedUpJackpotWinAnimation) that jumps to the final amount and waits 1.5 s. Both paths
 * end in FadeOutJackpot, which slides the popup away, resets it with ExitJackpotWinAnimation and
 * invokes the stored finish action.
 */
using UnityEngine;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
public class Room3200JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation {

	[SerializeField]
	public GameObject jackpotWinTxt;
	public GameObject jackpotTitle;
	public GameObject jackpotAmountTxt;
	public GameObject closeButtonObject;
	public GameObject jackpotFadeBG;
	public ParticleSystem backCoinParticle;
	public ParticleSystem frontCoinParticle;
	public AudioClip coinLoopSfx;
	public AudioClip jackpotEndCountSfx;
	public AudioClip jackpotExitSfx;
	public float displayCoinLoopTime = 35f;
	/// <summary>
	/// Run by every ExitJackpotWinAnimation, including the one Awake triggers, so it fires on each
	/// reset and not just after a win.
	/// </summary>
	System.Action callBackOnExit;
	private long finalJackpotWinAmount;
	/// <summary>
	/// LeanTween id of the running count-up, kept so a collect click can cancel it.
	/// </summary>
	private int jackpotWinAmountTween;
	private System.Action onFinishAnimateAction;
	protected GameAudioManager audioManager;
	private SpinManager spinManager;

	void Awake(){
		audioManager = FindObjectOfType<GameAudioManager>();
		spinManager = FindObjectOfType<SpinManager>();
		// Starts hidden and reset, so the popup only appears through ActivateJackpotAnimation.
		ExitJackpotWinAnimation();
		closeButtonObject.SetActive (false);
		LanguageManager.Register (this);
	}

	void OnEnable(){
		// Paired with the removal in OnDisable so repeated activations never stack the click
		// handler.
		closeButtonObject.GetComponent<tk2dUIItem> ().OnClick += SpeedUpJackpotWinAnimation;
	}

	void OnDisable(){
		closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
	}

	void SpeedUpJackpotWinAnimation(){
		Debug.Log("Button clicked!!!!!!!!! ");
		if(audioManager != null && audioManager.clip.popUpBtnClick != null){
			audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
		}
		LeanTween.cancel (jackpotWinAmountTween);
		closeButtonObject.SetActive (false);
		// Writes the exact total, because a cancelled count can stop mid-way, e.g. at 1,234,000 of
		// 2,000,000.
		jackpotAmountTxt.GetComponent<tk2dTextMesh> ().text = finalJackpotWinAmount.ToString ("###,###,###,##0");
		audioManager.StopAudioSourceSFX ();
		StopBurstParticle ();
		// Waits 1.5 s so the final amount stays readable before the popup fades out.
		LeanTween.delayedCall (gameObject , 1.5f , DoHideJackpot);
	}

	void DoHideJackpot(){
		if(jackpotExitSfx != null){
			audioManager.PlaySfx (jackpotExitSfx, null, false);		
		}
		SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
		FadeOutJackpot (onFinishAnimateAction);
	}

	void AnimateWIn(int jackpotType,long totalBonusAmount,Action onFinishedAction = null){
		onFinishAnimateAction = onFinishedAction;
		finalJackpotWinAmount = totalBonusAmount;
		float displayJackpotAnimationTime = DisplayTime (jackpotType);
		SwitchJackpotSpriteAsset (jackpotType);
		LeanTween.alpha (jackpotFadeBG, 0.5f, 0.5f);
		LeanTween.delayedCall (gameObject, 1f, () => {
			audioManager.PlayJackpotWinAnimationBGM ();
			backCoinParticle.Play();
			frontCoinParticle.Play ();
		});

		LeanTween.delayedCall (gameObject, 2f, () => {
			audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
			jackpotAmountTxt.SetActive(true);
			// The tween value goes from 0 to 1 and scales the total. With a total of 2,000,000 and
			// a value of 0.5, the text reads "1,000,000".
			jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt,0,1.0f,displayJackpotAnimationTime).setOnUpdate((float modifier) => {
				jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
			}).setOnComplete(()=>{
				StopBurstParticle();
				audioManager.StopAudioSourceSFX();
				closeButtonObject.SetActive(false);
				Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
				// Holds the final amount on screen for 6 s, then closes with the same steps as a
				// collect click.
				LeanTween.delayedCall(gameObject , 6f , () => {
					SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
					FadeOutJackpot(onFinishedAction);
				});
			}).id;
		});
		// Scheduled from the call, not from the count, so the button appears at 6 s while a 35 s
		// count is still running.
		LeanTween.delayedCall (gameObject, 6f, ShowJackpotWinButton);
	}

	void StopBurstParticle(){
		backCoinParticle.Stop ();
		frontCoinParticle.Stop ();
	}

	void ShowTotalAmount(float value){
		jackpotAmountTxt.GetComponent<tk2dTextMesh> ().text = value.ToString ("###,###,###,##0");
	}

	void PlayCoinLoopSfx(){
		audioManager.PlaySfx (coinLoopSfx, null, false);
	}

    float DisplayTime(int jackpotType)
    {
        // Every jackpot type gets the same duration.
        return displayCoinLoopTime;
    }

	public void ActivateJackpotAnimation(int jackpotType,long totalBonusAmount,Action onFinishedAction = null){
		gameObject.SetActive (true);
		StopBurstParticle();
		Handheld.Vibrate ();
		SM_TopUIBarManager.Instance.HideAllPopUp ();
		AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
	}

	void FadeOutJackpot(Action onFinishedAction = null){
		LeanTween.alpha (jackpotFadeBG, 0, 0.5f);
		// Sliding to y = -3 hides the popup. ExitJackpotWinAnimation later puts it back at y = 0,
		// ready for the next win.
		LeanTween.moveY (gameObject, -3, 0.5f).setEase (LeanTweenType.easeInBack).setOnComplete(() => {

			SlotMachineEvent.DoJackpotEvent(false);
			Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
			if (AudioManager.IsAvailable) {
				audioManager.StopAudioSourceBGM();


				audioManager.EnterDefault();
				Debug.Log("<color=red>Play Back Normal BGM</color>");
				// Clears the count so the next win does not briefly show the old amount.
				jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
			}
			ExitJackpotWinAnimation();

			if (onFinishedAction != null)
				onFinishedAction.Invoke();
		});
	}

	public void SetCallBackOnExit(Action callBackAction){
		callBackOnExit = callBackAction;
	}

	void ExitJackpotWinAnimation(){
		gameObject.SetActive(false);
		jackpotAmountTxt.SetActive (false);
		// Undoes the slide in FadeOutJackpot, keeping z at -3.
		gameObject.transform.localPosition = new Vector3(0,0,-3);
		LeanTween.alpha (jackpotFadeBG, 0, 0.1f);
		SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

		if (callBackOnExit != null)
			callBackOnExit ();
		closeButtonObject.SetActive(false);
	}

	void ShowJackpotWinButton(){
		closeButtonObject.SetActive (true);
	}

	public void ChangeLanguage(LanguageData data)
    {
        // Only the CN locale gets the CN collect sprite; every other locale uses the plain one.
        if (data.localeCode == LocaleCode.CN)
        {
			closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
		}
        else
        {
			closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
		}
	}

	private void SwitchJackpotSpriteAsset(int jackpotType){
		Debug.Log ("languageType: " + LanguageManager.Locale);
		// EN uses the plain sprite names and any other locale the CN ones. Types 0 to 3 map to
		// Grand, Major, Minor and Mini, and any other type leaves the title sprite as it was.
		if (LanguageManager.Locale == (int)LocaleCode.EN) {
			jackpotWinTxt.GetComponent<tk2dSprite> ().SetSprite ("JPwin");
			switch (jackpotType) {
			case 0:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("Grand");
				break;
			case 1:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("Major");
				break;
			case 2:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("Minor");
				break;
			case 3:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("Mini");
				break;
			}
		} else {
			jackpotWinTxt.GetComponent<tk2dSprite> ().SetSprite ("JPwinCN");
			switch (jackpotType) {
			case 0:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("GrandCN");
				break;
			case 1:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("MajorCN");
				break;
			case 2:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("MinorCN");
				break;
			case 3:
				jackpotTitle.GetComponent<tk2dSprite> ().SetSprite ("MiniCN");
				break;
			}
		}
	}
}
