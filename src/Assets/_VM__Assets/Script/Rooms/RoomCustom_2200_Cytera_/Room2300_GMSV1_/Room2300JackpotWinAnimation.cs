/*
 * Shows a full-screen jackpot win panel that counts the prize up from zero, then hides itself and
 * hands control back through callbacks. ActivateJackpotAnimation is the entry point: it shows the
 * panel and runs AnimateWIn, which schedules the backdrop fade, the looping coin sound, the count
 * tween and the collect button on LeanTween timers. The panel leaves in one of two ways. Either
 * the count finishes and a six-second hold ends, or the collect button is clicked, which jumps to
 * the final amount. Both paths end in FadeOutJackpot and then ExitJackpotWinAnimation, and the
 * target amount and finish callback are kept in fields so the click handler can reach them.
 */
using UnityEngine;

public class Room2300JackpotWinAnimation : MonoBehaviour, ValbeTia.Utils.ILanguageManager {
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
    /// Invoked on every ExitJackpotWinAnimation, including the one from Awake, and before the
    /// per-win finish callback once a fade-out completes.
    /// </summary>
    private System.Action callBackOnExit;

    /// <summary>
    /// Set by AnimateWIn; the click handler writes it straight into the text so a skipped count
    /// still shows the exact prize.
    /// </summary>
    private long finalJackpotWinAmount;
    /// <summary>
    /// LeanTween id of the running count tween, kept so the click handler can cancel it.
    /// </summary>
    private int jackpotWinAmountTween;

    /// <summary>
    /// Finish callback of the current win, stored so the click path, which runs outside AnimateWIn,
    /// passes the same callback on to FadeOutJackpot.
    /// </summary>
    private System.Action onFinishAnimateAction;

    protected ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
    private ValbeTia.SlotMachine.SpinManager spinManager;

    public GameObject[] blinkingWinAnimation;

    private void Awake() {

        audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
        spinManager = FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
        // Starts the panel hidden, reset in position and with the collect button off; the click
        // hook set in OnEnable only exists while the panel is active.
        ExitJackpotWinAnimation();
        closeButtonObject.SetActive(false);
        ValbeTia.Utils.LanguageManager.Register(this);
    }

    private void OnEnable() {
        // Subscribing on enable and unsubscribing on disable keeps the handler count balanced,
        // since ExitJackpotWinAnimation turns the object off after each win.
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
    }

    private void OnDisable() {
        closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
    }

    /// <summary>
    /// Collect button handler: skips the rest of the count, shows the full amount, silences the
    /// coin loop and particles, then after 1.5 s refreshes the total-win label and runs the exit
    /// sound and fade-out.
    /// </summary>
    private void SpeedUpJackpotWinAnimation() {

        print("Button clicked!!!!!!!!! ");

        // Play button click sound
        if (audioManager != null && audioManager.clip.popUpBtnClick != null) {
            audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
        }

        // Cancelling by the id stored in AnimateWIn stops the tween's updates, so they cannot
        // overwrite the final amount written below.
        LeanTween.cancel(jackpotWinAmountTween);

        // Hidden at once so a second click cannot queue another delayed hide.
        closeButtonObject.SetActive(false);
        jackpotAmountTxt.GetComponent<tk2dTextMesh>()
            .text = finalJackpotWinAmount.ToString("###,###,###,##0");
        audioManager.StopAudioSourceSFX();

        StopBurstParticle();

        // The 1.5 s pause is longer than the 40/60 s delay in StopBurstParticle, so both particle
        // systems are stopped before the panel starts to leave.
        LeanTween.delayedCall(1.5f,
        () => {
            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
            DoHideJackpot();

        });
    }

    /// <summary>
    /// Triggers after playing 'End' animation of current Jackpot Animation.
    /// </summary>
    private void DoHideJackpot() {

        if (jackpotExitSfx != null) {
            audioManager.PlaySfx(jackpotExitSfx);
        }

        FadeOutJackpot(onFinishAnimateAction);
    }

