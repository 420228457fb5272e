/*
 * Runs the full-screen jackpot win presentation. ActivateJackpotAnimation shows the object and
 * starts AnimateWIn, which fades in a backdrop, starts coin particles and music, then counts the
 * shown amount up from zero over displayCoinLoopTime seconds. There are two ways out: let the
 * count finish and wait six more seconds, or press the close button, which appears at six seconds,
 * to jump to the final amount and wait 1.5 seconds. Both update the total-win text and call
 * FadeOutJackpot, which slides the panel away, restores normal music, resets it through
 * ExitJackpotWinAnimation and then runs the caller's finish action.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class Room4000JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
{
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
    /// <summary>
    /// Seconds the count-up tween runs for.
    /// </summary>
    public float displayCoinLoopTime = 35;

    /// <summary>
    /// Set through SetCallBackOnExit and invoked, when set, on every ExitJackpotWinAnimation.
    /// </summary>
    System.Action callBackOnExit;
    long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the running count-up, kept so SpeedUpJackpotWinAnimation can cancel it.
    /// </summary>
    int jackpotWinAmountTween;
    /// <summary>
    /// Finish action saved for the skip path; the natural path uses the same action captured in its
    /// closure.
    /// </summary>
    System.Action onFinishAnimateAction;

    protected GameAudioManager audioManager;
    SpinManager spinManager;

    private void Awake()
    {
        audioManager = FindObjectOfType(typeof(GameAudioManager)) as GameAudioManager;
        spinManager = FindObjectOfType(typeof(SpinManager)) as SpinManager;
        // Starts hidden and reset: the object is deactivated, the amount hidden and the backdrop
        // alpha cleared.
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);
        LanguageManager.Register(this);
    }

    private void OnEnable()
    {
        // Handlers are added on enable and removed on disable, so they are attached only while the
        // panel is active.
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        closeButtonObject.GetComponent<tk2dUIItem>().OnDown += CloseButtonPressed;
        closeButtonObject.GetComponent<tk2dUIItem>().OnUp += CloseButtonReleased;
    }

    private void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        closeButtonObject.GetComponent<tk2dUIItem>().OnDown -= CloseButtonPressed;
        closeButtonObject.GetComponent<tk2dUIItem>().OnUp -= CloseButtonReleased;
    }

    void CloseButtonPressed()
    {
        CloseButtonDown(true);
    }

    void CloseButtonReleased()
    {
        CloseButtonDown(false);
    }

    /// <summary>
    /// Swaps the collect button between pressed and normal sprites; only EN and CN are handled
    /// here, so other locales leave the sprite unchanged.
    /// </summary>
    public void CloseButtonDown(bool pressDown)
    {
        if(currentLanguage == LocaleCode.EN)
        {
            if (pressDown)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_down");
            }
            else
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }
        else if(currentLanguage == LocaleCode.CN)
        {
            if (pressDown)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN_down");
            }
            else
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
        }
    }

    /// <summary>
    /// Skip path: jumps straight to the final amount and closes after 1.5 seconds instead of
    /// waiting for the count to end.
    /// </summary>
    void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");
        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }
        // Cancelling the count-up keeps its completion handler, with its own fade-out, from
        // running.
        LeanTween.cancel(jackpotWinAmountTween);
        // Hiding the button stops a second click from scheduling another close.
        closeButtonObject.SetActive(false);
        // The format groups thousands and prints 0 for zero, e.g. 1234567 becomes 1,234,567.
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
        audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
    }

    void DoHideJackpot()
    {
        if (jackpotExitSfx != null)
        {
            audioManager.PlaySfx(jackpotExitSfx, null, false);
        }
        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
        FadeOutJackpot(onFinishAnimateAction);
    }

    void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;
        var displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);
        // Fades the backdrop to half opacity over 0.5 seconds; FadeOutJackpot and
        // ExitJackpotWinAnimation take it back to zero.
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        // Timeline from this call: music and coin particles at 1 s, amount and looping coin sound
        // at 2 s, close button at 6 s.
        LeanTween.delayedCall(gameObject, 1, () =>
        {
            audioManager.PlayJackpotWinAnimationBGM();
            backCoinParticle.Play();
            frontCoinParticle.Play();
        });
        LeanTween.delayedCall(gameObject, 2, () =>
        {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
            jackpotAmountTxt.SetActive(true);
            // Tweens a 0-to-1 factor rather than the amount itself; the returned id is stored for
            // cancelling.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
            {
                // Shown value is factor times total, e.g. halfway through a 1,000,000 win it shows
                // 500,000; the format rounds the double.
                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                StopBurstParticle();
                audioManager.StopAudioSourceSFX();
                closeButtonObject.SetActive(false);
                Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                LeanTween.delayedCall(this.gameObject, 6f, () =>
                {
                    SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                    FadeOutJackpot(onFinishedAction);
                });
            }).id;
        });

        // Timed from the start of the animation, so with the default 35-second count the button
        // appears while the amount is still counting.
        LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
    }

    void StopBurstParticle()
    {
        backCoinParticle.Stop();
        frontCoinParticle.Stop();
    }

    void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = (value).ToString("###,###,###,##0");
    }

    void PlayCoinLoopSfx()
    {
        audioManager.PlaySfx(coinLoopSfx, null, false);
    }

    /// <summary>
    /// Ignores jackpotType, so every type counts for the same time.
    /// </summary>
    float DisplayTime(int jackpotType)
    {
        return displayCoinLoopTime;
    }

    /// <summary>
    /// Shows the panel, stops particles left from a previous run, vibrates the device and hides
    /// open pop-ups before starting the sequence.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        gameObject.SetActive(true);
        StopBurstParticle();
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    void FadeOutJackpot(System.Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0, 0.5f);
        // The slide down uses ease-in-back over 0.5 seconds, and all cleanup waits for it to
        // complete.
        LeanTween.moveY(gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            // Signals that the jackpot state has ended, then restores default music only if
            // AudioManager reports itself available.
            SlotMachineEvent.DoJackpotEvent(false);
            Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
            if (AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                Debug.Log("<color=red>Play Back Normal BGM</color>");
            }
            // Reset runs before the finish action, so the caller sees the panel already hidden and
            // the exit callback already run.
            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
            {
                onFinishedAction();
            }
        });
    }

    public void SetCallBackOnExit(System.Action callBackAction)
    {
        callBackOnExit = callBackAction;
    }

    void ExitJackpotWinAnimation()
    {
        gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // Undoes the downward slide so the next activation starts from the same local position.
        gameObject.transform.localPosition = new Vector3(0, 0, -3f);
        LeanTween.alpha(jackpotFadeBG, 0, 0.1f);
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
        closeButtonObject.SetActive(false);
    }

    void ShowJackpotWinButton()
    {
        closeButtonObject.SetActive(true);
    }

    #region ===== Language Management ===== 

    public GameObject lightning_1;
    public GameObject lightning_2;
    public Sprite lightningImgEN;
    public Sprite lightningImgCN;

    protected LocaleCode currentLanguage;

    /// <summary>
    /// Stores the locale for CloseButtonDown and swaps button and lightning art; any locale other
    /// than CN gets the EN assets.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        currentLanguage = data.localeCode;
        if (data.localeCode == LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
        }
    }

    /// <summary>
    /// Reads LanguageManager.Locale directly, not currentLanguage; any locale other than EN gets
    /// the CN art here.
    /// </summary>
    void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);
        if (LanguageManager.Locale == LocaleCode.EN)
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
            switch (jackpotType)
            {
                // Types 0 to 3 select Grand, Major, Minor and Mini; any other type returns early,
                // after the win text sprite is set but before the lightning sprites change.
                default: { return; }
                case 0: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand"); break; }
                case 1: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major"); break; }
                case 2: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");  break; }
                case 3: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");  break; }
            }
            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgEN;
        }
        else
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
            switch (jackpotType)
            {
                default: { return; }
                case 0: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN"); break; }
                case 1: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN"); break; }
                case 2: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN"); break; }
                case 3: { jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN"); break; }
            }
            lightning_1.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
            lightning_2.GetComponent<SpriteRenderer>().sprite = lightningImgCN;
        }
    }
    #endregion
}
