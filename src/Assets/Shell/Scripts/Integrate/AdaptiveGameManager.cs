/*
 * Singleton host that the lobby and a running game share: it keeps lobby login URLs and tokens,
 * the selected game's data, and on/off sound, vibration and fullscreen settings in PlayerPrefs. As
 * the IGameHelper, Init stores the game session and the static localization and popup managers,
 * then starts the session with the game token; RequestGameTicket later fetches a fresh token
 * through a login connector whose callbacks pass it to the session. NotifyConnectionError turns
 * error codes into localized popups whose buttons dispatch lobby events or change scene, and scene
 * changes go through SceneLoader by scene name.
 */
using System;
using UnityEngine;
using DrataVik.StarterPack;
using UnityEngine.SceneManagement;
using Shell.Stucture;
using UnityEngine.Events;
using BriveMex;
using BriveMex.Utils;
using Shell;
using Shell.Data;
using Integrate.Tournament;
using BriveMex.Language;

namespace Integrate
{
    /// <summary>
    /// Also the requester for the game login connector, receiving its OnRequestSuccess and
    /// OnRequestFailed callbacks.
    /// </summary>
    public class AdaptiveGameManager : Singleton<AdaptiveGameManager>, IGameHelper, DrataVik.StarterPack.Net.IRequester
    {
        #region System Variables

        GameData currentRunningGameData;

        [HideInInspector]
        public int CurrentGameMode { get; set; }

        public long CurrentGameModeRemainingTime { get; set; }
        public PlayerData loginData = new PlayerData();
        string loginHtmlUrl = string.Empty;
        string loginGameUrl = string.Empty;
        string lobbyServiceToken = string.Empty;
        string loginGameToken = string.Empty;
        string tournamentRawData;
        string currentGameId = string.Empty;
        /// <summary>
        /// Set by Init; the ticket callback and ReloadScene act on it.
        /// </summary>
        IGame currentRunningGameSession;

        #endregion

        /// <summary>
        /// Remembered from AnticipateLoadGameScene and applied to the popup blocker both after the
        /// next scene loads and in Init.
        /// </summary>
        bool showBlackBar = false;
        #region System Methods
        protected override void Awake()
        {
            base.Awake();
            gameObject.tag = "GameMetadata";
        }

        /// <summary>
        /// Anticipates the load game scene. to prepare some needed initializations
        /// </summary>
        public void AnticipateLoadGameScene(bool showBlackBar)
        {
            // The handler removes itself on its first run, so only the next loaded scene gets this
            // setup; two calls before a load subscribe it twice and both copies run on that load.
            SceneManager.sceneLoaded += PostGameSceneLoadedInit;
            this.showBlackBar = showBlackBar;
        }

        /// <summary>
        /// Posts the game scene loaded init.
        /// </summary>
        /// <param name="scene">Scene.</param>
        /// <param name="mode">Mode.</param>
        void PostGameSceneLoadedInit(Scene scene, LoadSceneMode mode)
        {
            AGameHelper.FindAndDestroyIt();
            SceneManager.sceneLoaded -= PostGameSceneLoadedInit;

            if (mPopupManagerHandler != null)
            {
                // The popup manager is null until it is assigned, as Init does, and this step is
                // skipped until then.
                mPopupManagerHandler.SetBlockerActive(showBlackBar);
            }
        }
        #endregion

        #region System Interface Implementation
        /// <summary>
        /// This mechanism that will be called by Game UI prefab to get
        /// the server address used to load ship-able game scene from external link
        /// </summary>
        /// <returns>The game service URL.</returns>
        public string GetGameServiceUrl()
        {
            return LoginGameUrl;
        }

        #endregion

        #region Locale/Language Management

        /// <summary>
        /// Static and assigned in Init; the language and error methods below call it without a null
        /// check, so they need it assigned first.
        /// </summary>
        public static LocalizationManager mLocalizationManagerHandler
        {
            get;
            internal set;
        }

        public void ChangeLanguage(int languageCode)
        {
            // Selects the locale by the int code, then dispatches the change event so listeners
            // refresh.
            mLocalizationManagerHandler.UpdateLocaleWithLocaleCount(languageCode);
            mLocalizationManagerHandler.DispatchLanguageChangedEvent();
        }

        public void ChangeLanguageWithLocaleID(string languageCode)
        {
            mLocalizationManagerHandler.UpdateLocaleWithLocaleId(languageCode);
            mLocalizationManagerHandler.DispatchLanguageChangedEvent();
        }

        #endregion

        #region Error Handling

        public static PopupManager mPopupManagerHandler
        {
            get;
            internal set;
        }

