/*
 * Fetches the jackpot payout from the game server, applies it to the spin manager, and then either
 * plays the jackpot celebration popup or returns to the bonus round. GetJackpotGameRespondServer
 * sends the request. The connector calls OnRequestSuccess, and ProcessServerJackpotData stores the
 * fields and hands them to CheckJackpotError, which picks a path. In the popup path,
 * ShowExitJackpot times sound, shaking, scaling and a coin count-up from the sound clip lengths.
 * PressExitJackpot, fired by the exit button, then leads to ExitJackpotChangeScene, which clears
 * the jackpot flags and hides the popup again. exitJackpotPopUp must hold at least seven objects,
 * because indexes 0 to 6 are used directly.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using DrataVik.StarterPack.Net;
using System;
using ValbeTia.Utils;
using ValbeTia.Net.Slot;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

public class SM_JackpotManager : MonoBehaviour, ILanguageManager, IRequester
{
    /// <summary>
    /// Searches the scene on every access and returns null if no instance exists.
    /// </summary>
    public static SM_JackpotManager Instance
    {
        get { return FindObjectOfType<SM_JackpotManager>(); }
    }

    private string sessionId;
    /// <summary>
    /// These fields are filled from the latest server reply and read by the popup and bonus-return
    /// paths.
    /// </summary>
    private int status, currentMode, jackpotType, coinTween;
    private long totalCoins, totalCoinsWin;
    private GameObject fadeBackground;

    public AudioClip jackpotSfx;

    public GameObject[] exitJackpotPopUp;
    public GameObject titleJackpot;
    public GameObject titleContinue;
    public tk2dUIItem exitJackpotButton;

    /// <summary>
    /// Holds the LeanTween ids of the popup scale tweens, one slot per exitJackpotPopUp index, so
    /// ExitJackpotChangeScene can cancel them.
    /// </summary>
    private int[] jackpotTweenScale = new int[7];

    private SlotJackpotConnector slotJackpotConnector;
    private SpinManager spinManager;
    private SlotMachineCore currentSlotMachine;
    private SM_BaseBonusManager bonusManager;

    private void OnDestroy()
    {
        jackpotSfx = null;
        exitJackpotPopUp = null;
        titleJackpot = null;
        titleContinue = null;
        exitJackpotButton = null;
    }

    /// <summary>
    /// The subscription is paired with the removal in OnDisable, so repeated enable and disable
    /// cycles never leave more than one handler attached.
    /// </summary>
    private void OnEnable()
    {
        exitJackpotButton.OnClick += PressExitJackpot;
    }

    private void OnDisable()
    {
        exitJackpotButton.OnClick -= PressExitJackpot;
    }

    private void Awake()
    {
        spinManager = FindObjectOfType<SpinManager>();
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        slotJackpotConnector = new SlotJackpotConnector();
        // Makes this object the receiver, so the connector's replies arrive at OnRequestSuccess or
        // OnRequestFailed below.
        slotJackpotConnector.SetRequester(this);
        HideJackpotPopUpAsset();
    }

    /// <summary>
    /// Hides the popup parts by shrinking them to zero scale, not by deactivating them.
    /// ShowExitJackpot shows them by tweening the scale back to 1.
    /// </summary>
    void HideJackpotPopUpAsset()
    {
        foreach (GameObject jackpot in exitJackpotPopUp)
        {
            jackpot.transform.localScale = Vector3.zero;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Registers this object so ChangeLanguage is called when the locale changes.
        LanguageManager.Register(this);
        bonusManager = FindObjectOfType<SM_BaseBonusManager>();
        fadeBackground = GameObject.Find("FadeBackground");
    }

    public IEnumerator GetJackpotGameRespondServer()
    {
        Debug.Log("GetJackpotGameRespondServer");
        SlotJackpotConnector.JackpotRequest JackpotRequest = new SlotJackpotConnector.JackpotRequest();
        JackpotRequest.ProtocolVersion = currentSlotMachine.protocolVersion;
        JackpotRequest.SessionId = spinManager.sessionId;
        JackpotRequest.Client = (int)Shell.Data.Configuration.Instance.ClientPlatform;
        // int.Parse throws if the current game id is not an integer.
        JackpotRequest.SlotId = int.Parse(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.CurrentGameId);
        // The endpoint is the game service URL with "Jackpot" appended.
        slotJackpotConnector.SetUrl(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.GetGameServiceUrl() + "Jackpot");
        slotJackpotConnector.SetParam(JackpotRequest);
        yield return StartCoroutine(slotJackpotConnector.Connect());
    }

    /// <summary>
    /// Every field is stored before the status is checked, so the parsed values are overwritten
    /// even when the reply reports an error.
    /// </summary>
    public void ProcessServerJackpotData(JSONNode jsonData)
    {
        JSONNode Json = JSON.Parse(jsonData);

        sessionId = (string)Json["SessionId"];
        status = Json["Status"].AsInt;
        totalCoins = long.Parse((string)Json["TotalCoins"]);
        jackpotType = Json["JackpotType"].AsInt;
        currentMode = Json["CurrentMode"].AsInt;
        totalCoinsWin = long.Parse((string)Json["TotalCoinsWin"]);
        CheckJackpotError(sessionId, status);
    }

    public void CheckJackpotError(string sessionId, int status)
    {
        if (sessionId != "-1")
        {
            spinManager.sessionId = sessionId;
        }
        // On an error status the jackpot flag is cleared and the error manager shows the code.
        // Neither the popup nor the bonus return runs.
        if (status != 200)
        {
            spinManager.inJackpot = false;
            UtilityBox.Singleton<ErrorMessageManager>.Instance.ErrorCode(status);
        }
        else
        {
            // On success the coin balance, mode and total win are copied into the shared login and
            // spin data before either path starts.
            Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance = totalCoins;
            spinManager.currentMode = currentMode;
            spinManager.slotdata.totalWin = totalCoinsWin;
            // A jackpot type of 4 goes back to the bonus round. Every other value shows the popup.
            if (jackpotType != 4)
            {
                ShowExitJackpot();
            }
            else
            {
                ReturnBonusScene();
            }
        }
    }

    public void ShowExitJackpot()
    {
        StartCoroutine(JackpotVibration());
        bonusManager.ShowLoading(false);
        SM_TopUIBarManager.Instance.HideAllPopUp();
        // inChecking stays true for the whole celebration and is cleared in
        // ExitJackpotChangeScene.
        spinManager.inChecking = true;
        SoundManager.MuteMusic(true);
        SoundManager.PlaySFX(jackpotSfx, false, 0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f);
        // The first delayed step waits for the main jackpot sound to finish.
        LeanTween.delayedCall(gameObject, jackpotSfx.length, () =>
        {
            SoundManager.PlaySFX(UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotDangSfx, false, 0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0);
            // The positions are saved before shaking so each shake's completion can restore them
            // exactly. Each shake moves 0.3 units right, taking 0.05 s per leg, and ping-pongs 60
            // times.
            Vector3 defaultPosition = exitJackpotPopUp[2].transform.localPosition;
            Vector3 defaultPosition2 = exitJackpotPopUp[1].transform.localPosition;
            float newPositionX = defaultPosition.x + 0.3f;
            float newPosition2X = defaultPosition2.x + 0.3f;
            LeanTween.moveLocalX(exitJackpotPopUp[2], newPositionX, 0.05f).setRepeat(60).setLoopPingPong().setOnComplete(() =>
            {
                exitJackpotPopUp[2].transform.localPosition = defaultPosition;
            });
            LeanTween.moveLocalX(exitJackpotPopUp[1], newPosition2X, 0.05f).setRepeat(60).setLoopPingPong().setOnComplete(() =>
            {
                exitJackpotPopUp[1].transform.localPosition = defaultPosition2;
            });

        });
        // The second step waits for both clips in turn. It then starts the looping coin sound, the
        // coin fall, the amount popups and the count-up.
        LeanTween.delayedCall(gameObject, jackpotSfx.length + UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotDangSfx.length, () =>
        {
            SoundManager.PlaySFX(UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotCoinLoop, true, 0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
            SM_JackpotCoinManager.Instance.JackpotCoinFall();
            jackpotTweenScale[3] = LeanTween.scale(exitJackpotPopUp[3], new Vector3(1f, 1f, 1f), 0.5f).setDelay(0.3f).setEase(LeanTweenType.easeSpring).id;
            jackpotTweenScale[4] = LeanTween.scale(exitJackpotPopUp[4], new Vector3(1f, 1f, 1f), 0.5f).setDelay(0.4f).setEase(LeanTweenType.easeSpring).id;
            // The final amount is written first. The value tween then rewrites it while counting
            // from 0 up to totalCoinsWin.
            exitJackpotPopUp[3].GetComponent<EasyFontTextMesh>().Text = totalCoinsWin.ToString("###,###,###,##0");

            // Start count amount effect
            coinTween = LeanTween.value(exitJackpotPopUp[4], ShowExitJackpotAmount, 0, totalCoinsWin, GetCountTimeBasedOnJackpotType()).id;
        });
        // The category title is set before its popup (index 2) scales in.
        InsertJackpotCategory();
        // Delays of 0, 0.1 and 0.2 s make the first three popup parts appear one after another.
        jackpotTweenScale[0] = LeanTween.scale(exitJackpotPopUp[0], new Vector3(1f, 1f, 1f), 0.1f).setEase(LeanTweenType.easeSpring).id;
        jackpotTweenScale[1] = LeanTween.scale(exitJackpotPopUp[1], new Vector3(1f, 1f, 1f), 0.5f).setDelay(0.1f).setRepeat(1).setEase(LeanTweenType.easeSpring).id;
        jackpotTweenScale[2] = LeanTween.scale(exitJackpotPopUp[2], new Vector3(1f, 1f, 1f), 0.5f).setDelay(0.2f).setRepeat(1).setEase(LeanTweenType.easeSpring).id;
        jackpotTweenScale[5] = LeanTween.scale(exitJackpotPopUp[5], new Vector3(1f, 1f, 1f), 0.1f).id;
        jackpotTweenScale[6] = LeanTween.scale(exitJackpotPopUp[6], new Vector3(1f, 1f, 1f), 0.1f).id;

        LeanTween.rotateZ(exitJackpotPopUp[0], 10f, 0.5f).setLoopPingPong().setEase(LeanTweenType.easeSpring);
        LeanTween.rotateAround(exitJackpotPopUp[6], Vector3.forward, 360, 10).setLoopClamp();
        // Fades the background to half opacity. ExitJackpotChangeScene fades it back to 0.
        LeanTween.alpha(fadeBackground, 0.5f, 0.5f);
    }

    /// <summary>
    /// Count-up length by jackpot type: 0 gives 90 s, 1 gives 60 s, 2 gives 45 s, and any other
    /// value gives 30 s.
    /// </summary>
    float GetCountTimeBasedOnJackpotType()
    {
        switch (jackpotType)
        {
            case 0:
                return 90f;
            case 1:
                return 60f;
            case 2:
                return 45f;
            default:
                return 30f;

        }
    }

    /// <summary>
    /// Called on each count-up step. The float is truncated to a whole number and grouped with
    /// commas, so 1234567.8 shows as "1,234,567" and 0 shows as "0".
    /// </summary>
    void ShowExitJackpotAmount(float i)
    {
        long currentAmount = (long)i;
        exitJackpotPopUp[3].GetComponent<EasyFontTextMesh>().Text = currentAmount.ToString("###,###,###,##0");
    }

    public void PressExitJackpot()
    {
        // Shrinking the button to zero scale hides it right after it is pressed.
        exitJackpotButton.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        // Stops the count-up and shows the full amount at once, so skipping the count still shows
        // the correct total.
        LeanTween.cancel(coinTween);
        exitJackpotPopUp[3].GetComponent<EasyFontTextMesh>().Text = totalCoinsWin.ToString("###,###,###,##0");
        // Waits one second before resetting the coin fall and leaving the jackpot.
        LeanTween.delayedCall(gameObject, 1f, () =>
        {
            SM_JackpotCoinManager.Instance.ResetJackpotCoinFall();
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
        ExitJackpotChangeScene();
        });
        
    }

    public void ExitJackpotChangeScene()
    {
        // only if we are muting sound here
        // audioManager looks after mute and stop sfx itself
        if (!ValbeTia.SlotMachine.Sound.AudioManager.IsAvailable)
        {
            SoundManager.MuteMusic(false);
            SoundManager.StopSFX();
        }
        // All spin manager flags are cleared here, so the next spin starts outside jackpot and
        // bonus mode.
        SlotMachineEvent.DoJackpotEvent(false);
        spinManager.enterBonusMode = false;
        spinManager.exitBonusMode = false;
        spinManager.inChecking = false;
        spinManager.inJackpot = false;
        PopUpManagerV1.GetInstance().ExitBonusChangeScene();
        // Cancels each recorded scale tween and sets each of the seven parts back to zero scale,
        // so the popup starts hidden for the next jackpot.
        for (int i = 0; i < 7; i++)
        {
            LeanTween.cancel(jackpotTweenScale[i]);
            exitJackpotPopUp[i].transform.localScale = new Vector3(0f, 0f, 0f);
        }
        LeanTween.alpha(fadeBackground, 0f, 0.5f);
    }

    /// <summary>
    /// The bonus return path: it clears the jackpot flag, passes the win amount to the bonus data
    /// as an int, and asks the bonus manager to re-enter bonus mode.
    /// </summary>
    public void ReturnBonusScene()
    {
        spinManager.inJackpot = false;
        spinManager.slotdata.bonusAmount = (int)totalCoinsWin;
        bonusManager.ReEnterBonusMode();
    }

    /// <summary>
    /// Sets the category title for types 0 to 3. Any other type leaves the existing text unchanged.
    /// </summary>
    private void InsertJackpotCategory()
    {
        if (jackpotType == 0)
        {
            exitJackpotPopUp[2].GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titleGrand;
        }
        else if (jackpotType == 1)
        {
            exitJackpotPopUp[2].GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titleMajor;
        }
        else if (jackpotType == 2)
        {
            exitJackpotPopUp[2].GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titleMinor;
        }
        else if (jackpotType == 3)
        {
            exitJackpotPopUp[2].GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titleMini;
        }
    }

    /// <summary>
    /// Vibrates five times, 0.3 s apart, about 1.5 s in total.
    /// </summary>
    private IEnumerator JackpotVibration()
    {
        for (int i = 0; i < 5; i++)
        {
            Handheld.Vibrate();
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Missing title objects are skipped, so either one can be left unassigned.
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        if (titleJackpot != null)
        {
            titleJackpot.GetComponent<EasyFontTextMesh>().Text = manager.titleJackpot;
        }
        if (titleContinue != null)
        {
            titleContinue.GetComponent<EasyFontTextMesh>().Text = manager.titleContinue;
        }
    }

    #region IRequester
    public void OnRequestSuccess(string response, string connectorId)
    {
        ProcessServerJackpotData(response);
    }

    /// <summary>
    /// Puts a line break after each ". ", ": " and "; " for the dialog, so "Timeout. Retry: now"
    /// becomes "Timeout.\nRetry:\nnow".
    /// </summary>
    public void OnRequestFailed(int code, string message, string connectorId)
    {
        Debug.Log("WWW Error: " + message);
        string dialogMessage = message;
        dialogMessage = dialogMessage.Replace(". ", ".\n");
        dialogMessage = dialogMessage.Replace(": ", ":\n");
        dialogMessage = dialogMessage.Replace("; ", ";\n");

        UtilityBox.Singleton<ErrorMessageManager>.Instance.ShowWWWErrorMessage(dialogMessage);
    }
    #endregion
}
