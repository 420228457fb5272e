/*
 * Connects the fish game to its host or runs it standalone, and holds the music, effect and
 * language settings that other scripts read. InitGame finds the host helper by tag, marks the
 * hosted mode and registers this object with it; StandaloneInitGame instead loads the settings
 * from PlayerPrefs. OnInitialize stores the settings it is given, picks the server endpoint and
 * starts the data manager, whose reconnect and cleanup are also driven from here. The setters send
 * changes either to the host or to PlayerPrefs, depending on the mode chosen at init.
 */
using UnityEngine;
using DrataVik;
using DrataVik.StarterPack;

namespace MinoDex.Fish9
{
    public class GameImpl : MonoBehaviour, IGame {


		public string url = "";
		public serverSelection server;

		public int port;

		FishDataManager dataManager;
		IGameHelper gameHelper;
		bool loadFromOnes;

		public float musicVolume { get; private set; }
		public float sfxVolume { get; private set; }
		public int languageCode { get; private set; }

		public enum serverSelection { PROD, UAT, LOCAL }
		/// <summary>
		/// Picks the default endpoint from the inspector selection; OnInitialize may replace it
		/// later.
		/// </summary>
		void Awake()
		{
			if (server == serverSelection.PROD)
			{
				url = "arcade-server.example";
				port = 8800;
			}
			else if (server == serverSelection.UAT)
			{
				url = "203.0.113.10";
				port = 5850;
			}
			else
			{
				url = "172.18.9.24";
				port = 8800;
			}
		}


		public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
			this.musicVolume = musicVolume;
			this.sfxVolume = sfxVolume;
			this.languageCode = languageCode;

			DontDestroyOnLoad(this);
			// Environment 0 keeps the endpoint chosen in Awake, and so does any value other than 1
			// or 2; 1 and 2 override it.
			if (0 == environment)
			{

			}
			else if (1 == environment)
			{
				url = "203.0.113.10";
				port = 5850;
			}
			else if (2 == environment)
			{
				url = "arcade-server.example";
				port = 8800;
			}
			Debug.Log("On Init : " + code);
			// Needs dataManager to have been set by InitGame or StandaloneInitGame first.
			dataManager.InitGame(url, port, ticket);
		}

        public void OnNewTicketArrived(int code, string ticket)
        {
			Debug.Log("New Ticket Arrive");
			dataManager.ReconnectToGame(url, port, ticket);
		}

    
		public void OnCleanup()
		{
			if(dataManager!=null)
			{
				dataManager.CleanUp();
			}
			Destroy(gameObject);
			Debug.Log("Game Helper Clean Up");
		}

		public void InitGame(FishDataManager dataManager)
        {
			this.dataManager = dataManager;
			var gameHelperObject = GameObject.FindWithTag("GameMetadata");
			// Without the tagged object, gameHelper stays null and loadFromOnes keeps its previous
			// value.
			if (null == gameHelperObject)
			{
				Debug.LogError("missing gameHelper object in this scene");
				return;
			}
			gameHelper = gameHelperObject.GetComponent<IGameHelper>();
			loadFromOnes = true;

			gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
		}

		public void StandaloneInitGame(FishDataManager dataManager)
        {
			this.dataManager = dataManager;

			// Missing keys get defaults of 1 for both volumes and 0 for language before being read
			// back.
			if(!PlayerPrefs.HasKey("FishM"))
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
		/// Asks the host for a new ticket. This needs gameHelper, which only InitGame sets.
		/// </summary>
		public void Disconnect()
        {
			gameHelper.RequestGameTicket();
		}

		public void BackToOneS()
        {
			gameHelper.BackToLobby();
		}

		public void SetMusicValume(float value)
        {
			if(loadFromOnes==true)
			{
				gameHelper.SetMusicVolume(value);
				musicVolume = value;
			}
			else if(loadFromOnes == false)
			{
				// PlayerPrefs stores the volume as an int, so 0.7 is saved as 0 while musicVolume
				// keeps 0.7 for this session.
				PlayerPrefs.SetInt("FishM", (int)value);
				PlayerPrefs.Save();
				musicVolume = value;
			}
		}

		public void SetSfxValume(float value)
		{
			if(loadFromOnes==true)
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

        /// <summary>
        /// Only the standalone path updates languageCode here. In hosted mode the value goes to the
        /// helper and the property is left as it was.
        /// </summary>
        public void SetLanguage(int value)
        {
			if(loadFromOnes==true)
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
