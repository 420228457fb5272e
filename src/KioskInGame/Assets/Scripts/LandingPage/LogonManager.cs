/*
 * Drives the login screen: it restores saved credentials from PlayerPrefs, checks the two input
 * fields and sends a login request through a lazily created LoginConnector that reports back to
 * this object through the IRequester callbacks. Start cleans up objects left over from earlier
 * scenes, registers with LanguageManager, fills the fields and may start an automatic login. A
 * successful response stores player data in DataManager, then either prompts for a secondary ID or
 * loads the AppStart scene. Failures and error statuses share one pop-up path, and localized error
 * text is kept so a language change can redraw it.
 */
using DrataVik.StarterPack.Net;
using SimpleJSON;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Lobby;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;

/// <summary>
/// Script that handles the initialisation of the game.
/// </summary>
public class LogonManager : MonoBehaviour, ILanguageManager, IRequester
{
    /// <summary>
    /// PlayerPrefs keys for the saved password and player ID; a separate "RememberInfo" int (0 or
    /// 1) decides whether the password is restored and saved.
    /// </summary>
    private const string KEY_PASSWORD = "smuserpwd";
    private const string KEY_USERNAME = "SMJSPID";

    public GameObject screenObject;
    public GameObject panel;

    [SerializeField]
    private SecondaryIdRegistrationHandler secondaryRegistrationHandler;
    public GameObject loginButton;
    public GameObject saveUI;

    [Header("Locale")]
    [SerializeField]
    private Button[] localeFlags;

    [Header("Input")]
    public InputField playerIdInput;
    public InputField playerPasswordInput;
    
    [Header("PopUp")]
    public GameObject popUpManager;
    /// <summary>
    /// Holds the two error descriptions from the last failed login, English first and Chinese
    /// second; it is indexed by the locale code's integer value.
    /// </summary>
    private string[] localisedErrorMessages;
    public Text continueLabel;
    public Text popUpMessage;
    [SerializeField]
    private Button btnContinue;

    [Header("Labels")]
    public GameObject titlePlayerId;
    public GameObject titlePassword;
    public GameObject titleRememberInfo;
    public GameObject titleSubmit;

    [Header("SoundManagement")]
    public AudioSource audioSource;
    public AudioClip menuSound;
    public AudioClip login;
    public AudioClip reset;        
    public AudioClip remember;

    private Toggle saveInfoToggleButton;

    private tk2dUIItem tk2dContinueButton;
    private Button buttonLogin;
    private LoginConnector _loginConnector;

    /// <summary>
    /// The field currently being shaken, or null; it stops a new shake from starting on a field
    /// that is already moving.
    /// </summary>
    private GameObject shakingInputObject;

    /// <summary>
    /// Set from the login response when the player has not yet created a short login.
    /// </summary>
    private bool isRequiredASecondaryLogin;

    #region Unity Methods

    // Use this for initialization
    private void Awake()
    {
        // In maintenance mode the pop-up opens at once with the maintenance text; CleanUp in Start
        // keeps it visible.
        if (DataManager.Instance.isMaintenance)
        {
            ShowPopUp(true);
            popUpMessage.text = LanguageManager.CurrentLocaleData().titleMaintenance;            
        }

        buttonLogin = loginButton.GetComponent<Button>();
        saveInfoToggleButton = saveUI.GetComponent<Toggle>();

        ValbeTia.Lobby.KioskLobbyManager.lastFiltered = KioskLobbyManager.GameFilter.None;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        saveInfoToggleButton.onValueChanged.AddListener(ToggleRememberLogin);
        buttonLogin.onClick.AddListener(DoLogin);
        btnContinue.onClick.AddListener(ClosePopUp);

        // The flag listeners are lambdas, so OnDisable clears them with RemoveAllListeners instead
        // of removing them by reference.
        localeFlags[0].onClick.AddListener(() => OnLanguageClick(LocaleCode.EN));
        localeFlags[1].onClick.AddListener(() => OnLanguageClick(LocaleCode.CN));
    }

    void OnDisable()
    {
        saveInfoToggleButton.onValueChanged.RemoveListener(ToggleRememberLogin);
        buttonLogin.onClick.RemoveListener(DoLogin);
        btnContinue.onClick.RemoveListener(ClosePopUp);
        
        localeFlags[0].onClick.RemoveAllListeners();
        localeFlags[1].onClick.RemoveAllListeners();
    }

