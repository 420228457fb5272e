/*
 * Connects a socket session to a fish-shooting game controller. OnReceiveIncomingMessage parses
 * each JSON message and picks a handler by its "id" group and its "actionId". The handlers refresh
 * cached login, seat and credit fields, then forward parsed Game, TargetObject and SeatInfo
 * objects to gameHandler. Outgoing actions go the other way through SendSocketRequestData, using
 * group and action strings. Register must store a Fish_ArcadeGameController in gameHandler before
 * in-game messages arrive, because most in-game handlers call it directly. A simulator region
 * builds swarms, deaths and round timers locally instead.
 */
using System;
using UnityEngine;
using System.Collections;
using GSLibrary.Common.Data;
using SimpleJSON;
using GSLibrary.Common.Connection;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DrataVik;
using DrataVik.StarterPack;

namespace MinoDex.BranoNex{
	/// <summary>
	/// Per-session state lives in fields shared by the receive handlers, the request senders and
	/// the simulator. _id, _playerSeatNum and tableId are filled from server messages and later
	/// compared against incoming ids.
	/// </summary>
	public class FishDataManager : DataManager {

		/// <summary>
		/// Set in the Inspector; Register uses it to choose between GameImpl.InitGame (true) and
		/// StandaloneInitGame (false) when the controller registers.
		/// </summary>
		[SerializeField]
		protected bool integrateWithOneS = false;


		/// <summary>
		/// Found lazily with FindObjectOfType by SelectPlayer or Register; the null checks there
		/// mean whichever runs first initialises it and the other skips.
		/// </summary>
		protected GameImpl gameImpl = null;

		/// <summary>
		/// Assigned only in Register, and only for a Fish_ArcadeGameController; handlers that call
		/// it without a null check require that registration first.
		/// </summary>
		private FishGameController gameHandler = null;

		#region LobbyInfo variable

		private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData> ();
		/// <summary>
		/// Overwritten by OnReceiveLobbyMessage with the first element of the eventData array.
		/// </summary>
		private string lobbyMessage = "";

		#endregion


		#region Connector List

		/// <summary>
		/// Registered connectors, kept free of duplicates by Register; OnConnectionClosed notifies
		/// each non-null entry.
		/// </summary>
		private List<IConnector> connectorList = new List<IConnector>();

		#endregion


		#region Login Info

		// Player Info
		private string _username = null;
		/// <summary>
		/// Last credit the server reported, replaced by system actions "1" and "3"; the simulator
		/// also passes it to UpdateFishDeath.
		/// </summary>
		private double _credit;

		// DateTime
		private string _dateTime = null;

		// Currency Info
		private int _baseCurrType;
		/// <summary>
		/// The currency fields are filled together from the connected message's eventData.
		/// </summary>
		private double _baseCurrRate;
		private int _playerCurrType;
		private double _playerCurrRate;
		#endregion


		#region Fish Desk Info
		/// <summary>
		/// Own player id from the connected message, -1 until then; the sit-in and fish-status
		/// handlers compare incoming player ids against it.
		/// </summary>
		private int _id = -1;
		private string _countryCode = "-1";
		private int _avatarId = -1;

		/// <summary>
		/// Index into _betAmountArray; ChangeBetAmount clamps it to 0..Length-1.
		/// </summary>
		private int _betAmountIndex;
		/// <summary>
		/// Stays -1 until a sit-in message carrying this player's id arrives.
		/// </summary>
		private int _playerSeatNum = -1;
		#endregion

		#region Bet Amount
		/// <summary>
		/// Bet steps selected by _betAmountIndex; SimulateInit replaces this with a nine-entry
		/// array.
		/// </summary>
		private int[] _betAmountArray = new int[12]{10,20,50,100,150,200,300,500,1000,2000,5000,10000};
		#endregion

		//MultiThread
		private UnityEngine.Object locker = new UnityEngine.Object ();

        /// <summary>
        /// Cycled 1, 2, 3, 1 by ChangeWeaponType; it starts at 0, so the first call moves it to 1.
        /// </summary>
        private int _weaponIndex;
		/// <summary>
		/// Copy of the weapon last chosen by ChangeWeaponType, replayed by SimulateSwFire after a
		/// super-weapon shot.
		/// </summary>
		private int lastUseWeapon = 1;

		/// <summary>
		/// Shot id: UpdateGunShoot sets it from the clock, and a type-0 fish list resets it to 0.
		/// </summary>
		private long bulletId = 0;

		/// <summary>
		/// Fish types for single-fish simulated swarms; SimulateInit draws indexes 1 to Length-1,
		/// so the first entry is never picked.
		/// </summary>
		private int[] singleGroup = new int[13] {
			1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14
		};

		/// <summary>
		/// Table id from start-game data; 0 means none yet. OnReceiveTableList joins fresh on 0 and
		/// otherwise rejoins this table.
		/// </summary>
		private int tableId;
		/// <summary>
		/// The i-th simulated super-weapon target gets id swStartingId + i, for example 9999 + 3 =
		/// 10002.
		/// </summary>
		private int swStartingId = 9999;
		/// <summary>
		/// Upper bound of the random delay before each simulated super-weapon spawn;
		/// swSpawnInterval is the full length of one spawn round.
		/// </summary>
		private float swSpawnManTime = 5;
		private float swSpawnInterval = 30;

		public Text debugText;
		List<int> swIdList;

		public SampleGameHelper helper;
		public GameObject loginPanel;

		/// <summary>
		/// Simulator lookup from fish id to its TargetInfo. SimulateInit and SimulateSuperWeapon
		/// fill it, and SimulateFishDeath reads it.
		/// </summary>
		private Dictionary<int, TargetObject.TargetInfo> fishDict;

		private Game game;
		private TargetObject obj;

		/// <summary>
		/// Lower bound for the random spawn delay in SimulateSuperWeapon.
		/// </summary>
		private float swSpawnMinTime;

		/// <summary>
		/// Stamped by OnSuspend; OnRequestReconnect measures elapsed time from it and treats the
		/// default value as zero elapsed.
		/// </summary>
		public DateTime dateTimeDc;
		/// <summary>
		/// When true, a reconnect more than 30 seconds after suspend sends the player to the lobby
		/// instead of requesting a new token.
		/// </summary>
		public bool isEnableDisconnectT = false;

