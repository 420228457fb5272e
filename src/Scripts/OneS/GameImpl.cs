/*
 * Implements IGame for the fish game: it picks a server address, starts or reconnects the
 * FishDataManager with a ticket, and keeps the music, sound and language settings. InitGame or
 * StandaloneInitGame must run first. Both store the data manager; the first also finds the scene's
 * IGameHelper and sets loadFromOnes, and the second loads the settings from PlayerPrefs. The
 * setters then send each value to the helper or to PlayerPrefs depending on loadFromOnes.
 */
using UnityEngine;
using DrataVik.StarterPack;
namespace MinoDex.Fish4
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL
        }

        public serverSelection server;

        public string url = "";
        public int port;
        FishDataManager dataManager;
        IGameHelper gameHelper;
        bool loadFromOnes;
        public bool isTournament;
        public MobileServices mb;
        public string token;
        /// <summary>
        /// Sets the default address from the inspector choice. LOCAL keeps whatever url was already
        /// set and only fixes the port.
        /// </summary>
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
                port = 6800;
            }
            else
            {
                port = 8800;
            }
        }

        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }

        /// <summary>
        /// Requires dataManager to be set already. Environment 1 selects the UAT host and port and
        /// 2 the PROD ones; any other value keeps the address chosen in Awake.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            DontDestroyOnLoad(this);

            if (environment == 1)
            {
                url = "203.0.113.10";
                port = 6800;
            }
            else if (environment == 2)
            {
                url = "game-server.example";
                port = 8800;
            }



            // A tournament ticket has two parts separated by "--", and the second part holds two
            // more joined by "##". For example, "A--B##C" connects with ticket A and starts the
            // mobile service with B and C. A ticket without "--", or without "##" when mb is set,
            // makes the array indexing throw.
            if (isTournament)
            {
                string[] split = ticket.Split(new string[] { "--" }, System.StringSplitOptions.None);
                string ottUrl = "http://203.0.113.20:8380";
                if (environment == 1)
                {
                    dataManager.InitGame("203.0.113.20", 9800, split[0]);
                }
                else
                {
                    dataManager.InitGame("203.0.113.20", 9800, split[0]);
                    ottUrl = "http://203.0.113.20:8380";
                }
                if (mb != null)
                {
                    string[] arr = split[1].Split(new string[] { "##" }, System.StringSplitOptions.None);
                    mb.startMobile(arr[0], arr[1], ottUrl);
                }
            }
            else
            {
                dataManager.InitGame(url, port, ticket);
            }

        }
        /// <summary>
        /// Uses the same address rules as OnInitialize: the fixed tournament host with the part
        /// before "--", or url and port otherwise.
        /// </summary>
        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive");
            if (isTournament)
            {
                string[] split = ticket.Split(new string[] { "--" }, System.StringSplitOptions.None);
                dataManager.ReconnectToGame("203.0.113.20", 9800, split[0]);
            }
            else
            {
                dataManager.ReconnectToGame(url, port, ticket);
            }
        }

        /// <summary>
        /// Cleans up the data manager if one was set, then destroys this object, which OnInitialize
        /// had kept alive across scene loads.
        /// </summary>
        public void OnCleanup()
        {
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }

            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        /// <summary>
        /// With no object tagged GameMetadata it logs an error and returns, and loadFromOnes is
        /// left unchanged.
        /// </summary>
        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;
            GameObject metaData = GameObject.FindWithTag("GameMetadata");
            if (metaData == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }

            gameHelper = metaData.GetComponent<IGameHelper>();

            loadFromOnes = true;

            // Registers this object as the IGame for the game id that the helper reports from the
            // lobby.
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // The first run writes defaults of 1 for music and sound and 0 for language. Values
            // are stored as ints, so volumes read back as whole numbers.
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

        /// <summary>
        /// Disconnect and RequestNewToken only ask the helper for a new ticket, so both need
        /// InitGame to have found a helper.
        /// </summary>
        public void Disconnect()
        {
            gameHelper.RequestGameTicket();
        }

        public void BackToOneS()
        {
            GameObject metaData = GameObject.FindWithTag("GameMetadata");

            if (metaData != null && gameHelper == null)
            {
                gameHelper = metaData.GetComponent<IGameHelper>();
            }

            if (gameHelper != null)
            {
                gameHelper.BackToLobby();
            }
        }

        /// <summary>
        /// In standalone mode the saved value is truncated: 0.5 is stored as 0, while musicVolume
        /// holds 0.5 until the next StandaloneInitGame reads 0 back.
        /// </summary>
        public void SetMusicValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                this.musicVolume = value;
            }
            else
            {
                PlayerPrefs.SetInt("FishM", (int)value);
                PlayerPrefs.Save();
                this.musicVolume = value;
            }
        }

        public void SetSfxValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetSfxVolume(value);
                this.sfxVolume = value;
            }
            else
            {
                PlayerPrefs.SetInt("FishS", (int)value);
                PlayerPrefs.Save();
                this.sfxVolume = value;
            }
        }

        public void SetLanguage(int value)
        {

            // In helper mode only the helper is told, and languageCode keeps its old value.
            if (loadFromOnes)
            {
                gameHelper.ChangeLanguage(value);
            }
            else
            {
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                this.languageCode = value;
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