    // Use this for initialization
    void Start()
    {
        CleanUp();
        LanguageManager.Register(this);
        // The player ID is always restored, but the password is only restored when RememberInfo is
        // 1; on first run the flag is created as 0.
        playerIdInput.text = PlayerPrefs.GetString(KEY_USERNAME, "");

        if (!PlayerPrefs.HasKey("RememberInfo"))
        {
            PlayerPrefs.SetInt("RememberInfo", 0);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.GetInt("RememberInfo", 0) == 1)
        {
            saveInfoToggleButton.isOn = true;            
            playerPasswordInput.text = PlayerPrefs.GetString(KEY_PASSWORD, "");
        }            
        else
        {
            saveInfoToggleButton.isOn = false;
        }

        // Runs last so the fields and the toggle already hold the restored values before DoLogin
        // reads them.
        RunAutomaticLogin();        
    }    

    #endregion

    #region Other Methods
    void CleanUp()
    {
        // Removes a SoundManager component and a whole DownloadManager object left over from
        // earlier scenes, then frees assets that no longer have references.
        SoundManager SN = FindObjectOfType<SoundManager>();
        if (SN != null)
            Destroy(SN);

        DownloadManager dm = FindObjectOfType<DownloadManager>();
        if(dm != null)
        {
            Destroy(dm.gameObject);
            dm = null;
        }
        
        Resources.UnloadUnusedAssets();

        popUpManager.SetActive(DataManager.Instance.isMaintenance);
    }

    void ShowPopUp(bool isShow = true)
    {
        popUpManager.SetActive(isShow);
    }

    void PlayBtnSfx()
    {
        PlayAudioClip(menuSound);
    }
    #endregion
    
    public void RunAutomaticLogin()
    {
        // Automatic login needs both a saved ID and a saved password; if either is missing, the
        // session is marked as a fresh login.
        string username = PlayerPrefs.GetString(KEY_USERNAME, null);
        string password = PlayerPrefs.GetString(KEY_PASSWORD, null);
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            DataManager.Instance.isFreshLogin = true;
            return;
        }