		private int roomMul = 2;

		#region IDataManager implement

		/// <summary>
		/// Maps a login-panel choice to a fixed helper.playerId, with any value other than 0, 1 or
		/// 2 falling to the last one. It then hides the panel and initialises GameImpl once, if one
		/// exists in the scene.
		/// </summary>
		public void SelectPlayer(int i)
		{
			if (i == 0)
				helper.playerId = "33737298";
			else if (i == 1)
				helper.playerId = "75107581";
			else if (i == 2)
				helper.playerId = "77453746";
			else
				helper.playerId = "55201755";
			loginPanel.SetActive(false);
			if (gameImpl == null) {
				gameImpl = FindObjectOfType<GameImpl>();
				if (gameImpl != null) {
					gameImpl.InitGame(this);
				}
			}
		}
		/// <summary>
		/// Only a Fish_ArcadeGameController becomes gameHandler and triggers the one-time GameImpl
		/// set-up. Every connector, including that one, is added to connectorList once.
		/// </summary>
		public override void Register(IConnector connector)
		{
			if (connector is Fish_ArcadeGameController) {
				gameHandler = (FishGameController)connector;
				// integrateWithOneS chooses the init entry point; if SelectPlayer already found
				// GameImpl, neither entry point runs again.
				if (integrateWithOneS) {
					if (gameImpl == null)
					{
						gameImpl = FindObjectOfType<GameImpl>();
						if (gameImpl != null) {
							gameImpl.InitGame(this);
						}
					}
				} else {
					if (gameImpl == null)
					{
						gameImpl = FindObjectOfType<GameImpl>();
						if (gameImpl != null) {
							gameImpl.StandaloneInitGame(this);
						}
					}
				}
			}
			if (!connectorList.Contains (connector))
				connectorList.Add (connector);
		}

		/// <summary>
		/// Removing a connector that is not in the list changes nothing.
		/// </summary>
		public override void Unregister(IConnector connector)
		{
			if (connectorList.Contains (connector))
				connectorList.Remove (connector);
		}

		/// <summary>
		/// Copies the endpoint and token into inherited fields (url also takes the ip) before
		/// asking socketManager to connect.
		/// </summary>
		public void InitGame(string ip, int port, string token)
		{
            debugText.text = "Connect Socket...";
			this.ip = ip;
			this.port = port;
			this.dgo = token;
			this.url = ip;
			socketManager.ConnectSocket(ip, port, token);

		}

		public void ReconnectToGame(string ip, int port, string token)
		{
			socketManager.ReconnectSocket(ip, port, token);
		}

		/// <summary>
		/// The top-level "id" string picks the message group: "0" system, "1" lobby, "2" in-game;
		/// any other id is ignored, as is the restore flag. For example,
		/// {"id":"2","actionId":"4",...} reaches OnReceiveFireinfo.
		/// </summary>
		public override void OnReceiveIncomingMessage(string data, bool restore = false)
		{
			JSONNode jsonResult = JSON.Parse(data);
			string id = (string)jsonResult["id"];
			switch(id)
			{
			case "0":
				ProcessSystemIncomingMessage(jsonResult);
				break;
			case "1":
				ProcessLobbyIncomingMessage(jsonResult);
				break;	
			case "2":
				ProcessIngameIncomingMsg(jsonResult);
				break;
			}
		}

		#endregion

		#region Process Grop Incoming Message

		/// <summary>
		/// Each group dispatcher switches on the "actionId" string; actions without a case are
		/// dropped without any message.
		/// </summary>
		private void ProcessSystemIncomingMessage(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult["actionId"];
			switch (actionId) 
			{
			case "1":
				OnReceiveSystemConnected(jsonResult);
				break;

			case "2":
				OnReceiveSystemPong(jsonResult);
				break;

			case "3":
				OnReceivePlayerUpdate(jsonResult);
				break;

			case "4":
				OnReceiveSystemMaintenance(jsonResult);
				break;
			}
		}

		/// <summary>
		/// Caches the player profile from eventData. "setting" is an array, and its first element
		/// is read as the avatar id. Since _id stays -1 until this runs, later player-id
		/// comparisons depend on it.
		/// </summary>
		private void OnReceiveSystemConnected(JSONNode jsonResult)
		{
			_credit = jsonResult["eventData"]["credit"].AsDouble;
			_dateTime = (string)jsonResult["eventData"]["serverDateTime"];

			_username = (string)jsonResult["eventData"]["username"];
			_id = jsonResult["eventData"]["id"].AsInt;
			_avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;
			_baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
			_baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;
			_playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
			_playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
			_countryCode = (string)jsonResult["eventData"]["ctryCode"];

			if(gameHandler != null)
			{
				gameHandler.CheckPlayerCredit(_credit);
			}
		}

		/// <summary>
		/// Reports the value measured by GetPingPongTime to UpdateConnectionRespondTime.
		/// </summary>
		private void OnReceiveSystemPong(JSONNode jsonResult)
		{
			UpdateConnectionRespondTime (GetPingPongTime ());
		}

		/// <summary>
		/// A credit-only update: replaces _credit and pushes it to the controller if one is
		/// registered.
		/// </summary>
		private void OnReceivePlayerUpdate(JSONNode jsonResult)
		{
			_credit = jsonResult["eventData"]["credit"].AsDouble;

			if(gameHandler != null)
			{
				gameHandler.OnPlayerCreditUpdate(_credit);
			}
		}

		/// <summary>
		/// eventData is a positional array: status, title, content and redirect URL, in that order.
		/// </summary>
		private void OnReceiveSystemMaintenance(JSONNode jsonResult)
		{
			JSONArray jsonArr = jsonResult["eventData"].AsArray;
			int status = jsonArr[0].AsInt;
			string title = (string)jsonArr[1];
			string content = (string)jsonArr[2];
			string redirectUrl = (string)jsonArr[3];

			if (gameHandler != null)
			{
				gameHandler.OnReceiveSystemMaintenance(status,title, content, redirectUrl);
			}
		}

		#endregion 

