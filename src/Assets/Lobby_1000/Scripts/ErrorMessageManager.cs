/*
 * Shows a single modal message box that stays alive across scene loads, with either one confirm
 * button or a confirm and cancel pair, and runs a different follow-up action for each kind of
 * message. Each public Show…Message method first checks the inErrorMessage guard, hides other
 * popups, and then calls Show with callbacks. Show slides the box in and freezes the game by
 * setting timeScale to 0 once the slide ends. A button press calls Hide, then the stored callback.
 * That callback restores timeScale, clears the guard and then returns to the lobby, reloads the
 * start scene, logs out or just closes. ErrorCode turns a server response code into localized text
 * and picks which of these flows to use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UtilityBox;
using DrataVik.StarterPack;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using Shell.Stucture;
using Integrate;
using ValbeTia.Utils.WWWErrorHandler;
using ValbeTia.Lobby;

public class ErrorMessageManager : UtilityBox.Singleton<ErrorMessageManager>, ILanguageManager
{
    public enum ErrorType
    {
        ErrorTypeOne = 1,
        ErrorTypeTwo = 2,
    }

    public delegate void ButtonPressed();

    [Header("Component")]
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject text;
    public GameObject transparentBackground;
    public GameObject content;
    public GameObject errorObject;

    private IGameHelper gameHelper;

    /// <summary>
    /// Set by each public Show…Message method and cleared by every follow-up action, so a second
    /// message that arrives while one is on screen is dropped rather than replacing the first.
    /// </summary>
    bool inErrorMessage;

    /// <summary>
    /// Filled by Show and called by the button handlers. Show overwrites both on each call, so only
    /// the latest message's actions are kept.
    /// </summary>
    ButtonPressed btnOkPressed = null;
    ButtonPressed btnCancelPressed = null;
    bool _withAnimation = false;
    const float animationLength = 0.5f;

    void Awake()
    {
        // A second copy created by a later scene load destroys itself, so the first instance and
        // its wiring stay the only live one.
        if (Instance && Instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);

            return;
        }

        // Keeps the box and its references alive through the scene loads that the follow-up
        // actions start.
        DontDestroyOnLoad(this.gameObject);

        // Captured once here and used by the back-to-lobby actions, so it must be set before any
        // of those actions run.
        gameHelper = AdaptiveGameManager.Instance;
    }

    void Start()
    {
        // Button 3 is the lone confirm button of the one-button layout. It shares button 1's
        // handler through button3Pressed.
        button1.GetComponent<tk2dUIItem>().OnClick += button1Pressed;
        button2.GetComponent<tk2dUIItem>().OnClick += button2Pressed;
        button3.GetComponent<tk2dUIItem>().OnClick += button3Pressed;

        // Registration lets ChangeLanguage relabel the buttons when the locale switches while the
        // box exists.
        LanguageManager.Register(this);
    }

    public void ShowErrorMessage(string Message)
    {
        if (!inErrorMessage)
        {
            HideAllPopUp();
            inErrorMessage = true;
            // With no cancel callback, Show picks the one-button layout, and confirming sends the
            // player back to the lobby.
            Show(Message,
            () =>
            {
                PromptErrorBackToLobby();
            }, null, true);

            StopAllPerformance();
        }
    }

    public void ShowWWWErrorMessage(string Message)
    {
        if (!inErrorMessage)
        {
            inErrorMessage = true;

            HideAllPopUp();

            // Confirming this message reloads the start scene through ErrorAction instead of going
            // back to the lobby.
            Show(Message,
            () =>
            {
                ErrorAction();
            }, null, true);

            StopAllPerformance();
        }
    }

    public void ShowOkMessage(string Message)
    {
        Debug.Log("ShowOKMessage");

        if (!inErrorMessage)
        {
            HideAllPopUp();

            inErrorMessage = true;

            Show(Message,
            () =>
            {
                CancelBackAction();
            }, null, true);

            StopAllPerformance();
        }
    }

    public void ShowBackLobbyMessage(string Message)
    {
        Debug.Log("ShowBackLobbyMessage");

        if (!inErrorMessage)
        {
            HideAllPopUp();
            inErrorMessage = true;
            Debug.Log("ErrorHandlerManager     ShowBackLobbyMessage");
            Show(Message,
            ()=>
            {
                ConfirmBackAction();
            },
            ()=>
            {
                CancelBackAction();
            },true);

            StopAllPerformance();
        }
    }

    public void ShowExitMessage(string Message)
    {
        Debug.Log("ShowExitMessage");

        if (!inErrorMessage)
        {
            HideAllPopUp();

            inErrorMessage = true;

            Show(Message,
            () =>
            {
                ConfirmExitAction();
            },
            () =>
            {
                CancelExitAction();
            }, true);

            StopAllPerformance();
        }
    }

    public void ShowFixErrorMessage(string Message)
    {
        Debug.Log("ShowFixErrorMessage - calling the errorHandler");

        if (!inErrorMessage)
        {
            HideAllPopUp();

            inErrorMessage = true;

            Show(Message,
            () =>
            {
                ConfirmFixExitAction();
            }, null, true);

            StopAllPerformance();
        }
    }

    void StopAllPerformance()
    {

    }

    void ErrorAction()
    {
        // Undoes the freeze that Show applies when its slide-in ends. Every follow-up action does
        // this first.
        Time.timeScale = 1f;

        ShowPopUp();

        Debug.Log("Returning to the splash screen");

        inErrorMessage = false;

        // Loads the start scene asynchronously. The manager survives the load because of
        // DontDestroyOnLoad.
        SceneManager.LoadSceneAsync("AppStart");
    }

    void PromptErrorBackToLobby()
    {
        Time.timeScale = 1f;

        ShowPopUp();

        inErrorMessage = false;

        gameHelper.BackToLobby();
    }

    void NotificationAction()
    {
        Time.timeScale = 1f;

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        inErrorMessage = false;
    }

    void ConfirmBackAction()
    {
        Time.timeScale = 1f;
        // Stops every running tween, not only this box's, before leaving for the lobby.
        LeanTween.cancelAll();

        ShowPopUp();

        inErrorMessage = false;

        gameHelper.BackToLobby();
    }

    void CancelBackAction()
    {
        Time.timeScale = 1f;

        ShowPopUp();

        inErrorMessage = false;
    }


    /**
     * The assumption of this function is that, the exit function is responsible for the fact that
     * it actually clears the memory and clears any resources necessary to log back in again when
     * this happens. Which means that this is actually going to log out the user.
     * */
    void ConfirmExitAction()
    {
        Time.timeScale = 1f;

        AudioClipExtension.PlaySfx(SoundBox.Instance.lobbySound.sound02);

        ShowPopUp();

        inErrorMessage = false;

        LogoutGame();
    }

    void LogoutGame()
    {
        // Clears saved login data and downloads before the synchronous scene load, so the start
        // scene begins without them.
        LogonManager.ClearSavedLoginData();

        DownloadManager.ClearDownload();

        SceneManager.LoadScene("AppStart");
    }

    void CancelExitAction()
    {
        Time.timeScale = 1f;

        AudioClipExtension.PlaySfx(SoundBox.Instance.lobbySound.btn01);

        ShowPopUp();

        inErrorMessage = false;
    }

    private void ConfirmFixExitAction()
    {
        Time.timeScale = 1f;

        ShowPopUp();

        Resources.UnloadUnusedAssets();

        inErrorMessage = false;

        // Unlike the other actions, this one destroys the manager itself. Awake in the reloaded
        // start scene can then keep a fresh instance instead of discarding it.
        Destroy(this.gameObject);

        SceneManager.LoadSceneAsync("AppStart");
    }

    /// <summary>
    /// Builds localized text for a response code, shows it, and returns the same text. For example,
    /// 703 gives the insufficient-coin text followed by a new line and "Error code: 703". Only 401
    /// goes through the fix path, which resets to the start scene. Every other code, including
    /// unknown ones, uses the back-to-lobby error box.
    /// </summary>
    public string ErrorCode(int code)
    {
        string errorRevele = "";

        /*server side*/

        if (code == (int)WWWRequestErrorResponseType.BadRequest)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error400_BadRequest + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.Unauthorized)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error401_Unauthorized + "\nError code: " + code;

            // An unauthorized response reloads the start scene and recreates this manager, rather
            // than returning to the lobby like the other codes.
            ShowFixErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.GameServerUnavailable ||
                 code == (int)WWWRequestErrorResponseType.StormblockError ||
                 code == (int)WWWRequestErrorResponseType.InternalServerError ||
                 code == (int)WWWRequestErrorResponseType.ServicesSPINUnavailable)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error500_InternalServerError + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.ProtocolNotSupported)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error505_ProtocolNotSupported + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.ClientNotSupported)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error506_clientNotSupported + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.SlotIDNotSupported)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error507_slotIdNotSupported + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.InvalidBetLine)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error701_InvalidBetLine + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.InvalidBetValue)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error702_InvalidBetValue + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.InsufficientCoin)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error703_InsufficientCoin + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else if (code == (int)WWWRequestErrorResponseType.InvalidLineValue)
        {

            errorRevele = LanguageManager.CurrentLocaleData().error704_InvalidLineValue + "\nError code: " + code;

            ShowErrorMessage(errorRevele);

        }
        else
        {

            // Any code not matched above falls back to the bad-request text while still showing
            // the real code number.
            errorRevele = LanguageManager.CurrentLocaleData().error400_BadRequest + "\nError code: " + code;

            ShowErrorMessage(errorRevele);
        }

        return errorRevele;
    }

    void HideAllPopUp()
    {
        // The top bar manager may not exist in the current scene, so it is checked before use. The
        // loading indicator is hidden through a static call.
        if (SM_TopUIBarManager.Instance != null)
        {
            SM_TopUIBarManager.Instance.HideAllPopUp();
        }
        LoadingIndicatorManager.Hide();
    }

    void ShowPopUp()
    {
        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
    }

    public void Hide(bool withAnimation = false)
    {
        // Cancelling the content tween also drops its completion callback, so a box closed
        // mid-slide cannot set timeScale to 0 after it is gone.
        LeanTween.cancel(content);

        FadeBackgroundShow(false);

        content.transform.position =
            new Vector3(content.transform.position.x,
                        0,
                        content.transform.position.z);


        Vector3 move =
            new Vector3(content.transform.position.x,
                        -3,
                        content.transform.position.z);

        // Translate moves the box by this vector from its current spot. It is not an absolute
        // placement.
        content.transform.Translate(move);

        SetGameObjectInactive();
    }

    void SetGameObjectInactive() {
        content.SetActive(false);
        errorObject.SetActive(false);
    }

    public void Show(string textTitle,
                     ButtonPressed btnOK = null,
                     ButtonPressed btnCancel = null,
                     bool withAnimation = false)
    {

        // Stored so the button handlers pass the same animation choice to Hide when the box
        // closes.
        _withAnimation = withAnimation;

        errorObject.SetActive(true);
        content.SetActive(true);

        FadeBackgroundShow(true);

        text.GetComponent<EasyFontTextMesh>().Text = textTitle;

        ErrorType type;

        // A null cancel callback selects the one-button layout (ErrorTypeTwo). Any non-null one
        // selects confirm plus cancel (ErrorTypeOne).
        if (btnCancel == null)
        {
            type = ErrorType.ErrorTypeTwo;
        }

        else
        {
            type = ErrorType.ErrorTypeOne;
        }

        btnOkPressed = btnOK;
        btnCancelPressed = btnCancel;

        switch (type)
        {
            case ErrorType.ErrorTypeOne:
                button1.SetActive(true);
                button2.SetActive(true);
                button3.SetActive(false);

                SetText(button1, LanguageManager.CurrentLocaleData().titleConfirm);
                SetText(button2, LanguageManager.CurrentLocaleData().titleCancel);
                break;

            case ErrorType.ErrorTypeTwo:
                button1.SetActive(false);
                button2.SetActive(false);
                button3.SetActive(true);

                SetText(button3, LanguageManager.CurrentLocaleData().titleConfirm);
                break;
        }

        // Starts the box off-centre at y = -3 so the tween below can slide it up to the origin.
        content.transform.position =
            new Vector3(content.transform.position.x,
                        -3,
                        content.transform.position.z);

        // The slide takes 0.5 seconds when animated and 0 otherwise, with an easing that
        // overshoots slightly. On completion, timeScale drops to 0 and freezes the game until a
        // button action sets it back to 1.
        LeanTween.move(content,
                       new Vector3(0, 0, content.transform.position.z),
                       (withAnimation) ? animationLength : 0)
                 .setEase(LeanTweenType.easeOutBack)
                 .setOnComplete(() =>
        {
            Time.timeScale = 0;
        });
    }

    public void ChangeLanguage(LanguageData lang)
    {
        // All three labels are updated whatever the current layout, so the hidden buttons are
        // already correct the next time they are shown.
        SetText(button1, lang.titleConfirm);
        SetText(button2, lang.titleCancel);
        SetText(button3, lang.titleConfirm);
    }

    void SetText(GameObject go, string str)
    {
        // Expects each button to have a child named "Label" that carries the text component.
        go.transform.Find("Label").GetComponent<EasyFontTextMesh>().Text = str;
    }

    void button1Pressed()
    {
        // Hide runs before the callback, so the box is already inactive when the callback loads a
        // scene or destroys the manager.
        Hide(_withAnimation);

        if (btnOkPressed != null)
        {
            btnOkPressed();
        }
    }

    void button2Pressed()
    {
        Hide(_withAnimation);
        btnCancelPressed();
    }

    void button3Pressed()
    {
        // The one-button layout reuses the confirm path, so button 3 runs the OK callback.
        button1Pressed();
    }
    void FadeBackgroundShow(bool Condition)
    {
        if (Condition)
        {
            transparentBackground.SetActive(true);

            // Fades the dark backdrop to half opacity over 0.5 seconds, the same duration as the
            // box's slide-in.
            LeanTween.alpha(transparentBackground, 0.5f, animationLength);
        }

        else
        {
            // The backdrop is deactivated only after the fade-out ends, so it stays visible while
            // fading.
            LeanTween.alpha(transparentBackground, 0, animationLength).setOnComplete(() =>
            {
                transparentBackground.SetActive(false);
            });
        }
    }



}
