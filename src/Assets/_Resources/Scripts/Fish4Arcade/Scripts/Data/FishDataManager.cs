/*
 * Bridges a socket game server and the fish-shooting game controller. Incoming JSON messages are
 * routed by their "id" and "actionId" fields to handlers, which build Game, TargetObject, SeatInfo
 * and GunShoot objects and push them to the registered FishGameController. Outgoing requests go
 * out through SendSocketRequestData with matching group and action codes; these include joining a
 * table, sitting, firing and reporting hits. Values from the server, such as the player id,
 * credit, seat number and table id, are cached in fields for later handlers and requests. The
 * normal flow is connect, table list, join, start-game data, sit request, then round and fire
 * traffic, while a simulation region drives the same controller calls from local random data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using UnityEngine.UI;
using TMPro;
using DrataVik.StarterPack;

using System.Linq;
using System;

#region UniWebView
using UnityEngine.SceneManagement;
#endregion

namespace MinoDex.Fish4
{
    /// <summary>
    /// Holds the connection and per-player state shared by every handler. socketManager, ip, port,
    /// url, SendSocketRequestData and the ping-pong helpers used here come from the DataManager
    /// base class.
    /// </summary>
    public class FishDataManager : DataManager
    {
        // Arcade Data
        [SerializeField]
        protected bool integrateWithOneS;
        /// <summary>
        /// Found with FindObjectOfType the first time Register or SelectPlayer runs while it is
        /// still null. Once assigned, neither path initializes it again, so the game implementation
        /// is initialized at most once.
        /// </summary>
        protected GameImpl gameImpl;
        /// <summary>
        /// Set only in Register, from a connector that is a Fish_ArcadeGameController. Most in-game
        /// handlers call it without a null check, so a controller must be registered before in-game
        /// messages arrive.
        /// </summary>
        FishGameController gameHandler;
        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        private string lobbyMessage = "";
        /// <summary>
        /// Every registered connector, with no duplicates; OnConnectionClosed notifies each one.
        /// </summary>
        private List<IConnector> connectorList = new List<IConnector>();
        private string _username;
        /// <summary>
        /// Player id from the connected message, and -1 until then. OnReceiveSitInData compares
        /// seat owners with it to find the local seat, and OnReceiveFishStatus uses it to decide
        /// whether a special drop belongs to the local player.
        /// </summary>
        private int _id = -1;
        private string _countryCode = "-1";
        private double _credit;
        private int _avatarId = -1;
        private string _dateTime;
        private int _baseCurrType = 0;
        private double _baseCurrRate = 0;
        private int _playerCurrType = 0;
        private double _playerCurrRate = 0;
        /// <summary>
        /// Stays -1 until a sit-in message names this player's id as the seat owner.
        /// </summary>
        private int _playerSeatNum = -1;
        /// <summary>
        /// Index into _betAmountArray, which ChangeBetAmount clamps to the array bounds.
        /// </summary>
        private int _betAmountIndex;
        /// <summary>
        /// Cycled through 1, 2 and 3 by ChangeWeaponType; because it starts at 0, the first call
        /// yields 1.
        /// </summary>
        private int _weaponIndex;
        /// <summary>
        /// Bet steps that ChangeBetAmount walks through. SimulateInit replaces the list with a
        /// shorter one that ends at 1000.
        /// </summary>
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };
        /// <summary>
        /// Monitor used by UpdateGunShoot, so stamping bulletId, sending the request and updating
        /// the local shot happen as one step.
        /// </summary>
        private UnityEngine.Object locker = new UnityEngine.Object();
        private int lastUseWeapon = 1; //1 normal 2 vip 3 Special
        /// <summary>
        /// Shot id that UpdateGunShoot builds from the clock. It is reset to 0 when a fish-list
        /// message of type 0 arrives.
        /// </summary>
        private long bulletId;
        /// <summary>
        /// Table id taken from the start-game data. A value of 0 means no table yet, which makes
        /// OnReceiveTableList send a fresh join instead of a reconnect join.
        /// </summary>
        private int tableId;
        public Text debugText;
        public string token;

        public SampleGameHelper helper;
        public GameObject loginPanel;

        /// <summary>
        /// Time of the last OnSuspend, which OnRequestReconnect compares against. Its default value
        /// means no suspend was recorded.
        /// </summary>
        public System.DateTime dateTimeDc;
        /// <summary>
        /// When set, a suspend longer than 30 seconds sends the player back to the lobby on
        /// reconnect instead of requesting a new token.
        /// </summary>
        public bool isEnableDisconnectT;

        #region Simulate Func
        /// <summary>
        /// Simulation lookup from target id to TargetInfo. SimulateInit and SimulateSuperWeapon
        /// fill it, and SimulateFishDeath reads it to mark hits dead.
        /// </summary>
        Dictionary<int, TargetObject.TargetInfo> fishDict;
        Game game;
        /// <summary>
        /// Target types that SimulateInit draws from for single fish.
        /// </summary>
        int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };
        List<int> swIdList;
        /// <summary>
        /// First id for simulated super-weapon targets. Spawn i gets swStartingId + i, so the ten
        /// spawns use ids 9999 to 10008.
        /// </summary>
        int swStartingId = 9999;
        float swSpawnMinTime;
        /// <summary>
        /// Upper bound of the random delay before each super-weapon spawn. The remainder of
        /// swSpawnInterval is waited after the spawn, so each spawn cycle lasts swSpawnInterval
        /// seconds.
        /// </summary>
        float swSpawnManTime = 5;
        float swSpawnInterval = 30;
        int roomMul = 2;
        TargetObject obj;
        #endregion

        /// <summary>
        /// Only a Fish_ArcadeGameController becomes the game handler, cast to FishGameController.
        /// The game implementation is then found and initialized once: through InitGame when
        /// integrateWithOneS is set, and through StandaloneInitGame otherwise. Every connector,
        /// whether or not it is the handler, is added to connectorList if it is not already there.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                gameHandler = (FishGameController)connector;
                if (integrateWithOneS)
                {
                    if (gameImpl == null)
                    {
                        gameImpl = FindObjectOfType<GameImpl>();
                        if (gameImpl != null)
                        {
                            gameImpl.InitGame(this);
                        }
                    }
                }
                else
                {
                    if (gameImpl == null)
                    {
                        gameImpl = FindObjectOfType<GameImpl>();
                        if (gameImpl != null)
                        {
                            gameImpl.StandaloneInitGame(this);
                        }
                    }
                }
            }

            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
        }
        /// <summary>
        /// Maps a choice index to a fixed helper.playerId. The values 0, 1 and 2 each have their
        /// own id, and every other value, including negatives, gets the fourth. It then hides the
        /// login panel and, if no game implementation has been found yet, initializes one through
        /// InitGame regardless of integrateWithOneS.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if (i == 0)
            {
                helper.playerId = "33737298";
            }
            else if (i == 1)
            {
                helper.playerId = "75107581";
            }
            else if (i == 2)
            {
                helper.playerId = "77453746";
            }
            else
            {
                helper.playerId = "55201755";
            }

            loginPanel.SetActive(false);

            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                {
                    gameImpl.InitGame(this);
                }
            }
        }

        /// <summary>
        /// Removes the connector if present; an unknown connector is ignored.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        /// <summary>
        /// Records the address, port and token in the inherited fields, with url also set to the
        /// ip, then asks socketManager to open the socket with them. debugText is optional here,
        /// unlike in the status callbacks below.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            if (debugText != null)
                debugText.text = "Connect Socket...";
            this.ip = ip;
            this.port = port;
            this.token = token;
            url = ip;
            socketManager.ConnectSocket(ip, port, token);
        }

        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// Top-level router on the message's "id": 0 goes to system handling, 1 to lobby handling
        /// and 2 to in-game handling. Any other id is dropped, and the restore flag is not read.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false) //JSON에 담긴 data를 풀어주는 역할을 수행
        {
            JSONNode jsonResult = JSON.Parse(data);
            string cmdId = (string)jsonResult["id"];
            if (cmdId == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (cmdId == "1") //Lobby
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            else if (cmdId == "2")//InGame
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        private void ProcessSystemIncomingMessage(JSONNode jsonResult) //System 관련 메세지를 핸들링하는 메서드
        {
            string actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            else if (actionId == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        /// <summary>
        /// Caches the player profile from eventData: credit, server time, username, id, the avatar
        /// id from the first element of the setting array, the currency types and rates, and the
        /// country code. The controller then checks the starting credit. The _id stored here is
        /// what later sit-in and fish-status messages are matched against.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult)//System Connect 메세지 수신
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

            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }
        }

        private void OnReceiveSystemPong(JSONNode jsonResult) //System Pong 메세지 수신
        {
            // Feeds the inherited ping-pong round-trip time into UpdateConnectionRespondTime.
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        private void OnReceivePlayerUpdate(JSONNode jsonResult) //System Player 정보 업데이트 메세지 수신
        {
            // Only credit is read from a player update. The cached value is replaced before the
            // controller is told.
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        private void OnReceiveSystemMaintenance(JSONNode jsonResult) //System Maintenance 메세지 수신
        {
            // eventData is a positional array: duration as an int, then start, end and message as
            // strings, all forwarded unchanged.
            JSONArray data = jsonResult["eventData"].AsArray;
            int duration = data[0].AsInt;
            string start = (string)data[1];
            string end = (string)data[2];
            string message = (string)data[3];
            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(duration, start, end, message);
            }
        }

        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            // Actions 1, 3, 4, 5 and 6 are handled; any other action id, including 2, is ignored.
            string actionId = (string)jsonResult["actionId"];

            if (actionId == "1")
            {
                OnReceiveTableList(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceiveTableRejectJoin(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveTableUpdate(jsonResult);
            }
            else if (actionId == "5")
            {
                OnReceiveLobbyMessage(jsonResult);
            }
            else if (actionId == "6")
            {
                OnReceiveLobbyState(jsonResult);
            }
        }

        /// <summary>
        /// Receiving the table list triggers a join directly, without reading the list's contents.
        /// With tableId 0, table 1 is requested. Once a start-game message has set tableId, for
        /// example to 7, a reconnect join for table 7 is sent instead.
        /// </summary>
        private void OnReceiveTableList(JSONNode jsonResult)
        {
            if (tableId == 0)
            {
                OnRequestJoinTable(1);
            }
            else
            {
                OnRequestReconnectJoinTable(tableId);
            }
        }

        private void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            // eventData is read as a single string and handed to the controller as is.
            string eventData = (string)jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());
            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(eventData);
            }
        }

        private void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray[0].AsArray;
        }

        private void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            // Overwrites lobbyMessage with the first eventData entry each time a lobby message
            // arrives.
            lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
        }

        private void OnReceiveLobbyState(JSONNode jsonResult) //리부트할 때 UI UX 구현을 위한 메서드
        {
            // eventData is a single int; only 0 reaches the controller, as a table kick, and other
            // values are ignored.
            int roleId = jsonResult["eventData"].AsInt;
            if (roleId == 0)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnRecieveTableKick();
                }
            }
        }



        private void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            // Actions 1 to 7 and 9 are handled; 8 and any other id are ignored.
            string actionId = (string)jsonResult["actionId"];

            if (actionId == "1")
            {
                OnReceiveStartGameData(jsonResult);
            }
            else if (actionId == "2")
            {
                OnReceiveSitInData(jsonResult);
            }
            else if (actionId == "3")
            {
                OnReceiveRoundUpdateData(jsonResult);
            }
            else if (actionId == "4")
            {
                OnReceiveFireinfo(jsonResult);
            }
            else if (actionId == "5")
            {
                OnReceiveFishStatus(jsonResult);
            }
            else if (actionId == "6")
            {
                OnReceivePlayerLeave(jsonResult);
            }
            else if (actionId == "7")
            {
                OnReceiveFishList(jsonResult);
            }
            else if (actionId == "9")
            {
                OnReceiveGunType(jsonResult);
            }
        }

        /// <summary>
        /// Builds the controller's initial state from eventData. Index 0 holds the table id at
        /// position 1, index 2 holds the seats, and index 3 holds the current round with its fish.
        /// If index 3 is -1, the game is created in the Init state and no fish or seats are read.
        /// In either branch InitGame runs and then a sit request is sent, so the sit-in reply
        /// always follows the controller's setup.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            JSONArray data = jsonResult["eventData"].AsArray;
            Game game;
            List<TargetObject> fishInfo = new List<TargetObject>();
            List<SeatInfo> seats = new List<SeatInfo>();
            // Stored so that a later table list triggers a reconnect join for this same table.
            tableId = data[0].AsArray[1].AsInt;

            if (data[3].AsInt == -1)
            {
                game = new Game(Fish_GameManager.GameStatus.Init, -1, 60f, 60f);
            }
            else
            {
                debugText.text = "";
                // The round header's second element is gameStart, and curGameTime is gameStart
                // minus the first element; for example, 120 and 90 give 30. The header's third
                // element becomes Game's second argument.
                double gameStart = data[3].AsArray[0].AsArray[1].AsDouble;
                double curGameTime = gameStart - data[3].AsArray[0].AsArray[0].AsDouble;
                game = new Game(Fish_GameManager.GameStatus.Start, data[3].AsArray[0].AsArray[2].AsInt, gameStart, curGameTime);

                JSONArray fishArray = data[3].AsArray[1].AsArray;
                for (int i = 0; i < fishArray.Count; i++)
                {
                    JSONArray fish = fishArray[i].AsArray;
                    // Fish whose fourth field is not above curGameTime are skipped. With
                    // curGameTime 30, a fish with 25 is dropped and one with 45 is kept.
                    if (fish[3].AsDouble > game.curGameTime)
                    {
                        TargetObject obj = new TargetObject(fish[0].AsInt, fish[1],
                        new Vector2(fish[2].AsArray[0].AsFloat, fish[2].AsArray[1].AsFloat),
                        fish[3].AsDouble, fish[4].AsDouble);
                        List<TargetObject.TargetInfo> fishInfoList = new List<TargetObject.TargetInfo>();
                        JSONArray targets = fish[5].AsArray;
                        // The number of targets read comes from FishGameInfo.groupInfo for the
                        // fish's group, not from the array length. The server's target list must
                        // therefore hold at least that many entries.
                        int infoLength = FishGameInfo.groupInfo[obj.groupId];

                        for (int j = 0; j < infoLength; j++)
                        {
                            // Each target takes fields 0, 1 and 2, a fixed 0 in the fourth slot,
                            // and only the first element of field 4; field 3 is not read.
                            TargetObject.TargetInfo info = new TargetObject.TargetInfo(targets[j].AsArray[0].AsInt,
                            targets[j].AsArray[1].AsInt, targets[j].AsArray[2].AsDouble, 0,
                            targets[j].AsArray[4].AsArray[0].AsInt);
                            fishInfoList.Add(info);
                        }
                        obj.SetTargetInfo(fishInfoList.ToArray());
                        fishInfo.Add(obj);
                    }
                }

                // A -1 at index 2 means no seated players. Otherwise each seat array is read with
                // the same field positions as in OnReceiveSitInData.
                if (data[2].AsInt != -1)
                {
                    JSONArray seatDatas = data[2].AsArray;
                    for (int i = 0; i < seatDatas.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);
                        JSONArray seatData = seatDatas[i].AsArray;
                        SeatInfo info = new SeatInfo(seatData[3].AsInt, seatData[0].AsInt, seatData[1], seatData[2].AsInt, seatData[4].AsDouble, seatData[5].AsFloat, seatData[6].AsDouble);
                        seats.Add(info);
                    }
                }
            }

            Debug.LogWarning("Start game Data : " + seats.Count);
            // gameHandler is used without a null check here, so a controller must already be
            // registered.
            gameHandler.InitGame(game, fishInfo, seats, _id);
            OnRequestSitTable();
        }

        /// <summary>
        /// An error code of zero comes with one seat array; if that seat's player is the local _id,
        /// its seat id becomes _playerSeatNum. The controller always receives the current local
        /// seat number, which stays -1 until the player's own sit-in arrives. Any non-zero code
        /// goes to ReceiveSitInFail unchanged.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            JSONArray data = jsonResult["eventData"].AsArray;
            int errorCode = data[0].AsInt;

            if (errorCode == 0)
            {
                JSONArray seatData = data[1].AsArray;
                SeatInfo info = new SeatInfo(seatData[3].AsInt, seatData[0].AsInt, seatData[1], seatData[2].AsInt, seatData[4].AsDouble, seatData[5].AsFloat, seatData[6].AsInt);

                if (info.playerId == _id)
                {
                    _playerSeatNum = info.seatId;
                }
                gameHandler.OnReceivePlayerSitIn(info, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(errorCode);
            }
        }

        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            // Clears the status text, which requires debugText to be assigned, then forwards the
            // first eventData value as the next phase.
            debugText.text = "";
            int nextPhase = jsonResult["eventData"].AsArray[0].AsInt;
            gameHandler.ReceiveRoundUpdate(nextPhase);
        }

        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            // eventData positions are passed to the GunShoot constructor in the order 0, 2, 1, 3,
            // 4, 5. Field 0 also identifies the player whose credit is set to field 5 after the
            // shot is shown.
            JSONArray fireInfo = jsonResult["eventData"].AsArray;
            GunShoot gunShoot = new GunShoot(fireInfo[0].AsInt, fireInfo[2].AsInt,
            fireInfo[1].AsFloat, fireInfo[3].AsDouble, fireInfo[4].AsLong, fireInfo[5].AsDouble);
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdatePlayerCredit(fireInfo[0].AsInt, fireInfo[5].AsDouble);
        }

        /// <summary>
        /// Parses a hit result: shooter id, shoot id, the shooter's credit, the hit targets and the
        /// bullet type. A target's alive flag is true only when its field 3 is exactly 1. Deaths
        /// are sent before the credit update, and a special weapon is granted only when a dead
        /// target maps to a weapon id.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            JSONArray data = jsonResult["eventData"].AsArray;
            int playerId = data[0].AsInt;
            int type = data[4].AsInt; //bullet type        
            long shootId = data[1].AsLong;
            double playerCredit = data[2].AsDouble;
            int specialDrop = -1;

            JSONArray hittedTarget = data[3].AsArray;
            List<TargetObject.TargetInfo> targets = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < hittedTarget.Count; i++)
            {
                JSONNode target = hittedTarget[i];

                TargetObject.TargetInfo info = new TargetObject.TargetInfo(target[0].AsInt, target[1].AsInt, target[2].AsInt, target[3].AsInt == 1 ? true : false, target[4].AsDouble, target[5].AsArray);
                targets.Add(info);

                // Dead targets are checked until one maps to a weapon. For example, dead types 100
                // and then 203 give -1 and then 6, so 6 is kept and later dead targets are not
                // checked.
                if (!info.isAlive && specialDrop < 0)
                {
                    specialDrop = VarifyIsSpecialWeapon(info.targetType);
                }
            }
            gameHandler.UpdateFishDeath(playerId, type, playerCredit, targets.ToArray());
            gameHandler.UpdatePlayerCredit(playerId, playerCredit);
            if (specialDrop > 0)
            {
                // The last argument tells the controller whether the drop belongs to the local
                // player.
                gameHandler.ReceiveSpecialWeapon(shootId, specialDrop, playerId == _id);
            }
        }

        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            // eventData holds the seat id and a leave type; the third controller argument is
            // always 0 here.
            JSONArray data = jsonResult["eventData"].AsArray;
            int seatId = data[0].AsInt;
            int leaveType = data[1].AsInt;
            gameHandler.OnReceiveTablePlayerLeave(seatId, leaveType, 0);
        }

        /// <summary>
        /// Reads a batch of fish in the same target format as the start-game data, but without the
        /// elapsed-time filter. Its header at index 0 is ordered as type, a time value, gameStart
        /// and group id, which differs from the start-game header. Type 0 starts a new round and
        /// resets bulletId to 0, type 1 adds fish to the running round, and any other type is
        /// dropped after parsing.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            JSONArray data = jsonResult["eventData"].AsArray;
            Game game;
            List<TargetObject> fishInfo = new List<TargetObject>();
            JSONArray fishes = data[1].AsArray;

            for (int i = 0; i < fishes.Count; i++)
            {
                JSONArray fish = fishes[i].AsArray;
                TargetObject obj = new TargetObject(fish[0].AsInt, fish[1],
                new Vector2(fish[2].AsArray[0].AsFloat, fish[2].AsArray[1].AsFloat),
                fish[3].AsDouble, fish[4].AsDouble);
                List<TargetObject.TargetInfo> fishInfoList = new List<TargetObject.TargetInfo>();
                JSONArray targets = fish[5].AsArray;
                int infoLength = FishGameInfo.groupInfo[obj.groupId];

                for (int j = 0; j < infoLength; j++)
                {
                    TargetObject.TargetInfo info = new TargetObject.TargetInfo(targets[j].AsArray[0].AsInt,
                    targets[j].AsArray[1].AsInt, targets[j].AsArray[2].AsDouble, 0,
                    targets[j].AsArray[4].AsArray[0].AsInt);
                    fishInfoList.Add(info);
                }
                obj.SetTargetInfo(fishInfoList.ToArray());
                fishInfo.Add(obj);
            }

            // game
            double gameStart = data[0].AsArray[2].AsDouble;
            // Elapsed time is gameStart minus the header's second element; for example, 200 and
            // 185 give 15.
            double curGameTime = gameStart - data[0].AsArray[1].AsDouble;
            int groupId = data[0].AsArray[3].AsInt;
            game = new Game(Fish_GameManager.GameStatus.Start, groupId, gameStart, curGameTime);
            int type = data[0].AsArray[0].AsInt;

            if (type == 0)
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(fishInfo, game);
            }
            else if (type == 1)
            {
                gameHandler.ReceiveNextBatchFish(fishInfo, game);
            }
        }

        private void OnReceiveGunType(JSONNode jsonResult)
        {
            // The first two eventData values go into GunTypeChanged in order and are applied to
            // every gun.
            JSONArray data = jsonResult["eventData"].AsArray;
            GunTypeChanged changeGun = new GunTypeChanged(data[0].AsInt, data[1].AsInt);
            gameHandler.UpdateAllGunType(changeGun);
        }


        /// <summary>
        /// Both joins use lobby action 1 with two parameters. A fresh join puts the table id first
        /// and -1 second, while OnRequestReconnectJoinTable puts 1 first and the stored table id
        /// second.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            Debug.LogWarning("Request Join Table");
            SendSocketRequestData("1", "1", tableId.ToString(), "-1");
        }

        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId.ToString());
        }

        public void OnRequestTableList(int categoryId)
        {
            Debug.LogWarning("Request Table List");
            // Sends lobby action 2 with the category id as its only parameter.
            SendSocketRequestData("1", "2", categoryId.ToString());
        }

        /// <summary>
        /// Sent right after the start-game data has been applied; the reply arrives as in-game
        /// action 2.
        /// </summary>
        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }

        /// <summary>
        /// Builds the array text by hand and sends it with the shoot id as in-game action 5. A
        /// single id 7 becomes "[7]", since the closing bracket is added on the last element. An
        /// empty array sends nothing.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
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
                SendSocketRequestData("2", "5", shootId.ToString(), hitFishJson);//여러 물고기를 가까이에서 잡아내면 [9,22,11]이런 식으로 ws로 보내게 되는 부분
            }
        }

        /// <summary>
        /// The shot id is the local time formatted from year down to five fractional-second digits
        /// and parsed as a 19-digit long. Gun type 2 sends two fire requests with ids bulletId + 1
        /// and bulletId + 2, while the local shot passed to the controller keeps bulletId itself.
        /// Other gun types send one request with bulletId.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot newGun = new GunShoot(gunShoot, bulletId);
                if (gunShoot.gunType == 2)
                {
                    SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), (bulletId + 1).ToString());
                    SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), (bulletId + 2).ToString());
                }
                else
                {
                    SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString());
                }
                gameHandler.UpdateOwnShoot(newGun);
            }
        }

        /// <summary>
        /// Sends in-game action 3 with no parameters; CleanUp sends it before closing the socket.
        /// </summary>
        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3");
        }

        /// <summary>
        /// Sends in-game action 6 with no parameters.
        /// </summary>
        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2", "6");
        }

        public void UpdateGunMove(GunMove gunMove)
        {
        }

        /// <summary>
        /// Maps a target type to a special weapon id: 203 gives 6 and every other type gives -1,
        /// which OnReceiveFishStatus treats as no drop.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)
            {
                return 6;//Special Weapon
            }
            return -1;
        }

        /// <summary>
        /// Adds the step to the index and clamps it to the array. For example, at index 10 a change
        /// of +5 gives 15, which is clamped to 11, so the bet becomes 10000 and is reported for the
        /// local player id.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            _betAmountIndex += changeValue;
            if (_betAmountIndex < 0)
            {
                _betAmountIndex = 0;
            }
            else if (_betAmountIndex >= _betAmountArray.Length)
            {
                _betAmountIndex = _betAmountArray.Length - 1;
            }
            gameHandler.UpdateBetAmount(_id, _betAmountArray[_betAmountIndex]);
        }

        /// <summary>
        /// Cycles _weaponIndex through 1, 2, 3 and back to 1, and records the result as
        /// lastUseWeapon. The change is applied locally by seat number, and no request is sent
        /// here.
        /// </summary>
        public void ChangeWeaponType()
        {
            Debug.Log("Change Gun Type Func Called");
            if (_weaponIndex < 3)
            {
                _weaponIndex++;
            }
            else
            {
                _weaponIndex = 1;
            }
            lastUseWeapon = _weaponIndex;
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }

        public override void OnSuspend()
        {
            // Records when the app was suspended; OnRequestReconnect measures the gap from this
            // time.
            dateTimeDc = System.DateTime.Now;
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
        /// Each registered connector is told about the close, then the game handler is disconnected
        /// as well, even if it is also one of the connectors.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector connector in connectorList)
            {
                if (!connector.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    connector.OnConnectionClosed(type, gameState);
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
        /// This callback and the status callbacks below write to debugText without a null check, so
        /// debugText must be assigned.
        /// </summary>
        public override void LoginSuccess()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Login Success</color>");
            debugText.text = "Login Success...";
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Login Success</color>");
            debugText.text = "Login Fail...";
        }

        public override void OnConnectingSocket()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// A reconnect attempt first disconnects the controller's game.
        /// </summary>
        public override void OnReconnecting()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Reconnecting</color>");
            if (gameHandler != null)
            {
                gameHandler.Disconnect();
            }
        }

        /// <summary>
        /// With no recorded suspend, the gap is zero and a new token is requested. After a
        /// 45-second suspend, a set isEnableDisconnectT sends the player back to the lobby, and a
        /// cleared one requests a new token. Gaps of 30 seconds or less always request a token.
        /// </summary>
        public override void OnRequestReconnect()
        {
            System.TimeSpan t = dateTimeDc == default(System.DateTime) ? System.TimeSpan.Zero : System.DateTime.Now.Subtract(dateTimeDc);
            Debug.Log(t.TotalSeconds);
            if (t.TotalSeconds > 30 && isEnableDisconnectT)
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
            UnityEngine.MonoBehaviour.print("<color=cyan>On Verifying</color>");
            debugText.text = "Verifying...";
        }

        public override void OnConnectSocketFailed()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Connect Socket Fail</color>");
            debugText.text = "Connect Socket Fail...";
        }

        public override void OnVerifyFailed()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Verify Fail</color>");
            debugText.text = "Verify Failed...";
        }

        public override void OnConnectSocketSuccess()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Connect Socket Success</color>");
            debugText.text = "Connect Socket Success...";
        }

        /// <summary>
        /// Ping-pong starts only once the connection is verified, and starts again in
        /// OnReconnectSuccess.
        /// </summary>
        public override void OnVerifySuccess()
        {
            EnabledPingPong();

            UnityEngine.MonoBehaviour.print("<color=cyan>On Verify Success</color>");
            debugText.text = "Verify Success...";
        }

        public override void OnReconnectFail()
        {
            UnityEngine.MonoBehaviour.print("<color=cyan>On Reconnect Fail</color>");
        }

        /// <summary>
        /// Ping-pong is stopped first, then every connector and the game handler are notified with
        /// the Disconnected state.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong();
            OnConnectionClosed(typeId, GSGameState.Disconnected);
            UnityEngine.MonoBehaviour.print("<color=cyan>On Disconnect</color>");
            debugText.text = "Disconnected...";
        }

        // Additional

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            UnityEngine.MonoBehaviour.print("<color=cyan>On Reconnect Success</color>");
        }

        /// <summary>
        /// Tears down in order: stop ping-pong, send the leave-table request while the socket is
        /// still open, disconnect as user-initiated, then destroy this object.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            OnRequestLeaveTable();

            if (socketManager != null)
            {
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }

            if (this.gameObject != null)
            {
                Destroy(this.gameObject);
            }
        }

        #region Simulations

        /// <summary>
        /// The simulation helpers call the controller directly instead of sending requests.
        /// </summary>
        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// Shows the shot, then restores the gun type to lastUseWeapon for the local id.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        //bullets simulate
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue) //여러 물고기를 잡아낼 경우
        {
            // Needs fishDict from SimulateInit and at least one hit id. rng is drawn from 0 to 4,
            // so the single-kill branch runs one time in five. Weapons above 3 mark every hit id
            // except 201 and 202 dead, paying betValue times 1 to 9, since the integer
            // Random.Range excludes its maximum.
            int rng = UnityEngine.Random.Range(0, 5);
            if (weaponId > 3)
            {
                List<TargetObject.TargetInfo> targetList = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        targetList.Add(fishDict[hittedFish[i]]);
                    }
                    gameHandler.UpdateFishDeath(_id, 1, _credit,
                    targetList.ToArray());
                }
            }

            if (rng == 1)  //여러 물고기가 아닐경우 랜덤하게 한마리만 잡아냄
            {
                FishDeathInfo fish = new FishDeathInfo(_id, hittedFish[0], (_betAmountArray[_betAmountIndex]) * UnityEngine.Random.Range(1, 21));
                FishSfxController sfx = FindObjectOfType<FishSfxController>();
                if (sfx != null)
                {
                    sfx.PlayFish();
                }

                TargetObject.TargetInfo info = fishDict[hittedFish[0]];
                info.thisFishDeath();
                info.setPayout(betValue * UnityEngine.Random.Range(1, 10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { info });

                // A first hit of 201 switches the local gun to type 4, and 202 switches it to type
                // 5.
                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    // Drawing Special Fishes for Debug
                    int changedType = hittedFish[0] == 201 ? 4 : hittedFish[0] == 202 ? 5 : 0;
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, changedType));
                }
            }
        }

        // Simulation Init 호출
        private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
        {
            // Round state machine for the simulation: after the delay, the (roundIndex,
            // roundPhase) pair is reported and the next step is scheduled. Starting from
            // SimulateInit's (2, 1) after 2 s, it moves to (2, 2) after 60 s, then (1, 1)
            // immediately, then (2, 0) after 5 s. At (2, 0) it runs SimulateInit again, which
            // restarts the loop; any other pair ends the chain.
            yield return new WaitForSeconds(timeDelta);

            RoundUpdate update = new RoundUpdate(roundIndex, roundPhase);
            gameHandler.UpdateRoundInfo(update);

            if (roundIndex == 2 && roundPhase == 0) // init end
            {
                SimulateInit();
            }
            else if (roundIndex == 2 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 2, 60));
            }
            else if (roundIndex == 2 && roundPhase == 2)
            {
                StartCoroutine(CountDown(1, 1, 0));
            }
            else if (roundIndex == 1 && roundPhase == 1)
            { //start
                StartCoroutine(CountDown(2, 0, 5));
            }
        }

        // Init 및 Slot Table에 fish 배치
        private void SimulateInit()
        {
            // TargetObject는 fish 객체의 정보들
            // TargetInfo는 fish 객체를 포함하는 target들의 정보들
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            // Builds a fresh random round with Game's second argument set to 1, 2 or 3, and reads
            // game.mapId below to pick the prefix and group of the extra fish.
            game = new Game(Fish_GameManager.GameStatus.Start, UnityEngine.Random.Range(1, 4), 60, 0);
            FishGameInfo.Init();
            List<TargetObject> fishInfo = new List<TargetObject>();
            int target_count = 0;

            // Creates 100 fish; types other than 2, 3 and 4 become 1, so about seven in ten are
            // type 1. Each target takes the next target_count as its id and is registered in
            // fishDict under that id, so ids are unique and sequential across fish.
            for (int i = 0; i < 100; i++)
            {
                int fishType = UnityEngine.Random.Range(0, 10);
                if (fishType != 2 && fishType != 3 && fishType != 4)
                {
                    fishType = 1;
                }
                fishInfo.Add(new TargetObject(fishType, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                // The target array size comes from groupInfo. Types 2 and 3 fill four and three
                // slots by hand, so their groupInfo entries must be at least that large.
                int size = FishGameInfo.groupInfo[fishType];
                TargetObject.TargetInfo[] temp = new TargetObject.TargetInfo[size];
                if (fishType == 1)
                {
                    temp[0] = new TargetObject.TargetInfo(target_count, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(target_count, temp[0]);
                    target_count++;
                }
                else if (fishType == 2)
                {
                    temp[0] = new TargetObject.TargetInfo(target_count, 1, 10);
                    fishDict.Add(target_count, temp[0]);
                    target_count++;
                    temp[1] = new TargetObject.TargetInfo(target_count, 1, 10);
                    fishDict.Add(target_count, temp[1]);
                    target_count++;
                    temp[2] = new TargetObject.TargetInfo(target_count, 1, 10);
                    fishDict.Add(target_count, temp[2]);
                    target_count++;
                    temp[3] = new TargetObject.TargetInfo(target_count, 1, 10);
                    fishDict.Add(target_count, temp[3]);
                    target_count++;
                }
                else if (fishType == 3)
                {
                    temp[0] = new TargetObject.TargetInfo(target_count, 2, 10);
                    fishDict.Add(target_count, temp[0]);
                    target_count++;
                    temp[1] = new TargetObject.TargetInfo(target_count, 2, 10);
                    fishDict.Add(target_count, temp[1]);
                    target_count++;
                    temp[2] = new TargetObject.TargetInfo(target_count, 1, 10);
                    fishDict.Add(target_count, temp[2]);
                    target_count++;
                }
                else if (fishType == 4)
                {
                    for (int j = 0; j < size; j++)
                    {
                        temp[j] = new TargetObject.TargetInfo(target_count, 8, 10);
                        fishDict.Add(target_count, temp[j]);
                        target_count++;
                    }
                }
                fishInfo[i].SetTargetInfo(temp);
            }

            // A mapId of 2 or 3 chooses prefix D or T and group 21 or 22; any other value keeps C
            // and 20. Four more fish, named with that prefix plus 1 to 4, follow at list positions
            // 100 to 103. Each has groupInfo[1] targets, continuing the id sequence but not added
            // to fishDict.
            string firstString = "C";
            int curGroup = 20;
            if (game.mapId == 2)
            {
                firstString = "D";
                curGroup = 21;
            }
            else if (game.mapId == 3)
            {
                firstString = "T";
                curGroup = 22;
            }

            fishInfo.Add(new TargetObject(1, firstString + "1", Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            int infoLength = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] temp_ = new TargetObject.TargetInfo[infoLength];

            for (int j = 0; j < infoLength; j++)
            {
                temp_[j] = new TargetObject.TargetInfo(target_count, curGroup, 10);
                target_count++;
            }
            fishInfo[100].SetTargetInfo(temp_);

            fishInfo.Add(new TargetObject(1, firstString + "2", Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            temp_ = new TargetObject.TargetInfo[infoLength];
            for (int i = 0; i < infoLength; i++)
            {
                temp_[i] = new TargetObject.TargetInfo(target_count, curGroup, 10);
                target_count++;
            }
            fishInfo[101].SetTargetInfo(temp_);

            fishInfo.Add(new TargetObject(1, firstString + "3", Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            temp_ = new TargetObject.TargetInfo[infoLength];
            for (int i = 0; i < infoLength; i++)
            {
                temp_[i] = new TargetObject.TargetInfo(target_count, curGroup, 10);
                target_count++;
            }
            fishInfo[102].SetTargetInfo(temp_);

            fishInfo.Add(new TargetObject(1, firstString + "4", Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            temp_ = new TargetObject.TargetInfo[infoLength];
            for (int i = 0; i < infoLength; i++)
            {
                temp_[i] = new TargetObject.TargetInfo(target_count, curGroup, 10);
                target_count++;
            }
            fishInfo[103].SetTargetInfo(temp_);

            List<GunInfo> gunList = new List<GunInfo>();
            gunList.Add(new GunInfo(0, "NormalGun", .25f, 0));
            gunList.Add(new GunInfo(1, "SpecialGun", .2f, 1));
            gunList.Add(new GunInfo(2, "VipGun", .15f, 2));
            List<SeatInfo> seats = new List<SeatInfo>();
            // The local seat is 1, and InitGame receives player id 1 with no other seats; _id is
            // then set to 1 as well.
            _playerSeatNum = 1;
            int batValue = 250;
            gameHandler.InitGame(game, fishInfo, seats, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0f, batValue), _playerSeatNum);
            StartCoroutine(CountDown(2, 1, 2));
            _id = 1;
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            // Looks for batValue in the bet list; 250 is not in it, so the index stays 0 and the
            // bet is 10.
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == batValue)
                {
                    _betAmountIndex = i;
                    break;
                }
            }

            gameHandler.PlayerChangeBetAmount(0);
        }

        /// <summary>
        /// Spawns up to ten super-weapon targets with ids swStartingId + i, each registered in
        /// fishDict so that SimulateFishDeath can find it. Each cycle waits a random time below
        /// swSpawnManTime, spawns, then waits the rest of swSpawnInterval; a 2 s delay is followed
        /// by 28 s, so cycle i starts at i × 30 s. Type 0 creates target type 201 and type 1
        /// creates 202, matching the gun switches in SimulateFishDeath.
        /// </summary>
        private IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime);
                int swType = UnityEngine.Random.Range(0, 3);
                if (swType == 0)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3f, 5f)), spawnTime + 5f + i * swSpawnInterval, 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (swType == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5f + i * swSpawnInterval, 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);
                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }

        #endregion
    }
}