        /// <summary>
        /// Chooses the popup button and what it does in NotifyConnectionError; BackToAppLogin is
        /// handled like DoNothing.
        /// </summary>
        public enum ErrorAction
        {
            DoNothing,
            BackToAppStart,
            BackToAppLogin,
            BlockEverything,
            QuitApps
        }

        /// <summary>
        /// Event types sent through mLobbyEventDispatcherHandler; the error popups here dispatch
        /// error or errorCritical when dismissed.
        /// </summary>
        public enum LobbyEventType
        {
            loginSuccess,
            loginFailed,
            sceneStart,
            sceneEnd,
            gamelistReady,
            logout,

            error,
            errorCritical,
            proxyOpen,
            proxyClose,
            tournamentStart,
            tournamentEnd
        }

        public static EventDispatcher<LobbyEventType> mLobbyEventDispatcherHandler
        {
            get;
            internal set;
        }

        public void NotifyConnectionError(int _code,
                                          string _message,
                                          ErrorAction _action = ErrorAction.DoNothing,
                                          Action _dismissAction = null)
        {
            string newMessage = _message;

            Debug.LogWarning("code: " + _code + ", msg: " + _message);

            // With no caller message the text is looked up by key, e.g. code 404 gives
            // "ErrorCode_404".
            if (string.IsNullOrEmpty(newMessage))
            {
                string key = "ErrorCode_" + _code.ToString();
                newMessage = mLocalizationManagerHandler.GetCurrentErrorString(key);

            }

            // The localized title and code are prefixed only when the code is positive and the
            // caller gave a message, e.g. code 500 with "Timeout" gives title + " 500\nTimeout"; a
            // looked-up message gets no prefix.
            if (_code > 0 && !string.IsNullOrEmpty(_message))
            {
                newMessage = mLocalizationManagerHandler.GetLocaleStrings("ErrorCode_title")[mLocalizationManagerHandler.CurrentLocaleId] +
                           " " + _code + "\n" + newMessage;
            }

			ErrorAction act = _action;
			Action act2 = _dismissAction;
            string okButtonText = string.Empty;

			switch (act)
            {
                case ErrorAction.DoNothing:
                case ErrorAction.BackToAppLogin:
                default:
                    {
                        okButtonText = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_okay");
                        okButtonText = string.IsNullOrEmpty(okButtonText) ? "ok" : okButtonText;

						// The dismiss callback runs the caller's action first, then dispatches
						// error; a null _dismissAction still works, since += on a null delegate
						// yields just the lambda.
						act2 += () =>
                        {
                            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.error);
                        };

                        mPopupManagerHandler.ShowPopup(newMessage, okButtonText, act2);
                        break;
                    }
                case ErrorAction.BackToAppStart:
                    {
                        okButtonText = mLocalizationManagerHandler.GetCurrentLocaleStrings("general_retry");
                        okButtonText = string.IsNullOrEmpty(okButtonText) ? "retry" : okButtonText;
                        // Retry runs the caller's action, goes to AppStart, then dispatches
                        // errorCritical, in that order.
                        act2 += GoToAppStart;
                        act2 += () =>
                        {
                            mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.errorCritical);
                        };

                        mPopupManagerHandler.ShowPopup(newMessage, okButtonText, act2);
						break;
					}
				case ErrorAction.BlockEverything:
					{
                        // Only the message is passed, with no button text or dismiss action.
                        mPopupManagerHandler.ShowPopup(newMessage);
                        break;
                    }
                case ErrorAction.QuitApps:
                    {
                        // Button text is fixed and not localized; dismissing runs the caller's
                        // action, then quits.
                        okButtonText = "Quit";
                        act2 += Application.Quit;
                        mPopupManagerHandler.ShowPopup(newMessage, okButtonText, act2);
                        break;
                    }
            }

