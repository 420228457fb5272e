/*
 * Unity component that connects the fish game to either a hosting helper or a standalone setup,
 * keeps the audio and language settings, and forwards connection requests. InitGame or
 * StandaloneInitGame stores the data manager, and OnInitialize and OnNewTicketArrived use it
 * afterwards to connect. The loadFromOnes flag set by those two methods decides whether setting
 * changes go to the helper or to PlayerPrefs.
 */
using UnityEngine;
using DrataVik.StarterPack;

namespace MinoDex.Fish10
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public enum serverSelection
        {
            PROD, UAT, LOCAL
        }
        /// <summary>
        /// Chosen in the inspector; Awake turns it into url and port, and LOCAL keeps the url
        /// already set on the component.
        /// </summary>
        public serverSelection server;

        public string url = "";
        public int port;

        public float musicVolume { get; private set; }

        public float sfxVolume { get; private set; }

        public int languageCode { get; private set; }

        public FishSfxController sfxController;

        public FishMusicController musicController;

        public SideBarController sideBarController;

        private FishDataManager dataManager;
        private IGameHelper gameHelper;
        /// <summary>
        /// True only after InitGame finds the helper, false after StandaloneInitGame.
        /// </summary>
        private bool loadFromOnes;

        private void Awake()
        {
            if (server == serverSelection.PROD)
            {
                url = "game-server.example";
                port = 8800;
            }
            else if (server == serverSelection.UAT)
            {
                url = "203.0.113.10";
                port = 5860;
            }
            else
            {
                port = 8800;
            }
        }

        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            DontDestroyOnLoad(this);

            // Environment 1 or 2 overrides what Awake chose; any other value keeps the url and
            // port from Awake.
            switch (environment)
            {
                //TEST
                case 1:
                    url = "203.0.113.10";
                    port = 5860;
                    break;
                //PRODUCTION
                case 2:
                    url = "game-server.example";
                    port = 8800;
                    break;
            }

            Debug.Log("On Init : " + code);

            // dataManager must already be set by InitGame or StandaloneInitGame, or this call has
            // no object to use.
            dataManager.InitGame(url, port, ticket);

            sideBarController.SetupAudio();
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);

            // Reconnects with the same url and port that were chosen at initialisation.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }

            // Destroys the whole GameObject, not only this component.
            Destroy(this.gameObject);

            Debug.Log("Game Helper Clean Up");
        }

        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // If no object carries the tag, the method logs and returns with gameHelper null and
            // loadFromOnes unchanged.
            var tmpObj = GameObject.FindWithTag("GameMetadata");
            if (tmpObj == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }

            gameHelper = tmpObj.GetComponent<IGameHelper>();
            loadFromOnes = true;
            // Passes this component to the helper as its IGame.
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // First run defaults are music 1, sfx 1 and language 0; the values are stored as ints.
            if (!PlayerPrefs.HasKey("FishM"))
            {
                PlayerPrefs.SetInt("FishM", 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishS"))
            {
                PlayerPrefs.SetInt("FishS", 1);
                PlayerPrefs.Save();
            }

            if (!PlayerPrefs.HasKey("FishL"))
            {
                PlayerPrefs.SetInt("FishL", 0);
                PlayerPrefs.Save();
            }

            musicVolume = PlayerPrefs.GetInt("FishM");
            sfxVolume = PlayerPrefs.GetInt("FishS");
            languageCode = PlayerPrefs.GetInt("FishL");

            loadFromOnes = false;

            DontDestroyOnLoad(this);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
        }

        public void Disconnect()
        {
            // Relies on gameHelper, which is set only by InitGame.
            gameHelper.RequestGameTicket();
        }
        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }

        public void SetMusicValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else
            {
                // The cast truncates, so 0.7 is saved as 0 and read back as 0 on the next
                // standalone start.
                PlayerPrefs.SetInt("FishM", (int)value);
                PlayerPrefs.Save();
                musicVolume = value;
            }

            // The controller gets the value in both modes.
            musicController.ApplyVolume(value);
        }

        public void SetSfxValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetSfxVolume(value);
                sfxVolume = value;
            }
            else
            {
                PlayerPrefs.SetInt("FishS", (int)value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }

            sfxController.ApplyVolume(value);
        }

        public void SetLanguage(int value)
        {
            if (loadFromOnes)
            {
                gameHelper.ChangeLanguage(value);
            }
            else
            {
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                languageCode = value;
            }
        }

        public void RequestNewToken()
        {
            gameHelper.RequestGameTicket();
        }

        public void RequestReloadScene()
        {
            gameHelper.ReloadScene();
        }
    }
}
