/*
 * Shows a full-screen jackpot win. ActivateJackpotAnimation enables the panel, vibrates and hides
 * pop-ups. AnimateWIn then bounces in the crown, win text and title, counts the amount up from
 * zero for a time set by jackpot type, holds for 6 seconds and fades out. From 5 seconds in, a
 * close button lets the player skip: the tracked tween is cancelled by id, the text jumps to the
 * final total, and a fade follows 1.5 seconds later. FadeOutJackpot slides the panel away,
 * restores the default music and calls ExitJackpotWinAnimation, which resets everything for the
 * next run.
 */
using UnityEngine;
using DG.Tweening;
using System;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

public class Room1600JackpotWinAnimation : MonoBehaviour, ILanguageManager
{
    [SerializeField]
    public GameObject crown;
    public GameObject jackpotWinTxt;
    public GameObject jackpotTitle;
    public GameObject jackpotAmountTxt;
    public GameObject closeButtonObject;
    public GameObject jackpotFadeBG;
    public GameObject burstParticle;
    public AudioClip coinLoopSfx;
    public AudioClip jackpotEndCountSfx;
    public AudioClip jackpotExitSfx;

    /// <summary>
    /// Invoked at the end of every ExitJackpotWinAnimation, including the one from Awake, before
    /// the per-run finish action.
    /// </summary>
    Action callBackOnExit;
    /// <summary>
    /// Final total, written directly into the text when the count is skipped.
    /// </summary>
    long finalJackpotWinAmount;
    /// <summary>
    /// Holds the id of the count-up tween and, after the count finishes, the id of the 6 second
    /// fade call. A single cancel in the skip handler therefore stops whichever one is pending.
    /// </summary>
    int jackpotWinAmountTween;
    /// <summary>
    /// Per-run finish action, kept for the skip path because DoHideJackpot takes no arguments.
    /// </summary>
    Action onFinishAnimateAction;

    protected GameAudioManager audioManager;
    SpinManager spinManager;

    void Awake()
    {
        audioManager = UnityEngine.Object.FindObjectOfType<GameAudioManager>();
        // Looked up once in the scene. Most later uses don't check for null.
        spinManager = UnityEngine.Object.FindObjectOfType<SpinManager>();
        // Starts the panel hidden at zero scale until ActivateJackpotAnimation turns it on.
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);

        LanguageManager.Register(this);
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so re-enabling never subscribes the handler twice.
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        if (burstParticle != null)
        {
            // The burst stays off until StartBurstParticle turns it on.
            burstParticle.SetActive(false);
        }
    }

    void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }

    // Speed up the 5 seconds delay
    void SpeedUpJackpotWinAnimation()
    {
        //Stop Coin Sfx
        //Skip to FadeOut
        Debug.Log("Button clicked!!!!!!!!! ");
        if (audioManager != null)
        {
            if (audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }
        }
        // Cancels the count-up, or, if the count has finished, the 6 second fade call whose id
        // replaced it in this field.
        LeanTween.cancel(jackpotWinAmountTween);
        closeButtonObject.SetActive(false);
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = (finalJackpotWinAmount).ToString("###,###,###,##0");
        audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        // Other delayed calls on this object are left running here. The pending fade is stopped
        // only through the id cancelled above.
        LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
    }

    void DoHideJackpot()
    {
        // Only the skip path plays this exit sound. The natural end calls FadeOutJackpot directly.
        audioManager.PlaySfx(jackpotExitSfx, null, false);
        FadeOutJackpot(onFinishAnimateAction);
    }

    void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;

        // Example: type 1 counts for 25 seconds, so an unskipped run lasts about 0.5 + 1 + 25 + 6
        // + 0.5 = 33 seconds.
        float displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);
        audioManager.PlayJackpotWinAnimationBGM();

        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.scale(crown, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.scale(jackpotWinTxt, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
        {
            // The elastic title scale waits for the win text, and the count waits for the title.
            LeanTween.scale(jackpotTitle, new Vector3(1, 1, 1), 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
            {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                jackpotAmountTxt.SetActive(true);
                // A 0 to 1 factor times the total gives the shown figure. For example, 800,000 at
                // factor 0.5 shows "400,000". The format adds group commas and prints "0" at the
                // start.
                jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1.0f, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
                {
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = (modifier * (double)totalBonusAmount).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    StopBurstParticle();
                    audioManager.StopAudioSourceSFX();
                    Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                    // Storing this id lets the skip handler's cancel stop the fade, so a click
                    // during the hold fades out only once. Only this path refreshes the total win
                    // text.
                    jackpotWinAmountTween = LeanTween.delayedCall(gameObject, 6f, () =>
                    {
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        FadeOutJackpot(onFinishedAction);
                    }).id;
                }).id;
            });
        });
        // Counted from the start of the run, so the button shows 3.5 seconds into the count.
        LeanTween.delayedCall(gameObject, 5f, ShowJackpotWinButton);
        StartBurstParticle();
    }

    void StartBurstParticle()
    {
        if (burstParticle != null)
        {
            burstParticle.SetActive(true);
            var ps = burstParticle.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Play();
            }
        }
    }

    void StopBurstParticle()
    {
        if (burstParticle != null)
        {
            var ps = burstParticle.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Stop();
            }
        }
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
    /// Maps the type to seconds: 0 gives 35, 1 gives 25, 2 gives 20, 3 gives 15, and any other
    /// value gives 10.
    /// </summary>
    float DisplayTime(int jackpotType)
    {
        //Jackpot Type:
        //grand = 0;
        //major = 1;
        //minor = 2;
        //mini = 3;

        float displayTiming = 10f;
        if (jackpotType == 0)//grand
        {
            displayTiming = 35.0f;
        }
        else if (jackpotType == 1)//major
        {
            displayTiming = 25.0f;
        }
        else if (jackpotType == 2)//minor
        {
            displayTiming = 20.0f;
        }
        else if (jackpotType == 3)//mini
        {
            displayTiming = 15.0f;
        }
        else
        {
            displayTiming = 10.0f;
        }
        Debug.Log("Jackpot type: " + jackpotType);
        return displayTiming;
    }
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        // Must come first: Awake deactivated the object, and enabling it runs OnEnable, which
        // wires the close button.
        gameObject.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }
    void FadeOutJackpot(Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        // Moves the panel up to y = 3. The cleanup below runs only when this 0.5 second tween
        // completes.
        LeanTween.moveY(gameObject, 3.0f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            SlotMachineEvent.DoJackpotEvent(false);
            Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
            if (AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                Debug.Log("<color=red>Play Back Normal BGM</color>");
            }
            // Runs before onFinishedAction, so callBackOnExit always precedes the caller's finish
            // action.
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

    void ExitJackpotWinAnimation()
    {
        gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // Undoes the slide so the next run starts at the origin.
        gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);
        // These zero scales are where the scale-ins in AnimateWIn begin.
        jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
        crown.transform.localScale = new Vector3(0, 0, 0);
        jackpotTitle.transform.localScale = new Vector3(0, 0, 0);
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

    public void ChangeLanguage(LanguageData data)
    {
        // CN gets the Chinese continue sprite, and any other locale gets the default.
        if (data.localeCode == LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue_CN");
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
        }
    }

    void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);

        // EN uses the plain names, and every non-EN locale uses the CN set. An unknown type keeps
        // the title's previous sprite.
        if (LanguageManager.Locale == LocaleCode.EN)
        {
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
                default:
                    break;
            }
        }
        else
        {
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
                default:
                    break;
            }
        }
    }
}