            Debug.LogFormat("<color=red>Calling Error Code : {0} System Error Message {1} </color>", _code.ToString(), _message);
        }

        void GoToAppStart()
        {
            SceneLoader.ChangeScene("AppStart");
        }

        #endregion

        #region graphic resources fix
        /// <summary>
        /// Call and apply original shader once again
        /// </summary>
        public void FixShaders()
        {
            int count = 0;
            // Walks every active GameObject and all its children, inactive ones included, so a
            // renderer under several ancestors is processed once per ancestor and the count
            // includes repeats.
            GameObject[] allGO = FindObjectsOfType<GameObject>();

            foreach (GameObject go in allGO)
            {
                //get color materials
                foreach (Renderer ren in go.GetComponentsInChildren<Renderer>(true))
                {
                    Material[] mats = ren.sharedMaterials;
                    string[] names = new string[mats.Length];
                    for (int i = 0; i < mats.Length; ++i)
                    {
                        if (mats[i] == null)
                            continue;
                        names[i] = mats[i].shader.name;
                        // Looking the shader up again by its own name and assigning it changes the
                        // shared material, so every user of that material gets the re-found
                        // shader.
                        mats[i].shader = Shader.Find(names[i]);
                        count++;
                    }
                }

                //get texts
                foreach (TMPro.TextMeshProUGUI txt in go.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true))
                {
                    // Same treatment for TextMeshPro font materials.
                    Material[] mats = txt.fontSharedMaterials;
                    string[] names = new string[mats.Length];
                    for (int i = 0; i < mats.Length; ++i)
                    {
                        if (mats[i] == null)
                            continue;
                        names[i] = mats[i].shader.name;
                        mats[i].shader = Shader.Find(names[i]);
                        count++;
                    }
                }
            }

            string s = "Burrrrp.. end of re-applying shaders, this is labourous work, for {0} works.";
            s = string.Format(s, count);
            Debug.Log("<color=lime>" + s + "</color>");
        }
        #endregion

        #region sound/vibrate/full screen setting all saved in gameplayer pref
        /// <summary>
        /// Stores each flag as the text of a bool, defaulting to "true" when unset; bool.Parse
        /// throws if the stored text is not a bool.
        /// </summary>
        public class SettingSystem
        {
            public bool IsFullScreen
            {
                set
                {
                    PlayerPrefs.SetString(KEY_FULLSCREEN_MODE, value.ToString());
                    // Saved at once so the setting survives a quit.
                    PlayerPrefs.Save();
                }
                get
                {
                    return bool.Parse(PlayerPrefs.GetString(KEY_FULLSCREEN_MODE, "true"));
                }
            }

            public bool Vibration
            {
                set
                {
                    PlayerPrefs.SetString(KEY_VIBRATION, value.ToString());
                    PlayerPrefs.Save();
                }
                get
                {
                    return bool.Parse(PlayerPrefs.GetString(KEY_VIBRATION, "true"));
                }
            }
        }

        const string KEY_MUSIC_VOLUME = "volumeMusic";
        const string KEY_SFX_VOLUME = "sfxVolume";

        const string KEY_FULLSCREEN_MODE = "fullScreen";
        const string KEY_VIBRATION = "vibration";

        /// <summary>
        /// Neither wrapper keeps values itself; every read goes to PlayerPrefs.
        /// </summary>
        SettingSystem settingSystem = new SettingSystem();
        SoundSystem soundSystem = new SoundSystem();

        public SoundSystem Sound
        {
            get
            {
                return soundSystem;
            }
            private set { }
        }

        public bool GetVibrationOn()
        {
            return settingSystem.Vibration;
        }

        public void SetVibrationOn(bool toOn)
        {
            settingSystem.Vibration = toOn;
        }

        public float GetMusicVolume()
        {
            // Volume is binary here: 1 when on, 0 when off, from the stored mode.
            return soundSystem.HasMusic ? 1 : 0;
        }

        public float GetSfxVolume()
        {
            return soundSystem.HasSfx ? 1 : 0;
        }

        public void SetMusicVolume(float musicValue)
        {
            // Any positive value turns music on, e.g. 0.2 stores true and GetMusicVolume then
            // returns 1; zero or less turns it off.
            soundSystem.HasMusic = musicValue > 0;
        }

        public void SetSfxVolume(float sfxValue)
        {
            soundSystem.HasSfx = sfxValue > 0;
        }

        public bool GetFullScreen()
        {
            return settingSystem.IsFullScreen;
        }

        public void SetFullScreen(bool isFull)
        {

            if (isFull)
            {
                // Fullscreen uses the monitor's current resolution and windowed mode is fixed at
                // 1024x576; the flag is stored after the resolution request.
                float widthWindows = Screen.currentResolution.width;
                float heightWindows = Screen.currentResolution.height;
                Screen.SetResolution((int)widthWindows, (int)heightWindows, true);
            }
            else
            {
                Screen.SetResolution(1024, 576, false);
            }

            settingSystem.IsFullScreen = isFull;

            Debug.Log("Is current full screen ??: " + settingSystem.IsFullScreen);
        }

		/// <summary>
		/// The getter reports only autorotateToPortrait. Setting true allows only the two portrait
		/// rotations and forces Portrait; false allows only the landscape rotations, sets an
		/// orientation from the device, then switches to AutoRotation.
		/// </summary>
		public static bool SwitchToPortrait
		{
			get
			{
				return Screen.autorotateToPortrait;
			}
			set
			{
				Screen.autorotateToPortrait = value;
				Screen.autorotateToPortraitUpsideDown = value;
				Screen.autorotateToLandscapeLeft = !value;
				Screen.autorotateToLandscapeRight = !value;
				Screen.orientation = value ? ScreenOrientation.Portrait : DeviceOrientationToScreenOrientation(Input.deviceOrientation);
				if (value == false)
				{
					Screen.orientation = ScreenOrientation.AutoRotation;
				}
			}
		}

		/// <summary>
		/// Portrait, upside-down and any other device state give Landscape; landscape states depend
		/// on the autorotate flags, so with both landscape flags on LandscapeLeft gives Landscape
		/// and LandscapeRight gives LandscapeRight.
		/// </summary>
		static ScreenOrientation DeviceOrientationToScreenOrientation(DeviceOrientation deviceOrientation)
		{
			switch (deviceOrientation)
			{
				case DeviceOrientation.Portrait:
					{
						return ScreenOrientation.Landscape;
					}
				case DeviceOrientation.PortraitUpsideDown:
					{
						return ScreenOrientation.Landscape;
					}
				case DeviceOrientation.LandscapeLeft:
					{
						return Screen.autorotateToLandscapeLeft ? ScreenOrientation.Landscape : ScreenOrientation.LandscapeLeft;
					}
				case DeviceOrientation.LandscapeRight:
					{
						return Screen.autorotateToLandscapeRight ? ScreenOrientation.LandscapeRight : ScreenOrientation.Landscape;
					}
			}
			return ScreenOrientation.Landscape;
		}

        #endregion

        /// <summary>
        /// Read by BaseHtmlController when it starts under the lobby manager.
        /// </summary>
        public string LoginHtmlUrl
        {
            get
            {
                return loginHtmlUrl;
            }

            set
            {
                loginHtmlUrl = value;
            }
        }

        /// <summary>
        /// Also returned by GetGameServiceUrl.
        /// </summary>
        public string LoginGameUrl
        {
            get
            {
                return loginGameUrl;
            }
            set
            {
                loginGameUrl = value;
            }
        }

        /// <summary>
        /// Passed as the lobby session token when RequestGameTicket builds its login request.
        /// </summary>
        public string LobbyServiceToken
        {
            get
            {
                return lobbyServiceToken;
            }
            set
            {
                lobbyServiceToken = value;
            }
        }

        /// <summary>
        /// Given to the session in Init and replaced by each successful ticket reply; ReloadScene
        /// clears it.
        /// </summary>
        public string LoginGameToken
        {
            get
            {
                return loginGameToken;
            }
            set
            {
                loginGameToken = value;
            }
        }

        /// <summary>
        /// Changes only through the CurrentRunningGameData setter.
        /// </summary>
        public string CurrentGameId
        {
            get
            {
                return currentGameId;
            }
        }

        public GameData CurrentRunningGameData
        {
            get
            {
                return currentRunningGameData;
            }

            set
            {
                // The value must not be null: its gameId is copied at once and becomes the id in
                // ticket requests.
                currentRunningGameData = value;
                currentGameId = currentRunningGameData.gameId;
            }
        }

        public string TournamentRawData
        {
            get
            {
                return tournamentRawData;
            }

            set
            {
                tournamentRawData = value;
            }
        }

		#region IGameHelper

        /// <summary>
        /// Sets the shared static managers, reapplies the popup blocker and keeps the session, then
        /// starts it with status 200, the token, on/off volumes, language and environment codes;
        /// with no game token the session is stored but not initialized.
        /// </summary>
        public void Init(string gameId, IGame game)
		{
            mLocalizationManagerHandler = LocalizationManager.Instance;
			mPopupManagerHandler = PopupManager.GetPopupResourcesInstance();
            if (mPopupManagerHandler != null)
            {
                mPopupManagerHandler.SetBlockerActive(showBlackBar);
            }
            currentRunningGameSession = game;

			if (!string.IsNullOrEmpty(loginGameToken))
			{
                currentRunningGameSession.OnInitialize(200,
                                                       loginGameToken,
                                                       GetMusicVolume(),
                                                       GetSfxVolume(),
                                                       GetLanguageCode(),
                                                       EnvironmentCode());
			}
			else
			{
				Debug.LogError("Adaptive Game manager init failed!");
			}
        }

        /// <summary>The running game's new ticket (its socket timed out or was refused): the lobby service's game login for the
        /// lobby session; the host keeps it and hands it to the game.</summary>
        public void RequestGameTicket()
        {
            // The connector gets this object as requester, so its reply comes back through
            // OnRequestSuccess or OnRequestFailed below.
            var gameLogin = new ValbeTia.Arcade.MonkeyKing.GameLoginConnector();
            gameLogin.SetRequester(this);
            gameLogin.SetGameData(lobbyServiceToken, currentGameId, null, (int)Configuration.Instance.ClientPlatform);
            // Runs as a coroutine on this MonoBehaviour, so destroying the manager stops it.
            StartCoroutine(gameLogin.Connect());
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
            SimpleJSON.JSONNode reply = SimpleJSON.JSON.Parse(response);
            // A reply counts as success only when details.status is 200; otherwise its description
            // and status go to the error popup and the token stays unchanged.
            int code = reply["details"]["status"].AsInt;
            if (code != 200)
            {
                ReportError(code, reply["details"]["description"], currentGameId);
                return;
            }
            // The new token is stored before the session gets it, so a later Init also uses it.
            loginGameToken = reply["gameLogin"]["gameToken"];
            currentRunningGameSession.OnNewTicketArrived(code, loginGameToken);
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            // Transport failures take the same DoNothing popup path as a non-200 reply.
            ReportError(code, message, currentGameId);
        }

        public int EnvironmentCode()
        {
            return (int)Configuration.Instance.CurrentEnvironment;
        }

        public void BackToAppStart()
        {
            SceneLoader.ChangeScene("AppStart");
        }


        public string GetGameIdFromLobby()
        {
            return currentGameId;
        }

        public int GetLanguageCode()
        {
            // The locale enum's numeric value is sent to the game as its language code.
            return (int)mLocalizationManagerHandler.CurrentLocale;
        }

        public void ReportError(int code, string message, string gameId)
        {
            // Reports with the default DoNothing action, showing an OK popup that dispatches
            // error.
            NotifyConnectionError(code, message);
        }

        public void BackToLobby()
        {
            SceneLoader.ChangeScene("AppLobby");
        }

        public void ReloadScene()
        {
	        // The session is cleaned up, the game token cleared and the active scene reloaded by
	        // name; the token must be set again before Init initializes a session.
	        if(currentRunningGameSession != null)
	            currentRunningGameSession.OnCleanup();

            loginGameToken = "";
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }

        #endregion

    }

    /// <summary>
    /// Music and sfx on/off flags kept in PlayerPrefs; every set saves and raises the static
    /// OnSoundSettingChanged with both current values, so its listeners hear changes made through
    /// any instance.
    /// </summary>
    public class SoundSystem
    {
        public delegate void SoundSettingChanged(bool hasMusic, bool hasSfx);
        public static event SoundSettingChanged OnSoundSettingChanged;

        public const string KEY_MUSIC_MODE = "musicMode";
        public const string KEY_SFX_MODE = "sfxmode";

        void DispatchEvent()
        {
            if (OnSoundSettingChanged != null)
            {
                // Both values are read back from PlayerPrefs, so listeners see the stored state
                // after the change.
                OnSoundSettingChanged(HasMusic, HasSfx);
            }
        }

        public bool HasMusic
        {
            get
            {
                return bool.Parse(PlayerPrefs.GetString(KEY_MUSIC_MODE, "true"));
            }
            set
            {
                PlayerPrefs.SetString(KEY_MUSIC_MODE, value.ToString());
                PlayerPrefs.Save();
                DispatchEvent();
            }
        }

        public bool HasSfx
        {
            get
            {
                return bool.Parse(PlayerPrefs.GetString(KEY_SFX_MODE, "true"));
            }
            set
            {
                PlayerPrefs.SetString(KEY_SFX_MODE, value.ToString());
                PlayerPrefs.Save();
                DispatchEvent();
            }
        }
    }

    public class PlayerData
    {
        public string playerName;
        public double coinBalance;
        public float coinRate = 1;
        public string currency = "";
    }

    public class RequestGameLogin
    {
        public string token;
        public string gameId;
        public int clientType;
        public string opId;
        public string lang;
        public bool isNativeClient;
    }

    /// <summary>
    /// Serializable so scene and prefab can be set in the inspector while staying private to code.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public string gameId = string.Empty;
        [SerializeField] string scene;
        [SerializeField] string prefab;
        public bool isVertical;

        public string Scene
        {
            get
            {
                // Only the text before the first comma is returned, e.g. "Slots,Bonus" gives
                // "Slots"; text with no comma is returned whole.
                return this.scene.Split(',')[0];
            }

            set
            {
                this.scene = value;
            }
        }
    }
}
