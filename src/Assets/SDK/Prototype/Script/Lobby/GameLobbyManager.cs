/*
 * Connects the lobby base class to the scene's UI managers. Awake finds the audio manager and an
 * optional player profile, and Start keeps the lobby out of portrait mode. When the lobby is
 * populated, the game list goes to the content manager and the click, setting, logout and
 * side-menu events are wired to handlers here. Incoming user, jackpot and statement data is passed
 * to the matching panels. A game-room click plays a sound and then launches the room. A logout
 * reply clears auto-login state and loads the AppStart scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.Lobby
{
    public class GameLobbyManager : LobbyManager
    {
        public LobbyContentManager contentManager;
        public LobbyTopPanelManager topPanelManager;
        public LobbyPopUpManager popUpManager;
        public LobbySideMenuManager sideMenuManager;
        public LobbyBottomPanelManager bottomManager;
        public GameObject raycastBlocker;

        /// <summary>
        /// Set in Awake; the click and setting handlers use it without a null check, so the scene
        /// needs a NewLobbyAudioManager.
        /// </summary>
        private NewLobbyAudioManager audioManager;

        /// <summary>
        /// May be null when the scene has no PlayerProfile; OnReceivedUserData checks for this.
        /// </summary>
        PlayerProfile playerProfile;

        protected override void Awake()
        {
            base.Awake();
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            playerProfile = FindObjectOfType<PlayerProfile>();
        }

        // Start is called before the first frame update
        protected override void Start()
        {
            base.Start();
            Integrate.AdaptiveGameManager.SwitchToPortrait = false;
        }

        protected override void OnPopulateLobby(GameData[] data)
        {
            // Copies every game into a new list in the same order, so the content manager never
            // holds the caller's array.
            List<GameData> inputGameData = new List<GameData>(data);
            List<GameData> arrangeGameDataList = new List<GameData>();

            foreach (GameData game in inputGameData)
            {
                arrangeGameDataList.Add(game);
            }
            // Wires the handlers after the data is set. AdjustLastPositionX then runs last, once
            // the content manager has the new list.
            contentManager.SetGameData(arrangeGameDataList);
            contentManager.onClickGameRoom += ActionButtonClicked;
            popUpManager.onClickActionButton += ActionButtonClicked;
            popUpManager.onSettingChanged += SettingChannged;
            popUpManager.onLogout += LogoutClicked;
            sideMenuManager.onSideMenuButtonClicked += popUpManager.ShowSideMenuPopUp;
            contentManager.AdjustLastPositionX();
        }

        protected override void OnReceivedUserData(PlayerData playerData)
        {
            topPanelManager.SetupUserData(playerData);
            // Unity's bool conversion of the component is false when FindObjectOfType found
            // nothing, so the profile is skipped.
            if (playerProfile)
            {
                playerProfile.Setup(playerData);
            }
        }
        protected override void OnReceivedUserBalance(PlayerData playerData)
        {
        }

        protected override void OnLoading(bool isRunning = true)
        {
            // The blocker is active exactly while loading runs, which stops input behind the
            // indicator; isRunning defaults to true.
            raycastBlocker.SetActive(isRunning);
            if (isRunning)
            {
                LoadingIndicatorManager.Show();
                return;
            }
            LoadingIndicatorManager.Hide();
        }

        protected override void OnReceivedJackpotData(Dictionary<string, JackpotData> allJackpotDataDictionary)
        {
            topPanelManager.SetupJackpotData(allJackpotDataDictionary);
            bottomManager.SetupJackpotData(allJackpotDataDictionary);
        }

        protected override void OnReceivedAnnouncement(AnnouncementData announcement)
        {
        }
        protected override void OnUserBalanceRequestError(string response)
        {
        }
        protected override void OnReceivedStatement(List<StatementData> statementDataList)
        {
            popUpManager.SetupStatement(statementDataList);
        }
        protected override void OnLaunchingCasinoSelector()
        {
            // Looks up a LobbyContentManager in the scene rather than using the contentManager
            // field, and filters its list to LIVE_CASINO games.
            FindObjectOfType<LobbyContentManager>().FilterGameDataList(GameData.Category.LIVE_CASINO);
        }

        void ActionButtonClicked(GameRoom gameRoom)
        {
            // The action sound is requested before LaunchGame starts the room.
            audioManager.PlaySfx(audioManager.clipAction);
            LaunchGame(gameRoom);
        }

        /// <summary>
        /// The values 0 to 3 are the keys SettingChannged branches on; the popup manager raises
        /// them with the new toggle state.
        /// </summary>
        public enum SettingKey
        {
            MusicSetting = 0,
            SfxSetting = 1,
            QuickSpinSetting = 2,
            FullScreenSetting = 3
        }
        public enum SideMenuButton
        {
            Statement = 0,
            Setting = 1,
            About = 2,
            Logout = 3
        }
        /// <summary>
        /// Every setting plays the click sound first. QuickSpinSetting changes nothing else.
        /// </summary>
        public void SettingChannged(SettingKey settingKey, bool settingValue)
        {
            audioManager.PlaySfx(audioManager.generalClick);
            if (settingKey == SettingKey.MusicSetting)
            {
                DataManager.Sound.HasMusic = settingValue;
                Debug.Log("Has Music Setting " + DataManager.Sound.HasMusic.ToString());
            }
            else if (settingKey == SettingKey.SfxSetting)
            {
                DataManager.Sound.HasSfx = settingValue;
            }
            else if (settingKey == SettingKey.QuickSpinSetting)
            {
            }
            else if (settingKey == SettingKey.FullScreenSetting)
            {
                // The new value is stored first, and then the stored value is passed to
                // DoScreenSwitch.
                DataManager.Setting.IsFullScreen = settingValue;
                DesktopFullScreen.DoScreenSwitch(DataManager.Setting.IsFullScreen);
            }
        }

        public void LogoutClicked()
        {
            RequestLogout();
        }


        protected override void OnReceivedLogout(bool isSuccess)
        {
            // Runs whatever isSuccess is. It clears the auto-login flag and empties the lobby
            // token before AppStart loads.
            DataManager.isReadyAutoLogin = false;
            DataManager.Instance.lobbyToken = "";
            SceneManager.LoadSceneAsync("AppStart");
        }


        /// <summary>
        /// Builds an entry for the SDK_Scene scene with id 999, marked new and always showing its
        /// title, and inserts it at index 0 so it is first in the list.
        /// </summary>
        void TestAddNewIntegrationGame(List<GameData> gameDataList)
        {
            GameData sdkScene = new GameData();
            sdkScene.title = new string[2] { "SDK Scene", "SDK Scene" };
            sdkScene.Scene = "SDK_Scene";
            sdkScene.type = GameData.Type.DEFAULT;
            sdkScene.isForcedDisplayTitle = true;
            sdkScene.id = "999";
            sdkScene.category = GameData.Category.NONE;
            sdkScene.isDownloadable = false;
            sdkScene.isNew = true;
            Debug.Log("<color=green>Test Game Data</color>");
            gameDataList.Insert(0, sdkScene);
        }
    }

}
