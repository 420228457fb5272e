/*
 * Plays a full-screen jackpot win sequence for a slot room, with the same flow as a timed count-up
 * followed by a fade-out. There are two differences: every jackpot type counts for the Inspector
 * value displayCoinLoopTime, and the collect action may come from a 2D-toolkit item on
 * closeButtonObject, a uGUI Button under the view, or both, each used only if present.
 * ActivateJackpotAnimation shows the view and AnimateWIn schedules the backdrop fade, music,
 * particles and count-up. Either the count finishing or a collect press leads to FadeOutJackpot,
 * which resets the view and then runs the caller's callback. The cached final amount, tween id and
 * finish callback link AnimateWIn to the button handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2900JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
{
    /// <summary>
    /// Count-up length in seconds for every jackpot type, editable in the Inspector; DisplayTime
    /// returns it unchanged.
    /// </summary>
    public float displayCoinLoopTime = 35f;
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
    /// Cached only when closeButtonObject is assigned.
    /// </summary>
    private tk2dUIItem collectButtonTk2;
    /// <summary>
    /// The first uGUI Button under this object; either collect button, or both together, can end
    /// the animation.
    /// </summary>
    private Button collectButton;

    /// <summary>
    /// Run by every ExitJackpotWinAnimation call, including the reset in Awake and the end of each
    /// sequence.
    /// </summary>
    private Action callBackOnExit;
    /// <summary>
    /// Cached so a collect press can show the exact final amount rather than the partly counted
    /// value.
    /// </summary>
    private long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the count-up tween, assigned two seconds into AnimateWIn and cancelled by
    /// the collect handler.
    /// </summary>
    private int jackpotWinAmountTween;
    private Action onFinishAnimateAction;
    protected GameAudioManager audioManager;

    private SpinManager spinManager;

    void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
        spinManager = FindObjectOfType<SpinManager>();

        // Starts hidden, at rest position, with a transparent backdrop.
        ExitJackpotWinAnimation();
        LanguageManager.Register(this);

        if(closeButtonObject != null)
        {
            collectButtonTk2 = closeButtonObject.GetComponent<tk2dUIItem>();
        }
        // The true argument includes inactive children, needed because ExitJackpotWinAnimation has
        // just deactivated the view.
        if(gameObject.GetComponentInChildren<Button>(true) != null)
        {
            collectButton = gameObject.GetComponentInChildren<Button>(true);
        }

        if (closeButtonObject != null)
        {
            closeButtonObject.SetActive(false);

        }
    }

    void OnEnable()
    {
        if (closeButtonObject != null)
        {
            // Each button is hooked only if present, so the view works with either kind of collect
            // button.
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;

        }
        if (collectButton != null)
        {
            collectButton.onClick.AddListener(SpeedUpJackpotWinAnimation);

        }
    }

    void OnDisable()
    {
        if (closeButtonObject != null)
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        }

        if (collectButton != null)
        {
            // Removes every listener added from code on this Button, not only
            // SpeedUpJackpotWinAnimation; listeners set in the Inspector stay.
            collectButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Shows or hides both collect buttons together, skipping any that is missing.
    /// </summary>
    private void ActiveCollectButton(bool isActive = true)
    {
        if (collectButton != null)
        {
            collectButton.gameObject.SetActive(isActive);
        }

        if (closeButtonObject != null)
        {
            closeButtonObject.SetActive(isActive);
        }
    }


    private void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");

        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }
        // Cancels the count-up so its OnUpdate cannot overwrite the final amount and its
        // OnComplete fade-out does not also run.
        LeanTween.cancel(jackpotWinAmountTween);
        ActiveCollectButton(false);
        // Shows the full amount at once, e.g. 2500000 prints "2,500,000"; a zero amount prints
        // "0".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

        audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        // Keeps the final amount on screen 1.5 s before the exit sound and fade-out.
        LeanTween.delayedCall(1.5f, DoHideJackpot);
    }


    private void DoHideJackpot()
    {
        if (jackpotExitSfx != null)
        {
            audioManager.PlaySfx(jackpotExitSfx);
        }

        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
        FadeOutJackpot(onFinishAnimateAction);
    }

    private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        // Cache onFinishedAction
        onFinishAnimateAction = onFinishedAction;

        // Cache final jackpot win amount
        finalJackpotWinAmount = totalBonusAmount;

        // Always displayCoinLoopTime; with the default 35, counting runs from 2 s to 37 s after
        // start.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);

        SwitchJackpotSpriteAsset(jackpotType);

        // Half-opacity backdrop over 0.5 s, undone by FadeOutJackpot and ExitJackpotWinAnimation.
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

        LeanTween.delayedCall(gameObject, 1, () =>
        {
            audioManager.PlayJackpotWinAnimationBGM();

            // Enable burst particle effect
            backCoinParticle.Play();
            frontCoinParticle.Play();
        });

        LeanTween.delayedCall(2, () =>
        {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);

            jackpotAmountTxt.SetActive(true);

            // Scales the amount by a 0..1 factor each frame, e.g. 0.25 of 1000000 shows "250,000";
            // the cast makes the product a double.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime)
                .setOnUpdate((float modifier) =>
                {
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = (modifier * (double)totalBonusAmount).ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {
                    StopBurstParticle();

                    audioManager.StopAudioSourceSFX();

                    // Both buttons hide as counting ends.
                    ActiveCollectButton(false);

                    Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                    // Holds the finished amount six seconds, then refreshes total win and fades
                    // out.
                    LeanTween.delayedCall(6, () => {
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        FadeOutJackpot(onFinishedAction);
                    });
                }).id;
        });

        // If displayCoinLoopTime is under 4 s, counting has ended before this six-second call, so
        // the button appears during the hold before the fade-out.
        LeanTween.delayedCall(6, ShowJackpotWinButton);
    }

    private void StopBurstParticle()
    {
        // Stop burst particle effect
        backCoinParticle.Stop();
        frontCoinParticle.Stop();
    }

    private void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    void PlayCoinLoopSfx()
    {
        audioManager.PlaySfx(coinLoopSfx);
    }

    /// <summary>
    /// jackpotType is not read; every type uses the same Inspector time.
    /// </summary>
    private float DisplayTime(int jackpotType)
    {
        return displayCoinLoopTime;
    }

    /// <summary>
    /// On when JP tirgger.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        // Activating first runs OnEnable, which hooks up the collect buttons; particles stop in
        // case an earlier burst is still playing.
        gameObject.SetActive(true);
        StopBurstParticle();
        Handheld.Vibrate();

        SM_TopUIBarManager.Instance.HideAllPopUp();

        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    private void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);

        // Slides down to y = -3 over 0.5 s; cleanup and callbacks run only when the slide
        // finishes.
        LeanTween.moveY(gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {

            SlotMachineEvent.DoJackpotEvent(false);
            Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

            if (AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                Debug.Log("<color=red>Play Back Normal BGM</color>");
            }
            // Reset runs before the finish callback, so the callback sees the view hidden and
            // callBackOnExit already run.
            ExitJackpotWinAnimation();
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
        gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // Restores the rest position moved away from by FadeOutJackpot, so the next jackpot
        // appears in place.
        gameObject.transform.localPosition = new Vector3(0f, 0f, -3f);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
        ActiveCollectButton(false);
    }

    private void ShowJackpotWinButton()
    {
        ActiveCollectButton(true);
    }

    # region ILanguageManager impl

    /// <summary>
    /// Only the tk2d sprite on closeButtonObject changes; the uGUI Button is untouched. CN gets the
    /// Chinese sprite and all other locales the default, whereas SwitchJackpotSpriteAsset keys on
    /// EN.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        if (data.localeCode == LocaleCode.CN)
        {
            if (closeButtonObject != null)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");

            }
        }
        else
        {
            if (closeButtonObject != null)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");

            }
        }
    }

	#endregion

    /// <summary>
    /// EN uses plain sprite names and other locales the CN-suffixed ones; an unlisted jackpot type
    /// leaves the title sprite unchanged.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);
        if (LanguageManager.Locale == LocaleCode.EN)
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");

            switch (jackpotType)
            {
                case (int)JackpotTypeEnum.GRAND:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                    break;
                case (int)JackpotTypeEnum.MAJOR:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                    break;
                case (int)JackpotTypeEnum.MINOR:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                    break;
                case (int)JackpotTypeEnum.MINI:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                    break;
                default:
                    break;
            }
        }
        else
        {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");

            switch (jackpotType)
            {
                case (int)JackpotTypeEnum.GRAND:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                    break;
                case (int)JackpotTypeEnum.MAJOR:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                    break;
                case (int)JackpotTypeEnum.MINOR:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                    break;
                case (int)JackpotTypeEnum.MINI:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                    break;
                default:
                    break;
            }
        }
    }
}
