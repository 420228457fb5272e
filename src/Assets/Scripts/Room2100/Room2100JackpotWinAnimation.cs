/*
 * Runs a jackpot win popup that counts the won amount up from zero and then slides itself away.
 * ActivateJackpotAnimation shows the object and starts AnimateWIn, which half-fades the background
 * in. After one second AnimateWIn starts a value tween whose length depends on the jackpot tier,
 * and it reveals the collect button at five seconds. The count either finishes by itself, then
 * fades out six seconds later, or the button cuts it short and fades out after 1.5 seconds. Both
 * paths end in FadeOutJackpot, which restores normal music and calls ExitJackpotWinAnimation to
 * reset the popup. The total, the tween id and the finish callback live in fields so that the
 * button path can reach them.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2100JackpotWinAnimation : MonoBehaviour, ILanguageManager
{
    [SerializeField]
    public GameObject jackpotWinTxt, jackpotTitle, jackpotAmountTxt, closeButtonObject, jackpotFadeBG;
    public ParticleSystem backCoinParticle, frontCoinParticle;
    public AudioClip coinLoopSfx;

    /// <summary>
    /// Invoked at the end of every ExitJackpotWinAnimation call, after the popup has been hidden
    /// and reset; it is set through SetCallBackOnExit.
    /// </summary>
    private Action callBackOnExit;
    /// <summary>
    /// Target of the count; the button path writes it straight into the text when it skips the rest
    /// of the tween.
    /// </summary>
    private long finalJackpotWinAmount;
    /// <summary>
    /// The counting tween is created at one second and the button only appears at five, so by the
    /// time a click can arrive this holds that tween's id.
    /// </summary>
    private int jackpotWinAmountTween;
    /// <summary>
    /// Kept so that DoHideJackpot, on the button path, hands FadeOutJackpot the same finish
    /// callback the natural path uses.
    /// </summary>
    private Action onFinishAnimateAction;
    protected GameAudioManager audioManager;
    private SpinManager spinManager;

    private void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
        spinManager = FindObjectOfType<SpinManager>();
        // Puts the popup into its hidden resting state at load, with the amount text off and the
        // background transparent.
        ExitJackpotWinAnimation();

        closeButtonObject.SetActive(false);

        LanguageManager.Register(this);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so repeated show/hide cycles
        // never stack duplicate handlers.
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
    }

    private void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }

    /// <summary>
    /// Skip path: cancels the count, shows the exact total at once and schedules the fade-out.
    /// </summary>
    private void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");
        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }
        // Cancelling stops both the update and the completion handlers, so the six-second fade in
        // OnComplete never runs and this method schedules its own fade instead.
        LeanTween.cancel(jackpotWinAmountTween);

        closeButtonObject.SetActive(false);
        // The trailing 0 in the format keeps a zero total as "0"; 1234567 prints as "1,234,567".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

        // Stops the looping coin sound that AnimateWIn started.
        audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        LeanTween.delayedCall(1.5f, DoHideJackpot);
    }

    void DoHideJackpot()
    {
        FadeOutJackpot(onFinishAnimateAction);
    }

    private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;

        finalJackpotWinAmount = totalBonusAmount;

        // Example: a Grand jackpot counts for 35 seconds, from second 1 to second 36 of the popup.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);

        audioManager.PlayJackpotWinAnimationBGM();

        // Fades the background to half alpha over half a second while the object is already
        // visible.
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.delayedCall(1f, () =>
        {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, looping: true);
            jackpotAmountTxt.SetActive(true);

            // Tweens a 0..1 fraction rather than the amount itself, and each update scales it by
            // the total.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime).setOnUpdate(
            modifier =>
            {
                // Example: a fraction of 0.25 with a total of 4,000,000 shows "1,000,000"; the
                // product is computed in double, so a long total does not overflow here.
                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");

            }).setOnComplete(() =>
            {
                StopBurstParticle();
                audioManager.StopAudioSourceSFX();
                // The count has ended, so the skip button is no longer offered.
                closeButtonObject.SetActive(false);
                Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                LeanTween.delayedCall(6f, () =>
                        {
                            // Pushes the spin data's total win to the main display before the
                            // popup leaves.
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        });
            }).id;
        });

        // This timer runs separately from the tween; every tier counts for at least 10 seconds
        // starting at second 1, so the button always appears while the count is still running.
        LeanTween.delayedCall(5f, ShowJackpotWinButton);
    }

	/// <summary>
	/// Stops the back particles at once and the front ones about two thirds of a second later.
	/// </summary>
	void StopBurstParticle()
	{
        backCoinParticle.Stop();
        LeanTween.delayedCall(0.6666667f, () => {
            frontCoinParticle.Stop();
        });
    }

    void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    void PlayCoinLoopSfx()
    {
        audioManager.PlaySfx(coinLoopSfx, null, false);
    }

    /// <summary>
    /// Maps tier to counting seconds: Grand 35, Major 25, Minor 20, Mini 15, and any other value
    /// 10.
    /// </summary>
    private float DisplayTime(int jackpotType)
    {
        float duration = 10f;
        if (jackpotType == SymbolType.JPGrand)
        {
            duration = 35f;
        }
        else if (jackpotType == SymbolType.JPMajor)
        {
            duration = 25f;
        }
        else if (jackpotType == SymbolType.JPMinor)
        {
            duration = 20f;
        }
        else if (jackpotType == SymbolType.JPMini)
        {
            duration = 15f;
        }
        else
        {
            duration = 10f;
        }
        Debug.Log("Jackpot type: " + jackpotType);
        return duration;
    }

    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        // Activation fires OnEnable, which hooks the button before any tween is started.
        this.gameObject.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

	/// <summary>
	/// Fades the background out and slides the object down to y -3 with a back-ease over half a
	/// second. Reset work waits for the slide's completion.
	/// </summary>
	private void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        LeanTween.moveY(this.gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack)
            .setOnComplete(() => {
                SlotMachineEvent.DoJackpotEvent(false);
                Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
                // Music is reset only when the audio system reports itself available.
                if (AudioManager.IsAvailable)
                {
                    audioManager.StopAudioSourceBGM();
                    audioManager.EnterDefault();
                    Debug.Log("<color=red>Play Back Normal BGM</color>");
                }
                // ExitJackpotWinAnimation moves the object back from the slid-down position, so
                // the next popup starts in place.
                ExitJackpotWinAnimation();
                // The finish callback runs only after the popup is fully reset and hidden.
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }
            });
    }

    public void SetCallBackOnExit(Action callBackAction)
    {
        this.callBackOnExit = callBackAction;
    }

    private void ExitJackpotWinAnimation()
    {
        this.gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // Undoes the moveY slide from FadeOutJackpot.
        this.gameObject.transform.localPosition = new Vector3(0, 0, -3);
        // A short fade makes sure the background is transparent for the next show.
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
        // Only the CN locale gets the CN button sprite; every other locale uses the default one.
        if (data.localeCode == LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
        }
    }

    /// <summary>
    /// EN uses plain sprite names and any other locale uses the CN-suffixed ones. An unlisted tier
    /// still sets the win text sprite but leaves the title sprite unchanged.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log($"languageType: {LanguageManager.Locale}");
        if (LanguageManager.Locale == LocaleCode.EN)
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
            switch (jackpotType)
            {
                case SymbolType.JPGrand:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                    }
                    break;
                case SymbolType.JPMajor:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                    }
                    break;
                case SymbolType.JPMinor:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                    }
                    break;
                case SymbolType.JPMini:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                    }
                    break;
            }
        }
        else
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
            switch (jackpotType)
            {
                case SymbolType.JPGrand:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                    }
                    break;
                case SymbolType.JPMajor:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                    }
                    break;
                case SymbolType.JPMinor:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                    }
                    break;
                case SymbolType.JPMini:
                    {
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                    }
                    break;
            }
        }
    }
}
