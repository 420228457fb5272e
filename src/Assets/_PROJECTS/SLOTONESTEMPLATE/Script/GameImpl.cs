/*
 * Links a slot game to its host lobby by implementing IGame. InitGame stores the data connection
 * that OnInitialize, OnNewTicketArrived and OnCleanup use, so it must run before them. Server
 * address and port come from the serialized server choice in Awake and may be overridden by the
 * environment value in OnInitialize. Error reporting, returning to the lobby and requesting a new
 * game ticket go through an IGameHelper found on the object tagged GameMetadata.
 */
using GSLibrary;
using GSLibrary.Common.Data;
using DrataVik.StarterPack;
using UnityEngine;

namespace Fenrivia.Slot
{
	public class GameImpl : MonoBehaviour, IGame
	{
		public serverSelection server;
		public string url = "";
		public int port;

		IDataConnect dataManager;
		IGameHelper gameHelper;

		public float musicVolume { get; private set; }

		public float sfxVolume { get; private set; }

		public int languageCode { get; private set; }



		public enum serverSelection
		{
			PROD,
			UAT,
			LOCAL
		}

		private void Awake()
		{
			// LOCAL, and any value other than PROD and UAT, falls into the last branch.
			if (server == serverSelection.PROD)
			{ 
				url = "fish.game-host.example";
				port = 8800;
			}
			else if (server == serverSelection.UAT)
			{
				url = "203.0.113.20";
				port = 8989;
			}
			else
			{
				url = "172.18.9.18";
				port = 8800;
			}
		}

		/// <summary>
		/// Environment 1 or 2 replaces the address chosen in Awake; any other value keeps it.
		/// </summary>
		public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
		{
			this.musicVolume = musicVolume;
			this.sfxVolume = sfxVolume;
			this.languageCode = languageCode;
			// Passing the component keeps its root GameObject alive across scene loads until
			// OnCleanup destroys it.
			DontDestroyOnLoad(this);
			if (environment == 1)
			{
				url = "203.0.113.20";
				port = 8989;
			}
			if (environment == 2)
			{
				url = "fish.game-host.example";
				port = 8800;
			}
			Debug.Log("On Init : " + code);
			dataManager.InitGame(url, port, ticket, environment);
		}

		public void OnNewTicketArrived(int code, string ticket)
		{
			Debug.Log("New Ticket Arrive");
			dataManager.ReconnectToGame(url, port, ticket);
		}

		public void OnCleanup()
		{
			dataManager.CleanUp();
			Destroy(gameObject);
		}
		
		public void InitGame(IDataConnect dataManager)
		{
			this.dataManager = dataManager;
			var gameMetaData = GameObject.FindWithTag("GameMetadata");
			// Without the tagged object gameHelper stays null, and OnError, BackToOneS and
			// RequestNewToken then throw NullReferenceException.
			if (gameMetaData == null)
			{
				Debug.LogError("missing gameHelper object in this scene");
				return;
			}
			gameHelper = gameMetaData.GetComponent<IGameHelper>();
			loadFromOnes = true;

			Debug.LogError("chew ah got leh");
			gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
		}


		public void OnError(int code, string message)
		{
			Debug.LogError("Game Impl Receive Error : " + message);
			gameHelper.ReportError(code, message, gameHelper.GetGameIdFromLobby());
		}

		public void Disconnect()
		{

		}

		public void BackToOneS()
		{
			gameHelper.BackToLobby();
		}

		bool loadFromOnes = false;
		public void RequestNewToken()
		{
			gameHelper.RequestGameTicket();
		}
	}
}
