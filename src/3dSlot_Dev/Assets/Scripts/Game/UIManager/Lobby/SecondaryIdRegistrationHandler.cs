/*
 * Runs a lobby prompt where the player picks a secondary login name. The register button opens a
 * confirmation window. Confirming sends the name through a PlayerSecondaryLoginConnector, whose
 * result comes back through OnRequestSuccess or OnRequestFailed, and a success or Skip loads the
 * AppLobby scene. The panel starts hidden through its CanvasGroup and is shown by Prompt.
 * ChangeLanguage is registered with LanguageManager in Awake; it relabels the UI, restarts the
 * loading-dots animation and re-picks any stored server error text for the new locale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Net.LobbyService;
using DrataVik.StarterPack.Net;
using System;
using SimpleJSON;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class SecondaryIdRegistrationHandler : MonoBehaviour, IRequester, ILanguageManager
    {
        [SerializeField]
        private InputField txtPlayerId;
        [SerializeField]
        private Button btnRegister;
        [SerializeField]
        private Button btnSkip;
        [SerializeField]
        private Button btnConfirmOk;
        [SerializeField]
        private Button btnConfirmCancel;
        [SerializeField]
        private GameObject confirmationWin;
        /// <summary>
        /// colorSuccess tints the status text only for a status-200 response; colorError is set by
        /// Reset and by every failure.
        /// </summary>
        [SerializeField]
        private Color colorSuccess, colorError;

        private PlayerSecondaryLoginConnector playerShortLoginConnector;
        private CanvasGroup thisCanvasGroup;

        [SerializeField]
        private Text targetTextForDotsAnimation;

        /// <summary>
        /// Keeps a label cycling through one to three trailing dots by re-running
        /// AnimateDotsMessage every repeatRate seconds on a repeating LeanTween call.
        /// </summary>
        [Serializable]
        public class AnimateDots
        {
            private int dotCounts;
            private string defaultText;

            [HideInInspector]
            public Text targetTextMesh;
            public float repeatRate = 0.1f;

            private string dots = string.Empty;
            private int tween;

            public void Init(string defaultText)
            {
                this.defaultText = defaultText;

                // Cancelling the stored tween id first keeps repeated Init calls, from Start and
                // from each ChangeLanguage, from stacking several dot loops on one label.
                LeanTween.cancel(tween);

                // setRepeat(-1) makes the delayed call repeat without end; its id is kept so the
                // next Init can cancel it.
                tween = LeanTween.delayedCall(repeatRate, () => {
                    AnimateDotsMessage();
                }).setRepeat(-1).id;
            }

            private void AnimateDotsMessage()
            {
                // Starting from zero, ticks give dotCounts 1, 2, 3, 0 with dots ".", "..", "",
                // ".", so with the extra "." the label reads "loading..", "loading...",
                // "loading.", "loading.." and repeats.
                dotCounts = (dotCounts + 1) % 4;
                if (dotCounts == 3)
                {
                    dots = string.Empty;
                }
                else
                    dots += ".";

                // Ticks that run before targetTextMesh is assigned advance only the counters.
                if (targetTextMesh != null)
                {
                    targetTextMesh.text = defaultText + "." + dots;
                }
            }
        }

        [Header("Localization")]
        [SerializeField]
        private Text placeHolderSecondaryLogin;
        [SerializeField]
        private Text txtForButtonRegister;
        [SerializeField]
        private Text txtForButtonSkip;
        [SerializeField]
        private Text txtStatus;
        [SerializeField]
        private Text txtInfo;
        [SerializeField]
        private Text txtOkButton;
        [SerializeField]
        private Text txtCancelButton;
        [SerializeField]
        private Text txtInstruction;
        [SerializeField]
        private Text txtConfirmation;
        [SerializeField]
        private Text txtConfirmName;
        [SerializeField]
        private Text txtConfirmDes;

        AnimateDots animateDots = new AnimateDots();
        string dotLoadingText = "loading";
        /// <summary>
        /// Server error descriptions from the last rejected response, one per locale, kept so
        /// ChangeLanguage can show the same error in the new language.
        /// </summary>
        private string[] localisedErrorMessages;

        /// <summary>
        /// Stays -1 until the first response arrives, then holds the last status from either
        /// callback.
        /// </summary>
        int statusCode = -1;

        void Awake()
        {
            LanguageManager.Register(this);

            // Reset uses thisCanvasGroup, so GetComponent has to run before it.
            thisCanvasGroup = GetComponent<CanvasGroup>();
            Reset();
            playerShortLoginConnector = new PlayerSecondaryLoginConnector();
            // Makes the connector report results back to this object's OnRequestSuccess and
            // OnRequestFailed.
            playerShortLoginConnector.SetRequester(this);
        }

        void Start()
        {
            animateDots.Init(dotLoadingText);
            animateDots.targetTextMesh = targetTextForDotsAnimation;
        }

        void OnEnable()
        {
            // Listeners are added on enable and removed on disable, so disabling and re-enabling
            // the panel does not attach them twice.
            btnRegister.onClick.AddListener(RegisterPlayerShortLogin);
            // Any edit to the name clears the status message; the new text itself is not used.
            txtPlayerId.onValueChanged.AddListener(ResetStatus);
            btnConfirmCancel.onClick.AddListener(CancelRegister);
            btnConfirmOk.onClick.AddListener(ConfirmRegister);
            btnSkip.onClick.AddListener(SkipCreateShortLogin);
        }

        void OnDisable()
        {
            btnRegister.onClick.RemoveAllListeners();
            btnConfirmCancel.onClick.RemoveAllListeners();
            btnConfirmOk.onClick.RemoveAllListeners();
            btnSkip.onClick.RemoveAllListeners();
            txtPlayerId.onValueChanged.RemoveAllListeners();
        }

        void Reset()
        {
            thisCanvasGroup.alpha = 0f;
            thisCanvasGroup.interactable = false;
            thisCanvasGroup.blocksRaycasts = false;
            txtStatus.color = colorError;
            btnRegister.enabled = true;
            ResetStatus(string.Empty);
        }

        void ResetStatus(string text)
        {
            txtStatus.text = string.Empty;
        }

        //CALL THIS WHEN CLICK THE REGISTER BUTTON
        public void RegisterPlayerShortLogin()
        {
            // Shows the typed name, padded with a space on each side, inside the confirmation
            // window.
            txtConfirmName.text = string.Format(" {0} ", txtPlayerId.text);

            confirmationWin.SetActive(true);
            // The input is locked and the register button hidden while the confirmation is open;
            // CancelRegister and OnRequestFailed undo both.
            txtPlayerId.enabled = false;
            btnRegister.gameObject.SetActive(false);
        }

        void SkipCreateShortLogin()
        {
            StartCoroutine(LoadLobbyScene(0.1f));
        }

        void ConfirmRegister()
        {
            confirmationWin.SetActive(false);

            PlayerSecondaryLoginConnector.RequestData requestData = new PlayerSecondaryLoginConnector.RequestData();
            // The field is disabled since RegisterPlayerShortLogin, so the name sent matches the
            // one shown for confirmation.
            requestData.username = txtPlayerId.text;

            playerShortLoginConnector.SetRequest(requestData);
            // The request runs as a coroutine on this MonoBehaviour; its outcome arrives through
            // the IRequester callbacks.
            StartCoroutine(playerShortLoginConnector.Connect());
        }

        void CancelRegister()
        {
            confirmationWin.SetActive(false);
            txtPlayerId.enabled = true;
            btnRegister.gameObject.SetActive(true);
        }

        void ShowRegistrationSuccessful()
        {
        }

        //CALL THIS WHEN YOU WANT TO SHOW THIS PROMPT
        public void Prompt()
        {
            // Reverses the hiding done in Reset, making the panel visible and able to take clicks.
            thisCanvasGroup.alpha = 1f;
            thisCanvasGroup.interactable = true;
            thisCanvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Code 200 gives the success string; any other code, for example 409, gives "(409) "
        /// followed by the generic error text.
        /// </summary>
        private string LocalizeStatusMessage(int code = 200)
        {
            string message = string.Empty;

            if (code == 200)
            {
                message = LanguageManager.CurrentLocaleData().secondaryLoginSuccessful;
            }
            else
            {
                message = "("+code+") " + LanguageManager.CurrentLocaleData().secondaryLoginErrorGeneric;
            }
            return message;
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
            // A delivered response still carries its own result in details.status, and only 200
            // counts as registered.
            JSONNode node = JSON.Parse(response);
            statusCode = node["details"]["status"].AsInt;

            if (statusCode == 200)
            {
                Debug.Log("ready to load the lobby scene in x seconds.");
                txtStatus.color = colorSuccess;
                txtStatus.text = LocalizeStatusMessage();
                btnRegister.gameObject.SetActive(false);
                // On success the input stays disabled and the lobby loads after five seconds.
                StartCoroutine(LoadLobbyScene(5.0f));
            }
            else
            {
                int localeId = (int)LanguageManager.CurrentLocaleData().localeCode;
                // The array order sets the locale mapping: description at index 0 and
                // description_cn at index 1, indexed by the current localeCode.
                localisedErrorMessages = new string[] {
                node["details"]["description"],
                node["details"]["description_cn"]
            };
                // Rejections go through the same path as transport failures, so both show the
                // message and re-enable the form.
                OnRequestFailed(statusCode, localisedErrorMessages[localeId], playerShortLoginConnector.Id);
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            statusCode = code;

            txtStatus.color = colorError;
            txtStatus.text = message;

            Debug.Log("response::" + message);
            // Re-enabling the field and register button lets the player try another name.
            txtPlayerId.enabled = true;
            btnRegister.gameObject.SetActive(true);
        }

        IEnumerator LoadLobbyScene(float delay = 0.0f)
        {
            yield return new WaitForSeconds(delay);
            // The scene is loaded by name after the delay; the async operation is not awaited.
            SceneManager.LoadSceneAsync("AppLobby");
        }

        //sets up the language for this prompt
        public void ChangeLanguage(LanguageData data)
        {
            placeHolderSecondaryLogin.text = data.secondaryLogin_calmebex;
            txtInfo.text = data.secondaryLoginInfo_calmebex;
            txtInstruction.text = data.secondaryLoginInstruction_calmebex;
            txtForButtonRegister.text = data.secondaryLoginCreate;
            txtConfirmDes.text = data.secondaryLoginConfirmationDes;
            txtForButtonSkip.text = data.titleSkip;
            txtOkButton.text = data.titleOkay;
            txtCancelButton.text = data.titleCancel;
            dotLoadingText = data.titleLoading;
            txtConfirmation.text = data.secondaryLoginConfirmation;

            // Restarts the dot animation so it uses the newly translated loading word.
            animateDots.Init(dotLoadingText);

            // Only after a server rejection has stored messages does the status text switch to
            // that error's description in the new locale.
            if (localisedErrorMessages != null && localisedErrorMessages.Length > 0)
            {
                txtStatus.text = localisedErrorMessages[(int) data.localeCode];
            }
        }
    }
}