		#region Process Lobby Incomming Message
		private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult["actionId"];
			switch (actionId) 
			{
			case "1":
				OnReceiveTableList(jsonResult);
				break;

			case "3":
				OnReceiveTableRejectJoin(jsonResult);
				break;

			case "4":
				OnReceiveTableUpdate(jsonResult);
				break;

			case "5":
				OnReceiveLobbyMessage(jsonResult);
				break;

			case "6":
				OnReceiveLobbyState(jsonResult);
				break;
			}
		}

		/// <summary>
		/// The list content is not read; receiving it triggers an immediate join. For example,
		/// tableId 0 joins table 1, while tableId 7 from earlier start-game data sends a reconnect
		/// join for table 7.
		/// </summary>
		private void OnReceiveTableList(JSONNode jsonResult)
		{
			if (tableId == 0) {
				// Player need to join table immediately
                OnRequestJoinTable(1);
			} else {
                OnRequestReconnectJoinTable(tableId);
			}
		}

		private void OnReceiveTableRejectJoin(JSONNode jsonResult)
		{
			// eventData is read as a string through SimpleJSON's implicit conversion and passed on
			// as the room code.
			string roomCode = jsonResult ["eventData"];

			Debug.Log ("OnReceiveTableRejectJoin :: " + jsonResult.ToString());

			if (gameHandler != null)
				gameHandler.OnReceiveJoinTableReject (roomCode);
		}

		private void OnReceiveTableUpdate(JSONNode jsonResult)
		{
			JSONArray bodyArr = jsonResult ["eventData"].AsArray;
			JSONArray tableArr = bodyArr [0].AsArray;
		}

		private void OnReceiveLobbyMessage(JSONNode jsonResult)
		{
			lobbyMessage = jsonResult ["eventData"].AsArray [0];
		}

		/// <summary>
		/// Only lockType 0 kicks the player from the table; any other value is ignored.
		/// </summary>
		private void OnReceiveLobbyState(JSONNode jsonResult)
		{
			int lockType = jsonResult ["eventData"].AsInt;
			if(lockType == 0)
			{
				if (gameHandler != null)
				{
					gameHandler.OnRecieveTableKick();
				}
			}
		}

		#endregion


		#region Process In-game message Handler

		private void ProcessIngameIncomingMsg(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult["actionId"];
			switch (actionId) 
			{
			case "1":
				OnReceiveStartGameData(jsonResult);
				break;

			case "2":
				OnReceiveSitInData(jsonResult);
				break;

			case "3":
				OnReceiveRoundUpdateData(jsonResult);
				break;

			case "4":
				OnReceiveFireinfo(jsonResult);
				break;

			case "5":
				OnReceiveFishStatus(jsonResult);
				break;

			case "6":
				OnReceivePlayerLeave(jsonResult);
				break;

			case "7":
				OnReceiveFishList(jsonResult);
				break;

            case "9":
				OnReceiveGunType(jsonResult);
				break;
			}
		}

		/// <summary>
		/// eventData positions: [0][1] is the table id, [2] the seated players or -1, and [3] the
		/// current round or -1. With no round, a placeholder Game(-1, -1, 60, 60) is built and the
		/// player list is not read. After InitGame it always requests a seat, so entering a table
		/// leads straight to a sit-in.
		/// </summary>
		private void OnReceiveStartGameData(JSONNode jsonResult)
		{
			
			JSONArray jsonArr = jsonResult["eventData"].AsArray;

			Game gameData;
			List<TargetObject> fishSwarmArr = new List<TargetObject>();
			List<SeatInfo> seatInfoArr = new List<SeatInfo>();

			// Kept so a later table list rejoins this table instead of joining table 1.
			tableId = jsonArr[0].AsArray[1].AsInt;

			if (jsonArr[3].AsInt == -1)
			{
				gameData = new Game(-1, -1, 60, 60);
			}
			else
			{
                debugText.text = "";
				// [3][0][1] is the end time, and [3][0][0] is subtracted from it to get the start.
				// For example, 300 and 120 give a start of 180.
				double endTime = jsonArr[3].AsArray[0].AsArray[1].AsDouble;
				double startTime = endTime - jsonArr[3].AsArray[0].AsArray[0].AsDouble;
				gameData = new Game(1, jsonArr[3].AsArray[0].AsArray[2].AsInt, endTime, startTime);
				JSONArray fishSwarmArrJsonArr = jsonArr[3].AsArray[1].AsArray;

				for (int i = 0; i < fishSwarmArrJsonArr.Count; i++)
				{
					JSONArray fishSwarmDataArr = fishSwarmArrJsonArr[i].AsArray;
					// A swarm is rebuilt only when its [3] value exceeds gameData.curGameTime; the
					// rest are skipped.
					if (fishSwarmDataArr[3].AsDouble > gameData.curGameTime)
					{
						TargetObject fishSwarm = new TargetObject (
							                         fishSwarmDataArr[0].AsInt, fishSwarmDataArr[1], new Vector2(fishSwarmDataArr[2].AsArray[0].AsFloat, fishSwarmDataArr[2].AsArray[1].AsFloat), (fishSwarmDataArr[3].AsDouble), (fishSwarmDataArr[4].AsDouble));

						List<TargetObject.TargetInfo> fishList = new List<TargetObject.TargetInfo> ();
						JSONArray fishInfoArrJsonArr = fishSwarmDataArr[5].AsArray;

						// The fish count comes from FishGameInfo.groupInfo for the swarm's group,
						// not from the array length, so the message must carry at least that many
						// fish entries. Each entry's [4] is an array whose first element is used,
						// and its [3] is replaced by 0.
						int number = FishGameInfo.groupInfo[fishSwarm.groupId];
            

						for (int j = 0; j < number; j++) {
							TargetObject.TargetInfo fishInfo = new TargetObject.TargetInfo (
								                                   fishInfoArrJsonArr [j].AsArray [0].AsInt,
								                                   fishInfoArrJsonArr [j].AsArray [1].AsInt,
								                                   fishInfoArrJsonArr [j].AsArray [2].AsDouble, 0,
								fishInfoArrJsonArr [j].AsArray [4].AsArray[0].AsInt
							);
							fishList.Add (fishInfo);
						}
						fishSwarm.SetTargetInfo (fishList.ToArray ());
						fishSwarmArr.Add (fishSwarm);
					}
				}

				if(jsonArr[2].AsInt != -1)
				{
					JSONArray playerArr = jsonArr[2].AsArray;
					for(int i = 0;i < playerArr.Count;i++)
					{
						Debug.LogWarning("Start game Data Player Data For Loop : " + i);
						JSONArray seatInfoData = playerArr[i].AsArray;
						// Seat entries are positional: [3] is passed first, then [0], [1] as a
						// string, [2], [4], [5] and [6].
						SeatInfo seatInfo = new SeatInfo(seatInfoData[3].AsInt, seatInfoData[0].AsInt, seatInfoData[1],seatInfoData[2].AsInt, seatInfoData[4].AsDouble, seatInfoData[5].AsFloat,seatInfoData[6].AsDouble);
						seatInfoArr.Add(seatInfo);

					}
				}
			}

			Debug.LogWarning("Start game Data : " + seatInfoArr.Count);

			// gameHandler is called without a check here, so the controller must already be
			// registered when start-game data arrives.
			gameHandler.InitGame(gameData, fishSwarmArr, seatInfoArr, _id);

			// Post infomration we need when receiving start game data first time
			// If want send other data please put it on OnRequestSitTable function;
			OnRequestSitTable ();
		}

