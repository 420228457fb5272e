/*
 * Bridges the fish game and a hosting lobby helper: it picks a server address, receives start-up
 * settings and tickets, and passes them to a FishDataManager. Either InitGame (hosted by the
 * lobby, with the helper found through the "GameMetadata" tag) or StandaloneInitGame (settings
 * kept in PlayerPrefs) must run first to supply the data manager. The loadFromOnes flag they set
 * decides whether volume and language changes go to the helper or to PlayerPrefs. OnInitialize and
 * OnNewTicketArrived then connect or reconnect with the current url and port.
 */
using UnityEngine;
using DrataVik.StarterPack;

namespace MinoDex.MicroFish
{
    public class GameImpl : MonoBehaviour, DrataVik.StarterPack.IGame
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

        private FishDataManager dataManager;

        private IGameHelper gameHelper;
        private bool loadFromOnes;
        // Use this for initialization
        void Awake()
        {
            // The inspector's server choice sets url and port here; LOCAL keeps whatever url the
            // inspector holds and only sets the port.
            switch (server)
            {
                case serverSelection.PROD:
                    url = "prod.fishserver.example";
                    port = 8800;

                    break;
                case serverSelection.UAT:
                    url = "203.0.113.10";
                    port = 7800;

                    break;
                default:
                    port = 8800;
                    break;
            }
        }
        public float musicVolume { get; private set; }
        public float sfxVolume { get; private set; }
        public int languageCode { get; private set; }

		public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
		{
			this.musicVolume = musicVolume;
			this.sfxVolume = sfxVolume;
			this.languageCode = languageCode;

			// Keeps this component across scene loads so url, port and the stored settings
			// survive.
			DontDestroyOnLoad(this);

			// environment overrides the choice made in Awake; 0 and unknown values keep it.
			switch (environment)
			{
				//Production
				case 0:
					// Set to default already
					break;
				//Uat
				case 1:
					url = "203.0.113.10";
					port = 7800;
					break;
				//Local
				case 2:
					url = "prod.fishserver.example";
					port = 8800;
					break;
				default:
					break;
			}

			// dataManager must already be set by InitGame or StandaloneInitGame, or this call
			// throws.
			dataManager.InitGame(url, port, ticket);
		}

		public void OnNewTicketArrived(int code, string ticket)
		{
			Debug.Log("New Ticket Arrive : " + ticket);

			// Reuses url and port from the last setup; only the ticket changes.
			dataManager.ReconnectToGame(url, port, ticket);
		}

		public void OnCleanup()
		{
			if (dataManager != null)
			{
				dataManager.CleanUp();
			}

			if (this.gameObject != null)
			{
				Destroy(this.gameObject);
			}

			Debug.Log("Game Helper Clean Up");
		}

		public void InitGame(FishDataManager dataManager)
		{
			this.dataManager = dataManager;

			GameObject gameHelper = GameObject.FindWithTag("GameMetadata");
			// Without the tagged object it logs and returns early, leaving gameHelper null and
			// loadFromOnes at its default false.
			if (gameHelper == null)
			{
				Debug.LogError("missing gameHelper object in this scene");
				return;
			}

			this.gameHelper = gameHelper.GetComponent<IGameHelper>();
			loadFromOnes = true;
			// Hands this object to the helper together with the game id the helper reports from
			// the lobby.
			this.gameHelper.Init(this.gameHelper.GetGameIdFromLobby(), this);
		}

		public void StandaloneInitGame(FishDataManager dataManager)
		{
			this.dataManager = dataManager;

			// Seeds defaults once: music and sfx 1, language 0; saved values are never
			// overwritten.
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
		}

		public void OnError(int code, string message)
		{
			Debug.LogError("Game Impl Receive Error : " + message);
		}

		public void Disconnect()
		{
			// Needs a helper from InitGame; in standalone mode gameHelper stays null.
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
				// PlayerPrefs holds an int here, so the value is truncated: 0.8 is saved as 0.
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
			if (loadFromOnes)
			{
				// Only the helper is told here; languageCode keeps its old value.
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
