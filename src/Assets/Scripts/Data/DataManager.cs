using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ValbeTia.Net.MobileService;
using ValbeTia.Utils;
using DrataVik.StarterPack;
using System;


namespace ValbeTia.SlotMachine
{
    public class DataManager : DrataVik.StarterPack.AGameHelper
    {

        #region SETTING VARIABLES
        public const string KEY_MUSIC_VOLUME = "volumeMusic";
        public const string KEY_SFX_VOLUME = "sfxVolume";
        public const string KEY_FULLSCREEN_MODE = "fullScreen";
        public const string KEY_VIBRATION = "vibration";
        #endregion

        #region EDITOR_OPTION
        [Header("Editor Option for Developers")]
        public bool skipDownload;
        public bool ignoreVersion;
        public bool useMobileGameList;

        [SerializeField]
        private bool launchEditorScene = false;
        [Tooltip("Jump to the first scene to get complete flow when start from lobby scene")]
        [SerializeField]
        private bool alwaysAppStart = false;
        [Tooltip("launch the SDK Scene in editor to test the integration flow. required LAUNCH_EDITOR_SCENE = true")]
        public bool addSDKSceneTest;
        #endregion


        #region PUBLIC_VARIABLES
        public bool IsLaunchEditorScene
        {
            get
            {
#if UNITY_EDITOR
                return launchEditorScene;
#else
                return false;
#endif
            }
        }
        public bool IsUsingAppStartScene
        {
            get
            {
#if UNITY_EDITOR
                return alwaysAppStart;
#else
                return false;
#endif
            }
        }
        public const string GAMEOBJECT_NAME = "_DataManagerGameHelper";
        public static bool hasGoneThroughGameLobby = false;
        public static bool isReadyAutoLogin = true;

        [Space(10)]
        public GameServicesManager serviceManager;

        [Space(10f)]
        [Header("Music & Sound")]
        [SerializeField]
        private SoundSystem sound;
        [Header("Game Setting")]
        [SerializeField]
        private SettingSystem setting;
        [Header("Player Information")]
        public string playerName = "-";
        public float musicVolume;
        public float sfxVolume;
        public long totalCoins;

        public string currencyName;
        public float currencyRate;
        public double currencyBalance;

        [Header("Game Flags")]
        public bool isFreshLogin;

        [Header("Server Data")]
        [ReadOnly]
        public string themeId;
        [ReadOnly]
        public List<string> specialEventIds;
        public bool isMaintenance;
		public bool isMaintenanceForSecondaryLogin;
        #endregion


        #region CLASSES

        [Serializable]
        public class SoundSystem
        {
            public const string KEY_MUSIC_MODE = "musicMode";
            public const string KEY_SFX_MODE = "sfxmode";

            public delegate void SoundSettingChanged(bool hasMusic, bool hasSfx);
            public static event SoundSettingChanged OnSoundSettingChanged;

            private void DispatchEvent()
            {
                if (OnSoundSettingChanged != null)
                {
                    OnSoundSettingChanged( HasMusic, HasSfx );
                }
            }

            public bool HasMusic
            {
                get { return bool.Parse(PlayerPrefs.GetString(KEY_MUSIC_MODE, "true")); }
                set
                {
                    PlayerPrefs.SetString(KEY_MUSIC_MODE, value.ToString());
                    PlayerPrefs.Save();
                    DispatchEvent();
                }
            }

            public bool HasSfx
            {
                get { return bool.Parse(PlayerPrefs.GetString(KEY_SFX_MODE, "true")); }
                set
                {
                    PlayerPrefs.SetString(KEY_SFX_MODE, value.ToString());
                    PlayerPrefs.Save();
                    DispatchEvent();
                }
            }
        }

        [Serializable]
        public class SettingSystem
        {
            public bool IsFullScreen
            {
                get { return bool.Parse(PlayerPrefs.GetString(DataManager.KEY_FULLSCREEN_MODE, "true")); }
                set
                {
                    PlayerPrefs.SetString(DataManager.KEY_FULLSCREEN_MODE, value.ToString());
                    PlayerPrefs.Save();
                }
            }

            public bool Vibration
            {
                get { return bool.Parse(PlayerPrefs.GetString(DataManager.KEY_VIBRATION, "true")); }
                set
                {
                    PlayerPrefs.SetString(DataManager.KEY_VIBRATION, value.ToString());
                    PlayerPrefs.Save();
                }
            }
        }

