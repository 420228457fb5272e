/*
 * Plays a full-screen jackpot win sequence: ActivateJackpotAnimation shows the object and passes
 * control to AnimateWIn, which fades in a backdrop, starts coin particles and music, then counts
 * the amount up on a text mesh. Every timed step runs through LeanTween delayed calls and tweens.
 * The count tween's id is stored so the collect button can cancel it. Both the natural end and the
 * button path lead to FadeOutJackpot, which slides the panel away, restores default music, resets
 * state through ExitJackpotWinAnimation and then runs the caller's finish action. Sprite names for
 * the title and collect button follow the current locale.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room3500JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
{
    [SerializeField]
    public GameObject playControllerAmountTxt;
    public GameObject jackpotWinTxt;
    public GameObject jackpotTitle;
    public GameObject jackpotAmountTxt;
    public GameObject closeButtonObject;
    public GameObject jackpotFadeBG;
    public ParticleSystem backCoinParticle;
    public ParticleSystem frontCoinParticle;
    public float displayCoinLoopTime = 35f;
    public AudioClip coinLoopSfx;
    public AudioClip jackpotEndCountSfx;
    public AudioClip jackpotExitSfx;

    /// <summary>
    /// Set through SetCallBackOnExit and invoked whenever ExitJackpotWinAnimation runs, including
    /// the reset done from Awake.
    /// </summary>
    Action callBackOnExit;
    /// <summary>
    /// Kept so the collect button can jump the counter straight to the full amount.
    /// </summary>
    long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the running count-up tween; SpeedUpJackpotWinAnimation cancels by this id.
    /// </summary>
    int jackpotWinAmountTween;
    /// <summary>
    /// Stored by AnimateWIn so the button path (DoHideJackpot) can hand the same finish action to
    /// FadeOutJackpot.
    /// </summary>
    Action onFinishAnimateAction;

    protected GameAudioManager audioManager;
    SpinManager spinManager;

    void Awake()
    {
        // Managers are looked up before ExitJackpotWinAnimation, which puts the panel into its
        // hidden reset state: inactive, amount text off, position restored and backdrop
        // transparent.
        spinManager = FindObjectOfType<SpinManager>();
        audioManager = FindObjectOfType<GameAudioManager>();
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);
        LanguageManager.Register(this);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties the click handler to the panel
        // being active.
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
    }

    void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }

    void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");
        //Click Sfx
        if(audioManager != null && audioManager.clip.popUpBtnClick != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }
        // Cancelling the count tween halts its text updates, so the full amount written below
        // stays; the button is hidden so it cannot be pressed twice.
        LeanTween.cancel(jackpotWinAmountTween);
        closeButtonObject.gameObject.SetActive(false);
        // The format groups thousands and always shows at least one digit, e.g. 1234567 becomes
        // "1,234,567" and 0 becomes "0".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
        audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        // Leaves the final amount visible for 1.5 s before the hide starts.
        LeanTween.delayedCall(1.5f, DoHideJackpot);
    }

    void DoHideJackpot()
    {
        if (jackpotExitSfx != null)
        {
            audioManager.PlaySfx(jackpotExitSfx);
        }
        // Refreshes the play controller's total-win text from the spin data before the panel
        // slides away.
        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
        FadeOutJackpot(onFinishAnimateAction);
    }

    void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;
        
        // Count-up length; DisplayTime returns displayCoinLoopTime for every jackpot type, 35 s by
        // default.
        var displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);

        //start animate
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        // Timeline from this call: backdrop fades to half alpha over 0.5 s, music and coin
        // particles start at 1 s, counting starts at 2 s and ends at 2 + display time (37 s by
        // default), and the fade-out follows 6 s after that (43 s).
        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            audioManager.PlayJackpotWinAnimationBGM();
            backCoinParticle.Play();
            frontCoinParticle.Play();
        });

        LeanTween.delayedCall(2f, () =>
        {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true );
            jackpotAmountTxt.SetActive(true);
            // modifier runs from 0 to 1, so the text shows that fraction of the total; e.g. at 0.5
            // with 1000000 it reads "500,000". The returned id is stored for cancelling.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime)
               .setOnUpdate((float modifier) =>
               {
                   jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
               }).setOnComplete(() =>
               {
                   StopBurstParticle();
                   audioManager.StopAudioSourceSFX();
                   closeButtonObject.SetActive(false);
                   Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                   // Holds the final amount on screen for 6 s before fading out with the finish
                   // action passed in.
                   LeanTween.delayedCall(6f, () =>
                   {
                      
                       SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                       FadeOutJackpot(onFinishedAction);
                   });
               }).id;
        });

        // The collect button appears 6 s after start, well before the default count ends, so the
        // player can skip ahead.
        LeanTween.delayedCall(6f, ShowJackpotWinButton);
    }
 
    void StopBurstParticle()
    {
        backCoinParticle.Stop();
        frontCoinParticle.Stop();
    }

    void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    void PlayCoinLoopSfx()
    {
        audioManager.PlaySfx(coinLoopSfx);
    }

    float DisplayTime(int jackpotType)
    {
        return displayCoinLoopTime;
    }

    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
    {
        // Activating first lets the tweens and particles run; particles left from an earlier show
        // are stopped before the new sequence starts.
        gameObject.SetActive(true);
        StopBurstParticle();
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    void FadeOutJackpot(Action onFinishedAction = null)
    {
        // Backdrop fade and a 0.5 s slide to Y = -3 run together; the cleanup steps wait for the
        // slide to finish.
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
        LeanTween.moveY(gameObject, -3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            SlotMachineEvent.DoJackpotEvent(false);
            Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
            //play background BGM
            if (AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                Debug.Log("<color=red>Play Back Normal BGM</color>");
            }
            // The reset runs before onFinishedAction, so the callback sees the panel already
            // hidden.
            ExitJackpotWinAnimation();
            if (onFinishedAction != null)
            {
                onFinishedAction.Invoke();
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
        // Puts the panel back at Y 0 after the slide-out, so the next show starts from the same
        // spot.
        gameObject.transform.localPosition = new Vector3(0, 0, -3);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
        if (callBackOnExit != null)
        {
            callBackOnExit();
        }
        
        // Sets the play controller amount text back to a fixed 1.4 by 1.7 scale on each exit.
        playControllerAmountTxt.transform.localScale = new Vector3(1.4f, 1.7f, 1f);       
        closeButtonObject.SetActive(false);
    }

    void ShowJackpotWinButton()
    {
        closeButtonObject.SetActive(true);
    }

    public void ChangeLanguage(LanguageData data)
    {
        // Only the CN locale gets the "collect_CN" sprite; every other locale uses "collect".
        if(data.localeCode == LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
        }
    }

    void SwitchJackpotSpriteAsset(int jackpotType)
    {
        Debug.Log("languageType: " + LanguageManager.Locale);

        // EN uses the plain sprite names; any other locale falls to the default branch and uses
        // the CN names. A jackpotType outside the four colours leaves the title sprite unchanged.
        switch (LanguageManager.Locale)
        {
            case LocaleCode.EN:
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
                switch (jackpotType)
                {
                    case (int)JackpotColorType.RED:                        
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                        break;
                    case (int)JackpotColorType.BLUE:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                        break;
                    case (int)JackpotColorType.ORANGE:                        
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                        break;
                    case (int)JackpotColorType.PURPLE:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                        break;
                }
                break;
            default:
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
                switch (jackpotType)
                {
                    case (int)JackpotColorType.RED:                        
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                        break;
                    case (int)JackpotColorType.BLUE:                      
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                        break;
                    case (int)JackpotColorType.ORANGE:                      
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                        break;
                    case (int)JackpotColorType.PURPLE:                      
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                        break;
                }
                break;
        }
    }
}
