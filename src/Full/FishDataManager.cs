/*
 * Connects the fish game controller to a socket server and can also run a round locally without
 * one. Incoming JSON is routed first by "id" and then by "actionId" to handlers that read
 * positional arrays, build Game, TargetObject, SeatInfo and GunShoot objects, and pass them to
 * gameHandler. Outgoing requests go through SendSocketRequestData using string group and action
 * codes. Connection callbacks update debugText, switch ping-pong on or off, and forward
 * disconnects to the registered connectors. The local path works differently: SimulateInit fills
 * fishDict with random targets, chained CountDown coroutines cycle the round phases, and
 * SimulateFishDeath and SimulateSuperWeapon read and extend fishDict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
	public class FishDataManager : GSLibrary.Common.Data.DataManager
	{
		/// <summary>
		/// Decides which GameImpl entry point Register uses: InitGame when true, StandaloneInitGame
		/// when false.
		/// </summary>
		[SerializeField]
		protected bool integrateWithOneS;

		/// <summary>
		/// Found lazily with FindObjectOfType; the null checks in Register and SelectPlayer let it
		/// initialise only once, however often they are called.
		/// </summary>
		protected GameImpl gameImpl;

		/// <summary>
		/// Set only when a Fish_ArcadeGameController registers. The system and lobby handlers check
		/// it for null, but the in-game handlers call it directly, so in-game messages assume that
		/// registration has already happened.
		/// </summary>
		private FishGameController gameHandler;

		private string _username;

		/// <summary>
		/// Latest credit sent by the server in the connected and player-update messages; the
		/// simulated deaths pass it on unchanged.
		/// </summary>
		private double _credit;

		private string _dateTime;

		private int _baseCurrType;

		private double _baseCurrRate;

		private int _playerCurrType;

		private double _playerCurrRate;

		/// <summary>
		/// Index into _betAmountArray, kept inside the array bounds by ChangeBetAmount.
		/// </summary>
		private int _betAmountIndex;

		/// <summary>
		/// Starts at 0, so the first ChangeWeaponType call selects weapon 1.
		/// </summary>
		private int _weaponIndex;

		/// <summary>
		/// Id of the last own shot, built from the local clock; a fresh round list (listType 0)
		/// resets it to 0.
		/// </summary>
		private long bulletId;

		/// <summary>
		/// Stays 0 until start-game data arrives; OnReceiveTableList uses it to choose between a
		/// fresh join and a reconnect join.
		/// </summary>
		private int tableId;

		public Text debugText;

		public DrataVik.StarterPack.SampleGameHelper helper;

		public GameObject loginPanel;

		/// <summary>
		/// Set in OnSuspend; OnRequestReconnect logs the seconds elapsed since then.
		/// </summary>
		public DateTime dateTimeDc;

		public bool isEnableDisconnectT;

		/// <summary>
		/// Filled only by the local simulation; maps a target id to its TargetInfo so that
		/// simulated hits can kill it.
		/// </summary>
		private Dictionary<int, TargetObject.TargetInfo> fishDict;

		private Game game;

		private List<int> swIdList;

		/// <summary>
		/// Lower bound of the random wait before each simulated super weapon spawns; it is never
		/// assigned here, so it keeps the float default of 0.
		/// </summary>
		private float swSpawnMinTime;

		/// <summary>
		/// Last super-weapon target built by SimulateSuperWeapon, which hands it to the controller.
		/// </summary>
		private TargetObject obj;

		/// <summary>
		/// When the connector is the arcade controller, stores it and finds a GameImpl to start,
		/// either integrated or standalone depending on integrateWithOneS. Every connector, the
		/// arcade controller included, is then added to connectorList.
		/// </summary>
		public override void Register(IConnector connector)
		{
			if (connector is Fish_ArcadeGameController)
			{
				this.gameHandler = (connector as FishGameController);
				if (this.integrateWithOneS)
				{
					if (this.gameImpl == null)
					{
						this.gameImpl = global::UnityEngine.Object.FindObjectOfType<GameImpl>();
						if (this.gameImpl != null)
						{
							this.gameImpl.InitGame(this);
						}
					}
				}
				else if (this.gameImpl == null)
				{
					this.gameImpl = global::UnityEngine.Object.FindObjectOfType<GameImpl>();
					if (this.gameImpl != null)
					{
						this.gameImpl.StandaloneInitGame(this);
					}
				}
			}
			// The Contains check makes repeated registration harmless: a connector registered
			// twice is stored once.
			if (!this.connectorList.Contains(connector))
			{
				this.connectorList.Add(connector);
			}
		}

		/// <summary>
		/// Picks one of four fixed player ids for the helper. Indexes 0 to 2 choose their own id,
		/// and any other value falls through to the last one. It then hides the login panel and
		/// starts GameImpl in integrated mode if none has been found yet.
		/// </summary>
		public void SelectPlayer(int i)
		{
			if (i == 0)
			{
				this.helper.playerId = "33737298";
			}
			else if (i == 1)
			{
				this.helper.playerId = "75107581";
			}
			else if (i == 2)
			{
				this.helper.playerId = "77453746";
			}
			else
			{
				this.helper.playerId = "55201755";
			}
			this.loginPanel.SetActive(false);
			if (this.gameImpl == null)
			{
				this.gameImpl = global::UnityEngine.Object.FindObjectOfType<GameImpl>();
				if (this.gameImpl != null)
				{
					this.gameImpl.InitGame(this);
				}
			}
		}

		/// <summary>
		/// Removing a connector that was never registered does nothing.
		/// </summary>
		public override void Unregister(IConnector connector)
		{
			if (this.connectorList.Contains(connector))
			{
				this.connectorList.Remove(connector);
			}
		}

		/// <summary>
		/// Stores the endpoint and token in the base-class fields, then asks socketManager to
		/// connect. Progress arrives later through the On* callbacks further down, which update
		/// debugText.
		/// </summary>
		public void InitGame(string ip, int port, string token)
		{
			this.debugText.text = "Connect Socket...";
			this.ip = ip;
			this.port = port;
			this.dgo = token;
			this.url = ip;
			this.socketManager.ConnectSocket(ip, port, token);
		}

		public void ReconnectToGame(string ip, int port, string token)
		{
			this.socketManager.ReconnectSocket(ip, port, token);
		}

		/// <summary>
		/// The top-level "id" chooses the handler group: "0" system, "1" lobby, "2" in-game.
		/// Messages with any other id are ignored.
		/// </summary>
		public override void OnReceiveIncomingMessage(string data, bool restore = false)
		{
			JSONNode jsonNode = JSON.Parse(data);
			string id = (string)jsonNode["id"];
			if (id == "0")
			{
				this.ProcessSystemIncomingMessage(jsonNode);
			}
			else if (id == "1")
			{
				this.ProcessLobbyIncomingMessage(jsonNode);
			}
			else if (id == "2")
			{
				this.ProcessIngameIncomingMsg(jsonNode);
			}
		}

		/// <summary>
		/// System actions are "1" connected, "2" pong, "3" player update and "4" maintenance; other
		/// codes are dropped.
		/// </summary>
		private void ProcessSystemIncomingMessage(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult["actionId"];
			if (actionId == "1")
			{
				this.OnReceiveSystemConnected(jsonResult);
			}
			else if (actionId == "2")
			{
				this.OnReceiveSystemPong(jsonResult);
			}
			else if (actionId == "3")
			{
				this.OnReceivePlayerUpdate(jsonResult);
			}
			else if (actionId == "4")
			{
				this.OnReceiveSystemMaintenance(jsonResult);
			}
		}

		/// <summary>
		/// Takes the player profile from eventData. The avatar is the first element of the
		/// "setting" array. Only credit is forwarded, and only if a controller is registered.
		/// </summary>
		private void OnReceiveSystemConnected(JSONNode jsonResult)
		{
			this._credit = jsonResult["eventData"]["credit"].AsDouble;
			this._dateTime = (string)jsonResult["eventData"]["serverDateTime"];
			this._username = (string)jsonResult["eventData"]["username"];
			this._id = jsonResult["eventData"]["id"].AsInt;
			this._avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;
			this._baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
			this._baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;
			this._playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
			this._playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
			this._countryCode = (string)jsonResult["eventData"]["ctryCode"];
			if (this.gameHandler != null)
			{
				this.gameHandler.CheckPlayerCredit(this._credit);
			}
		}

		private void OnReceiveSystemPong(JSONNode jsonResult)
		{
			this.UpdateConnectionRespondTime(base.GetPingPongTime());
		}

		/// <summary>
		/// Only credit is read from the update; it replaces the stored value and is passed to the
		/// controller.
		/// </summary>
		private void OnReceivePlayerUpdate(JSONNode jsonResult)
		{
			this._credit = jsonResult["eventData"]["credit"].AsDouble;
			if (this.gameHandler != null)
			{
				this.gameHandler.OnPlayerCreditUpdate(this._credit);
			}
		}

		/// <summary>
		/// eventData is a positional array: [type, message, start, end].
		/// </summary>
		private void OnReceiveSystemMaintenance(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			int type = eventData[0].AsInt;
			string message = (string)eventData[1];
			string startDate = (string)eventData[2];
			string endDate = (string)eventData[3];
			if (this.gameHandler != null)
			{
				this.gameHandler.OnReceiveSystemMaintenance(type, message, startDate, endDate);
			}
		}

		/// <summary>
		/// Lobby actions are "1" table list, "3" join rejected, "4" table update, "5" lobby message
		/// and "6" lobby state; other codes are ignored.
		/// </summary>
		private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult["actionId"];
			if (actionId == "1")
			{
				this.OnReceiveTableList(jsonResult);
			}
			else if (actionId == "3")
			{
				this.OnReceiveTableRejectJoin(jsonResult);
			}
			else if (actionId == "4")
			{
				this.OnReceiveTableUpdate(jsonResult);
			}
			else if (actionId == "5")
			{
				this.OnReceiveLobbyMessage(jsonResult);
			}
			else if (actionId == "6")
			{
				this.OnReceiveLobbyState(jsonResult);
			}
		}

		/// <summary>
		/// On a first connection tableId is still 0, so the code asks to join table 1. Once
		/// start-game data has set tableId, a later table list (for example after a reconnect)
		/// rejoins that same table instead.
		/// </summary>
		private void OnReceiveTableList(JSONNode jsonResult)
		{
			if (this.tableId == 0)
			{
				this.OnRequestJoinTable(1);
				return;
			}
			this.OnRequestReconnectJoinTable(this.tableId);
		}

		private void OnReceiveTableRejectJoin(JSONNode jsonResult)
		{
			string eventData = (string)jsonResult["eventData"];
			Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());
			if (this.gameHandler != null)
			{
				this.gameHandler.OnReceiveJoinTableReject(eventData);
			}
		}

		private void OnReceiveTableUpdate(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray[0].AsArray;
		}

		/// <summary>
		/// Keeps the first element of eventData as the current lobby message.
		/// </summary>
		private void OnReceiveLobbyMessage(JSONNode jsonResult)
		{
			this.lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
		}

		/// <summary>
		/// A state of 0 tells the controller that the player was kicked from the table; other
		/// values do nothing.
		/// </summary>
		private void OnReceiveLobbyState(JSONNode jsonResult)
		{
			if (jsonResult["eventData"].AsInt == 0 && this.gameHandler != null)
			{
				this.gameHandler.OnRecieveTableKick();
			}
		}

		/// <summary>
		/// In-game actions are "1" start data, "2" sit-in, "3" round update, "4" fire, "5" fish
		/// status, "6" player leave, "7" fish list and "9" gun type.
		/// </summary>
		private void ProcessIngameIncomingMsg(JSONNode jsonResult)
		{
			string actionId = (string)jsonResult["actionId"];
			if (actionId == "1")
			{
				this.OnReceiveStartGameData(jsonResult);
			}
			else if (actionId == "2")
			{
				this.OnReceiveSitInData(jsonResult);
			}
			else if (actionId == "3")
			{
				this.OnReceiveRoundUpdateData(jsonResult);
			}
			else if (actionId == "4")
			{
				this.OnReceiveFireinfo(jsonResult);
			}
			else if (actionId == "5")
			{
				this.OnReceiveFishStatus(jsonResult);
			}
			else if (actionId == "6")
			{
				this.OnReceivePlayerLeave(jsonResult);
			}
			else if (actionId == "7")
			{
				this.OnReceiveFishList(jsonResult);
			}
			else if (actionId == "9")
			{
				this.OnReceiveGunType(jsonResult);
			}
		}

		/// <summary>
		/// eventData layout: [0][1] is the table id, [2] is the seat list or -1, and [3] is -1 or
		/// [[a, max, b], targets]. When [3] is -1, a placeholder Game(-1, -1, 60, 60) is used with
		/// no targets and no seats. In both cases the controller is initialised and a sit request
		/// follows.
		/// </summary>
		private void OnReceiveStartGameData(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			Game game;
			List<TargetObject> targetList = new List<TargetObject>();
			List<SeatInfo> seatList = new List<SeatInfo>();
			this.tableId = eventData[0].AsArray[1].AsInt;
			if (eventData[3].AsInt == -1)
			{
				game = new Game(-1, -1, 60.0, 60.0);
			}
			else
			{
				this.debugText.text = "";
				double maxGameTime = eventData[3].AsArray[0].AsArray[1].AsDouble;
				// curGameTime is max minus the first header value; for a header of [15, 60, 2]
				// that gives 60 - 15 = 45.
				double curGameTime = maxGameTime - eventData[3].AsArray[0].AsArray[0].AsDouble;
				game = new Game(1, eventData[3].AsArray[0].AsArray[2].AsInt, maxGameTime, curGameTime);
				JSONArray targetDataList = eventData[3].AsArray[1].AsArray;
				for (int i = 0; i < targetDataList.Count; i++)
				{
					JSONArray targetData = targetDataList[i].AsArray;
					// Keeps only targets whose fourth value is greater than curGameTime. With
					// curGameTime 45, a target with 50 is built and one with 40 is skipped.
					if (targetData[3].AsDouble > game.curGameTime)
					{
						TargetObject targetObject = new TargetObject(targetData[0].AsInt, targetData[1], new Vector2(targetData[2].AsArray[0].AsFloat, targetData[2].AsArray[1].AsFloat), targetData[3].AsDouble, targetData[4].AsDouble);
						List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
						JSONArray targetInfoDataList = targetData[5].AsArray;
						// The number of info entries read comes from FishGameInfo.groupInfo for
						// the target's group, not from the length of the received array.
						int groupSize = FishGameInfo.groupInfo[targetObject.groupId];
						for (int j = 0; j < groupSize; j++)
						{
							JSONArray targetInfoData = targetInfoDataList[j].AsArray;
							// The fourth TargetInfo argument is always 0.0, so the fourth field of
							// each info entry is ignored; only the first element of the fifth
							// field is used.
							TargetObject.TargetInfo item = new TargetObject.TargetInfo(targetInfoData[0].AsInt, targetInfoData[1].AsInt, targetInfoData[2].AsDouble, 0.0, targetInfoData[4].AsArray[0].AsInt);
							targetInfoList.Add(item);
						}
						targetObject.SetTargetInfo(targetInfoList.ToArray());
						targetList.Add(targetObject);
					}
				}
				// Seats are parsed only inside the running-game branch, so the placeholder game
				// always comes with an empty seat list.
				if (eventData[2].AsInt != -1)
				{
					JSONArray seatDataList = eventData[2].AsArray;
					for (int k = 0; k < seatDataList.Count; k++)
					{
						Debug.LogWarning("Start game Data Player Data For Loop : " + k);
						JSONArray seatData = seatDataList[k].AsArray;
						SeatInfo seatInfo = new SeatInfo(seatData[3].AsInt, seatData[0].AsInt, seatData[1], seatData[2].AsInt, seatData[4].AsDouble, seatData[5].AsFloat, seatData[6].AsDouble);
						seatList.Add(seatInfo);
					}
				}
			}
			Debug.LogWarning("Start game Data : " + seatList.Count);
			// The sit request is sent straight after initialisation, so the sit-in reply (action
			// "2") arrives after the controller already has the game.
			this.gameHandler.InitGame(game, targetList, seatList, this._id);
			this.OnRequestSitTable();
		}

		/// <summary>
		/// A status of 0 means success; any other value goes to ReceiveSitInFail as the failure
		/// code. _playerSeatNum changes only when the seat belongs to this player, so another
		/// player's sit-in carries the current own seat number.
		/// </summary>
		public void OnReceiveSitInData(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			int sitInStatus = eventData[0].AsInt;
			if (sitInStatus == 0)
			{
				JSONArray seatData = eventData[1].AsArray;
				SeatInfo seatInfo = new SeatInfo(seatData[3].AsInt, seatData[0].AsInt, seatData[1], seatData[2].AsInt, seatData[4].AsDouble, seatData[5].AsFloat, seatData[6].AsInt);
				if (seatInfo.playerId == this._id)
				{
					this._playerSeatNum = seatInfo.seatId;
				}
				this.gameHandler.OnReceivePlayerSitIn(seatInfo, this._playerSeatNum);
				return;
			}
			this.gameHandler.ReceiveSitInFail(sitInStatus);
		}

		/// <summary>
		/// Clears the status text and passes only the first element of eventData to the controller.
		/// </summary>
		public void OnReceiveRoundUpdateData(JSONNode jsonResult)
		{
			this.debugText.text = "";
			this.gameHandler.ReceiveRoundUpdate(jsonResult["eventData"].AsArray[0].AsInt);
		}

		/// <summary>
		/// eventData is [player, angle, gunType, bet, shootId, credit]. Elements 1 and 2 are
		/// swapped to match the GunShoot constructor, and element 5 also updates the shooter's
		/// credit.
		/// </summary>
		public void OnReceiveFireinfo(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			GunShoot gunShoot = new GunShoot(eventData[0].AsInt, eventData[2].AsInt, eventData[1].AsFloat, eventData[3].AsDouble, eventData[4].AsLong, eventData[5].AsDouble);
			this.gameHandler.UpdateAllGunShoot(gunShoot);
			this.gameHandler.UpdatePlayerCredit(eventData[0].AsInt, eventData[5].AsDouble);
		}

		/// <summary>
		/// eventData is [player, shootId, credit, targets, gunType]. Each target entry gives ids,
		/// alive flag (1 means alive), payout and extra data. The controller is told about the
		/// deaths before the credit change.
		/// </summary>
		public void OnReceiveFishStatus(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			int playerId = eventData[0].AsInt;
			int gunType = eventData[4].AsInt;
			long shootId = eventData[1].AsLong;
			double credit = eventData[2].AsDouble;
			int specialWeaponType = -1;
			JSONArray targetInfoDataList = eventData[3].AsArray;
			List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
			for (int i = 0; i < targetInfoDataList.Count; i++)
			{
				JSONNode targetInfoData = targetInfoDataList[i];
				TargetObject.TargetInfo item = new TargetObject.TargetInfo(targetInfoData[0].AsInt, targetInfoData[1].AsInt, targetInfoData[2].AsInt, targetInfoData[3].AsInt == 1, targetInfoData[4].AsDouble, targetInfoData[5].AsArray);
				targetInfoList.Add(item);
				// Only the first dead target that VarifyIsSpecialWeapon maps to a non-negative
				// value sets specialWeaponType; later targets are not checked again.
				if (!item.isAlive && specialWeaponType < 0)
				{
					specialWeaponType = this.VarifyIsSpecialWeapon(item.targetType);
				}
			}
			this.gameHandler.UpdateFishDeath(playerId, gunType, credit, targetInfoList.ToArray());
			this.gameHandler.UpdatePlayerCredit(playerId, credit);
			// A special weapon is granted only for a positive type, and the last argument tells
			// the controller whether the shooter is this player.
			if (specialWeaponType > 0)
			{
				this.gameHandler.ReceiveSpecialWeapon(shootId, specialWeaponType, playerId == this._id);
			}
		}

		/// <summary>
		/// The third argument to the controller is always 0.
		/// </summary>
		public void OnReceivePlayerLeave(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			int playerId = eventData[0].AsInt;
			int roomPlayerNum = eventData[1].AsInt;
			this.gameHandler.OnReceiveTablePlayerLeave(playerId, roomPlayerNum, 0);
		}

		/// <summary>
		/// eventData[0] is a header [listType, a, max, b, status, statusStart, statusSustain], and
		/// eventData[1] holds the targets. Unlike start-game data, no target is filtered by time.
		/// </summary>
		public void OnReceiveFishList(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			List<TargetObject> targetList = new List<TargetObject>();
			JSONArray targetDataList = eventData[1].AsArray;
			for (int i = 0; i < targetDataList.Count; i++)
			{
				JSONArray targetData = targetDataList[i].AsArray;
				TargetObject targetObject = new TargetObject(targetData[0].AsInt, targetData[1], new Vector2(targetData[2].AsArray[0].AsFloat, targetData[2].AsArray[1].AsFloat), targetData[3].AsDouble, targetData[4].AsDouble);
				List<TargetObject.TargetInfo> targetInfoList = new List<TargetObject.TargetInfo>();
				JSONArray targetInfoDataList = targetData[5].AsArray;
				int groupSize = FishGameInfo.groupInfo[targetObject.groupId];
				for (int j = 0; j < groupSize; j++)
				{
					JSONArray targetInfoData = targetInfoDataList[j].AsArray;
					TargetObject.TargetInfo item = new TargetObject.TargetInfo(targetInfoData[0].AsInt, targetInfoData[1].AsInt, targetInfoData[2].AsDouble, 0.0, targetInfoData[4].AsArray[0].AsInt);
					targetInfoList.Add(item);
				}
				targetObject.SetTargetInfo(targetInfoList.ToArray());
				targetList.Add(targetObject);
			}
			double maxGameTime = eventData[0].AsArray[2].AsDouble;
			// For a header [0, 10, 90, ...], maxGameTime is 90 and maxRoundTime is 90 - 10 = 80.
			double maxRoundTime = maxGameTime - eventData[0].AsArray[1].AsDouble;
			int gameStatus = eventData[0].AsArray[4].AsInt;
			double statusStartTime = eventData[0].AsArray[5].AsDouble;
			double statusSustainTime = eventData[0].AsArray[6].AsDouble;
			Game game = new Game(1, eventData[0].AsArray[3].AsInt, maxGameTime, maxRoundTime, gameStatus, statusStartTime, statusSustainTime);
			int listType = eventData[0].AsArray[0].AsInt;
			// listType 0 starts a new round and resets bulletId. listType 1 appends the next
			// batch. Any other value is parsed and then dropped.
			if (listType == 0)
			{
				this.bulletId = 0L;
				this.gameHandler.OnGameRoundUpdate(targetList, game);
				return;
			}
			if (listType != 1)
			{
				return;
			}
			this.gameHandler.ReceiveNextBatchFish(targetList, game);
		}

		private void OnReceiveGunType(JSONNode jsonResult)
		{
			JSONArray eventData = jsonResult["eventData"].AsArray;
			this.gameHandler.UpdateAllGunType(new GunTypeChanged(eventData[0].AsInt, eventData[1].AsInt));
		}

		/// <summary>
		/// A fresh join sends the table id as the first parameter and "-1" as the second; the
		/// reconnect form below sends "1" first and the table id second.
		/// </summary>
		public void OnRequestJoinTable(int tableId)
		{
			Debug.LogWarning("Request Join Table");
			this.SendSocketRequestData("1", "1", tableId.ToString(), "-1", null, false);
		}

		public void OnRequestReconnectJoinTable(int tableId)
		{
			this.SendSocketRequestData("1", "1", "1", tableId.ToString(), null, false);
		}

		public void OnRequestTableList(int categoryId)
		{
			Debug.LogWarning("Request Table List");
			this.SendSocketRequestData("1", "2", categoryId.ToString(), null, null, false);
		}

		/// <summary>
		/// Sits at the current table; the request carries no parameters.
		/// </summary>
		public void OnRequestSitTable()
		{
			Debug.LogWarning("Request Sit Table");
			this.SendSocketRequestData("2", "1", null, null, null, false);
		}

		/// <summary>
		/// Builds the JSON array text by hand, so {3, 7, 12} becomes "[3,7,12]". The closing
		/// bracket is added only while handling the last element, which is why an empty array must
		/// return early: otherwise the server would get just "[".
		/// </summary>
		public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
		{
			if (hittedFish.Length == 0)
			{
				return;
			}
			string hitFishJson = "[";
			for (int i = 0; i < hittedFish.Length; i++)
			{
				hitFishJson += hittedFish[i].ToString();
				if (i < hittedFish.Length - 1)
				{
					hitFishJson += ",";
				}
				else
				{
					hitFishJson += "]";
				}
			}
			this.SendSocketRequestData("2", "5", shootId.ToString(), hitFishJson, null, false);
		}

		/// <summary>
		/// Under locker, creates a new bulletId from the local time and sends angle, gunType, bet
		/// and id to the server. The shot is echoed to the controller at once with that id and
		/// credit 0, without waiting for a reply. Two calls within the same clock tick produce the
		/// same id.
		/// </summary>
		public void UpdateGunShoot(GunShoot gunShoot)
		{
			lock (this.locker)
			{
				this.bulletId = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
				GunShoot gunShoot2 = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, this.bulletId, 0.0, gunShoot.fishId);
				this.SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), this.bulletId.ToString(), false);
				this.gameHandler.UpdateOwnShoot(gunShoot2);
			}
		}

		/// <summary>
		/// Sends the same fire request as UpdateGunShoot but does not echo the shot locally; it
		/// returns the new id so the caller can match later results to it.
		/// </summary>
		public long UpdateSlashGun(GunShoot gunShoot)
		{
			lock (this.locker)
			{
				this.bulletId = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
				new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, this.bulletId, 0.0, gunShoot.fishId);
				this.SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), this.bulletId.ToString(), false);
				return this.bulletId;
			}
		}

		/// <summary>
		/// CleanUp calls this before disconnecting so that the request still goes out on the open
		/// socket.
		/// </summary>
		public void OnRequestLeaveTable()
		{
			Debug.Log("Leave Table");
			this.SendSocketRequestData("2", "3", null, null, null, false);
		}

		/// <summary>
		/// Sends the gun-change request with no parameters; the contents of gunChanged are not
		/// included.
		/// </summary>
		public void UpdateGunType(GunTypeChanged gunChanged)
		{
			this.SendSocketRequestData("2", "6", null, null, null, false);
		}

		public void UpdateGunMove(GunMove gunMove)
		{
		}

		/// <summary>
		/// Only target type 203 gives a positive result (6); every other type gives -1, which
		/// callers treat as not special.
		/// </summary>
		private int VarifyIsSpecialWeapon(int fishType)
		{
			if (fishType == 203)
			{
				return 6;
			}
			return -1;
		}

		/// <summary>
		/// Adds the step and clamps it to the array bounds. With 12 bets, index 10 plus 5 becomes
		/// 11 (bet 10000), and index 1 minus 3 becomes 0. The chosen bet is then sent to the
		/// controller for this player.
		/// </summary>
		public void ChangeBetAmount(int changeValue)
		{
			this._betAmountIndex += changeValue;
			if (this._betAmountIndex < 0)
			{
				this._betAmountIndex = 0;
			}
			else if (this._betAmountIndex >= this._betAmountArray.Length)
			{
				this._betAmountIndex = this._betAmountArray.Length - 1;
			}
			this.gameHandler.UpdateBetAmount(this._id, this._betAmountArray[this._betAmountIndex]);
		}

		/// <summary>
		/// Cycles the weapon 1, 2, 3, 1 and records it in lastUseWeapon. The change is announced
		/// with the seat number rather than the player id.
		/// </summary>
		public void ChangeWeaponType()
		{
			Debug.Log("Change Gun Type Func Called");
			if (this._weaponIndex < 3)
			{
				this._weaponIndex++;
			}
			else
			{
				this._weaponIndex = 1;
			}
			this.lastUseWeapon = this._weaponIndex;
			this.gameHandler.UpdateAllGunType(new GunTypeChanged(this._playerSeatNum, this._weaponIndex));
		}

		/// <summary>
		/// Records when the app was suspended, for OnRequestReconnect to measure against.
		/// </summary>
		public override void OnSuspend()
		{
			this.dateTimeDc = DateTime.Now;
			Debug.Log(this.dateTimeDc);
			Debug.Log("Suspend");
		}

		protected override bool isLoginScene()
		{
			return false;
		}

		protected void UpdateConnectionRespondTime(double range)
		{
		}

		/// <summary>
		/// Notifies every registered connector that is not equal to null, then disconnects the
		/// controller. The list is walked with foreach, so a connector must not Unregister inside
		/// its own OnConnectionClosed, because changing the list during the loop throws.
		/// </summary>
		protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
		{
			foreach (IConnector connector in this.connectorList)
			{
				if (!connector.Equals(null))
				{
					Debug.Log("<color=orange>We're going to disconnect</color>");
					connector.OnConnectionClosed(type, gameState);
				}
			}
			if (this.gameHandler != null)
			{
				this.gameHandler.Disconnect();
			}
		}

		public override void OnCheckVersionFailed()
		{
		}

		public override void OnCheckVersionSuccess(int type, string version, string loginUrl, string mainFrom, string mainTo, string downloadLink)
		{
		}

		public override void LoginSuccess()
		{
			Debug.Log("<color=cyan>On Login Success</color>");
			this.debugText.text = "Login Success...";
		}

		public override void OnLoginFailed(GSConnectionErrorType typeId)
		{
			Debug.Log("<color=cyan>On Login Success</color>");
			this.debugText.text = "Login Fail...";
		}

		public override void OnConnectingSocket()
		{
			Debug.Log("<color=cyan>On Connecting Socket</color>");
		}

		/// <summary>
		/// Disconnects the controller while the socket attempts to reconnect.
		/// </summary>
		public override void OnReconnecting()
		{
			Debug.Log("<color=cyan>On Reconnecting</color>");
			if (this.gameHandler != null)
			{
				this.gameHandler.Disconnect();
			}
		}

		/// <summary>
		/// Logs how long it has been since OnSuspend, then sends the controller back to the lobby.
		/// </summary>
		public override void OnRequestReconnect()
		{
			TimeSpan timeSpan = DateTime.Now.Subtract(this.dateTimeDc);
			Debug.Log(timeSpan.TotalSeconds);
			if (this.gameHandler != null)
			{
				this.gameHandler.DisconnectBackLobby();
			}
		}

		public override void OnVerifying()
		{
			Debug.Log("<color=cyan>On Verifying</color>");
			this.debugText.text = "Verifying...";
		}

		public override void OnConnectSocketFailed()
		{
			Debug.Log("<color=cyan>On Connect Socket Fail</color>");
			this.debugText.text = "Connect Socket Fail...";
		}

		public override void OnVerifyFailed()
		{
			Debug.Log("<color=cyan>On Verify Fail</color>");
			this.debugText.text = "Verify Failed...";
		}

		public override void OnConnectSocketSuccess()
		{
			Debug.Log("<color=cyan>On Connect Socket Success</color>");
			this.debugText.text = "Connect Socket Success...";
		}

		/// <summary>
		/// Ping-pong starts only after verification succeeds; OnReconnectSuccess restarts it, and
		/// OnDisconnect stops it before notifying the connectors.
		/// </summary>
		public override void OnVerifySuccess()
		{
			base.EnabledPingPong();
			Debug.Log("<color=cyan>On Verify Success</color>");
			this.debugText.text = "Verify Success...";
		}

		public override void OnReconnectFail()
		{
			Debug.Log("<color=cyan>On Reconnect Fail</color>");
		}

		/// <summary>
		/// Uses the fixed state Disconnected for every error type.
		/// </summary>
		public override void OnDisconnect(GSConnectionErrorType typeId)
		{
			base.DisablePingPong(false);
			this.OnConnectionClosed(typeId, GSGameState.Disconnected);
			Debug.Log("<color=cyan>On Disconnect</color>");
			this.debugText.text = "Disconnected...";
		}

		public override void OnReconnectSuccess()
		{
			base.EnabledPingPong();
			Debug.Log("<color=cyan>On Reconnect Success</color>");
		}

		/// <summary>
		/// The order matters: stop ping-pong, send the leave request while the socket is still
		/// open, disconnect, then destroy this object.
		/// </summary>
		public void CleanUp()
		{
			base.DisablePingPong(true);
			this.OnRequestLeaveTable();
			if (this.socketManager != null)
			{
				this.socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
			}
			if (base.gameObject != null)
			{
				global::UnityEngine.Object.Destroy(base.gameObject);
			}
		}

		private void SimulateGunShoot(GunShoot gunShoot)
		{
			this.gameHandler.UpdateAllGunShoot(gunShoot);
		}

		/// <summary>
		/// Echoes the shot, then switches the player back to lastUseWeapon.
		/// </summary>
		public void SimulateSwFire(GunShoot gunShoot)
		{
			this.gameHandler.UpdateAllGunShoot(gunShoot);
			this.gameHandler.UpdateAllGunType(new GunTypeChanged(this._id, this.lastUseWeapon));
		}

		/// <summary>
		/// When weaponId is above 3, every hit target except 201 and 202 dies with a payout of bet
		/// times Random.Range(1, 10), which is 1 to 9, so a bet of 100 pays 100 to 900. Separately,
		/// roll is 0 to 4, and a roll of 1 kills the first hit target. If that value is 201 or 202,
		/// the gun becomes 4 or 5. Every hit id must be a key in fishDict, and the roll path also
		/// needs at least one element.
		/// </summary>
		private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
		{
			int roll = UnityEngine.Random.Range(0, 5);
			if (weaponId > 3)
			{
				List<TargetObject.TargetInfo> deadTargetInfos = new List<TargetObject.TargetInfo>();
				for (int i = 0; i < hittedFish.Length; i++)
				{
					if (hittedFish[i] != 201 && hittedFish[i] != 202)
					{
						this.fishDict[hittedFish[i]].thisFishDeath();
						this.fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
						deadTargetInfos.Add(this.fishDict[hittedFish[i]]);
					}
					this.gameHandler.UpdateFishDeath(this._id, 1, this._credit, deadTargetInfos.ToArray());
				}
			}
			if (roll == 1)
			{
				new FishDeathInfo(this._id, hittedFish[0], this._betAmountArray[this._betAmountIndex] * UnityEngine.Random.Range(1, 21));
				UnityEngine.Object.FindObjectOfType<FishSfxController>();
				TargetObject.TargetInfo targetInfo = this.fishDict[hittedFish[0]];
				targetInfo.thisFishDeath();
				targetInfo.setPayout(betValue * UnityEngine.Random.Range(1, 10));
				this.gameHandler.UpdateFishDeath(this._id, 1, this._credit, new TargetObject.TargetInfo[]
				{
					targetInfo
				});
				if (hittedFish[0] == 201 || hittedFish[0] == 202)
				{
					int newGunType = (hittedFish[0] == 201) ? 4 : ((hittedFish[0] == 202) ? 5 : 0);
					this.gameHandler.UpdateAllGunType(new GunTypeChanged(this._id, newGunType));
				}
			}
		}

		/// <summary>
		/// Waits, announces the (roundIndex, roundPhase) pair, then schedules the next step.
		/// Started from SimulateInit, the chain runs (2,1) after 2 s, (2,2) after 60 s more, (1,1)
		/// a frame later, then (2,0) after 5 s, which calls SimulateInit again and restarts the
		/// loop.
		/// </summary>
		private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
		{
			yield return new WaitForSeconds(timeDelta);
			RoundUpdate roundUpdate = new RoundUpdate(roundIndex, roundPhase);
			this.gameHandler.UpdateRoundInfo(roundUpdate);
			if (roundIndex == 2 && roundPhase == 0)
			{
				this.SimulateInit();
			}
			else if (roundIndex == 2 && roundPhase == 1)
			{
				base.StartCoroutine(this.CountDown(2, 2, 60f));
			}
			else if (roundIndex == 2 && roundPhase == 2)
			{
				base.StartCoroutine(this.CountDown(1, 1, 0f));
			}
			else if (roundIndex == 1 && roundPhase == 1)
			{
				base.StartCoroutine(this.CountDown(2, 0, 5f));
			}
			yield break;
		}

		/// <summary>
		/// Replaces fishDict and builds 100 random target groups plus four path targets for the
		/// map, then seats the player and starts the CountDown chain. Target ids are consecutive
		/// from 0, and fishDict.Add would throw on a repeated id.
		/// </summary>
		private void SimulateInit()
		{
			this.fishDict = new Dictionary<int, TargetObject.TargetInfo>();
			this.game = new Game(1, UnityEngine.Random.Range(1, 4), 60.0, 0.0);
			FishGameInfo.Init();
			List<TargetObject> targetList = new List<TargetObject>();
			int targetId = 0;
			for (int i = 0; i < 100; i++)
			{
				// Random.Range(0, 10) gives 0 to 9, and every value except 2, 3 and 4 becomes
				// group 1, so group 1 comes up seven times in ten.
				int groupId = UnityEngine.Random.Range(0, 10);
				if (groupId != 2 && groupId != 3 && groupId != 4)
				{
					groupId = 1;
				}
				targetList.Add(new TargetObject(groupId, "L" + UnityEngine.Random.Range(0, 500).ToString(), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
				int groupSize = FishGameInfo.groupInfo[groupId];
				TargetObject.TargetInfo[] targetInfos = new TargetObject.TargetInfo[groupSize];
				if (groupId == 1)
				{
					// Random.Range(1, Length) never chooses index 0 of singleGroup, so single fish
					// get types 2 to 14 without 8.
					targetInfos[0] = new TargetObject.TargetInfo(targetId, this.singleGroup[UnityEngine.Random.Range(1, this.singleGroup.Length)], 10.0);
					this.fishDict.Add(targetId, targetInfos[0]);
					targetId++;
				}
				else if (groupId == 2)
				{
					targetInfos[0] = new TargetObject.TargetInfo(targetId, 1, 10.0);
					this.fishDict.Add(targetId, targetInfos[0]);
					targetId++;
					targetInfos[1] = new TargetObject.TargetInfo(targetId, 1, 10.0);
					this.fishDict.Add(targetId, targetInfos[1]);
					targetId++;
					targetInfos[2] = new TargetObject.TargetInfo(targetId, 1, 10.0);
					this.fishDict.Add(targetId, targetInfos[2]);
					targetId++;
					targetInfos[3] = new TargetObject.TargetInfo(targetId, 1, 10.0);
					this.fishDict.Add(targetId, targetInfos[3]);
					targetId++;
				}
				else if (groupId == 3)
				{
					targetInfos[0] = new TargetObject.TargetInfo(targetId, 2, 10.0);
					this.fishDict.Add(targetId, targetInfos[0]);
					targetId++;
					targetInfos[1] = new TargetObject.TargetInfo(targetId, 2, 10.0);
					this.fishDict.Add(targetId, targetInfos[1]);
					targetId++;
					targetInfos[2] = new TargetObject.TargetInfo(targetId, 1, 10.0);
					this.fishDict.Add(targetId, targetInfos[2]);
					targetId++;
				}
				else if (groupId == 4)
				{
					for (int j = 0; j < groupSize; j++)
					{
						targetInfos[j] = new TargetObject.TargetInfo(targetId, 8, 10.0);
						this.fishDict.Add(targetId, targetInfos[j]);
						targetId++;
					}
				}
				targetList[i].SetTargetInfo(targetInfos);
			}
			// Map 1 uses prefix "C" and type 20, map 2 uses "D" and 21, map 3 uses "T" and 22. The
			// indexes 100 to 103 below are valid because exactly 100 groups were added first.
			string pathPrefix = "C";
			int typeId = 20;
			if (this.game.mapId == 2)
			{
				pathPrefix = "D";
				typeId = 21;
			}
			else if (this.game.mapId == 3)
			{
				pathPrefix = "T";
				typeId = 22;
			}
			targetList.Add(new TargetObject(1, pathPrefix + 1.ToString(), Vector2.zero, UnityEngine.Random.Range(0, 60), 25.0));
			int singleGroupSize = FishGameInfo.groupInfo[1];
			TargetObject.TargetInfo[] mapTargetInfos = new TargetObject.TargetInfo[singleGroupSize];
			for (int k = 0; k < singleGroupSize; k++)
			{
				mapTargetInfos[k] = new TargetObject.TargetInfo(targetId, typeId, 10.0);
				targetId++;
			}
			targetList[100].SetTargetInfo(mapTargetInfos);
			targetList.Add(new TargetObject(1, pathPrefix + 2.ToString(), Vector2.zero, UnityEngine.Random.Range(0, 60), 25.0));
			mapTargetInfos = new TargetObject.TargetInfo[singleGroupSize];
			for (int l = 0; l < singleGroupSize; l++)
			{
				mapTargetInfos[l] = new TargetObject.TargetInfo(targetId, typeId, 10.0);
				targetId++;
			}
			targetList[101].SetTargetInfo(mapTargetInfos);
			targetList.Add(new TargetObject(1, pathPrefix + 3.ToString(), Vector2.zero, UnityEngine.Random.Range(0, 60), 25.0));
			mapTargetInfos = new TargetObject.TargetInfo[singleGroupSize];
			for (int m = 0; m < singleGroupSize; m++)
			{
				mapTargetInfos[m] = new TargetObject.TargetInfo(targetId, typeId, 10.0);
				targetId++;
			}
			targetList[102].SetTargetInfo(mapTargetInfos);
			targetList.Add(new TargetObject(1, pathPrefix + 4.ToString(), Vector2.zero, UnityEngine.Random.Range(0, 60), 25.0));
			mapTargetInfos = new TargetObject.TargetInfo[singleGroupSize];
			for (int n = 0; n < singleGroupSize; n++)
			{
				mapTargetInfos[n] = new TargetObject.TargetInfo(targetId, typeId, 10.0);
				targetId++;
			}
			targetList[103].SetTargetInfo(mapTargetInfos);
			new List<GunInfo>
			{
				new GunInfo(0, "NormalGun", 0.25f, 0),
				new GunInfo(1, "SpecialGun", 0.2f, 1),
				new GunInfo(2, "VipGun", 0.15f, 2)
			};
			List<SeatInfo> seatList = new List<SeatInfo>();
			// Seat 1 and a bet of 250 are used for the player.
			this._playerSeatNum = 1;
			int betValue = 250;
			this.gameHandler.InitGame(this.game, targetList, seatList, 1);
			this.gameHandler.OnReceivePlayerSitIn(new SeatInfo(this._playerSeatNum, 1, "player1", 0, 1234567.0, 0f, betValue), this._playerSeatNum);
			base.StartCoroutine(this.CountDown(2, 1, 2f));
			// _id is set only after InitGame has received the literal 1, and the bet list is
			// replaced by a shorter nine-entry list.
			this._id = 1;
			this._betAmountArray = new int[]
			{
				10,
				20,
				50,
				100,
				150,
				200,
				300,
				500,
				1000
			};
			this._betAmountIndex = 0;
			// 250 is not in the list, so the search leaves index 0 (bet 10).
			for (int betIndex = 0; betIndex < this._betAmountArray.Length; betIndex++)
			{
				if (this._betAmountArray[betIndex] == betValue)
				{
					this._betAmountIndex = betIndex;
					break;
				}
			}
			this.gameHandler.PlayerChangeBetAmount(0);
		}

		/// <summary>
		/// Runs ten spawn cycles. Each waits a random spawnTime between swSpawnMinTime and
		/// swSpawnManTime, builds a super-weapon target for swType 0 (type 201) or 1 (type 202)
		/// with id swStartingId + i, and hands it to the controller. It then waits swSpawnInterval
		/// minus spawnTime, so each cycle lasts one interval.
		/// </summary>
		private IEnumerator SimulateSuperWeapon()
		{
			this.swIdList = new List<int>();
			for (int i = 0; i < 10; i++)
			{
				float spawnTime = UnityEngine.Random.Range(this.swSpawnMinTime, this.swSpawnManTime);
				yield return new WaitForSeconds(spawnTime);
				int swType = UnityEngine.Random.Range(0, 3);
				if (swType == 0)
				{
					float newY = (-UnityEngine.Random.Range(3f, 5f));
					// The fourth argument is spawnTime + 5 + i * interval, so with spawnTime 2 at
					// i = 3 it is 2 + 5 + 90 = 97.
					this.obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2).ToString(), new Vector2(0f, newY), spawnTime + 5f + i * this.swSpawnInterval, 20.0);
					this.obj.SetTargetInfo(new TargetObject.TargetInfo[]
					{
						new TargetObject.TargetInfo(this.swStartingId + i, 201, 40.0)
					});
					// fishDict.Add throws on an existing key, so a second run needs fishDict to
					// have been rebuilt by SimulateInit first.
					this.fishDict.Add(this.swStartingId + i, this.obj.targetInfo[0]);
				}
				else if (swType == 1)
				{
					float newY2 = (-UnityEngine.Random.Range(3.5f, 4.5f));
					this.obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2).ToString(), new Vector2(0f, newY2), spawnTime + 5f + i * this.swSpawnInterval, 10.0);
					this.obj.SetTargetInfo(new TargetObject.TargetInfo[]
					{
						new TargetObject.TargetInfo(this.swStartingId + i, 202, 40.0)
					});
					this.fishDict.Add(this.swStartingId + i, this.obj.targetInfo[0]);
				}
				this.swIdList.Add(this.swStartingId + i);
				this.gameHandler.ReceiveSwObj(this.obj);
				yield return new WaitForSeconds(this.swSpawnInterval - spawnTime);
			}
			yield break;
		}

		private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();

		/// <summary>
		/// Last lobby message received from the server.
		/// </summary>
		private string lobbyMessage = "";

		/// <summary>
		/// Connectors notified by OnConnectionClosed; Register and Unregister keep it free of
		/// duplicates.
		/// </summary>
		private List<IConnector> connectorList = new List<IConnector>();

		/// <summary>
		/// Stays -1 until the connected message arrives; the simulation sets it to 1.
		/// </summary>
		private int _id = -1;

		private string _countryCode = "-1";

		private int _avatarId = -1;

		/// <summary>
		/// Stays -1 until this player's own sit-in succeeds.
		/// </summary>
		private int _playerSeatNum = -1;

		/// <summary>
		/// Twelve bet values that ChangeBetAmount steps through; SimulateInit replaces them with
		/// nine.
		/// </summary>
		private int[] _betAmountArray = new int[]
		{
			10,
			20,
			50,
			100,
			150,
			200,
			300,
			500,
			1000,
			2000,
			5000,
			10000
		};

		/// <summary>
		/// Held while a bullet id is created and sent, so that UpdateGunShoot and UpdateSlashGun
		/// never interleave.
		/// </summary>
		private UnityEngine.Object locker = new UnityEngine.Object();

		/// <summary>
		/// Weapon restored by SimulateSwFire and updated by ChangeWeaponType.
		/// </summary>
		private int lastUseWeapon = 1;

		/// <summary>
		/// Types for single-fish groups; SimulateInit never picks index 0.
		/// </summary>
		private int[] singleGroup = new int[]
		{
			1,
			2,
			3,
			4,
			5,
			6,
			7,
			9,
			10,
			11,
			12,
			13,
			14
		};

		/// <summary>
		/// First id for simulated super weapons, which then occupy this value plus 0 to 9.
		/// </summary>
		private int swStartingId = 9999;

		/// <summary>
		/// Upper bound of the random spawn wait in SimulateSuperWeapon.
		/// </summary>
		private float swSpawnManTime = 5f;

		/// <summary>
		/// Length in seconds of each super-weapon spawn cycle.
		/// </summary>
		private float swSpawnInterval = 30f;

		private int roomMul = 2;
	}
}