        [Serializable]
        public class GameServicesManager
        {
            public enum LobbyServiceAPI
            {
                status,
                login,
                createShortLogin,
                logout,
                balance,
                playerinfo,
                statement,
                jackpot,
                gamelogin,
                gamelist,
                jCasinoForward,
                cashOut
            }

            public string downloadUrl;
            public string appUrl;
            public string roomUrl;
            public string assetAPI;
            public string lobbyServiceUrl;
            public string iosPlistAPI;
            public Dictionary<LobbyServiceAPI, string> lobbyServiceApiDict = new Dictionary<LobbyServiceAPI, string>();
        }

        #endregion

        #region PROPERTIES
        public static SoundSystem Sound { get { return Instance.sound; } }
        public static SettingSystem Setting { get { return Instance.setting; } }
        public static DataManager Instance
        {
            get
            {
                // Find or current instance, check if it's reallly the instance in the scene. if it's not null,
                // there major chance that the AGameHelper is a dummy from Lobby or SDK Scene.
                // tranfer all data from it to this script, then destroy Agamehelper game up
                if (!AGameHelper.instance)
                {

                    DataManager.instance = FindObjectOfType<DataManager>();
                    if (DataManager.instance == null)
                    {
                        AGameHelper dummyGameHelper = FindObjectOfType<AGameHelper>();
                        DataManager.instance = (Instantiate( Resources.Load(GAMEOBJECT_NAME)) as GameObject).GetComponent<DataManager>();
                        if (dummyGameHelper != null)
                        {
                            DataManager.instance.CopyDataFrom(dummyGameHelper);
                            Debug.Log("<color=magenta>DataManagerGameHelper took over from other gameHelper</color>");
                        }
                    }
                }
                return (DataManager)AGameHelper.instance;
            }
        }

        #endregion

        #region MONOBEHAVIOURS

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneFinishLoading;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneFinishLoading;
        }

        private void OnSceneFinishLoading(Scene scene, LoadSceneMode mode)
        {
            LanguageManager.Instance.CleanUp();
        }

        protected override void Awake()
        {
            base.Awake();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Instance.musicVolume = PlayerPrefs.GetFloat(KEY_MUSIC_VOLUME, 1);
            Instance.sfxVolume = PlayerPrefs.GetFloat(KEY_SFX_VOLUME, 1);
        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Use only during BOOTSTRATE stage.
        /// </summary>
        /// <param name="env"></param>
        public void AssignEnvironmentCode(Shell.Data.Environment env)
        {
            Debug.Log("Main DataManagerGameHelper was assigned environment from Configuration:"+env.ToString() );
            environment = env;
        }

        public void Reset()
        {
            gameId = "";
        }

        #endregion

        #region PUBLIC_METHODS
        public override string GetGameIdFromLobby()
        {
            return gameId;
        }

        public override float GetMusicVolume()
        {
            if (sound.HasMusic == false)
            {
                return 0f;
            }

            return 1f;
        }

        public override float GetSfxVolume()
        {
            if (sound.HasSfx == false)
            {
                return 0f;
            }

            return 1f;
        }

        public override bool GetFullScreen()
        {
            return Setting.IsFullScreen;
        }

        public override void SetFullScreen(bool isFull)
        {
            if (isFull)
            {
                int width = Screen.currentResolution.width;
                int height = Screen.currentResolution.height;
                Screen.SetResolution(width, height, true);
            }
            else
            {
                Screen.SetResolution(1024, 576, false);
            }
            Debug.Log("run full screen width:" + Setting.IsFullScreen.ToString());
            Setting.IsFullScreen = isFull;
        }

        public override bool GetVibrationOn()
        {
            return Setting.Vibration;
        }

        public override void SetVibrationOn(bool isOn)
        {
            Setting.Vibration = isOn;
        }

        public override void SetMusicVolume(float musicValue)
        {
            sound.HasMusic = ( musicValue > 0f );
        }

        public override void SetSfxVolume(float sfxValue)
        {
            sound.HasSfx = (sfxValue > 0f);
        }

        public override void ChangeLanguage (int languageCode)
		{
			LanguageManager.Locale = LanguageManager.GetLocaleCode(languageCode);
			LanguageManager.Instance.ApplyChanges();
		}

		public override int GetLanguageCode ()
		{
			return LanguageManager.CurrentLocaleId;
		}

		#endregion
	}
}
