/*
 * Runs the startup check that decides whether the app goes to the login scene, the lobby scene, a
 * maintenance screen or an update popup. Awake resets DataManager and gathers references before
 * Start uses them. Start registers for language changes, starts the animated connecting label and
 * sends the version request. Both connectors report back to OnRequestSuccess and OnRequestFailed,
 * which tell them apart by connector Id. The status request is sent only after a version response
 * that is not offline. Only a status response with no maintenance reaches the update check, which
 * is handed LoginProcess to pick the next scene.
 */
using DG.Tweening;
using Integrate;
using DrataVik.StarterPack;
using Shell.Data;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Net;
using ValbeTia.Net.LobbyService;
using ValbeTia.Net.MobileService;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia
{
    /// <summary>
    /// App start manager.
    ///
    /// Why created?
    /// Manipulate loading sequence when the game has just started
    /// before switching into the Lobby scene.
    ///
    /// </summary>
    public class AppStartManager : MonoBehaviour , ILanguageManager, DrataVik.StarterPack.Net.IRequester {

        [SerializeField]
        private bool debugPlayThisSceneOnly;

        string defaultTitleConnectionMessage;



		/// <summary>
		/// Animates trailing dots on a label with a repeating LeanTween call; targetTextMesh is set
		/// in code from targetText, not in the Inspector.
		/// </summary>
		[System.Serializable]
		public class AnimateDots{
			int dotCounts = 0;
			string defaultText;
            [HideInInspector]
            public Text targetTextMesh;

            int tween;



            public void Init(string defaultText)
            {
                this.defaultText = defaultText;

                // Cancels any earlier repeating call by its stored id, so calling Init again does
                // not stack two animations on one label.
                LeanTween.cancel(tween);

                tween= LeanTween.delayedCall(targetTextMesh.gameObject, repeatRate, () =>
                {
                    AnimateDotsMessage();
                }).setRepeat(-1).id;
            }

			/// <summary>
			/// The counter runs 1, 2, 3, 0 and dots is cleared at 3, so after the first pass the
			/// label shows the default text with one, two, three, then four dots. The text passed
			/// to Init is fixed: changing the language later does not change what each tick writes.
			/// </summary>
			void AnimateDotsMessage(){
				dotCounts = ++dotCounts%4;
				if(dotCounts == 3){
					dots = string.Empty;
				}else{
					dots+=".";
				}	

                if(targetTextMesh != null)
                    targetTextMesh.text = defaultText+"."+dots;
            }

			string dots = string.Empty;
			public float repeatRate =0.1f;
		}

		public AnimateDots animateDot;
        public Text targetText;

        VersionConnector versionCon;

        PlayerServiceStatusConnector statusCon;

		[Space(5f)]public GameObject logoObj;

        public GameObject maintenanceWin;
		public Text maintenanceMsg;

        private bool isMobileServiceOffline;

        string versionResponse;

        UpdateVersionManager updater;

        AGameHelper gameHelper;

		void Awake()
		{
			Environment environmentCode = Configuration.Instance.CurrentEnvironment;

            DataManager.Instance.Reset();
            DataManager.Instance.AssignEnvironmentCode(environmentCode);

            // Assigning the property to itself runs its setter with the current value.
            Configuration.Instance.CurrentAppKey = Configuration.Instance.CurrentAppKey;

            updater = FindObjectOfType<UpdateVersionManager>();

			animateDot.targetTextMesh = targetText;

            AdaptiveGameManager.SwitchToPortrait = false;

            gameHelper = AGameHelper.FindGameHelper();

        }

        void Start ()
        {

			LanguageManager.Register(this);

            // defaultTitleConnectionMessage holds only what ChangeLanguage has stored before this
            // call, so the animation uses that text.
            animateDot.Init(defaultTitleConnectionMessage);

            LanguageManager.Instance.ApplyChanges();

			maintenanceWin.SetActive(false);

            //send version
            versionCon = new VersionConnector();
            versionCon.SetRequester(this);
            versionCon.RequestLobbyInfo = true;


            //send maintenance
            statusCon = new PlayerServiceStatusConnector();
            statusCon.SetRequester(this);
            StartCoroutine(versionCon.Connect());
        }

        public void ChangeLanguage(LanguageData data)
        {
            defaultTitleConnectionMessage = data.titleConnection;
            targetText.text = defaultTitleConnectionMessage;
        }

        /// <summary>
        /// versionResponse is kept so the update check can read it after the status request
        /// returns.
        /// </summary>
        public void OnRequestSuccess(string response, string connectorId)
        {
            JSONNode json = JSON.Parse(response);
            if (connectorId == versionCon.Id)
            {
                versionResponse = response;

                isMobileServiceOffline = json["version"]["isOffline"].AsBool;
                if (isMobileServiceOffline)
                {
                    ShowMaintenanceScreen();
                }
                else
                {
                    StartCoroutine(statusCon.Connect());
                }
            }
            else if (connectorId == statusCon.Id)
            {
                try
                {
                    JSONNode node = json["maintenance"][0]["isMaintenance"];
                    // A missing isMaintenance field counts as maintenance, so the app does not go
                    // on without a clear answer.
                    bool isMaintenance = true;
                    if (node != null)
                    {
                        isMaintenance = node.AsBool;
                    }
                    DataManager.Instance.isMaintenanceForSecondaryLogin = json["maintenance"][0]["secondaryNameMaintenance"].AsBool;
                    // Maintenance holds if either the status flag or the offline flag from the
                    // version response is set.
                    DataManager.Instance.isMaintenance = (isMaintenance || isMobileServiceOffline);

                    ShowMaintenanceScreen(DataManager.Instance.isMaintenance);
                }
                catch (System.Exception ex)
                {
                    // A response that cannot be read marks maintenance and is reported as a code
                    // 500 failure with a fixed message.
                    Debug.LogError("Server returns unexpected response\n" + ex.Message);
                    DataManager.Instance.isMaintenance = true;

                    OnRequestFailed(500, "Lobby Middleware return invalid response! \nPlease report to customer service.", statusCon.Id);
                }
            }
        }

        /// <summary>
        /// The localized failure text is a format string whose placeholder takes the message;
        /// connectorId is not used.
        /// </summary>
        public void OnRequestFailed(int code, string message, string connectorId)
        {
            string msg = string.Format(LanguageManager.CurrentLocaleData().errorM801_Connection_Failure,message);

            gameHelper.ReportError(code, msg, "-1");
        }

        private void ShowMaintenanceScreen(bool show = true)
        {
            if (show)
            {
                logoObj.SetActive(false);

                // Strips each literal backslash-n pair from the localized title rather than
                // turning it into a line break.
                string message = LanguageManager.CurrentLocaleData().titleMaintenance.Replace("\\n", "");
                maintenanceMsg.text = message;

				maintenanceWin.SetActive(true);
            }
            else
            {
                // Reached only when maintenance is off; the popup is shown only if the version
                // check says an update is needed.
                if (versionCon.IsUpdateNeeded(versionResponse, LoginProcess))
                {
                    updater.ShowUpdatePopup(versionCon.UpdateUrl, versionCon.LatestVersion);
                }
            }
        }

        private void LoginProcess()
        {
            // A null or empty lobby token sends the player to AppLogin, otherwise to AppLobby.
            SceneManager.LoadSceneAsync(string.IsNullOrEmpty(DataManager.Instance.lobbyToken) ? "AppLogin" : "AppLobby");
        }
    }
}