		/// <summary>
		/// An errorCode of 0 means success. A seat whose player id matches _id records its seat
		/// number. The controller always receives the current _playerSeatNum, which is still -1 if
		/// this player has not sat yet.
		/// </summary>
		public void OnReceiveSitInData(JSONNode jsonResult)
		{
			JSONArray jsonArr = jsonResult["eventData"].AsArray;

			int errorCode;
			errorCode = jsonArr[0].AsInt;

			if(errorCode == 0)
			{
				JSONArray seatInfoData = jsonArr[1].AsArray;
				SeatInfo seatInfo = new SeatInfo(seatInfoData[3].AsInt, seatInfoData[0].AsInt, seatInfoData[1],seatInfoData[2].AsInt, seatInfoData[4].AsDouble, seatInfoData[5].AsFloat, seatInfoData[6].AsInt);
				if (seatInfo.playerId == _id) {
					_playerSeatNum = seatInfo.seatId;
				}
				gameHandler.OnReceivePlayerSitIn (seatInfo, _playerSeatNum);

			}
			else
			{
				gameHandler.ReceiveSitInFail(errorCode);
			}
		}

		/// <summary>
		/// Only the first element, the round index, is forwarded; debugText is cleared, as in
		/// start-game data.
		/// </summary>
		public void OnReceiveRoundUpdateData(JSONNode jsonResult)
		{
            debugText.text = "";
			JSONArray dataArr = jsonResult ["eventData"].AsArray;
			int roundIndex = dataArr [0].AsInt;
			gameHandler.ReceiveRoundUpdate (roundIndex);
		}

		/// <summary>
		/// eventData: [0] player id, [1] angle, [2] gun type, [3] bet value, [4] bullet id, and
		/// [5], which is also passed as that player's credit.
		/// </summary>
		public void OnReceiveFireinfo(JSONNode jsonResult)
		{
			JSONArray jsonArr = jsonResult["eventData"].AsArray;
			GunShoot gunShootData = new GunShoot(jsonArr[0].AsInt,jsonArr[2].AsInt, jsonArr[1].AsFloat, jsonArr[3].AsDouble, jsonArr[4].AsLong, jsonArr[5].AsDouble);
            gameHandler.UpdateAllGunShoot(gunShootData);
            gameHandler.UpdatePlayerCredit(jsonArr[0].AsInt, jsonArr[5].AsDouble);
		}

		/// <summary>
		/// eventData: [0] player, [1] death type, [2] payout, [3] fish entries, [4] bullet id. The
		/// first dead fish whose type maps to a special weapon sets specialWeaponType. For example,
		/// a dead type-203 fish gives 6 and triggers ReceiveSpecialWeapon, flagged as own when
		/// playerId equals _id.
		/// </summary>
		public void OnReceiveFishStatus(JSONNode jsonResult)
		{
			
			JSONArray jsonArr = jsonResult["eventData"].AsArray;

			int playerId = jsonArr[0].AsInt;


			int bulletId = jsonArr[4].AsInt;
			long fishDeathType = jsonArr[1].AsInt;
			double payout = jsonArr[2].AsDouble;
			int specialWeaponType = -1;

			JSONArray jsonArr_fishData = jsonArr[3].AsArray;
			List<TargetObject.TargetInfo> tarGetInfo = new List<TargetObject.TargetInfo>();
			for(int i=0; i<jsonArr_fishData.Count; i++) {
				JSONNode fishData = jsonArr_fishData[i];
				TargetObject.TargetInfo thisFish = new TargetObject.TargetInfo (fishData [0].AsInt, fishData [1].AsInt, fishData [2].AsInt, fishData [3].AsInt == 1 ? true : false, fishData [4].AsDouble, fishData[5].AsArray);

				tarGetInfo.Add(thisFish);
				// The check on specialWeaponType < 0 stops the lookup after the first match.
				if (!thisFish.isAlive && specialWeaponType < 0) {
					specialWeaponType = VarifyIsSpecialWeapon (thisFish.targetType);
				}
			}

			gameHandler.UpdateFishDeath(playerId, bulletId, payout, tarGetInfo.ToArray());

			gameHandler.UpdatePlayerCredit(playerId, payout);

			// VarifyIsSpecialWeapon returns only -1 or 6, so this passes only on a match.
			if (specialWeaponType > 0) {
				gameHandler.ReceiveSpecialWeapon (fishDeathType, specialWeaponType, playerId == _id);
			}
		}

		/// <summary>
		/// eventData holds the player id and seat id; this path always passes 0 as the third
		/// argument.
		/// </summary>
		public void OnReceivePlayerLeave(JSONNode jsonResult)
		{
			JSONArray jsonArr = jsonResult["eventData"].AsArray;

			int playerId = jsonArr[0].AsInt;
			int seatId = jsonArr[1].AsInt;

			gameHandler.OnReceiveTablePlayerLeave (playerId, seatId, 0);
		}