    /// <summary>
    /// Runs the timed sequence for one win. For jackpotType 0 the backdrop fades to half alpha over
    /// 0.5 s. The coin loop and a 35 s count start at 1 s, and the collect button appears at 5 s.
    /// The count ends at 36 s, and the panel fades out at 42 s unless the button was clicked first.
    /// </summary>
    private void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null) {

        onFinishAnimateAction = onFinishedAction;
        finalJackpotWinAmount = totalBonusAmount;

        float displayJackpotAnimationTime = DisplayTime(jackpotType);
        SwitchJackpotSpriteAsset(jackpotType);

        audioManager.PlayJackpotWinAnimationBGM();

        LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

        // animation Ad on
        LeanTween.delayedCall(1f, () => {

            audioManager.PlaySfx(audioManager.clip.coinSfx, null, true); //loop


            jackpotAmountTxt.SetActive(true);
            // Tweens a factor from 0 to 1 over the display time and shows factor times amount. For
            // example, 0.25 of 2,000,000 displays as 500,000, and the pattern's trailing 0 makes a
            // zero factor show 0.
            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime)
                .setOnUpdate((modifier) => {
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>()
                        .text = ((modifier * totalBonusAmount).ToString("###,###,###,##0"));
                })
                .setOnComplete(() => {

                    // The last text is formatted from the long amount itself, so the final figure
                    // is exact rather than a float product.
                    jackpotAmountTxt.GetComponent<tk2dTextMesh>()
                        .text = totalBonusAmount.ToString("###,###,###,##0");
                    StopBurstParticle();

                    audioManager.StopAudioSourceSFX();
                    // From here the panel leaves on its own after the 6 s hold, so the button is
                    // taken away.
                    closeButtonObject.SetActive(false);
                    Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                    LeanTween.delayedCall(6, () => {
                        SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                        FadeOutJackpot(onFinishedAction);
                    });
                }).id;
        });


        // The shortest count is 10 s starting at 1 s, so the button always appears while the count
        // is still running.
        LeanTween.delayedCall(5, ShowJackpotWinButton);

    }

    /// <summary>
    /// Stops the rear coin particles now and the front ones 40/60 s, about 0.67 s, later.
    /// </summary>
    private void StopBurstParticle() {
        backCoinParticle.Stop(); //For mobile version, Burst part stuck in next animation. So I stop it manually
        LeanTween.delayedCall(40.0f / 60.0f, () => {
            frontCoinParticle.Stop(); //For mobile version, Burst part stuck in next animation. So I stop it manually
        });
    }

    private void ShowTotalAmount(float value) {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }

    private void PlayCoinLoopSfx() {
        audioManager.PlaySfx(coinLoopSfx);
    }

    /// <summary>
    /// Maps jackpotType to the count length in seconds: 0 → 35, 1 → 25, 2 → 20, 3 → 15, and any
    /// other value → 10.
    /// </summary>
    private float DisplayTime(int jackpotType) {
        float displayTime = 10f;
        if (jackpotType == 0) {
            displayTime = 35f; // 35_070623_FIX: Changed display time of Grand from 30 to 35
        }
        else if (jackpotType == 1) {
            displayTime = 25f;
        }
        else if (jackpotType == 2) {
            displayTime = 20f;
        }
        else if (jackpotType == 3) {
            displayTime = 15f;
        }
        else {
            displayTime = 10f;
        }

        Debug.Log(string.Concat("Jackpot type: ", jackpotType));
        return displayTime;
    }

    public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null) {
        // Activating first also runs OnEnable, which hooks up the collect button before AnimateWIn
        // can show it.
        gameObject.SetActive(true);
        Handheld.Vibrate();
        SM_TopUIBarManager.Instance.HideAllPopUp();
        AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);

    }

    /// <summary>
    /// Trigger after 'end' animation played
    /// </summary>
    /// <param name="onFinishedAction"></param>
    private void FadeOutJackpot(System.Action onFinishedAction = null) {

        // animation background alpha off
        LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);

        // Slides the panel to y = -3 with a back-ease over 0.5 s while the backdrop fades. On
        // completion it ends the jackpot event and restores normal music when
        // AudioManager.IsAvailable. It then resets the panel and calls the finish callback.
        LeanTween.moveY(gameObject, -3, 0.5f)
            .setEase(LeanTweenType.easeInBack)
            .setOnComplete(() => {

                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(false);
                Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
                if (ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable) {
                    audioManager.StopAudioSourceBGM();
                    audioManager.EnterDefault();
                    Debug.Log("<color=red>Play Back Normal BGM</color>");
                }

                // The reset runs before the finish callback, so callBackOnExit fires ahead of
                // onFinishedAction and the panel is already hidden when the caller resumes.
                ExitJackpotWinAnimation();
                if (onFinishedAction != null) {
                    onFinishedAction();
                }

            });

    }

    /// <summary>
    /// Holds a single exit callback; a later call replaces the earlier one.
    /// </summary>
    public void SetCallBackOnExit(System.Action callBackAction) {
        callBackOnExit = callBackAction;
    }

    /// <summary>
    /// Cleaning all variables related to jackpot and deactivating it.
    /// </summary>

    private void ExitJackpotWinAnimation() {
        // Deactivating fires OnDisable, which unhooks the collect button.
        gameObject.SetActive(false);
        jackpotAmountTxt.SetActive(false);
        // Undoes the move made by FadeOutJackpot so the next win starts from the panel's resting
        // place.
        gameObject.transform.localPosition = new Vector3(0, 0, -3);
        LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (callBackOnExit != null) {
            callBackOnExit();
        }

        closeButtonObject.SetActive(false);
    }

    private void ShowJackpotWinButton() {
        closeButtonObject.SetActive(true);
    }

    /// <summary>
    /// Needs at least two entries in blinkingWinAnimation: index 1 is shown for CN, and index 0 for
    /// every other locale.
    /// </summary>
    public void ChangeLanguage(ValbeTia.Utils.LanguageData data) {
        if (data.localeCode == ValbeTia.Utils.LocaleCode.CN) {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            blinkingWinAnimation[1].SetActive(true);
            blinkingWinAnimation[0].SetActive(false);
        }
        else {
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            blinkingWinAnimation[0].SetActive(true);
            blinkingWinAnimation[1].SetActive(false);
        }
    }

    /// <summary>
    /// EN gets the plain sprites and every other locale the CN set; a jackpotType that matches no
    /// case leaves the previous title sprite in place.
    /// </summary>
    private void SwitchJackpotSpriteAsset(int jackpotType) {
        print("languageType: " + ValbeTia.Utils.LanguageManager.Locale);
        if (ValbeTia.Utils.LanguageManager.Locale == ValbeTia.Utils.LocaleCode.EN) {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
            switch (jackpotType) {
                case JackpotType.Grand:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                    break;
                case JackpotType.Major:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                    break;
                case JackpotType.Minor:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                    break;
                case JackpotType.Mini:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                    break;
            }
        }
        else {
            jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
            switch (jackpotType) {
                case JackpotType.Grand:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                    break;
                case JackpotType.Major:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                    break;
                case JackpotType.Minor:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                    break;
                case JackpotType.Mini:
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                    break;
            }
        }
    }
}
