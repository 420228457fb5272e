using DrataVik.StarterPack;
using UnityEngine;

namespace MinoDex.BranoNex
{
    /// <summary>
    /// Connects the game to the lobby through IGame. It holds the selected server address and the
    /// player's music, sfx and language settings.
    /// </summary>
    public class GameImpl : MonoBehaviour, IGame
    {
        #region Public Fields

        /// <summary>
        /// game loading url
        /// </summary>
        public string url = "";

        /// <summary>
        /// production loading url
        /// </summary>
        public string PRODurl = "fish.gameserver.example";

        /// <summary>
        /// production port
        /// </summary>
        public int PRODport = 8800;

        /// <summary>
        /// UAT loading url
        /// </summary>
        public string UATurl = "203.0.113.10";

        /// <summary>
        /// UAT game port
        /// </summary>
        public int UATport = 5800;

        /// <summary>
        /// selecting server 0 for PROD, 1 for UAT
        /// </summary>
        public serverSelection server;
        /// <summary>
        /// server enum mode
        /// </summary>
        public enum serverSelection { PROD, UAT, LOCAL };
        /// <summary>
        /// port 
        /// </summary>
        public int port;

        #endregion Public Fields

        /// <summary>
        /// check whether is loading from one S
        /// </summary>
        private bool loadFromOnes;

        /// <summary>
        /// game helper from OneS
        /// </summary>
        private IGameHelper gameHelper;

        /// <summary>
        /// fish manager db that need to sync with server
        /// </summary>
        private FishDataManager dataManager;

        /// <summary>
        ///  music volume
        /// </summary>
        public float musicVolume { get; private set; }

        /// <summary>
        /// sfx volume
        /// </summary>
        public float sfxVolume { get; private set; }

        /// <summary>
        /// language code
        /// </summary>
        public int languageCode { get; private set; }

        /// <summary>
        /// detect server name
        /// </summary>
        private void Awake()
        {
            // Runs before any init call to pick url and port from the server field. OnInitialize
            // can still override them through its environment argument.
            if (server == serverSelection.PROD)
            {
                url = PRODurl;
                port = PRODport;
            }
            else if (server == serverSelection.UAT)
            {
                url = UATurl;
                port = UATport;
            }
            else
            {
                // LOCAL, or any value other than PROD or UAT, uses a fixed address on port 8800.
                url = "172.18.9.24";
                port = 8800;
            }
        }


       
        /// <summary>
        /// init the game
        /// </summary>
        /// <param name="code">system code</param>
        /// <param name="ticket">secure troken</param>
        /// <param name="musicVolume">player setting music</param>
        /// <param name="sfxVolume">player setting sfx</param>
        /// <param name="languageCode">player setting language</param>
        /// <param name="environment">environment mode 0 keeps the selected server, 1 for uat, 2 for prod</param>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            // Keeps this object and its settings across scene loads. It lives until OnCleanup
            // destroys it.
            DontDestroyOnLoad(this);
            // Environment 0 keeps the url and port chosen in Awake. Any value other than 1 or 2
            // also keeps them.
            if (environment == 0)
            {

            }
            else if (environment == 1)
            {
                // set from UAT server
                url = UATurl;
                port = UATport;
            }
            else if (environment == 2)
            {
                url = PRODurl;
                port = PRODport;
            }
            Debug.Log("On Init : " + code);
            // dataManager must already be set by InitGame or StandaloneInitGame before the lobby
            // calls this.
            dataManager.InitGame(url, port, ticket);
        }

        /// <summary>
        /// init game helper and check load mode
        /// </summary>
        public void InitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;

            GameObject helperObj = GameObject.FindWithTag("GameMetadata");
            // If no object is tagged GameMetadata, the method returns early. gameHelper stays null
            // and loadFromOnes stays false.
            if (helperObj == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = helperObj.GetComponent<IGameHelper>();
            // From here on, volume and language changes go to the helper instead of PlayerPrefs.
            loadFromOnes = true;
            //game helper init
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        /// <summary>
        /// client test mode
        /// </summary>
        public void StandaloneInitGame(FishDataManager dataManager)
        {
            this.dataManager = dataManager;
            // First-run defaults are music 1, sfx 1 and language 0. Each key is written only when
            // missing, so stored choices survive.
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
            // Standalone mode: the setters below persist to PlayerPrefs, and gameHelper is not set
            // here.
            loadFromOnes = false;
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// reconnect with the new ticket
        /// </summary>
        /// <param name="code">status code</param>
        /// <param name="ticket">new secure token</param>
        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            // Reuses the url and port already selected. Only the ticket changes.
            dataManager.ReconnectToGame(url, port, ticket);
        }

        /// <summary>
        /// error exception
        /// </summary>
        /// <param name="code">error status code</param>
        /// <param name="message">error message</param>
        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
        }

        /// <summary>
        /// system will clean up when disco
        /// </summary>
        public void OnCleanup()
        {
            // dataManager is null if neither init method ran. In that case cleanup only destroys
            // the object.
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }
            // Destroy takes effect at the end of the frame, so the log line below still runs.
            Destroy(gameObject);
            Debug.Log("Game Helper Clean Up");
        }

        /// <summary>
        /// request to get a new token,this will send to game helper to request to one S
        /// </summary>
        public void Disconnect()
        {
            // Needs gameHelper, which only InitGame sets when the tagged object is found. The same
            // holds for the helper calls below.
            gameHelper.RequestGameTicket(); //Retry Request Game Token From 1S
        }

        /// <summary>
        /// comeback to One S
        /// </summary>
        public void BackToOneS()
        {
            gameHelper.BackToLobby(); //Exit Game Back To 1s
        }

        /// <summary>
        /// set the music, will check load mode
        /// </summary>
        public void SetMusicValume(float value)
        {
            // musicVolume is updated in both modes so FishMusicController reads the new value.
            if (loadFromOnes)
            {
                gameHelper.SetMusicVolume(value);
                musicVolume = value;
            }
            else
            {
                // PlayerPrefs holds an int here. The cast truncates, so 0.75 is stored as 0 and
                // 1.0 as 1.
                PlayerPrefs.SetInt("FishM", (int)value);
                PlayerPrefs.Save();
                musicVolume = value;
            }
        }

        /// <summary>
        /// set the sfx, will check load mode
        /// </summary>
        public void SetSfxValume(float value)
        {
            if (loadFromOnes)
            {
                gameHelper.SetSfxVolume(value);
                sfxVolume = value;
            }
            else
            {
                // Same storage rule as music, under the key FishS: truncated to int.
                PlayerPrefs.SetInt("FishS", (int)value);
                PlayerPrefs.Save();
                sfxVolume = value;
            }
        }

        /// <summary>
        /// set the language, will check load mode
        /// </summary>
        public void SetLanguage(int value)
        {
            if (loadFromOnes)
            {
                // In lobby mode only the helper is told. languageCode is updated here only in
                // standalone mode.
                gameHelper.ChangeLanguage(value);
            }
            else
            {
                PlayerPrefs.SetInt("FishL", value);
                PlayerPrefs.Save();
                languageCode = value;
            }

        }

        /// <summary>
        /// request new token (reconnect)
        /// </summary>
        public void RequestNewToken()
        {
            gameHelper.RequestGameTicket();
        }

        /// <summary>
        /// reload the whole game
        /// </summary>
        public void RequestReloadScene()
        {
            gameHelper.ReloadScene();
        }
    }
}