        // The static flag is cleared inside DoLogin, so this path fires at most once until other
        // code sets it again.
        if (ValbeTia.SlotMachine.DataManager.isReadyAutoLogin)
        {
            DoLogin();
        }         
    }

    private void ToggleRememberLogin(bool isOn)
    {
        PlayAudioClip(remember);
        // Switching on only sets the flag, and the credentials are written later in DoLogin;
        // switching off removes the saved password straight away. With an empty ID the toggle
        // changes no prefs and the ID field shakes.
        if (playerIdInput.text.Length != 0)
        {
            if (isOn)
            {
                PlayerPrefs.SetInt("RememberInfo", 1);
            }
            else
            {
                PlayerPrefs.SetInt("RememberInfo", 0);
                PlayerPrefs.DeleteKey(KEY_PASSWORD);
                PlayerPrefs.Save();
            }                 
        }
        else
        {
            if (playerIdInput.text.Length == 0 || playerIdInput.text == "Player ID")
            {
                Handheld.Vibrate();
                ShakeInputField(playerIdInput.gameObject);
            }                
        }

    }

    private void ShakeInputField(GameObject inputFieldObject)
    {
        // Moves the field 5 units right over 0.05 s, ten times with clamped loops, then puts it
        // back at the position saved before the tween and clears the guard.
        if (inputFieldObject != shakingInputObject)
        {
            shakingInputObject = inputFieldObject;
            Vector3 defaultPosition = inputFieldObject.transform.localPosition;
            float startPositionX = defaultPosition.x + 5f;
            LeanTween.moveLocalX(inputFieldObject, startPositionX, 0.05f).setRepeat(10).setLoopClamp().setOnComplete(() =>
            {
                inputFieldObject.transform.localPosition = defaultPosition;
                shakingInputObject = null;
            });
        }
    }

    /// <summary>
    /// Drops the text after the last "@". For example "abc@d@ef" splits into abc, d and ef; the
    /// loop joins every part except the last, giving "abc@d". An ID with no "@" is returned
    /// unchanged.
    /// </summary>
    public static string getUserNameWithoutOperator(string playerID)
    {
        if (Regex.IsMatch(playerID, "@", RegexOptions.IgnoreCase))
        {
            string[] splitString = playerID.Split('@');

            // just incase that the playerID contains more than 1 @ symbol e.g. abc@d@ef
            string result = splitString[0];
            for (int i = 1; i < splitString.Length - 1; i++) 
            {
                result += "@" + splitString[i];
            }
            return (result);
        }
        else
        {
            return (playerID);
        }
    }

    private bool CheckPlayerID()
    {
        bool result = true;
        // "Player ID" is treated the same as an empty field.
        if (string.IsNullOrEmpty(playerIdInput.text) || playerIdInput.text == "Player ID")
        {
            Handheld.Vibrate();
            ShakeInputField(playerIdInput.gameObject);
            result = false;
        }
        return result;
    }

    private bool CheckPlayerPassword()
    {
        bool result = false;
        // A non-empty password is copied into DataManager as a side effect of the check. During
        // maintenance an empty password fails without vibration or shaking.
        if (playerPasswordInput.GetComponent<InputField>().text.Length == 0)
        {
            if(!DataManager.Instance.isMaintenance)
            {
                Handheld.Vibrate();
                ShakeInputField(playerPasswordInput.gameObject);
            }
        }
        else
        {
            DataManager.Instance.password = playerPasswordInput.GetComponent<InputField>().text;
            result = true;
        }
        return result;
    }

    private void DoLogin()
    {
		// Cleared first so a manual login and an automatic login cannot both start.
		ValbeTia.SlotMachine.DataManager.isReadyAutoLogin = false;
        PlayAudioClip(login);
        // The && skips the password check, and its shake, when the ID is invalid.
        if (CheckPlayerID() && CheckPlayerPassword())
        {
            ActivateLobbyUIComponent(false);
            // Credentials are saved before the request is sent, so they stay stored even if the
            // login then fails.
            if (PlayerPrefs.GetInt("RememberInfo") == 1)
            {
                PlayerPrefs.SetString(KEY_USERNAME, playerIdInput.text);
                PlayerPrefs.SetString(KEY_PASSWORD, playerPasswordInput.GetComponent<InputField>().text);
                PlayerPrefs.Save();
            }

            ShowLoading();
            LoginConnector.PlayerLoginRequest playerLogin = new LoginConnector.PlayerLoginRequest();
            BaseConnector.SetLobbyServiceHost(DataManager.Instance.serviceManager.lobbyServiceUrl);
            playerLogin.playerLoginId = playerIdInput.text;
            playerLogin.playerPassword = playerPasswordInput.text;
            playerLogin.appKey = Shell.Data.Configuration.Instance.CurrentAppKeyString;
            loginConnector.SetParam(playerLogin);
            // The host is set before this check; with no URL, HideLoading gives the inputs back
            // and no request is sent.
            if (string.IsNullOrEmpty(DataManager.Instance.serviceManager.lobbyServiceUrl))
            {
                Debug.LogWarning("We're skipping this loginConnector as lobbyServiceUrl is null. If this is Editor mode, please start from first scene.");
                HideLoading();
                return;
            }
            StartCoroutine(loginConnector.Connect());
        }
    }

    private void ResetInfo()
    {
        PlayAudioClip(reset);
        // Reset the text input fields
        playerIdInput.DeactivateInputField();
        playerIdInput.text = "";

        playerPasswordInput.DeactivateInputField();
        playerPasswordInput.text = "";

        // Clears the stored flag and credentials as well as the fields, then turns the toggle off,
        // which also runs ToggleRememberLogin.
        ClearSavedLoginData();

        saveInfoToggleButton.isOn = false;        
    }

    public static void ClearSavedLoginData()
    {
        PlayerPrefs.SetInt("RememberInfo", 0);
        PlayerPrefs.DeleteKey(KEY_PASSWORD);
        PlayerPrefs.DeleteKey(KEY_USERNAME);
        PlayerPrefs.Save();
    }

    #region Web Connection

    /// <summary>
    /// Created on first use and bound to this object as requester, so its results come back through
    /// OnRequestSuccess and OnRequestFailed; its Id tells these results apart from those of other
    /// connectors.
    /// </summary>
    private LoginConnector loginConnector
    {
        get
        {
            if (_loginConnector == null)
            {
                _loginConnector = new LoginConnector();
                _loginConnector.SetRequester(this);
            }
            return _loginConnector;
        }
    }

    private void OnLanguageClick(LocaleCode languageType)
    {
        LanguageManager.Locale = languageType;
        LanguageManager.Instance.ApplyChanges();        
    }          

    public void OnRequestSuccess(string response, string connectorId)
    {
        if (connectorId == loginConnector.Id)
        {
            ProcessLogin(response);
        }
    }

    public void OnRequestFailed(int code, string message, string connectorId)
    {        
        // The locale's timeout text may hold literal "\n" sequences, which are turned into spaces
        // for the one-line pop-up.
        string timeout = LanguageManager.CurrentLocaleData().titleWWWTimeOut;
        timeout = timeout.Replace("\\n", " ");
        if (connectorId == loginConnector.Id)
        {
            // A login failure with no message falls back to the timeout text. Any failure turns
            // the remember toggle off, which deletes the saved password when an ID is present.
            if (string.IsNullOrEmpty(message))  // generalised error message for any wwwError
            {                                  
                message = timeout;
            }
            HideLoading();
            ShowPopUp(true);
            popUpMessage.text = message;
            saveInfoToggleButton.isOn = false;          
        }
        else
        {            
            HideLoading();
            ShowPopUp(true);
            popUpMessage.text = timeout;
        }
    }

    private void ProcessLogin(string response)
    {
        JSONNode jsonData = JSON.Parse(response);
        // Success is read from the body's details.status, not from the transport result; anything
        // other than 200 goes to the error branch.
        int statusCode = jsonData["details"]["status"].AsInt;
        if (statusCode == 200)
        {
            JSONNode tempNode = jsonData["player"]["hasCreatedShortLogin"];
            // A missing hasCreatedShortLogin node means no secondary prompt; only an explicit
            // false requires one.
            isRequiredASecondaryLogin = tempNode != null && !tempNode.AsBool;
            DataManager.Instance.playerName = (string)jsonData["player"]["displayName"];
            DataManager.Instance.playerId = (string)jsonData["player"]["playerId"];
            DataManager.Instance.lobbyToken = (string)jsonData["details"]["token"];
            DataManager.Instance.currencyRate = jsonData["player"]["coinsRate"].AsFloat;
            DataManager.Instance.currencyBalance = jsonData["player"]["fundBalance"].AsDouble;
            DataManager.Instance.currencyName = jsonData["player"]["currency"];
            DataManager.Instance.operatorId = jsonData["player"]["operatorId"];

            bool isNext = true;
            if (isRequiredASecondaryLogin)
            {
                // The secondary prompt replaces the scene load; the player stays on this scene
                // until the handler moves on.
                LoadingIndicatorManager.Hide();
                Debug.Log("prompt the short player name creation");
                secondaryRegistrationHandler.Prompt();
                isNext = false;
            }

            if(isNext)
            {
                // Tweens are cancelled before the scene change so none still point at objects from
                // this scene.
                LeanTween.cancelAll();
                SceneManager.LoadSceneAsync("AppStart");
            }
        }
        else  // error responses
        {
            // Ready the error messages
            int localeIndex = (int)LanguageManager.CurrentLocaleData().localeCode;
            // The current locale's integer code picks the description, so it must be 0 or 1; the
            // error is then shown through OnRequestFailed with the login connector's Id.
            localisedErrorMessages = new string[2] { jsonData["details"]["description"], jsonData["details"]["description_cn"] };

            // Do the show the error
            OnRequestFailed(statusCode, localisedErrorMessages[localeIndex], loginConnector.Id);
        }
    }
    #endregion

    #region ILanguageManager — ChangeLanguage
    public void ChangeLanguage(LanguageData data)
    {
        titlePlayerId.GetComponent<Text>().text = data.titlePlayerId;
        titlePassword.GetComponent<Text>().text = data.titlePassword;
        titleRememberInfo.GetComponent<Text>().text = data.titleRememberInfo;
        titleSubmit.GetComponent<Text>().text = data.titleLogin;
        continueLabel.text = data.titleContinue;

        // After a failed login, a language change also rewrites the pop-up text in the new
        // language.
        if (localisedErrorMessages != null )
            if (localisedErrorMessages.Length != 0)
                popUpMessage.text = localisedErrorMessages[(int)data.localeCode];
    }
    #endregion

    #region Pop-up
    void ClosePopUp()
    {
        PlayBtnSfx();
        // Either way the pop-up closes. The inputs are enabled again only when both fields pass; a
        // failing check shakes the field that needs input.
        if (!CheckPlayerID() || !CheckPlayerPassword())       // if the error display still shows or the login password is null
        {                       
            ShowPopUp(false);
            return;
        }
        else
        {                        
            ShowPopUp(false);
            ActivateLobbyUIComponent(true);            
        }
    }
    #endregion

    #region LoaedIndcatorHandling

    private void ShowLoading()
    {
        screenObject.SetActive(false);
        LoadingIndicatorManager.Show();
    }

    private void HideLoading()
    {
        ActivateLobbyUIComponent(true);
        screenObject.SetActive(true);
        LoadingIndicatorManager.Hide();
    }

    private void ActivateLobbyUIComponent(bool condition)
    {        
        // The button and toggle are only disabled, while the input fields are hidden completely.
        buttonLogin.enabled = condition;
        saveInfoToggleButton.enabled = condition;        
        playerIdInput.gameObject.SetActive(condition);
        playerPasswordInput.gameObject.SetActive(condition);
    }

    #endregion

    void PlayAudioClip(AudioClip clip)
    {
        // Clips play only when sound effects are enabled in the shared sound settings.
        if (ValbeTia.SlotMachine.DataManager.Sound.HasSfx)
            audioSource.PlayOneShot(clip);
    }

}
