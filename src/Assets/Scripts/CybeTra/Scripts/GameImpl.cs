/*
 * Joins the baccarat game to its host through the IGame interface, or runs it alone. In the hosted
 * path InitGame finds the tagged helper and registers this object; OnInitialize later gets the
 * ticket, settings and environment and starts the data manager. In the standalone path settings
 * come from PlayerPrefs. A flag chosen by the path decides whether volume and language changes go
 * to the host helper or are saved locally. Ticket renewal, cleanup, errors and full-screen
 * toggling all go through the stored helper and data manager.
 */
using DrataVik.StarterPack;
using CybeTra.Sound;
using UnityEngine;

namespace CybeTra
{
    public class GameImpl : MonoBehaviour, IGame
    {
        public enum serverSelection
        {
            PROD,
            UAT,
            LOCAL,
        };
        public serverSelection server;
        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }

        public int port;
        public string url = "";

        private Baccarat_DataManager dataManager;
        private IGameHelper gameHelper;
        /// <summary>
        /// Set true only by InitGame and false by StandaloneInitGame; it picks where setting
        /// changes are sent.
        /// </summary>
        private bool loadFromOnes;
        private bool isFull;

        /// <summary>
        /// Needs dataManager set by InitGame or StandaloneInitGame first. The ending GetFullScreen
        /// call also needs gameHelper, which only InitGame sets.
        /// </summary>
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            this.musicVolume = musicVolume;
            this.sfxVolume = sfxVolume;
            this.languageCode = languageCode;
            DontDestroyOnLoad(this);

            // Environment 0, 1 and 2 each pick a host, all on port 18199. Any other value leaves
            // url and port as they were, for example as set in the inspector.
            if (environment == 0) 
            {
                url = "203.0.113.10";
                port = 18199;
            }
            else if (environment == 1) 
            {
                url = "uat.game-server.example";
                port = 18199;
            }
            else if (environment == 2)
            {
                url = "game-server.example";
                port = 18199;
            }

            Debug.Log("On Init : " + code);
            dataManager.InitGame(url,port, ticket);
            // Language code 1 selects "Cn"; 0 and every other value select "En".
            if (this.languageCode == 0) WelleNia.Localization.Localization.language = "En";
            else if (this.languageCode == 1)WelleNia.Localization.Localization.language = "Cn";
            else WelleNia.Localization.Localization.language = "En";
            FindObjectOfType<Baccarat_MusicController>().SetMusicVolume(this.musicVolume);

            // Reads the host's full-screen state, so SetFullScreen later toggles from the right
            // starting point.
            GetFullScreen();
        }

        /// <summary>
        /// Standalone setup with no host helper. The server field picks url and port, with port
        /// 18199 in each case.
        /// </summary>
        public void StandaloneInitGame(Baccarat_DataManager dataManager)
        {
            this.dataManager = dataManager;

            if (server == serverSelection.PROD)
            {
                url = "";
                port = 18199;
            }
            else if (server == serverSelection.UAT)
            {
                url = "";
                port = 18199;
            }
            else
            {
                url = "";
                port = 18199;
            }

            // Missing keys get a default of 1 (full music and effects volume, language code 1) and
            // are saved, so the reads below always find a value.
            if (!PlayerPrefs.HasKey("BaccaratMusic"))
            {
                PlayerPrefs.SetFloat("BaccaratMusic", 1);
            }
            if (!PlayerPrefs.HasKey("BaccaratSfx"))
            {
                PlayerPrefs.SetFloat("BaccaratSfx", 1);
            }
            if (!PlayerPrefs.HasKey("BaccaratLanguage"))
            {
                PlayerPrefs.SetInt("BaccaratLanguage", 1);
            }

            PlayerPrefs.Save();
            musicVolume = PlayerPrefs.GetFloat("BaccaratMusic");
            sfxVolume = PlayerPrefs.GetFloat("BaccaratSfx");
            languageCode = PlayerPrefs.GetInt("BaccaratLanguage");
            loadFromOnes = false;

            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Reconnects with the url and port chosen at startup, changing only the ticket.
        /// </summary>
        public void OnNewTicketArrived(int code, string ticket)
        {
            Debug.Log("New Ticket Arrive : " + ticket);
            dataManager.ReconnectToGame(url, port, ticket);
        }

        public void OnCleanup()
        {
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// The helper is found by the "GameMetadata" tag. If no object has the tag, an error is
        /// logged and both gameHelper and loadFromOnes stay unset.
        /// </summary>
        public void InitGame(Baccarat_DataManager dataManager)
        {
            this.dataManager = dataManager;

            var gameHelperObject = GameObject.FindWithTag("GameMetadata");

            if (gameHelperObject == null)
            {
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }
            gameHelper = gameHelperObject.GetComponent<IGameHelper>();
            loadFromOnes = true;
            // Passes this object to the helper, which is how OnInitialize and the other IGame
            // calls get delivered.
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("Game Impl Receive Error : " + message);
            gameHelper.ReportError(code, message, gameHelper.GetGameIdFromLobby());
        }

        public void Disconnect()
        {
            gameHelper.RequestGameTicket();
        }

        public void BackToOneS()
        {
            gameHelper.BackToLobby();
        }

        public void RequestNewToken()
        {
            gameHelper.RequestGameTicket();
        }

        /// <summary>
        /// In the hosted path the host helper stores the value; in the standalone path it is
        /// written to PlayerPrefs and saved at once. The property changes in both cases.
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
                PlayerPrefs.SetFloat("BaccaratMusic", value);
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
                PlayerPrefs.SetFloat("BaccaratSfx", value);
                PlayerPrefs.Save();
                this.sfxVolume = value;
            }
        }

        public void SetLanguage(int value)
        {
            if (loadFromOnes)
            {
                gameHelper.ChangeLanguage(value);
                this.languageCode = value;
            }
            else
            {
                PlayerPrefs.SetInt("BaccaratLanguage", value);
                PlayerPrefs.Save();
                languageCode = value;
            }
        }

        public void GetFullScreen()
        {
            isFull = gameHelper.GetFullScreen();
        }

        /// <summary>
        /// Flips the stored state, tells the host, then resizes: full screen uses the current
        /// display resolution.
        /// </summary>
        public void SetFullScreen()
        {
            isFull = !isFull;
            gameHelper.SetFullScreen(isFull);
            if (isFull)
            {
                int screenW = Screen.currentResolution.width;
                int screenH = Screen.currentResolution.height;
                Screen.SetResolution(screenW, screenH, true);
            }
            else
            {
                // Leaving full screen always returns to a 1024×576 window, not to the window size
                // used before.
                Screen.SetResolution(1024, 576, false);
            }
        }
    }
}