		/// <summary>
		/// Swarms are rebuilt as in start-game data but without the time filter. The header [0]
		/// holds the type, a duration [1], the end time [2], Game's second argument [3], the
		/// standing time [4] and two probabilities [5] and [6]. For example, end 500 with duration
		/// 60 gives a start of 440.
		/// </summary>
		public void OnReceiveFishList(JSONNode jsonResult)
		{
			JSONArray jsonArr = jsonResult ["eventData"].AsArray;

			Game gameData;
			List<TargetObject> fishSwarmArr = new List<TargetObject>();

			JSONArray fishSwarmArrJsonArr = jsonArr[1].AsArray;

			for (int i = 0; i < fishSwarmArrJsonArr.Count; i++)
			{
				JSONArray fishSwarmDataArr = fishSwarmArrJsonArr[i].AsArray;
				TargetObject fishSwarm = new TargetObject (
					                         fishSwarmDataArr[0].AsInt, fishSwarmDataArr[1], new Vector2(fishSwarmDataArr[2].AsArray[0].AsFloat, fishSwarmDataArr[2].AsArray[1].AsFloat), fishSwarmDataArr[3].AsDouble, fishSwarmDataArr[4].AsDouble);

				List<TargetObject.TargetInfo> fishList = new List<TargetObject.TargetInfo> ();
				JSONArray fishInfoArrJsonArr = fishSwarmDataArr[5].AsArray;

				int number = FishGameInfo.groupInfo[fishSwarm.groupId];
        
				for (int j = 0; j < number; j++)
				{
					TargetObject.TargetInfo fishInfo = new TargetObject.TargetInfo (
						                                   fishInfoArrJsonArr[j].AsArray[0].AsInt,
						                                   fishInfoArrJsonArr[j].AsArray[1].AsInt,
						                                   fishInfoArrJsonArr[j].AsArray[2].AsDouble, 0, fishInfoArrJsonArr[j].AsArray[4].AsArray[0].AsInt
					);
					fishList.Add (fishInfo);
				}
				fishSwarm.SetTargetInfo (fishList.ToArray());
				fishSwarmArr.Add (fishSwarm);
			}

			double endTime = jsonArr[0].AsArray[2].AsDouble;
			double startTime = endTime - jsonArr[0].AsArray[1].AsDouble;
			int standingTime = jsonArr [0].AsArray [4].AsInt;
			double swProb = jsonArr[0].AsArray[5].AsDouble;
			double fishProb = jsonArr[0].AsArray[6].AsDouble;

			gameData = new Game(1, jsonArr[0].AsArray[3].AsInt, endTime, startTime, standingTime, swProb, fishProb);

			int type = jsonArr [0].AsArray [0].AsInt;

			// Two type of data : 0 -> fish screen first init; 1 -> Standing for next swarm
			if (type == 0) {
				bulletId = 0;
				gameHandler.OnGameRoundUpdate (fishSwarmArr, gameData);
			} else if (type == 1) {
				gameHandler.ReceiveNextBatchFish (fishSwarmArr, gameData);
			}
		}


		private void OnReceiveGunType(JSONNode jsonResult)
		{
			JSONArray jsonArr = jsonResult["eventData"].AsArray;
			GunTypeChanged gunTypeChanged = new GunTypeChanged(jsonArr[0].AsInt, jsonArr[1].AsInt);
			gameHandler.UpdateAllGunType(gunTypeChanged);
		}

		#endregion


		#region Send Socket Request Functions

		/// <summary>
		/// Lobby group "1", action "1", with the table id followed by -1.
		/// OnRequestReconnectJoinTable sends the same action with 1 followed by the table id.
		/// </summary>
		public void OnRequestJoinTable(int tableId)
		{
			Debug.LogWarning ("Request Join Table");
			SendSocketRequestData ("1", "1", tableId.ToString (), "-1");
		}

		public void OnRequestReconnectJoinTable (int tableId)
		{
			SendSocketRequestData ("1", "1", "1", tableId.ToString());
		}

		public void OnRequestTableList(int categoryId)
		{
			Debug.LogWarning ("Request Table List");
			SendSocketRequestData ("1", "2", categoryId.ToString ());
		}

		// Both Sit-in and sit-out call this function   
		public void OnRequestSitTable()
		{
			Debug.LogWarning("Request Sit Table");

			SendSocketRequestData("2", "1");
		}

		/// <summary>
		/// Builds the JSON array text by hand, so {4, 9, 12} becomes "[4,9,12]". The bracket is
		/// closed with the last element, so an empty array sends nothing at all. The list is sent
		/// as in-game action 5 with the shot id.
		/// </summary>
		public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
		{
			if (hittedFish.Length != 0) {
				string jsonArray = "[";

					for (int i = 0; i < hittedFish.Length; i++) {
						jsonArray += hittedFish [i].ToString ();
						if (i < hittedFish.Length - 1) {
							jsonArray += ",";
						} else {
							jsonArray += "]";
						}
					}

					SendSocketRequestData ("2", "5", shootId.ToString (), jsonArray);
			}
		}

		/// <summary>
		/// Inside the lock, the new bulletId is the local clock formatted as 19 digits (four year
		/// digits through five fractional-second digits) and parsed as a long. The same id goes to
		/// the server as action 4 with angle, gun type and bet. A local GunShoot carrying it goes
		/// to UpdateOwnShoot.
		/// </summary>
		public void UpdateGunShoot(GunShoot gunShoot)
		{

			lock (locker) {
				bulletId = Int64.Parse (DateTime.Now.ToString ("yyyyMMddHHmmssfffff"));

				GunShoot gs = new GunShoot (
					              gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId,0, gunShoot.fishId
				              );
				SendSocketRequestData ("2", "4", 
					gunShoot.shootAngle.ToString (), gunShoot.gunType.ToString (), gunShoot._betValue.ToString (), bulletId.ToString ());
				gameHandler.UpdateOwnShoot (gs);		
			}
		}

		/// <summary>
		/// In-game action 3; CleanUp sends it as well.
		/// </summary>
		public void OnRequestLeaveTable()
		{
			Debug.Log ("Leave Table");
			SendSocketRequestData ("2", "3");
		}


		public void UpdateGunType(GunTypeChanged gunChanged)
		{
			SendSocketRequestData ("2", "6");	
		}

		public void UpdateGunMove(GunMove gunMove)
		{
		}

		#endregion


		#region Extra Functions

		/// <summary>
		/// Only fish type 203 maps to a weapon type (6); every other type returns -1, which callers
		/// read as none.
		/// </summary>
		private int VarifyIsSpecialWeapon(int fishType) {
			switch (fishType) {
			case 203:
				return 6;
			default:
				return -1;
			}
		}

