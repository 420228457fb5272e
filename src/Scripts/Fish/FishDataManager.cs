/*
 * Connects a game socket to the fish game controller and keeps the player's session state in
 * between. Incoming JSON strings are parsed, routed first by their "id" field (system, lobby,
 * in-game) and then by "actionId" to handlers. Those handlers update cached credit, seat and table
 * values and forward the results to the registered FishGameController. Outgoing actions go through
 * SendSocketRequestData with string category and action codes. The lobby flow runs in order: a
 * table-list reply triggers a join or reconnect request, and start-game data triggers a sit
 * request. A separate coroutine-driven path builds random rounds, deaths and weapons locally
 * without a server.
 */
using System.Collections;
using System.Collections.Generic;
using GSLibrary.Common.Connection;
using UnityEngine;
using GSLibrary.Common.Data;
using SimpleJSON;
using System;
using System.Timers;
using System.Linq;
using DrataVik.StarterPack;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    /// <summary>
    /// Keeps one connector as the game handler and any number of connectors for close
    /// notifications. Most incoming handlers call gameHandler without a null check, so in-game
    /// messages expect Register to have run with the arcade controller first.
    /// </summary>
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// Chooses in Register whether GameImpl is started through InitGame or StandaloneInitGame.
        /// </summary>
        [SerializeField]
        protected bool integrateWithOneS = false;
        protected GameImpl gameImpl;


        private FishGameController gameHandler;
        /// <summary>
        /// Static, so every instance sees the last currency received in the connected message; its
        /// value also decides which bet list is used.
        /// </summary>
        public static string _currency = "";

        private String _username;
        /// <summary>
        /// Credit is overwritten by the connected, player-update and nothing else here; per-seat
        /// credit changes from shots and payouts are forwarded to the handler instead of being
        /// stored.
        /// </summary>
        private double _credit;
        private string _dateTime;
        private int _baseCurrType;
        private double _baseCurrRate;
        private int _playerCurrType;
        private double _playerCurrRate;

        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        private string lobbyMessage = "";

        private List<IConnector> connectorList = new List<IConnector>();

        /// <summary>
        /// Stays -1 until the connected message arrives; sit-in data compares seat player ids
        /// against it to find the local player's seat.
        /// </summary>
        private int _id = -1;
        private string _countryCode = "-1";
        private int _avatarId = -1;

        /// <summary>
        /// Set only when a sit-in message names the local player (or by SimulateInit); used as the
        /// seat for local gun-type changes.
        /// </summary>
        private int _playerSeatNum = -1;

        /// <summary>
        /// Index into _betAmountArray; ChangeBetAmount keeps it within the array's bounds.
        /// </summary>
        private int _betAmountIndex;
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };

        /// <summary>
        /// Starts at 0, so the first ChangeWeaponType call yields 1; after that it cycles 1, 2, 3,
        /// 1.
        /// </summary>
        private int _weaponIndex;
        /// <summary>
        /// Lock object for UpdateGunShoot so that building a bullet id and sending the shot happen
        /// as one step.
        /// </summary>
        private UnityEngine.Object locker = new UnityEngine.Object();
        /// <summary>
        /// Set to a clock-based number for each own shot and reset to 0 when a new round's fish
        /// list arrives.
        /// </summary>
        private long bulletId;

        /// <summary>
        /// Remains 0 until start-game data supplies a table, so a later table list picks reconnect
        /// instead of a fresh join.
        /// </summary>
        private int tableId;
        /// <summary>
        /// Remembers the weapon last chosen by ChangeWeaponType so SimulateSwFire can restore it
        /// after a super-weapon shot.
        /// </summary>
        private int lastUseWeapon = 1;

        public Text debugText;
        public DrataVik.StarterPack.SampleGameHelper helper;
        public GameObject loginPanel;

        /// <summary>
        /// Picks one of four fixed player id strings for the helper: 0, 1 and 2 each have their
        /// own, and any other value gets the fourth. It then hides the login panel and, only if no
        /// GameImpl is cached yet, finds one and calls its InitGame regardless of
        /// integrateWithOneS.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if (i == 0)
            {
                helper.playerId = "33737298";
            } else if ( i == 1)
            {
                helper.playerId = "75107581";
            } else if (i == 2)
            {
                helper.playerId = "77453746";
            } else
            {
                helper.playerId = "30665970";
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
        #region FISH_LOGIC

        /// <summary>
        /// Filled only by the simulation, keyed by fish id, so SimulateFishDeath can look up and
        /// change a hit fish's info.
        /// </summary>
        private Dictionary<int, TargetObject.TargetInfo> fishDict;
        /// <summary>
        /// Current Round
        /// </summary>
        private Game game;

        /// <summary>
        /// Pool of fish types for simulated single-fish groups; SimulateInit draws indexes from 1
        /// up to Length-1, so the first entry is never picked.
        /// </summary>
        private int[] singleGroup = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        //SW
        private int swStartingId = 9999;
        /// <summary>
        /// Ids of spawned super-weapon fish, starting at swStartingId and going up by one per spawn
        /// slot.
        /// </summary>
        private List<int> swIdList;
        private float swSpawnManTime = 5f;
        private float swSpawnInterval = 30f; //Time Between Spawn
        /// <summary>
        /// Lower bound of the random spawn delay; it has no initializer, so it is 0 unless set
        /// elsewhere.
        /// </summary>
        private float swSpawnMinTime;

        //FishDie
        private TargetObject obj;

        //Room
        private int roomMul = 2;

        /// <summary>
        /// Only a Fish_ArcadeGameController becomes the game handler; it also causes a one-time
        /// lookup and start of GameImpl, integrated or standalone depending on the flag. Every
        /// connector, including the handler, is added once to connectorList for close
        /// notifications.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController  )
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
                } else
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
            // Skipping duplicates means a connector registered twice gets only one
            // OnConnectionClosed call.
            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }

        }

        /// <summary>
        /// Removes the connector from close notifications only; gameHandler keeps its reference
        /// even if it was this connector.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        /// <summary>
        /// Stores the address and token in the base class fields before connecting, so later
        /// reconnects can reuse them.
        /// </summary>
        public void InitGame(string ip, int port, string token)
        {
            debugText.text = "Connect Socket...";
            this.ip = ip;
            this.port = port;
            this.dgo = token;
            url = ip;

            socketManager.ConnectSocket(ip, port, token);
        }
        public void ReconnectToGame(string ip, int port, string token)
        {
            this.socketManager.ReconnectSocket(ip, port, token);
        }

        /*
      * ---------- Incoming Msg Receive ----------
      */
        public override void OnReceiveIncomingMessage(String data, bool restore = false)
        {
            // Messages whose "id" is not "0", "1" or "2" are parsed and then dropped.
            JSONNode aMsg = JSON.Parse(data);

            String msgType = (string)aMsg["id"];
            if (msgType == "0")
            {
                ProcessSystemIncomingMessage(aMsg);
            }
            else if (msgType == "1")
            {
                ProcessLobbyIncomingMessage(aMsg);
            }
            else if (msgType == "2")
            {
                ProcessIngameIncomingMsg(aMsg);
            }
        }

        /// <summary>
        /// System actions: 1 connected, 2 pong, 3 credit update, 4 maintenance; other action ids
        /// are ignored.
        /// </summary>
        void ProcessSystemIncomingMessage(JSONNode jsonResult)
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
        /// Caches the player's profile and currency data from the first system message and passes
        /// the starting credit to the handler.
        /// </summary>
        void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime = (string)jsonResult["eventData"]["serverDateTime"];
            _username = (string)jsonResult["eventData"]["username"];

            _id = jsonResult["eventData"]["id"].AsInt;
            // The avatar id is read from the first element of the "setting" array.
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

            // When the currency contains "HP", the bet list is replaced by six values starting at
            // 100; _betAmountIndex is not changed, so ChangeBetAmount clamps it into the shorter
            // range on its next call.
            if (jsonResult["eventData"]["currency"] != null)
            {
                _currency = (string)jsonResult["eventData"]["currency"];
                if (_currency.Contains("HP"))
                {
                    _betAmountArray = new int[] {100, 150, 200, 300, 500, 1000 };
                }
            }
        }
        void OnReceiveSystemPong(JSONNode jsonResult)
        {
            // Passes the measured ping-pong time to UpdateConnectionRespondTime, whose body in
            // this class is empty.
            this.UpdateConnectionRespondTime(GetPingPongTime());
        }

        void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// The maintenance payload is a positional array: type, start time, end time and message
        /// text.
        /// </summary>
        void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int maintenanceType = eventData[0].AsInt;
            string fromTime = eventData[1];
            string toTime = eventData[2];
            string mainMsg = eventData[3];
            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(maintenanceType, fromTime, toTime, mainMsg);
            }
        }

        /// <summary>
        /// Lobby actions: 1 table list, 3 join rejected, 4 table update, 5 lobby message, 6 lobby
        /// state; 2 and any others are ignored.
        /// </summary>
        void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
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
        /// The list content is not read. With no table known yet it asks to join table 1; otherwise
        /// it asks to rejoin the table saved from start-game data.
        /// </summary>
        void OnReceiveTableList(JSONNode jsonResult)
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
        void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            // The reject reason is the whole eventData node read as a string.
            String reason = (string)jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());
            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(reason);
            }
        }
        void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            JSONArray tableData = eventData[0].AsArray;
        }
        void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            // Keeps only the first element of the message array; nothing else in this class reads
            // lobbyMessage.
            lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
        }

        void OnReceiveLobbyState(JSONNode jsonResult)
        {
            // Only state 0 has an effect, and it tells the handler the player was kicked from the
            // table.
            int stateType = jsonResult["eventData"].AsInt;
            if (stateType == 0)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnRecieveTableKick();
                }
            }
        }

        /// <summary>
        /// In-game actions 1 to 7 and 9 map to the handlers below; 8 and unknown ids are ignored.
        /// </summary>
        void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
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
        /// eventData holds the table info at [0] (table id at index 1), player data at [2] and
        /// round data at [3], where -1 means no data. Without round data a default Game(-1, -1, 60,
        /// 60) is built and no fish or seats are read. With round data, [3][0] gives start time,
        /// current time and a third value, and [3][1] lists fish groups.
        /// </summary>
        void OnReceiveStartGameData(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;

            this.tableId = eventData[0].AsArray[1].AsInt;
            Game game;
            List<TargetObject> targets = new List<TargetObject>();
            List<SeatInfo> seats = new List<SeatInfo>();


            if (eventData[3].AsInt == -1)
            {
                game = new Game(-1, -1, 60.0, 60.0);
            }
            else
            {
                debugText.text = "";
                double curTime = eventData[3].AsArray[0].AsArray[1].AsDouble;
                // Time elapsed in the round so far, e.g. start 100.0 and current 130.0 give a
                // delta of 30.0.
                double delta = curTime - eventData[3].AsArray[0].AsArray[0].AsDouble;
                game = new Game(1, eventData[3].AsArray[0].AsArray[2].AsInt, curTime, delta);

                JSONArray fish_data = eventData[3].AsArray[1].AsArray;

                for (int i = 0; i < fish_data.Count; i++)
                {

                    JSONArray JSfish = fish_data[i].AsArray;
                    // Only groups whose value at index 3 is greater than the game's current time
                    // are kept; the rest are skipped without building targets.
                    if (JSfish[3].AsDouble > game.curGameTime)
                    {
                        TargetObject target = new TargetObject(JSfish[0].AsInt, JSfish[1], new Vector2(JSfish[2].AsArray[0].AsFloat, JSfish[2].AsArray[1].AsFloat), JSfish[3].AsDouble, JSfish[4].AsDouble);

                        List<TargetObject.TargetInfo> targetInfo = new List<TargetObject.TargetInfo>();
                        JSONArray JStargetInfo = JSfish[5].AsArray;
                        // FishGameInfo.groupInfo gives how many member entries a group of this
                        // kind has, and exactly that many are read from index 5, so the server
                        // list must be at least that long.
                        int v = FishGameInfo.groupInfo[target.groupId];

                        for (int j = 0; j < v; j++)
                        {
                            // Each member gets id, type and a value from positions 0 to 2, a fixed
                            // 0 as the fourth argument, and the first element of position 4.
                            TargetObject.TargetInfo info = new TargetObject.TargetInfo(JStargetInfo[j].AsArray[0].AsInt, JStargetInfo[j].AsArray[1].AsInt, JStargetInfo[j].AsArray[2].AsDouble, 0, JStargetInfo[j].AsArray[4].AsArray[0].AsInt);
                            targetInfo.Add(info);
                        }

                        target.SetTargetInfo(targetInfo.ToArray());
                        targets.Add(target);
                    }
                }

                //Player Data
                if (eventData[2].AsInt != -1)
                {
                    JSONArray JSPlayerData = eventData[2].AsArray; //playerData

                    for (int i = 0; i < JSPlayerData.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i);
                        JSONArray j = JSPlayerData[i].AsArray;
                        SeatInfo info = new SeatInfo(j[3].AsInt, j[0].AsInt, j[1], j[2].AsInt, j[4].AsDouble, j[5].AsFloat, j[6].AsDouble);
                        seats.Add(info);
                    }
                }
            }

            Debug.LogWarning("Start game Data : " + seats.Count);
            // The handler is initialized with the round, fish and seats before the sit request is
            // sent, so the sit-in reply always arrives after initialization.
            gameHandler.InitGame(game, targets, seats, _id);

            OnRequestSitTable();
        }
        /// <summary>
        /// Code 0 means the sit succeeded and eventData[1] is the seated player's row; any other
        /// code goes to the handler as a failure. Sit-ins of other players are forwarded too,
        /// together with the local seat.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;

            int code = eventData[0].AsInt;

            if (code == 0)
            {
                JSONArray playerData = eventData[1].AsArray;
                // Same row layout as the seats in start-game data, except the last field is read
                // as an int here instead of a double.
                SeatInfo seatInfo = new SeatInfo(playerData[3].AsInt, playerData[0].AsInt, playerData[1], playerData[2].AsInt, playerData[4].AsDouble, playerData[5].AsFloat, playerData[6].AsInt);

                if (seatInfo.playerId == _id)
                {
                    _playerSeatNum = seatInfo.seatId;
                }

                gameHandler.OnReceivePlayerSitIn(seatInfo, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(code);
            }
        }
        /// <summary>
        /// Forwards only the round number from the first element.
        /// </summary>
        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            debugText.text = "";
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int round = eventData[0].AsInt;
            gameHandler.ReceiveRoundUpdate(round);
        }
        /// <summary>
        /// eventData[0] is used both as the GunShoot's player id and as the seat whose credit is
        /// updated, and eventData[5] goes to both calls.
        /// </summary>
        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            GunShoot gunShoot = new GunShoot(eventData[0].AsInt, eventData[2].AsInt, eventData[1].AsFloat, eventData[3].AsDouble, eventData[4].AsLong, eventData[5].AsDouble);
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdatePlayerCredit(eventData[0].AsInt, eventData[5].AsDouble);
        }
        /// <summary>
        /// eventData holds seat, shoot id, payout, target rows and target count. Each row becomes a
        /// TargetInfo, with 1 at index 3 read as true. Only dead fish are checked for a special
        /// weapon, and the check stops after the first positive result. For example, dead types 10
        /// then 203 give -1 and then 6, so a special weapon of 6 is announced.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int seatId = eventData[0].AsInt;
            int targetCount = eventData[4].AsInt;
            long shootId = eventData[1].AsLong;
            double payout = eventData[2].AsDouble;
            int fishTypeCheck = -1;
            JSONArray targetData = eventData[3].AsArray;
            List<TargetObject.TargetInfo> targetInfos = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < targetData.Count; i++)
            {
                JSONNode data = targetData[i];
                TargetObject.TargetInfo info = new TargetObject.TargetInfo(data[0].AsInt, data[1].AsInt, data[2].AsInt, data[3].AsInt == 1 ? true : false, data[4].AsDouble, data[5].AsArray);
                targetInfos.Add(info);
                if (!info.isAlive && fishTypeCheck < 0)
                { //if fish death and not catch special waepon
                    fishTypeCheck = VarifyIsSpecialWeapon(info.targetType);
                }
            }

            gameHandler.UpdateFishDeath(seatId, targetCount, payout, targetInfos.ToArray());
            // The payout value, not a new balance, is passed as the credit update for that seat.
            gameHandler.UpdatePlayerCredit(seatId, payout);

            if (fishTypeCheck > 0)
            {
                // The own-shot flag compares the seat number with the player id _id, not with
                // _playerSeatNum.
                gameHandler.ReceiveSpecialWeapon(shootId, fishTypeCheck, seatId == _id ? true : false);
            }
        }
        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int playerId = eventData[0].AsInt;
            int seatId = eventData[1].AsInt;
            gameHandler.OnReceiveTablePlayerLeave(playerId, seatId, 0);
        }
        /// <summary>
        /// eventData[0] holds state, start time, current time and a fourth value; eventData[1]
        /// lists fish groups in the same layout as start-game data. Unlike start-game data, every
        /// group is kept with no time filter.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            Game game;

            List<TargetObject> targets = new List<TargetObject>();
            JSONArray fish_data = eventData[1].AsArray;
            for (int i = 0; i < fish_data.Count; i++)
            {
                JSONArray eledata = fish_data[i].AsArray;
                TargetObject target = new TargetObject(eledata[0].AsInt, eledata[1], new Vector2(eledata[2].AsArray[0].AsFloat, eledata[2].AsArray[1].AsFloat), eledata[3].AsDouble, eledata[4].AsDouble);

                List<TargetObject.TargetInfo> targetInfo = new List<TargetObject.TargetInfo>();
                JSONArray JStargetInfo = eledata[5].AsArray;

                int v = FishGameInfo.groupInfo[target.groupId];
                for (int j = 0; j < v; j++)
                {
                    TargetObject.TargetInfo info = new TargetObject.TargetInfo(JStargetInfo[j].AsArray[0].AsInt, JStargetInfo[j].AsArray[1].AsInt, JStargetInfo[j].AsArray[2].AsDouble, 0, JStargetInfo[j].AsArray[4].AsArray[0].AsInt);
                    targetInfo.Add(info);
                }
                target.SetTargetInfo(targetInfo.ToArray());

                targets.Add(target);
            }

            double curGameTime = eventData[0].AsArray[2].AsDouble;
            double delta = curGameTime - eventData[0].AsArray[1].AsDouble;

            game = new Game(1, eventData[0].AsArray[3].AsInt, curGameTime, delta);

            int state = eventData[0].AsArray[0].AsInt;

            // State 0 starts a new round and resets the bullet counter; state 1 adds a batch to
            // the current round; other states build the data but send nothing.
            if (state == 0)
            {
                bulletId = 0;
                gameHandler.OnGameRoundUpdate(targets, game);
            }
            else if (state == 1)
            {
                gameHandler.ReceiveNextBatchFish(targets, game);
            }
        }

        /// <summary>
        /// Passes another seat's new gun type straight on to the handler.
        /// </summary>
        private void OnReceiveGunType(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;

            int seatId = eventData[0].AsInt;
            int gunType = eventData[1].AsInt;

            GunTypeChanged gunChanged = new GunTypeChanged(seatId, gunType);

            gameHandler.UpdateAllGunType(gunChanged);
        }


        #region REQUEST_TO_SERVER
        /// <summary>
        /// A fresh join sends the table id in the first data slot and "-1" in the second; the
        /// reconnect request below swaps this, sending "1" first and the table id second.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            UnityEngine.Debug.LogWarning("Request Join Table");
            SendSocketRequestData("1", "1", tableId.ToString(), "-1", null);

        }

        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId.ToString(), null);
        }

        public void OnRequestTableList(int categoryId)
        {
            UnityEngine.Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString(), null, null);
        }

        public void OnRequestSitTable()
        {
            UnityEngine.Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1", null, null, null);
        }

        /// <summary>
        /// Builds a bracketed list such as "[3,7,12]" from the hit fish ids and sends it with the
        /// shoot id. An empty array sends nothing.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
                String hitString = "[";
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    hitString += hittedFish[i].ToString();
                    if (i < hittedFish.Length - 1)
                    {
                        hitString += ",";
                    }
                    else
                    {
                        hitString += "]";
                    }
                }
                SendSocketRequestData("2", "5", shootId.ToString(), hitString, null);
            }
        }

        /// <summary>
        /// The bullet id is built from the local clock's digits, year down to five
        /// fractional-second digits, so ids grow over time. It is sent with the shot, and the
        /// handler gets a copy of the shot with that id and a credit of 0.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                bulletId = Int64.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot ownGunShoot = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0);
                SendSocketRequestData("2", "4", gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString(), false);
                gameHandler.UpdateOwnShoot(ownGunShoot);
            }
        }

        public void OnRequestLeaveTable()
        {
            UnityEngine.Debug.Log("Leave Table");
            SendSocketRequestData("2", "3", null, null, null);
        }

        /// <summary>
        /// Only the action code is sent; the gun data passed in is not included.
        /// </summary>
        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2", "6", null, null, null);
        }

        public void UpdateGunMove(GunMove gunMove)
        {
        }

        /// <summary>
        /// Fish type 203 maps to special weapon 6; every other type gives -1.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)
            {
                return 6;
            }
            return -1;
        }
        #endregion

        #endregion
        /// <summary>
        /// Adds changeValue to the index and clamps it into the array. For example, index 11 of 12
        /// plus 1 gives 12 and is clamped to 11, and index 0 minus 1 gives -1 and is clamped to 0.
        /// The handler then gets the bet amount at that index for the local player.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            _betAmountIndex += changeValue;

            if (_betAmountIndex <= 0)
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
        /// Advances the weapon index in the cycle 1 to 3 and broadcasts it for the local seat;
        /// lastUseWeapon keeps a copy for SimulateSwFire.
        /// </summary>
        public void ChangeWeaponType()
        {
            Debug.Log("Change Gun Type Func Called");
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

        public override void OnSuspend()
        {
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
        /// Tells every registered connector about the closed connection, skipping entries for which
        /// Equals(null) is true, and then disconnects the game handler.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector lobbyCon in connectorList)
            {
                if (!lobbyCon.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    lobbyCon.OnConnectionClosed(type, gameState);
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

        public override void LoginSuccess()
        {
            Debug.Log("<color=cyan>On Login Success</color>");
            debugText.text = "Login Success...";
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            Debug.Log("<color=cyan>On Login Success</color>");
            debugText.text = "Login Fail...";
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }
        /// <summary>
        /// The game handler is disconnected as soon as a reconnect begins and not only when the
        /// connection is finally lost.
        /// </summary>
        public override void OnReconnecting()
        {
            Debug.Log("<color=cyan>On Reconnecting</color>");
            if (gameHandler != null)
            {
                gameHandler.Disconnect();
            }
        }

        /// <summary>
        /// Looks up GameImpl again instead of using the cached field and asks it for a new token;
        /// the call fails if no GameImpl is in the scene.
        /// </summary>
        public override void OnRequestReconnect()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.RequestNewToken();
        }

        public override void OnVerifying()
        {
            Debug.Log("<color=cyan>On Verifying</color>");
            debugText.text = "Verifying...";
        }
        public override void OnConnectSocketFailed()
        {
            Debug.Log("<color=cyan>On Connect Socket Fail</color>");
            debugText.text = "Connect Socket Fail...";
        }
        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");
            debugText.text = "Verify Failed...";
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
            debugText.text = "Connect Socket Success...";
        }
        /// <summary>
        /// Ping-pong starts here and in OnReconnectSuccess; it stops in OnDisconnect and CleanUp.
        /// </summary>
        public override void OnVerifySuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
            debugText.text = "Verify Success...";
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
        }

        /// <summary>
        /// Pings are stopped before connectors are notified, so pongs during shutdown cannot update
        /// response times.
        /// </summary>
        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            DisablePingPong(false);
            OnConnectionClosed(typeId, GSGameState.Disconnected);
            Debug.Log("<color=cyan>On Disconnect</color>");
            debugText.text = "Disconnected...";
        }

        public override void OnReconnectSuccess()
        {
            EnabledPingPong();
            Debug.Log("<color=cyan>On Reconnect Success</color>");
        }

        /// <summary>
        /// Sends the leave request while the socket is still open, then disconnects it as
        /// user-initiated and destroys this object; in the other order the leave message could not
        /// be sent.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            OnRequestLeaveTable();
            if (this.socketManager != null)
            {
                this.socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }
            if (this.gameObject != null)
            {
                GameObject.Destroy(this.gameObject);
            }
        }

        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// After the shot is forwarded, the gun type for _id is set back to the weapon last chosen
        /// with ChangeWeaponType.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
			gameHandler.UpdateAllGunType(new GunTypeChanged(_id,lastUseWeapon));
        }

        /// <summary>
        /// When weaponId is above 3, every hit fish except ice and bomb fish is killed with a
        /// payout of betValue times 1 to 9. The handler gets the growing list once per loop pass.
        /// Separately, a draw of 0 to 4 equal to 1 (one chance in five) kills the first hit fish;
        /// an ice fish then grants the Drill gun and a bomb fish the Laser gun. That branch needs
        /// at least one hit id present in fishDict.
        /// </summary>
        private void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            int _rand = UnityEngine.Random.Range(0, 5);
            if (weaponId > 3)
            {
                List<TargetObject.TargetInfo> data = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != (int)FISH_TYPE.ICE_FISH && hittedFish[i] != (int)FISH_TYPE.BOMB_FISH)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        data.Add(fishDict[hittedFish[i]]);
                    }
                    gameHandler.UpdateFishDeath(_id, 1, _credit, data.ToArray());
                }
            }

            if (_rand == 1)
            {
                // The FishDeathInfo built here is not passed on; the death is reported through
                // UpdateFishDeath below.
                FishDeathInfo info = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));
                FishSfxController audio = FindObjectOfType<FishSfxController>();
                if (audio != null)
                {
                    audio.PlayFish();
                }
                    TargetObject.TargetInfo fish = fishDict[hittedFish[0]];
                    fish.thisFishDeath();
                    fish.setPayout(betValue * UnityEngine.Random.Range(1, 10));
                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { fish });

                if ((hittedFish[0] == (int)FISH_TYPE.ICE_FISH || hittedFish[0] == (int)FISH_TYPE.BOMB_FISH))
                {
                    int value = hittedFish[0] == (int)FISH_TYPE.ICE_FISH ? (int)Fish_GunType.Drill : hittedFish[0] == (int)FISH_TYPE.BOMB_FISH ? (int)Fish_GunType.Laser : 0;
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, value));
                }
            }
        }

        /// <summary>
        /// Steps through simulated round phases. Starting from SimulateInit's CountDown(2, 1, 2):
        /// after 2 s (2,1) is reported, 60 s later (2,2), immediately after that (1,1), then 5 s
        /// later (2,0), which calls SimulateInit again and restarts the cycle. Other pairs are
        /// reported and end the chain.
        /// </summary>
        private IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
        {
            yield return new WaitForSeconds(timeDelta);
            RoundUpdate roundData = new RoundUpdate(roundIndex, roundPhase);

            gameHandler.UpdateRoundInfo(roundData);

            if (roundIndex == 2 && roundPhase == 0)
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
            {
                StartCoroutine(CountDown(2, 0, 5));
            }
        }

        /// <summary>
        /// Builds a local round of 100 random fish groups plus four fixed groups, seats the local
        /// player and starts the phase countdown. Group kinds come from a draw of 0 to 9: 2, 3 and
        /// 4 are kept and anything else becomes 1, so about 70% are single-fish groups.
        /// </summary>
        private void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            game = new Game(1, UnityEngine.Random.Range(1, 4), 60.0, 0);

            FishGameInfo.Init();

            List<TargetObject> targets = new List<TargetObject>();

            int fishId = 0;

            for (int i = 0; i < 100; i++)
            {


                int randType = UnityEngine.Random.Range(0, 10);
                if (randType != 2 && randType != 3 && randType != 4)
                {
                    randType = 1;
                }
                // Each group gets a path name "L" plus 0 to 499, a zero vector, an integer from 0
                // to 59 and an integer from 10 to 19 as constructor values.
                targets.Add(new TargetObject(randType, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                int v = FishGameInfo.groupInfo[randType];
                TargetObject.TargetInfo[] targetInfo = new TargetObject.TargetInfo[v];
                if (randType == 1)
                {
                    targetInfo[0] = new TargetObject.TargetInfo(fishId, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(fishId, targetInfo[0]);
                    fishId++;
                }
                else if (randType == 2)
                {
                    // Kind 2 fills four members of type 1, which needs groupInfo[2] to be at least
                    // 4.
                    targetInfo[0] = new TargetObject.TargetInfo(fishId, 1, 10);
                    fishDict.Add(fishId, targetInfo[0]);
                    fishId++;
                    targetInfo[1] = new TargetObject.TargetInfo(fishId, 1, 10);
                    fishDict.Add(fishId, targetInfo[1]);
                    fishId++;
                    targetInfo[2] = new TargetObject.TargetInfo(fishId, 1, 10);
                    fishDict.Add(fishId, targetInfo[2]);
                    fishId++;
                    targetInfo[3] = new TargetObject.TargetInfo(fishId, 1, 10);
                    fishDict.Add(fishId, targetInfo[3]);
                    fishId++;
                }
                else if (randType == 3)
                {
                    // Kind 3 fills two members of type 2 and one of type 1.
                    targetInfo[0] = new TargetObject.TargetInfo(fishId, 2, 10);
                    fishDict.Add(fishId, targetInfo[0]);
                    fishId++;
                    targetInfo[1] = new TargetObject.TargetInfo(fishId, 2, 10);
                    fishDict.Add(fishId, targetInfo[1]);
                    fishId++;
                    targetInfo[2] = new TargetObject.TargetInfo(fishId, 1, 10);
                    fishDict.Add(fishId, targetInfo[2]);
                    fishId++;
                }
                else if (randType == 4)
                {
                    for (int j = 0; j < v; j++)
                    {
                        targetInfo[j] = new TargetObject.TargetInfo(fishId, 8, 10);
                        fishDict.Add(fishId, targetInfo[j]);
                        fishId++;
                    }
                }
                targets[i].SetTargetInfo(targetInfo);
            }
            // The map value picks the name prefix and fish type for the four extra groups: C and
            // 20 by default, D and 21 for 2, T and 22 for 3.
            string roomName = "C";
            int roomNum = 20;
            if (game.mapId == 2)
            {
                roomName = "D";
                roomNum = 21;
            }
            else if (game.mapId == 3)
            {
                roomName = "T";
                roomNum = 22;
            }

            // These four groups take indexes 100 to 103 and use the group size of kind 1, but
            // unlike the random groups their members are not added to fishDict.
            targets.Add(new TargetObject(1, roomName + 1, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            int v1 = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] targetInfo1 = new TargetObject.TargetInfo[v1];
            for (int i = 0; i < v1; i++)
            {
                targetInfo1[i] = new TargetObject.TargetInfo(fishId, roomNum, 10);
                fishId++;
            }
            targets[100].SetTargetInfo(targetInfo1);

            targets.Add(new TargetObject(1, roomName + 2, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            targetInfo1 = new TargetObject.TargetInfo[v1];
            for (int i = 0; i < v1; i++)
            {
                targetInfo1[i] = new TargetObject.TargetInfo(fishId, roomNum, 10);
                fishId++;
            }
            targets[101].SetTargetInfo(targetInfo1);

            targets.Add(new TargetObject(1, roomName + 3, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            targetInfo1 = new TargetObject.TargetInfo[v1];
            for (int i = 0; i < v1; i++)
            {
                targetInfo1[i] = new TargetObject.TargetInfo(fishId, roomNum, 10);
                fishId++;
            }
            targets[102].SetTargetInfo(targetInfo1);

            targets.Add(new TargetObject(1, roomName + 4, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            targetInfo1 = new TargetObject.TargetInfo[v1];
            for (int i = 0; i < v1; i++)
            {
                targetInfo1[i] = new TargetObject.TargetInfo(fishId, roomNum, 10);
                fishId++;
            }
            targets[103].SetTargetInfo(targetInfo1);


            List<GunInfo> guntypes = new List<GunInfo>();
            guntypes.Add(new GunInfo((int)GUN_TYPE.NORMAL, "NormalGun", 0.25f, (int)WEAPONS.NORMAL));
            guntypes.Add(new GunInfo((int)GUN_TYPE.SPECIAL, "SpecialGun", 0.2f, (int)WEAPONS.SPECIAL));
            guntypes.Add(new GunInfo((int)GUN_TYPE.VIP, "VipGun", 0.15f, (int)WEAPONS.VIP));

            List<SeatInfo> seats = new List<SeatInfo>();

            // The seat is set before InitGame, but _id becomes 1 only after it, while InitGame
            // already receives 1 as the player id.
            _playerSeatNum = 1;
            int playerBetValue = 250;

            gameHandler.InitGame(game, targets, seats, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", (int)GUN_TYPE.NORMAL, 1234567.0, 0, playerBetValue), _playerSeatNum);
            StartCoroutine(CountDown(2, 1, 2));

            _id = 1;
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            // 250 is not in this list, so the loop finds nothing and the index stays 0.
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == playerBetValue)
                {
                    _betAmountIndex = i;
                    break;
                }
            }

            // A change of 0 makes the handler refresh the displayed default bet without moving it.
            gameHandler.PlayerChangeBetAmount(0); //For Update Default bet value
        }

        /// <summary>
        /// Runs up to ten spawn slots of swSpawnInterval seconds each: it waits a random delay
        /// between swSpawnMinTime and swSpawnManTime, then waits the rest of the interval. A draw
        /// of 0 to 2 spawns an ice fish on 0 and a bomb fish on 1, with id swStartingId plus the
        /// slot number.
        /// </summary>
        private IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime);
                int _rand = UnityEngine.Random.Range(0, 3);
                if (_rand == 0)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0f, -UnityEngine.Random.Range(3f, 5f)), spawnTime + 5 + (i * swSpawnInterval), 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, (int)FISH_TYPE.ICE_FISH, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (_rand == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0f, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5 + (i * swSpawnInterval), 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, (int)FISH_TYPE.BOMB_FISH, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                // The id is recorded and obj is sent for every slot, including draws of 2, where
                // no new object was created in this pass.
                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);
                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }

        /// <summary>
        /// Fish type codes, with the explicit values shown; nothing in this class reads this enum.
        /// </summary>
        public enum FishType
        {
            Crab = 101,
            Dragon = 102,
            Taco = 103,
            BulbFish = 104,
            Crocodile = 105,
            DynamiteChoosen = 300,
            BoomChoosen = 301,
        }
    }
}
