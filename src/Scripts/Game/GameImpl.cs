/*
 * Implements the IGame callbacks through which a host lobby starts, re-tickets and tears down the
 * game, and stores the music, sfx and language settings other components read. Awake picks a
 * server address and port from the inspector selection. OnInitialize can override that choice by
 * environment before handing address, port and ticket to FishDataManager. There are two setup
 * paths: InitGame registers with a tagged IGameHelper and routes setting changes to it, while
 * StandaloneInitGame reads and writes the settings through PlayerPrefs. The loadFromOnes flag
 * records which path ran and decides where each Set method sends values.
 */
using UnityEngine;
using DrataVik;
using DrataVik.StarterPack;

namespace MinoDex.Fish5 {
	public class GameImpl : MonoBehaviour, DrataVik.StarterPack.IGame {
		public enum serverSelection { PROD, UAT, LOCAL};
		public serverSelection server;
		public int port;
		public float musicVolume { get; private set; }
		public float sfxVolume { get; private set; }
		public int languageCode { get; private set; }

		FishDataManager dataManager;
		DrataVik.StarterPack.IGameHelper gameHelper;
		public string url = "";
		bool loadFromOnes = true;

		/// <summary>
		/// Default endpoint from the inspector choice; OnInitialize may replace it later.
		/// </summary>
		private void Awake() {
			if (server == serverSelection.PROD) {
				url = "game-server.example";
				port = 8800;
			} else if (server == serverSelection.UAT) {
				url = "203.0.113.10";
				port = 5840;
			} else {
				url = "172.18.9.24";
				port = 8800;
			}
		}

		public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment) {
			this.musicVolume = musicVolume;
			this.sfxVolume = sfxVolume;
			this.languageCode = languageCode;

			// Keeps this object alive across scene loads, so the stored settings and endpoint
			// survive.
			DontDestroyOnLoad(this);
			
			// Environment 1 and 2 select the same endpoints as UAT and PROD in Awake; any other
			// value keeps whatever Awake chose.
			if (environment == 1) {
				url = "203.0.113.10";
				port = 5840;
			} else if (environment == 2) {
				url = "game-server.example";
				port = 8800;
			}
			Debug.Log("On Init : " + code);
			// dataManager must already have been set by InitGame or StandaloneInitGame before this
			// callback arrives.
			dataManager.InitGame(url, port, ticket);
		}

		public void OnNewTicketArrived(int code, string ticket) {
			Debug.Log("New Ticket Arrive : " + ticket);
			// Reuses the endpoint chosen earlier and swaps in only the new ticket.
			dataManager.ReconnectToGame(url, port, ticket);
			
		}

		public void OnCleanup() {
			if(dataManager != null) {
				dataManager.CleanUp();
			}
			// Destroys the whole game object after the data manager cleanup, ending this component
			// too.
			Destroy(gameObject);
			Debug.Log("Game Helper Clean Up");
		}

		#region LOCAL FUNCTION

		public void InitGame(FishDataManager dataManager) {
			this.dataManager = dataManager;
			GameObject metadataObject = GameObject.FindWithTag("GameMetadata");
			if (metadataObject == null)
			{
				Debug.LogError("missing gameHelper object in this scene");
				// Without the helper nothing is registered, and loadFromOnes keeps its previous
				// value.
				return;
			}
			gameHelper = metadataObject.GetComponent<DrataVik.StarterPack.IGameHelper>();
			loadFromOnes = true;
			// Passes this object as the IGame that the helper reports back to.
			gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
		}

		public void StandaloneInitGame(FishDataManager dataManager) {
			this.dataManager = dataManager;
			// First run seeds defaults of music 1, sfx 1 and language 0, saving each key as soon
			// as it is created.
			if (!PlayerPrefs.HasKey("FishM")) { PlayerPrefs.SetInt("FishM", 1); PlayerPrefs.Save(); }
			if (!PlayerPrefs.HasKey("FishS")) { PlayerPrefs.SetInt("FishS", 1); PlayerPrefs.Save(); }
			if (!PlayerPrefs.HasKey("FishL")) { PlayerPrefs.SetInt("FishL", 0); PlayerPrefs.Save(); }
			// Volumes are stored as integers, so standalone mode reloads only whole values such as
			// 0 or 1.
			musicVolume = PlayerPrefs.GetInt("FishM");
			sfxVolume = PlayerPrefs.GetInt("FishS");
			languageCode = PlayerPrefs.GetInt("FishL");
			loadFromOnes = false;
			DontDestroyOnLoad(this);
		}


		public void OnError(int code, string message) {
			Debug.LogError("Game Impl Receive Error : " + message);
		}

		/// <summary>
		/// gameHelper is set only by InitGame, so these helper calls need the lobby path.
		/// </summary>
		public void Disconnect() {
			gameHelper.RequestGameTicket();
		}

		public void BackToOneS() {
			gameHelper.BackToLobby();
		}

		public void SetMusicValume(float value) {
			// Lobby mode forwards the value to the helper. Standalone mode truncates it for
			// PlayerPrefs: 0.6 is saved as 0, while musicVolume keeps 0.6 until the next
			// standalone load.
			if (loadFromOnes) {
				gameHelper.SetMusicVolume(value);
				musicVolume = value;
			} else {
				PlayerPrefs.SetInt("FishM", (int)value);
				PlayerPrefs.Save();
				musicVolume = value;
			}
			
		}

		public void SetSfxValume(float value) {
			if (loadFromOnes) {
				gameHelper.SetSfxVolume(value);
				sfxVolume = value;
			} else {
				PlayerPrefs.SetInt("FishS", (int)value);
				PlayerPrefs.Save();
				sfxVolume = value;
			}
		}

		public void SetLanguage(int value) {
			// In lobby mode only the helper is told; languageCode is not updated here.
			if (loadFromOnes) {
				gameHelper.ChangeLanguage(value);
			} else {
				PlayerPrefs.SetInt("FishL", value);
				PlayerPrefs.Save();
				languageCode = value;
			}
		}

		public void RequestNewToken(){
			gameHelper.RequestGameTicket();
		}

		public void RequestReloadScene() {
			gameHelper.ReloadScene();
		}
		#endregion
	}
}