		/// <summary>
		/// Steps and clamps without wrapping. For example, +5 from index 10 gives 15, clamped to 11
		/// (bet 10000), and -3 from index 1 gives 0 (bet 10).
		/// </summary>
		public void ChangeBetAmount(int changeValue) {
			_betAmountIndex += changeValue;
			if (_betAmountIndex < 0) {
				_betAmountIndex = 0;
			} else if (_betAmountIndex >= _betAmountArray.Length) {
				_betAmountIndex = _betAmountArray.Length - 1;
			}
			gameHandler.UpdateBetAmount (_id, _betAmountArray [_betAmountIndex]);
		}

		/// <summary>
		/// Cycles 1, 2, 3, then back to 1. Only the local controller is updated, with this seat's
		/// number; nothing is sent to the server here.
		/// </summary>
		public void ChangeWeaponType() {
			Debug.Log ("Change Gun Type Func Called");
            if (_weaponIndex < 3)
            {
                _weaponIndex += 1;
            }
            else
            {
                _weaponIndex = 1;
            }
			lastUseWeapon = _weaponIndex;
			gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
		}

		/// <summary>
		/// The stamp set here is what OnRequestReconnect compares against.
		/// </summary>
		public override void OnSuspend()
		{
			dateTimeDc = DateTime.Now;
			Debug.Log(dateTimeDc);
			Debug.Log("Suspend");
		}


		protected override bool isLoginScene()
		{
			return false;
		}

		#endregion

		#region IConnection delegate implement
		protected void UpdateConnectionRespondTime(double range)
		{
		}

		/// <summary>
		/// Passes the close to every registered connector first, then tells gameHandler to
		/// disconnect; OnDisconnect reaches it.
		/// </summary>
		protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
		{
			foreach (var connector in connectorList) {
				if (connector != null) {
					Debug.Log ("<color=orange>We're going to disconnect</color>");

					connector.OnConnectionClosed (type, gameState);
				}
			}
			if (gameHandler != null)
			{
				gameHandler.Disconnect();
			}
		}

		public override void OnCheckVersionFailed()
		{
		}

		public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
		{
		}

		/// <summary>
		/// This and the other status callbacks log and mirror the stage into debugText, which must
		/// be assigned for them to run.
		/// </summary>
		public override void LoginSuccess()
		{
			Debug.Log ("<color=cyan>On Login Success</color>");
            debugText.text = "Login Success...";
		}
        
		public override void OnLoginFailed(GSConnectionErrorType typeId)
		{
			Debug.Log ("<color=cyan>On Login Failed</color>");
            debugText.text = "Login Fail...";
        }

		public override void OnConnectingSocket()
		{
			Debug.Log ("<color=cyan>On Connecting Socket</color>");
		}

        /// <summary>
        /// Calls gameHandler.Disconnect as soon as a reconnect starts, as OnConnectionClosed does.
        /// </summary>
        public override void OnReconnecting()
		{
			Debug.Log ("<color=cyan>On Reconnecting</color>");
            if (gameHandler != null)
            {
                gameHandler.Disconnect();
            }
		}

		/// <summary>
		/// Elapsed time since OnSuspend decides the outcome. For example, 45 s with
		/// isEnableDisconnectT true sends the player to the lobby. 10 s, no suspend stamp, or the
		/// flag off instead requests a new token from the GameImpl in the scene.
		/// </summary>
		public override void OnRequestReconnect()
		{
            TimeSpan ts = dateTimeDc == default(DateTime) ? TimeSpan.Zero : DateTime.Now.Subtract(dateTimeDc);
            Debug.Log(ts.TotalSeconds);
            if (ts.TotalSeconds > 30 && isEnableDisconnectT)
            {
                if (gameHandler != null)
                {
                    gameHandler.DisconnectBackLobby();
                }
            }
            else
            {
                FindObjectOfType<GameImpl>().RequestNewToken();
            }
		}

		public override void OnVerifying()
		{
			Debug.Log ("<color=cyan>On Verifying</color>");
            debugText.text = "Verifying...";

		}

		public override void OnConnectSocketFailed()
		{
			Debug.Log ("<color=cyan>On Connect Socket Fail</color>");
            debugText.text = "Connect Socket Fail...";
		}

		public override void OnVerifyFailed()
		{
			Debug.Log ("<color=cyan>On Verify Fail</color>");
            debugText.text = "Verify Failed...";
		}

		public override void OnConnectSocketSuccess()
		{
			Debug.Log ("<color=cyan>On Connect Socket Success</color>");
            debugText.text = "Connect Socket Success...";
		}
        
		/// <summary>
		/// Ping-pong starts only after verification; OnReconnectSuccess restarts it and
		/// OnDisconnect stops it.
		/// </summary>
		public override void OnVerifySuccess()
		{
			EnabledPingPong ();
			Debug.Log ("<color=cyan>On Verify Success</color>");
            debugText.text = "Verify Success...";
		}

		public override void OnReconnectFail()
		{
			Debug.Log ("<color=cyan>On Reconnect Fail</color>");
		}

		/// <summary>
		/// Stops ping-pong before notifying connectors with GSGameState.Disconnected.
		/// </summary>
		public override void OnDisconnect(GSLibrary.Common.Connection.GSConnectionErrorType typeId)
		{
			DisablePingPong (false);
			OnConnectionClosed(typeId, GSLibrary.Common.Connection.GSGameState.Disconnected);
			Debug.Log ("<color=cyan>On Disconnect</color>");
            debugText.text = "Disconnected...";
		}

		public override void OnReconnectSuccess()
		{
            EnabledPingPong();
			Debug.Log ("<color=cyan>On Reconnect Success</color>");
		}
		#endregion

		/// <summary>
		/// Order matters: ping-pong stops, the leave request goes out while the socket is still
		/// connected, then the socket disconnects as user-initiated and this object is destroyed.
		/// </summary>
		public void CleanUp()
		{
			DisablePingPong (true);
			OnRequestLeaveTable ();
			if (socketManager != null)
			{
				socketManager.Disconnect (GSConnectionErrorType.USER_INITIATE_DISCONNECT);
			}
			if (gameObject != null)
			{
				Destroy(gameObject);
			}
		}
        
        
		#region Simulator
		/// <summary>
		/// The simulator methods feed the controller locally built data in place of server
		/// messages. SimulateSwFire also restores lastUseWeapon for _id after the shot.
		/// </summary>
		private void SimulateGunShoot(GunShoot gunShoot)
		{
			gameHandler.UpdateAllGunShoot (gunShoot);
		}

