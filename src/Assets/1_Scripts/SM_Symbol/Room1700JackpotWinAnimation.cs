/*
 * Shows a jackpot win popup that counts a payout up from zero and then closes itself.
 * ActivateJackpotAnimation shows the popup, and AnimateWIn sets the tier and locale sprites and
 * dims the background. One second in, AnimateWIn starts a count whose length depends on the tier.
 * The popup closes six seconds after the count ends, or after a click on the close button that
 * appears at five seconds. Both paths reach FadeOutJackpot, which slides the popup away, returns
 * to default music when audio is available, resets it and then runs the caller's action.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Utils;
using ValbeTia.SlotMachine;


public class Room1700JackpotWinAnimation : MonoBehaviour, ValbeTia.Utils.ILanguageManager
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

    private System.Action callBackOnExit;
    private long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the running count, kept so a click can cancel it.
    /// </summary>
    private int jackpotWinAmountTween = 0;
    /// <summary>
    /// Completion action of the current showing, stored so the click path hands FadeOutJackpot the
    /// same action the automatic path does.
    /// </summary>
    System.Action onFinishAnimateAction;

    protected ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
    SpinManager spinManager;
    /// <summary>
    /// Running the exit reset here makes the popup start inactive with the counter and button
    /// hidden; registering lets ChangeLanguage follow later locale switches.
    /// </summary>
    void Awake()
    {
        audioManager = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
        spinManager = GameObject.FindObjectOfType<SpinManager>();
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);


        ValbeTia.Utils.LanguageManager.Register(this);
    }
    
    /// <summary>
    /// Paired with OnDisable so repeated showings never stack handlers; the exit reset deactivates
    /// the object, which detaches the handler.
    /// </summary>
    void OnEnable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
    }

    void OnDisable()
    {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }


    /// <summary>
    /// Cancelling the count by id also keeps its completion callback and six-second auto-close from
    /// running, so this path alone closes the popup: the text snaps to the stored total, audio and
    /// particles stop, and 1.5 s later DoHideJackpot fades out with the stored action.
    /// </summary>
    void SpeedUpJackpotWinAnimation()
    {
        Debug.Log("Button clicked!!!!!!!!! ");

        if (audioManager != null && audioManager.clip.popUpBtnClick != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }

        LeanTween.cancel(jackpotWinAmountTween);
        closeButtonObject.SetActive(false);
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

            audioManager.StopAudioSourceSFX();
        StopBurstParticle();
        LeanTween.delayedCall(this.gameObject, 1.5f, DoHideJackpot);
        
    }

    void DoHideJackpot()
    {
        audioManager.PlaySfx(jackpotExitSfx, null, false);
        FadeOutJackpot(onFinishAnimateAction);
    }

    /// <summary>
    /// Timeline for tier 1, a 25 s count: the background dims over 0–0.5 s, counting runs from 1 s
    /// to 26 s, the button appears at 5 s, and unless clicked the fade starts at 32 s.
    /// </summary>
    void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;
        float displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);
        audioManager.PlayJackpotWinAnimationBGM();
        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
        LeanTween.delayedCall(this.gameObject, 1.0f, () =>
        {
            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
            jackpotAmountTxt.SetActive(true);
            // The tween runs a 0–1 fraction that each update multiplies by the total in double,
            // e.g. 0.5 of 2,000,000 shows 1,000,000; the format groups digits in threes and rounds
            // away the fraction.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0.0f, 1f, displayJackpotAnimationTime)
            .setOnUpdate((float modifier) =>
            {
                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
            })
            .setOnComplete(() =>
            {
                StopBurstParticle();
                audioManager.StopAudioSourceSFX();
                closeButtonObject.SetActive(false);
                UnityEngine.Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                LeanTween.delayedCall(this.gameObject, 6f, () =>
                {
                    SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                    FadeOutJackpot(onFinishedAction);

                });
            }).id;
        });
        LeanTween.delayedCall(this.gameObject, 5.0f, ShowJackpotWinButton);
    }



    /// <summary>
    /// Front particles stop two thirds of a second after the back ones; Stop ends emission but lets
    /// live particles finish.
    /// </summary>
    void StopBurstParticle()
    {
        backCoinParticle.Stop();
        LeanTween.delayedCall(this.gameObject, 0.6666667f, () =>
        {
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
    /// Tier to count seconds: 0→35, 1→25, 2→20, 3→15, any other value →10.
    /// </summary>
    float DisplayTime(int jackpotType)
    {

        float jackpotDisplayTime = 10.0f;

        switch (jackpotType)
        {
            case 0:
                jackpotDisplayTime = 35.0f;
                break;
            case 1:
                jackpotDisplayTime = 25.0f;
                break;
            case 2:
                jackpotDisplayTime = 20.0f;
                break;
            case 3:
                jackpotDisplayTime = 15.0f;
                break;
            default:
                jackpotDisplayTime = 10.0f;
                break;
        }
        Debug.Log("Jackpot type: " + jackpotType);
        return jackpotDisplayTime;
    }

    /// <summary>
    /// Activating first runs OnEnable, so the close-button handler is attached before the button
    /// can appear.
    /// </summary>
    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
    {
        this.gameObject.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
    }

    /// <summary>
    /// The background fade and the downward slide both take 0.5 s, and the remaining steps wait for
    /// the slide. They run in this order: the jackpot event with false, default music if audio is
    /// available, the exit reset (which runs callBackOnExit), then the given action.
    /// </summary>
    void FadeOutJackpot(System.Action onFinishedAction = null)
    {
        LeanTween.alpha(jackpotFadeBG, 0.0f, 0.5f);
        LeanTween.moveY(this.gameObject, -3.0f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(()=>
        {
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(false);
            UnityEngine.Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
            if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
            {
                audioManager.StopAudioSourceBGM();
                audioManager.EnterDefault();
                UnityEngine.Debug.Log("<color=red>Play Back Normal BGM</color>");
            }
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

    /// <summary>
    /// Restores the rest state for the next showing; resetting the local position to (0,0,-3)
    /// undoes the slide from FadeOutJackpot, and the background alpha is tweened back to zero.
    /// </summary>
    void ExitJackpotWinAnimation()
    {
        this.gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        this.gameObject.transform.localPosition = new Vector3(0, 0, -3f);
        LeanTween.alpha(jackpotFadeBG, 0.0f, 0.1f);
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

    #region ILanguageManager implementation

    public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
    {
        if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue_CN");
        }
        else
        {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
        }
    }
    #endregion

    /// <summary>
    /// EN gets plain sprite names and any other locale the CN ones; for tiers outside 0–3 the title
    /// keeps its previous sprite while the win text is still switched.
    /// </summary>
    void SwitchJackpotSpriteAsset(int jackpotType)
    {
                    UnityEngine.Debug.Log("languageType: "+ ValbeTia.Utils.LanguageManager.Locale);
        if (ValbeTia.Utils.LanguageManager.Locale == ValbeTia.Utils.LocaleCode.EN)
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
            }
        }
        
    }

}
