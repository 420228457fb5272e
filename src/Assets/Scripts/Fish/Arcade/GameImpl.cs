/*
 * Connects the fish game either to a host lobby or to a standalone run. It chooses the server url
 * and port, holds the music, sound and language settings, and passes session events on to
 * FishDataManager. Awake picks a server from the inspector selection, and OnInitialize may replace
 * it from the host's environment value before asking the data manager to connect with the ticket.
 * InitGame or StandaloneInitGame must run first, because each stores the data manager used by the
 * callbacks. Each also sets loadFromOnes, which decides whether setting changes go to the lobby
 * helper or to PlayerPrefs.
 */
using DrataVik.StarterPack;
using UnityEngine;

namespace MinoDex.Fish
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL,
        }

        public serverSelection server;

        public string url = "";
        public int port;

        private FishDataManager dataManager;
        private IGameHelper gameHelper;

        /// <summary>
        /// True after InitGame and false after StandaloneInitGame; each setter branches on it to
        /// either forward the change to the lobby helper or persist it in PlayerPrefs.
        /// </summary>
        private bool loadFromOnes;

        public float musicVolume { get; private set; }

        public float sfxVolume { get; private set; }

        public int languageCode { get; private set; }

        private void Awake()
        {
            // Runs before any init call, so url and port start from the inspector choice;
            // OnInitialize can overwrite them later from the environment value.
            switch (server)
            {
                case serverSelection.PROD:
                    url = "fish-server.example";
                    port = 8800;
                    break;
                case serverSelection.UAT:
                    url = "203.0.113.10";
                    port = 8800;
                    break;
                case serverSelection.LOCAL:
                    url = "172.18.9.24";
                    port = 8800;
                    break;
            }
        }


        #region callback from One S
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;

            DontDestroyOnLoad(this);

            // Environment values matching neither case leave the url and port chosen in Awake
            // untouched.
            switch ((GameEnvironment_Fish)environment)
            {
                case GameEnvironment_Fish.UAT:
                    url = "203.0.113.10";
                    port = 8800;
                    break;
                case GameEnvironment_Fish.LIVE:
                    url = "fish-server.example";
                    port = 8800;
                    break;
            }

            Debug.Log("On Init : " + code);
            // dataManager is set only by InitGame or StandaloneInitGame; if neither ran first,
            // this call throws.
            dataManager.InitGame(url, port, ticket);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reuses the url and port already chosen, so only the ticket differs on reconnect.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }
            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        #endregion

        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // If no object carries the tag, gameHelper stays null and loadFromOnes stays false, so
            // later helper calls such as Disconnect will throw.
            GameObject go = GameObject.FindWithTag("GameMetadata");
            if (go == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = go.GetComponent<IGameHelper>();

            loadFromOnes = true;
            // Passes this component to the helper as its IGame, together with the game id the
            // lobby reports.
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            // First-run defaults are music on at 1, sound on at 1 and language 0; values that are
            // already saved are kept.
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

            // The values are stored as whole numbers, so the volumes read back as 0 or 1 unless
            // some other integer was saved.
            musicVolume = PlayerPrefs.GetInt("FishM");
            sfxVolume = PlayerPrefs.GetInt("FishS");
            languageCode = PlayerPrefs.GetInt("FishL");

            loadFromOnes = false;

            DontDestroyOnLoad(this);
        }


        #region interface function
        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
        }

        /// <summary>
        /// Disconnect, BackToOneS, RequestNewToken and RequestReloadScene all dereference
        /// gameHelper, which only InitGame sets.
        /// </summary>
        public void Disconnect()
        {
            gameHelper.RequestGameTicket();
        }

        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }
        #endregion

        #region lobby callback

        public void SetMusicValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else
            {
                // The cast truncates, so a value of 0.6 is saved as 0. musicVolume keeps 0.6 for
                // this session, and the next standalone start reads back 0.
                PlayerPrefs.SetInt("FishM", (int)value);
                PlayerPrefs.Save();
                musicVolume = value;
            }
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
        }

        public void SetLanguage(int value)
        {
            // In lobby mode the value is only forwarded to the helper, and languageCode keeps its
            // old value here.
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
        #endregion
    }
}