		public void SimulateSwFire(GunShoot gunShoot)
		{
			gameHandler.UpdateAllGunShoot (gunShoot);
			gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
		}

		/// <summary>
		/// Weapon ids above 3 count as special: each hit id except 201 and 202 is killed in
		/// fishDict with a payout of bet × 1..9. Separately, a 1-in-5 roll (chance == 1 out of
		/// 0..4) kills the first hit fish; for example, bet 20 and roll 3 pay 60. Every hit id must
		/// be a key in fishDict.
		/// </summary>
		private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
		{
			int chance = UnityEngine.Random.Range (0, 5);
			bool isSpecial = weaponId > 3;

			if (isSpecial) {
				List<TargetObject.TargetInfo> tarGetInfo = new List<TargetObject.TargetInfo>();
				for (int i = 0; i < hittedFish.Length; i++) {
					if (hittedFish [i] != 201 && hittedFish [i] != 202) {
						fishDict [hittedFish [i]].thisFishDeath ();
						fishDict [hittedFish [i]].setPayout (betValue * UnityEngine.Random.Range (1, 10));
						tarGetInfo.Add (fishDict [hittedFish [i]]);
					}
					gameHandler.UpdateFishDeath (_id, 1, _credit, tarGetInfo.ToArray());
				}
			}

			if(chance == 1)
			{
				FishDeathInfo deathInfo = new FishDeathInfo (_id, hittedFish [0], _betAmountArray [_betAmountIndex] * UnityEngine.Random.Range (1, 21));


                FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
                if (fishSfx != null)
                {
                    fishSfx.PlayFish();
                }
				TargetObject.TargetInfo target = fishDict [hittedFish [0]];
				target.thisFishDeath ();
				target.setPayout (betValue * UnityEngine.Random.Range (1, 10));
				gameHandler.UpdateFishDeath (_id, 1, _credit, new TargetObject.TargetInfo[1]{target});

				if (hittedFish [0] == 201 || hittedFish [0] == 202) {
					// Hitting 201 switches the gun to type 4 and 202 to type 5.
					int swType = hittedFish [0] == 201 ? 4 : hittedFish [0] == 202 ? 5 : 0;
					gameHandler.UpdateAllGunType (new GunTypeChanged (_id, swType));
				}
			}
		}

		/// <summary>
		/// Drives a looping simulated round cycle: after the delay it reports (roundIndex,
		/// roundPhase) and schedules the next step. The chain runs (2,1), 60 s, (2,2), 0 s, (1,1),
		/// 5 s, (2,0). (2,0) rebuilds the table through SimulateInit, whose own CountDown(2, 1, 2f)
		/// restarts the loop.
		/// </summary>
		private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
		{
			yield return new WaitForSeconds (timeDelta);
			RoundUpdate roundData = new RoundUpdate (roundIndex, roundPhase);
			gameHandler.UpdateRoundInfo (roundData);
			if (roundIndex == 2 && roundPhase == 0) {
				SimulateInit
				();
			} else if (roundIndex == 2 && roundPhase == 1) {
				StartCoroutine (CountDown(2, 2, 60f));
			} else if (roundIndex == 2 && roundPhase == 2) {
				StartCoroutine (CountDown(1, 1, 0f));
			} else if (roundIndex == 1 && roundPhase == 1) {
				StartCoroutine (CountDown(2, 0, 5f));
			}
		}

		/// <summary>
		/// Builds 100 random swarms plus four boss swarms, seats the player and starts the round
		/// timer. Fish ids run consecutively from 0 across every swarm, so each one is a unique
		/// fishDict key; boss fish are not added to fishDict.
		/// </summary>
		private void SimulateInit()
		{
			fishDict = new Dictionary<int, TargetObject.TargetInfo> ();

			game = new Game (1, UnityEngine.Random.Range (1, 4), 60, 0);
			// groupInfo is read in the loop below, so FishGameInfo.Init has to run before it.
			FishGameInfo.Init ();
			List<TargetObject> fishSwarmArr = new List<TargetObject> ();

			int fishId = 0;
			for (int i = 0; i < 100; i++) {
				// A roll of 0..9 keeps groups 2, 3 and 4 and turns every other roll into group 1,
				// giving group 1 a 7-in-10 chance.
				int spawnType = UnityEngine.Random.Range (0, 10);
				if (spawnType != 2 && spawnType != 3 && spawnType != 4) {
					spawnType = 1;
				}
				fishSwarmArr.Add (new TargetObject (spawnType, "L" + UnityEngine.Random.Range (0, 500), Vector2.zero, UnityEngine.Random.Range (0, 60), UnityEngine.Random.Range (10, 20)));
				int number = FishGameInfo.groupInfo [spawnType];
				// The array length comes from groupInfo; the branches fill 1, 4 and 3 entries for
				// groups 1, 2 and 3, and all entries for group 4.
				TargetObject.TargetInfo[] temp = new TargetObject.TargetInfo[number];
				if (spawnType == 1) {
					temp [0] = new TargetObject.TargetInfo (fishId, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
					fishDict.Add (fishId, temp [0]);
					fishId += 1;
				} else if (spawnType == 2) {
					temp [0] = new TargetObject.TargetInfo (fishId, 1, 10);
					fishDict.Add (fishId, temp [0]);
					fishId += 1;
					temp [1] = new TargetObject.TargetInfo (fishId, 1, 10);
					fishDict.Add (fishId, temp [1]);
					fishId += 1;
					temp [2] = new TargetObject.TargetInfo (fishId, 1, 10);
					fishDict.Add (fishId, temp [2]);
					fishId += 1;
					temp [3] = new TargetObject.TargetInfo (fishId, 1, 10);
					fishDict.Add (fishId, temp [3]);
					fishId += 1;
				} else if (spawnType == 3) {
					temp [0] = new TargetObject.TargetInfo (fishId, 2, 10);
					fishDict.Add (fishId, temp [0]);
					fishId += 1;
					temp [1] = new TargetObject.TargetInfo (fishId, 2, 10);
					fishDict.Add (fishId, temp [1]);
					fishId += 1;
					temp [2] = new TargetObject.TargetInfo (fishId, 1, 10);
					fishDict.Add (fishId, temp [2]);
					fishId += 1;
				} else if (spawnType == 4) {
					for (int j = 0; j < number; j++) {
						temp [j] = new TargetObject.TargetInfo (fishId, 8, 10);
						fishDict.Add (fishId, temp [j]);
						fishId += 1;
					}

				}	
				fishSwarmArr [i].SetTargetInfo (temp);

			}

			string referenceNumber = "C";
			int bossId = 20;
			// The map id picks the boss prefix and fish type: map 1 keeps C with type 20, map 2
			// gives D with 21, and map 3 gives T with 22.
			if (game.mapId == 2) {
				referenceNumber = "D";
				bossId = 21;
			} else if (game.mapId == 3) {
				referenceNumber = "T";
				bossId = 22;
			}
			// The four boss swarms land at indexes 100 to 103 because exactly 100 swarms come
			// before them; their names are the prefix plus 1 to 4.
			fishSwarmArr.Add (new TargetObject (1, referenceNumber+"1", Vector2.zero, UnityEngine.Random.Range (0, 60), 25));
			int deskTopNumber = FishGameInfo.groupInfo [1];
			TargetObject.TargetInfo[] deskTopTempFish = new TargetObject.TargetInfo[deskTopNumber];

			for (int i = 0; i < deskTopNumber; i++) {
				deskTopTempFish [i] = new TargetObject.TargetInfo (fishId, bossId, 10);
				fishId += 1;
			}
			fishSwarmArr [100].SetTargetInfo (deskTopTempFish);

			fishSwarmArr.Add (new TargetObject (1, referenceNumber+"2", Vector2.zero, UnityEngine.Random.Range (0, 60), 25));
			deskTopTempFish = new TargetObject.TargetInfo[deskTopNumber];

			for (int i = 0; i < deskTopNumber; i++) {
				deskTopTempFish [i] = new TargetObject.TargetInfo (fishId, bossId, 10);
				fishId += 1;
			}
			fishSwarmArr [101].SetTargetInfo (deskTopTempFish);

			fishSwarmArr.Add (new TargetObject (1, referenceNumber+"3", Vector2.zero, UnityEngine.Random.Range (0, 60), 25));
			deskTopTempFish = new TargetObject.TargetInfo[deskTopNumber];

			for (int i = 0; i < deskTopNumber; i++) {
				deskTopTempFish[i] = new TargetObject.TargetInfo (fishId, bossId, 10);
				fishId += 1;
			}
			fishSwarmArr [102].SetTargetInfo (deskTopTempFish);

			fishSwarmArr.Add (new TargetObject (1, referenceNumber+"4", Vector2.zero, UnityEngine.Random.Range (0, 60), 25));
			deskTopTempFish = new TargetObject.TargetInfo[deskTopNumber];

			for (int i = 0; i < deskTopNumber; i++) {
				deskTopTempFish[i] = new TargetObject.TargetInfo (fishId, bossId, 10);
				fishId += 1;
			}
			fishSwarmArr [103].SetTargetInfo (deskTopTempFish);

			List<GunInfo> gunInfoList = new List<GunInfo>();
			gunInfoList.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
			gunInfoList.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
			gunInfoList.Add (new GunInfo (2, "VipGun", 0.15f, 2));
				
			List<SeatInfo> seatInfoArr = new List<SeatInfo> ();
			_playerSeatNum = 1;
			int credit = 250;
			// The player id 1 is passed directly here and also stored in _id below, so the
			// controller and later simulator calls see the same id.
			gameHandler.InitGame(game, fishSwarmArr, seatInfoArr, 1);
			gameHandler.OnReceivePlayerSitIn (new SeatInfo (_playerSeatNum, 1, "player1", 0, 1234567, 0, credit), _playerSeatNum);
			StartCoroutine (CountDown (2, 1, 2f));
			_id = 1;
			_betAmountArray = new int[9] {
				10, 20, 50, 100, 150, 200, 300, 500, 1000
			};
			_betAmountIndex = 0;
			// Credit 250 is not in the new array, so the search leaves index 0 (bet 10).
			for (int i = 0; i < _betAmountArray.Length; i++) {
				if (_betAmountArray [i] == credit) {
					_betAmountIndex = i;
					break;
				}
			}
			gameHandler.PlayerChangeBetAmount (0);
		}

		/// <summary>
		/// Runs ten rounds. Each waits a random delay, then on a roll of 0 or 1 (out of 0..2)
		/// builds a type-201 or type-202 target with id swStartingId + i and registers it in
		/// fishDict. It then waits the rest of swSpawnInterval, so each round lasts that long in
		/// total. fishDict must already exist, so SimulateInit has to run first.
		/// </summary>
		IEnumerator SimulateSuperWeapon()
		{
			swIdList = new List<int> ();

			for (int i = 0; i < 10; i++) {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
				yield return new WaitForSeconds (spawnTime);
				int chance = UnityEngine.Random.Range (0, 3);
                if (chance == 0) {
                    // The start time is spawnTime + 5 + i × swSpawnInterval; for example, round 2
                    // with a 3 s delay gives 3 + 5 + 60 = 68.
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3f, 5f)), spawnTime + 5 + i * swSpawnInterval, 20);
					obj.SetTargetInfo (new TargetObject.TargetInfo[1]{ new TargetObject.TargetInfo (swStartingId + i, 201, 40) });
					fishDict.Add (swStartingId + i, obj.targetInfo[0]);
				} else if (chance == 1) {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5 + i * swSpawnInterval, 10);
					obj.SetTargetInfo (new TargetObject.TargetInfo[1]{ new TargetObject.TargetInfo (swStartingId + i, 202, 40) });
					fishDict.Add (swStartingId + i, obj.targetInfo[0]);
				}
				swIdList.Add (swStartingId + i);
				gameHandler.ReceiveSwObj (obj);
				yield return new WaitForSeconds (swSpawnInterval - spawnTime);
			}
		}
		#endregion
	}

}
