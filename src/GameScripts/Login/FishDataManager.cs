/*
 * Bridges a socket connection and the fish-shooting game controller. Each incoming JSON message is
 * routed by its "id" and "actionId" strings to a system, lobby or in-game handler, which unpacks
 * positional arrays into game objects and passes them to the registered FishGameController.
 * Outgoing requests go out through SendSocketRequestData, whose group and action codes follow the
 * same numbering as the incoming ones. The overridden connection callbacks update a debug label,
 * start or stop ping-pong, and tell registered connectors when the connection closes. Fields such
 * as the local player id, seat, credit, bet ladder and table id are filled by earlier messages
 * before later handlers read them. A simulation region drives the controller with locally
 * generated fish and round phases, without a server.
 */
using GSLibrary.Common.Data;
using GSLibrary.Common.Connection;
using SimpleJSON;
using System.Collections.Generic;
using System.Collections;
using DrataVik;
using DrataVik.StarterPack;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class FishDataManager : DataManager
    {
        /// <summary>
        /// Decides which GameImpl entry point Register uses: InitGame when set, StandaloneInitGame
        /// when not.
        /// </summary>
        [SerializeField] protected bool integrateWithOneS;
        /// <summary>
        /// Located with FindObjectOfType the first time it is needed and cached here, so a later
        /// Register or SelectPlayer call does not initialise it a second time.
        /// </summary>
        protected GameImpl gameImpl;
        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        private string lobbyMessage = "";
        /// <summary>
        /// Every connector handed to Register, kept free of duplicates, so that OnConnectionClosed
        /// can tell each of them once.
        /// </summary>
        private List<IConnector> connectorList = new List<IConnector>();

        private FishGameController gameHandler;
        private string _username;
        /// <summary>
        /// Static, so its value is shared by every instance. It is filled from the connected
        /// message when the server sends a currency field.
        /// </summary>
        public static string _currency = "";
        private double _credit;
        private string _dateTime;
        private int _baseCurrType;
        private double _baseCurrRate;
        private int _playerCurrType;
        private double _playerCurrRate;
        
        private int _betAmountIndex;
        
        private int _weaponIndex;
        
        /// <summary>
        /// These stay at -1 (or "-1") until the system-connected and sit-in messages fill them in.
        /// Handlers compare incoming player ids against _id, so these must be set before those
        /// comparisons mean anything.
        /// </summary>
        private int _id = -1;
        private string _countryCode = "-1";
        private int _avatarId = -1;
        private int _playerSeatNum = -1;
        
        /// <summary>
        /// Default bet ladder that ChangeBetAmount walks through by index. It is replaced by a
        /// six-entry ladder when the currency contains "HP", and by a nine-entry ladder in the
        /// simulation.
        /// </summary>
        private int[] _betAmountArray = new int[]{10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000};

        /// <summary>
        /// Id of the last bullet this client fired. UpdateGunShoot sets it, and a fish-list message
        /// with event code 0 resets it to 0.
        /// </summary>
        private long bulletId;
        /// <summary>
        /// Stays 0 until start-game data arrives. OnReceiveTableList reads it to choose between
        /// joining table 1 and rejoining this table.
        /// </summary>
        private int tableId;
        
        /// <summary>
        /// Guards UpdateGunShoot, so bulletId generation and the send/echo pair for a shot cannot
        /// interleave with another call.
        /// </summary>
        private Object locker = new Object();

        /// <summary>
        /// Weapon index last picked by ChangeWeaponType. SimulateSwFire restores it after a
        /// special-weapon shot.
        /// </summary>
        private int lastUseWeapon = 1;

        public Text debugText;


        public SampleGameHelper helper;

        /// <summary>
        /// Game-controller connectors are also cached as gameHandler, and their first registration
        /// triggers GameImpl initialisation. Every connector, controller or not, is then added to
        /// connectorList unless it is already there.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Fish_ArcadeGameController)
            {
                // The check is against Fish_ArcadeGameController but the cast is to
                // FishGameController, so the arcade type must derive from FishGameController or
                // the cast throws.
                gameHandler = (FishGameController)connector;
                if(integrateWithOneS)
                {
                    // Both branches find GameImpl only while none is cached, so registering a
                    // second controller does not initialise the game again.
                    if(gameImpl == null) 
                    {
                        gameImpl = FindObjectOfType<GameImpl>();
                        if(gameImpl != null) 
                        {
                            gameImpl.InitGame(this);
                        }
                    }
                }
                else 
                {
                    if(gameImpl == null) 
                    {
                        gameImpl = FindObjectOfType<GameImpl>();
                        if(gameImpl != null) 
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

        public GameObject loginPanel;

        /// <summary>
        /// Maps a selection index to a fixed player id on the helper. Indexes 0, 1 and 2 have their
        /// own ids; any other value, negatives included, falls through to the last one. It then
        /// hides the login panel and starts GameImpl on the integrated path if it is not started
        /// yet.
        /// </summary>
        public void SelectPlayer(int i)
        {
            if(i == 0)
            {
                helper.playerId = "33737298";
            }
            else if(i == 1)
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

            if(gameImpl == null) 
            {
                gameImpl = FindObjectOfType<GameImpl>();
                if(gameImpl != null) 
                {
                    gameImpl.InitGame(this);
                }
            }

        }

        /// <summary>
        /// Removing a connector that was never registered does nothing.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        

        /// <summary>
        /// Stores the endpoint and token in base-class fields (url is set to the ip as well) before
        /// asking the socket manager to connect. Progress is then reported through the
        /// OnConnecting/OnVerify callbacks further down.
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

        /// <summary>
        /// Unlike InitGame, this leaves the stored ip, port and token unchanged and passes the new
        /// values straight to the socket manager.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        /// <summary>
        /// The "id" string chooses the handler group: "0" system, "1" lobby, "2" in-game. Any other
        /// value is dropped without error. The restore flag is not read here.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            var jsonResult = JSON.Parse(data);
            var playload = (string)jsonResult["id"];
            if (playload == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            if (playload == "1")
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            if (playload == "2")
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        /// <summary>
        /// System action ids: "1" connected, "2" pong, "3" player credit update, "4" maintenance.
        /// Other ids are ignored.
        /// </summary>
        void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveSystemConnected(jsonResult);
            }
            if (actionId == "2")
            {
                OnReceiveSystemPong(jsonResult);
            }
            if (actionId == "3")
            {
                OnReceivePlayerUpdate(jsonResult);
            }
            if (actionId == "4")
            {
                OnReceiveSystemMaintenance(jsonResult);
            }
        }

        /// <summary>
        /// Fills the local player's identity, credit and currency rates from eventData. The avatar
        /// id is the first element of the "setting" array. The controller checks the credit before
        /// the currency is read, so a bet-ladder change that follows is not part of that check.
        /// </summary>
        void OnReceiveSystemConnected(JSONNode jsonResult)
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
            // Only when a currency is present: a currency containing "HP" shrinks the bet ladder
            // to six larger steps. Leaving _betAmountIndex unchanged is safe, because
            // ChangeBetAmount wraps an index that is out of range.
            if (jsonResult["eventData"]["currency"] != null)
            {

                _currency = (string)jsonResult["eventData"]["currency"];
                if (_currency.Contains("HP"))
                {
                    _betAmountArray = new int[] { 100, 150, 200, 300, 500, 1000 };
                }

            }

        }

        /// <summary>
        /// The payload is not read. The round-trip time comes from the base class's
        /// GetPingPongTime.
        /// </summary>
        void OnReceiveSystemPong(JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Replaces the cached credit with the server value, then pushes it to the controller when
        /// one is registered.
        /// </summary>
        void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// eventData is a four-element array in the order minutes, message, url, background url,
        /// and is forwarded in that same order.
        /// </summary>
        void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;
            var minute = jsonArray[0].AsInt;
            var message = (string)jsonArray[1];
            var url = (string)jsonArray[2];
            var bgUrl = (string)jsonArray[3];
            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(minute, message, url, bgUrl);
            }
        }

        /// <summary>
        /// Lobby action ids: "1" table list, "3" join rejected, "4" table update, "5" lobby
        /// message, "6" lobby state.
        /// </summary>
        void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveTableList(jsonResult);
            }
            if (actionId == "3")
            {
                OnReceiveTableRejectJoin(jsonResult);
            }
            if (actionId == "4")
            {
                OnReceiveTableUpdate(jsonResult);
            }
            if (actionId == "5")
            {
                OnReceiveLobbyMessage(jsonResult);
            }
            if(actionId == "6")
            {
                OnReceiveLobbyState(jsonResult);
            }
        }

        /// <summary>
        /// The list content is not used. It only triggers a join. tableId 0 means no table has been
        /// assigned yet, so it joins table 1. Otherwise it rejoins the table recorded from earlier
        /// start-game data.
        /// </summary>
        void OnReceiveTableList(JSONNode jsonResult)
        {
            if(tableId == 0)
            {
                OnRequestJoinTable(1);
            }
            else 
            {
                OnRequestReconnectJoinTable(tableId);
            }
            
            
        }

        /// <summary>
        /// eventData itself is the error text handed to the controller.
        /// </summary>
        void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            var errorMessage = (string)jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());

            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(errorMessage);
            }
        }

        void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray[0].AsArray;

        }

        /// <summary>
        /// Keeps only the first element of eventData.
        /// </summary>
        void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
        }

        /// <summary>
        /// State 0 tells the controller the player was kicked from the table. Any other state is
        /// ignored.
        /// </summary>
        void OnReceiveLobbyState(JSONNode jsonResult)
        {
            var state = jsonResult["eventData"].AsInt;
            if (state == 0)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnRecieveTableKick();
                }
            }
        }

        /// <summary>
        /// In-game action ids: "1" start game, "2" sit in, "3" round phase, "4" a shot, "5" hit
        /// result, "6" player leave, "7" fish list, "9" gun type. Other ids are ignored.
        /// </summary>
        void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];
 
            if (actionId == "1")
            {
                OnReceiveStartGameData(jsonResult);
            }
            if (actionId == "2")
            {
                OnReceiveSitInData(jsonResult);
            }
            if (actionId == "3")
            {
                OnReceiveRoundUpdateData(jsonResult);
            }
            if (actionId == "4")
            {

                OnReceiveFireinfo(jsonResult);
            }
            if (actionId == "5")
            {

                OnReceiveFishStatus(jsonResult);
            }
            if (actionId == "6")
            {

                OnReceivePlayerLeave(jsonResult);
            }
            if (actionId == "7")
            {

                OnReceiveFishList(jsonResult);
            }
            if (actionId == "9")
            {

                OnReceiveGunType(jsonResult);
            }


        }

        /// <summary>
        /// eventData layout: [0][1] is the table id, [2] the seated players, and [3] either -1 or
        /// [round times, target groups]. It builds the game, target list and seat list, hands them
        /// to the controller, and only then sends the sit request.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {

            var jsonArray = jsonResult["eventData"].AsArray;
            List<TargetObject> initTargetList = new List<TargetObject>();
            List<SeatInfo> playerSeatInfos = new List<SeatInfo>();

            tableId = jsonArray[0].AsArray[1].AsInt;



            Game receivedGameData;
            // -1 in slot 3 means no round is running, so a placeholder Game with -1 values is used
            // and both lists stay empty. Players in slot 2 are not read in this case, because seat
            // parsing sits inside the else branch.
            if (jsonArray[3].AsInt == -1)
            {
                receivedGameData = new Game(-1, -1, 60, 60);
            }
            else 
            {
                debugText.text = "";
                // Slot [0] holds [duration, end time, third value]. The start time is worked out
                // backwards, for example end 120 and duration 90 give a start of 30.
                var endTime = jsonArray[3].AsArray[0].AsArray[1].AsDouble;
                var startTime = endTime - jsonArray[3].AsArray[0].AsArray[0].AsDouble;
                receivedGameData = new Game(1, jsonArray[3].AsArray[0].AsArray[2].AsInt, endTime, startTime);
                var targetInfos = jsonArray[3].AsArray[1].AsArray;
                for (int i = 0; i < targetInfos.Count; i++)
                {
                    var targetInfo = targetInfos[i].AsArray;

                    var createTime = targetInfo[3].AsDouble;

                    var singleTargetData = new TargetObject(
                        targetInfo[0].AsInt,
                        (string)targetInfo[1],
                        new Vector2(targetInfo[2].AsArray[0].AsFloat, targetInfo[2].AsArray[1].AsFloat),
                        targetInfo[3].AsDouble,
                        targetInfo[4].AsDouble);

                    List<TargetObject.TargetInfo> infoList = new List<TargetObject.TargetInfo>();
                    var singleTargetInfo = targetInfo[5].AsArray;
                    // The number of members read per target comes from the group table, not from
                    // the array length. The server must send at least groupSize entries, or
                    // indexing past the end fails.
                    int groupSize = FishGameInfo.groupInfo[singleTargetData.groupId];
                    for (int j = 0; j < groupSize; j++)
                    {
                        // The fourth argument is fixed at 0, and the fifth is the first element of
                        // the member's slot 4 array.
                        TargetObject.TargetInfo info = new TargetObject.TargetInfo(
                            singleTargetInfo[j].AsArray[0].AsInt, // id
                            singleTargetInfo[j].AsArray[1].AsInt, // target
                            singleTargetInfo[j].AsArray[2].AsDouble, // hp
                            0,
                            singleTargetInfo[j].AsArray[4].AsArray[0].AsInt

                            );
                        infoList.Add(info);
                    }
                    singleTargetData.SetTargetInfo(infoList.ToArray());

                    initTargetList.Add(singleTargetData);
                }

                // -1 in slot 2 means no other players are seated. Otherwise each seat array is
                // ordered id, username, avatar, seat, credit, speed, order id, which is why slot 3
                // is passed first.
                if (jsonArray[2].AsInt != -1){
                    var playerSeats = jsonArray[2].AsArray;
                    for (int i = 0; i < playerSeats.Count; i++)
                    {
                        Debug.LogWarning("Start game Data Player Data For Loop : " + i) ;
                        var seat = playerSeats[i].AsArray;

                        SeatInfo singleSeat = new SeatInfo(
                            seat[3].AsInt, // seat
                            seat[0].AsInt, // id
                            (string)seat[1], //username
                            seat[2].AsInt, // avatarId
                            (double)seat[4].AsDouble, // credit
                            seat[5].AsFloat,//speed
                            seat[6].AsDouble// orderId 
                        );

                        playerSeatInfos.Add(singleSeat);
                    }
                }
                

            }
            
            // Update Game Info
            Debug.LogWarning("Start game Data : " + playerSeatInfos.Count);
            gameHandler.InitGame(receivedGameData, initTargetList, playerSeatInfos, _id);

            OnRequestSitTable();
        }

        /// <summary>
        /// Error code 0 means the sit-in succeeded, and slot 1 then holds a seat array in the same
        /// order as start-game seats. Any other code is passed to ReceiveSitInFail.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;
            var errCode = jsonArray[0].AsInt;
            if (errCode == 0)
            {
                var jsonResultArray = jsonArray[1].AsArray;
                SeatInfo receivedSeatInfo = new SeatInfo(
                    jsonResultArray[3].AsInt, // seat
                        jsonResultArray[0].AsInt, // id
                        (string)jsonResultArray[1], //username
                        jsonResultArray[2].AsInt, // avatarId
                        (double)jsonResultArray[4].AsDouble, // credit
                        jsonResultArray[5].AsFloat, // speed
                        jsonResultArray[6].AsInt // orderId
                    );
                // Only the local player's own sit-in updates _playerSeatNum. For other players the
                // controller gets the seat already held, which is -1 until the local player has
                // sat down.
                if(receivedSeatInfo.playerId == _id)
                {
                    _playerSeatNum = receivedSeatInfo.seatId;
                }

                gameHandler.OnReceivePlayerSitIn(receivedSeatInfo, _playerSeatNum);

            }
            else
            {
                gameHandler.ReceiveSitInFail(errCode);
            }
        }
        /// <summary>
        /// Clears the debug label and forwards only the round phase from slot 0.
        /// </summary>
        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            debugText.text = "";
            var jsonArray = jsonResult["eventData"].AsArray;
            int roundPhase = jsonArray[0].AsInt;

            gameHandler.ReceiveRoundUpdate(roundPhase);


        }

        /// <summary>
        /// eventData order is player id, angle, gun type, base bet, bullet id, credit after the
        /// shot. Angle and type are in swapped positions compared with the GunShoot constructor.
        /// The credit in slot 5 is also pushed to that player's credit display.
        /// </summary>
        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;
                GunShoot receivedGunShoot = new GunShoot(
                jsonArray[0].AsInt, //id
                            jsonArray[2].AsInt, // type
                            jsonArray[1].AsFloat, // angle
                            jsonArray[3].AsDouble, //baseBet
                            jsonArray[4].AsLong, // bulletId
                            jsonArray[5].AsDouble // current credit
                            );
                gameHandler.UpdateAllGunShoot(receivedGunShoot);
                gameHandler.UpdatePlayerCredit(jsonArray[0].AsInt, jsonArray[5].AsDouble);
        }

        /// <summary>
        /// eventData order is player id, bullet id, credit, affected targets, hit count. Each
        /// target is [id, type, third value, alive flag (1 is alive), fifth value, array]. The
        /// controller gets the deaths first, then the credit, then any special weapon the shot
        /// earned.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;

            int id = jsonArray[0].AsInt;
            int hitCount = jsonArray[4].AsInt;
            long bulletId = jsonArray[1].AsLong;
            double curCredit = jsonArray[2].AsDouble;
            int swType = -1;
           
            var targetsInfo = jsonArray[3].AsArray;
            
            ///////////////////////////
            // Check drop weapon first
            
            List<TargetObject.TargetInfo> infoList = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < targetsInfo.Count; i++)
            {
                var singleTargetInfo = targetsInfo[i];

                TargetObject.TargetInfo info = new TargetObject.TargetInfo(
                    singleTargetInfo[0].AsInt,
                    singleTargetInfo[1].AsInt,
                    singleTargetInfo[2].AsInt,
                    singleTargetInfo[3].AsInt == 1 ? true : false,
                    singleTargetInfo[4].AsDouble,
                    singleTargetInfo[5].AsArray
                );

                infoList.Add(info);

                // Checks dead targets only, and stops checking once swType is no longer negative.
                // Because VarifyIsSpecialWeapon returns either -1 or 6, the first dead target of
                // type 203 sets swType to 6 and later ones are skipped.
                if(!info.isAlive)
                {
                    if(swType < 0)
                    {
                        swType = VarifyIsSpecialWeapon(info.targetType);
                    }
                }
               
            }

            gameHandler.UpdateFishDeath(id, hitCount, curCredit, infoList.ToArray());
            gameHandler.UpdatePlayerCredit(id, curCredit);

            if(swType > 0)
            {
                // The last argument tells the controller whether the shooter was the local player.
                gameHandler.ReceiveSpecialWeapon(bulletId, swType, id == _id);
            }



        }

        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;

            var playerId = jsonArray[0].AsInt;
            var seatId = jsonArray[1].AsInt;

            gameHandler.OnReceiveTablePlayerLeave(playerId, seatId, 0);
        }

        /// <summary>
        /// Slot 0 holds round info [event code, duration, end time, fourth value] and slot 1 holds
        /// target groups in the start-game format. These index positions differ from the round slot
        /// in start-game data, where end time is at index 1.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;
            var gameInfo = jsonArray[0].AsArray;

            List<TargetObject> initTargetList = new List<TargetObject>();

            var targetInfos = jsonArray[1].AsArray;
            for (int i = 0; i < targetInfos.Count; i++)
            {
                var _target = targetInfos[i].AsArray;
                var singleTargetData = new TargetObject(
                        _target[0].AsInt,
                        (string)_target[1],
                        new Vector2(_target[2].AsArray[0].AsFloat, _target[2].AsArray[1].AsFloat),
                        _target[3].AsDouble,
                        _target[4].AsDouble);

                List<TargetObject.TargetInfo> infoList = new List<TargetObject.TargetInfo>();
                var singleTargetInfo = _target[5].AsArray;
                int groupSize = FishGameInfo.groupInfo[singleTargetData.groupId];
                for (int j = 0; j < groupSize; j++)
                {
                    TargetObject.TargetInfo info = new TargetObject.TargetInfo(
                        singleTargetInfo[j].AsArray[0].AsInt, // id
                        singleTargetInfo[j].AsArray[1].AsInt, // target
                        singleTargetInfo[j].AsArray[2].AsDouble, // hp
                        0,
                        singleTargetInfo[j].AsArray[4].AsArray[0].AsInt

                        );
                    infoList.Add(info);
                }
                singleTargetData.SetTargetInfo(infoList.ToArray());

                initTargetList.Add(singleTargetData);
            }

             
            var endTime = gameInfo[0].AsArray[2].AsDouble;
            var startTime = endTime - gameInfo[0].AsArray[1].AsDouble;
            Game receivedGameData = new Game(1, gameInfo[0].AsArray[3].AsInt, endTime, startTime);

            var eventCode = gameInfo[0].AsArray[0].AsInt;

            // Event code 0 starts a new round: bulletId is reset and the whole list replaces the
            // round. Code 1 adds another batch of fish. Any other code builds the objects but
            // passes nothing on.
            if(eventCode == 0)
            {
                this.bulletId = 0;
                gameHandler.OnGameRoundUpdate(initTargetList, receivedGameData);
            }
            else if(eventCode == 1)
            {
                gameHandler.ReceiveNextBatchFish(initTargetList, receivedGameData);
            }
        }
        /// <summary>
        /// eventData is [seat, gun type], forwarded to the controller for every seat's gun.
        /// </summary>
        private void OnReceiveGunType(JSONNode jsonResult)
        {
            var jsonArray = jsonResult["eventData"].AsArray;
            GunTypeChanged receivedGunTypeInfo = new GunTypeChanged(
            jsonArray[0].AsInt, //seat
                                    jsonArray[1].AsInt // type
                                    );
            gameHandler.UpdateAllGunType(receivedGunTypeInfo);

        }


        /// <summary>
        /// Group "1"/action "1" carries the table id first and -1 as a second argument. The
        /// reconnect variant below sends "1" first and the real table id second.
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
        
        /// <summary>
        /// Action "2" in the lobby group, with the category id as its only argument.
        /// </summary>
        public void OnRequestTableList(int categoryId)
        {
            Debug.LogWarning("Request Table List");
            SendSocketRequestData("1", "2", categoryId.ToString());

        }
        
        /// <summary>
        /// Group "2" is the in-game group that matches incoming id "2". Action "1" has no
        /// arguments.
        /// </summary>
        public void OnRequestSitTable()
        {
            Debug.LogWarning("Request Sit Table");
            SendSocketRequestData("2", "1");
        }

        /// <summary>
        /// Serialises the hit ids as a JSON-style array, for example {4, 9} becomes "[4,9]", and
        /// sends it with the shot id. An empty array sends nothing. weaponId is not included in the
        /// request.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if(hittedFish.Length > 0)
            {
                string result = "[";
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    result += hittedFish[i].ToString();
                    if (i < hittedFish.Length - 1)
                    {
                        result += ",";
                    }
                    else
                    {
                        result += "]";
                    }
                }
                SendSocketRequestData("2","5",shootId.ToString(),result);
            }
        }
        /// <summary>
        /// The bullet id is the current local time written as a run of digits down to fractions of
        /// a second and parsed as a long, so two shots inside the same tick get the same id. The
        /// request sends angle, gun type, bet and bullet id. The controller gets a local echo with
        /// credit 0 straight away, without waiting for the server's fire-info message.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot sendGunShoot = new GunShoot(gunShoot.playerId,
                                                      gunShoot.gunType,
                                                     gunShoot.shootAngle,
                                                     gunShoot._betValue,
                                                     bulletId,
                                                     0);
                SendSocketRequestData(
                    "2", "4",
                    gunShoot.shootAngle.ToString(), gunShoot.gunType.ToString(), gunShoot._betValue.ToString(), bulletId.ToString(),
                    false
                );
                gameHandler.UpdateOwnShoot(sendGunShoot);
            }
        }

        /// <summary>
        /// Action "3" in the in-game group. CleanUp sends this before closing the socket.
        /// </summary>
        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3");
        }

        /// <summary>
        /// Sends action "6" with no arguments; the contents of gunChanged are not included.
        /// </summary>
        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2", "6");
        }
        public void UpdateGunMove(GunMove gunMove)
        {
        }

        /// <summary>
        /// Returns 6 for target type 203 and -1 for every other type. OnReceiveFishStatus treats
        /// only a positive value as a special weapon.
        /// </summary>
        private int VarifyIsSpecialWeapon(int fishType)
        {
            int swTarget = 203;

            if(fishType == swTarget)
            {
                return 6;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Moves through the bet ladder and wraps at both ends. With the twelve-entry ladder, index
        /// 11 plus 1 becomes 0 (bet 10), and index 0 minus 1 becomes 11 (bet 10000). The range
        /// check also pulls back an index left over from a longer ladder. A step larger than the
        /// ladder still lands on an end rather than wrapping around more than once.
        /// </summary>
        public int ChangeBetAmount(int changeValue)
        {
            _betAmountIndex += changeValue;

            if (_betAmountIndex < 0)
            {
                _betAmountIndex = _betAmountArray.Length - 1;
            }
            else if (_betAmountIndex >= _betAmountArray.Length)
            {
                _betAmountIndex = 0;
            }
            
            gameHandler.UpdateBetAmount(_id, _betAmountArray[_betAmountIndex]);

            return _betAmountArray[_betAmountIndex];
        }

        /// <summary>
        /// Cycles the weapon index 1, 2, 3, 1, and so on; the initial 0 steps to 1. It remembers
        /// the choice for SimulateSwFire and updates the local seat's gun through the controller
        /// only, without sending a request.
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

        /// <summary>
        /// Receives the ping-pong time from OnReceiveSystemPong.
        /// </summary>
        protected void UpdateConnectionRespondTime(double range)
        {
        }

        /// <summary>
        /// Notifies every registered connector first, then makes the controller disconnect. The
        /// p.Equals(null) test decides which entries are notified.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (var p in connectorList)
            {
                if (!p.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    p.OnConnectionClosed(type, gameState);
                }
            }
            if(gameHandler != null)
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
            Debug.Log("<color=cyan>On Login Failed</color>");
            debugText.text = "Login Fail...";            
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        /// <summary>
        /// The controller is disconnected as soon as a reconnect starts, instead of waiting for the
        /// reconnect to succeed or fail.
        /// </summary>
        public override void OnReconnecting()
        {
            Debug.Log("<color=cyan>On Reconnecting</color>");
            if(gameHandler != null)
            {
                gameHandler.Disconnect();
            }
        }

        /// <summary>
        /// Asks GameImpl for a fresh token. FindObjectOfType is called directly rather than using
        /// the cached gameImpl.
        /// </summary>
        public override void OnRequestReconnect()
        {
            FindObjectOfType<GameImpl>().RequestNewToken();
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
        /// Ping-pong starts only after verification. OnReconnectSuccess starts it again, and
        /// OnDisconnect and CleanUp stop it.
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
        /// Stops ping-pong before notifying connectors, so no pings are sent while the game is
        /// treated as disconnected.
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
        /// The order matters. Ping-pong stops first, then the leave-table request goes out while
        /// the socket is still open, then the socket is closed as a user-initiated disconnect, and
        /// finally this object is destroyed.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            OnRequestLeaveTable();
            if (socketManager != null)
            {
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }
            if(gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        #region Simulation and Test

        /// <summary>
        /// Simulation-only state. fishDict maps each simulated member id to its info, and swIdList
        /// records the special-weapon ids spawned by SimulateSuperWeapon.
        /// </summary>
        private Dictionary<int, TargetObject.TargetInfo> fishDict;
        private Game game;
        List<int> swIdList;
        /// <summary>
        /// Target types for simulated single-fish groups. SimulateInit picks from index 1 onward,
        /// so the first entry is never chosen.
        /// </summary>
        private int[] singleGroup = new int[] { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };
        /// <summary>
        /// Simulated special-weapon targets use ids 9999, 10000, and so on, kept apart from the
        /// sequential ids SimulateInit assigns.
        /// </summary>
        private int swStartingId = 9999;
        private float swSpawnMinTime;
        private float swSpawnManTime = 5;
        private float swSpawnInterval = 30;
        private TargetObject obj;

        private void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// Shows the special-weapon shot, then sets the gun back to the weapon last picked with
        /// ChangeWeaponType. It addresses the player by _id, not by seat number.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        private int roomMul = 2;
        /// <summary>
        /// Waits, reports the given round and phase, then schedules the next step. From
        /// SimulateInit the chain runs (2,1) after 2 s, (2,2) after 60 s, (1,1) at once, (2,0)
        /// after 5 s, and (2,0) calls SimulateInit, which starts the cycle again. Any other pair
        /// ends the chain.
        /// </summary>
        IEnumerator CountDown(int roundIndex, int roundPhase, float timeDelta)
        {
            yield return new WaitForSeconds(timeDelta);
            RoundUpdate ru = new RoundUpdate(roundIndex, roundPhase);
            gameHandler.UpdateRoundInfo(ru);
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
        /// Builds a fresh simulated round: 100 random target groups plus four extra targets at
        /// indexes 100 to 103. It passes them to the controller with an empty player list, seats
        /// player 1 in seat 1, and starts the round-phase countdown.
        /// </summary>
        private void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            
            game = new Game(
                1,
                UnityEngine.Random.Range(1, 4),
                60,
                0
                );
            FishGameInfo.Init();
            List<TargetObject> targetObjects = new List<TargetObject>();
            int targetPlaceId = 0;
            for (int i = 0; i < 100; i++)
            {
                // Random.Range with ints excludes the upper bound, so the value is 0 to 9. Every
                // value other than 2, 3 or 4 becomes group 1, which makes group 1 about 70 percent
                // of targets and each other group about 10 percent.
                int groupId = UnityEngine.Random.Range(0, 10);
                if (groupId != 2 && groupId != 3 && groupId != 4)
                {
                    groupId = 1;
                }
                targetObjects.Add(new TargetObject(
                    groupId,
                    "L" + UnityEngine.Random.Range(0, 500),
                    Vector2.zero,
                    UnityEngine.Random.Range(0, 60),
                    UnityEngine.Random.Range(10, 20)
                    ));

                int infoSize = FishGameInfo.groupInfo[groupId];
                TargetObject.TargetInfo[] singleObjectInfo = new TargetObject.TargetInfo[infoSize];
                // Member ids come from one counter shared by all groups, so fishDict.Add never
                // receives a duplicate key within one call. Groups 2 and 3 fill four and three
                // slots by hand, which assumes their groupInfo sizes are at least that large.
                if (groupId == 1)
                {
                    singleObjectInfo[0] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[0]);
                    targetPlaceId++;
                }

                else if (groupId == 2)
                {
                    singleObjectInfo[0] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        1, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[0]);
                    targetPlaceId++;

                    singleObjectInfo[1] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        1, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[1]);
                    targetPlaceId++;

                    singleObjectInfo[2] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        1, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[2]);
                    targetPlaceId++;

                    singleObjectInfo[3] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        1, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[3]);
                    targetPlaceId++;


                }
                else if (groupId == 3)
                {
                    singleObjectInfo[0] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        2, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[0]);
                    targetPlaceId++;

                    singleObjectInfo[1] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        2, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[1]);
                    targetPlaceId++;

                    singleObjectInfo[2] = new TargetObject.TargetInfo(
                        targetPlaceId, //id
                        1, //type
                        10 //hp
                        );
                    fishDict.Add(targetPlaceId, singleObjectInfo[2]);
                    targetPlaceId++;
                }
                else if (groupId == 4)
                {

                    for (int j = 0; j < infoSize; j++)
                    {
                        singleObjectInfo[j] = new TargetObject.TargetInfo(
                            targetPlaceId,
                            8,
                            10);
                        fishDict.Add(targetPlaceId, singleObjectInfo[j]);
                        targetPlaceId++;
                    }
                }
                targetObjects[i].SetTargetInfo(singleObjectInfo);
            }

            // The map picked for the Game chooses the prefix and type for the four extra targets:
            // "C"/20 by default, "D"/21 for map 2, "T"/22 for map 3. Their members keep using the
            // shared id counter but are not added to fishDict.
            string fishStr = "C";
            int fishType = 20;
            if (game.mapId == 2)
            {
                fishStr = "D";
                fishType = 21;
            }
            else if (game.mapId == 3)
            {
                fishStr = "T";
                fishType = 22;
            }

            targetObjects.Add(
                new TargetObject(
                    1,
                    fishStr + 1,
                    Vector2.zero,
                    UnityEngine.Random.Range(0, 60),
                    25
                    ));

            int bossInfoSize = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] bossObjectInfo = new TargetObject.TargetInfo[bossInfoSize];

            for (int j = 0; j < bossInfoSize; j++)
            {
                bossObjectInfo[j] = new TargetObject.TargetInfo(
                    targetPlaceId,
                    fishType
                    , 10);
                targetPlaceId++;
            }
            targetObjects[100].SetTargetInfo(bossObjectInfo);

            targetObjects.Add(
                new TargetObject(
                    1,
                    fishStr + 2,
                    Vector2.zero,
                    UnityEngine.Random.Range(0, 60),
                    25
                    ));

            bossObjectInfo = new TargetObject.TargetInfo[bossInfoSize];

            for (int j = 0; j < bossInfoSize; j++)
            {
                bossObjectInfo[j] = new TargetObject.TargetInfo(
                    targetPlaceId,
                    fishType,
                    10);
                targetPlaceId++;
            }
            targetObjects[101].SetTargetInfo(bossObjectInfo);

            targetObjects.Add(
                new TargetObject(
                    1,
                    fishStr + 3,
                    Vector2.zero,
                    UnityEngine.Random.Range(0, 60),
                    25
                    ));

            bossObjectInfo = new TargetObject.TargetInfo[bossInfoSize];

            for (int j = 0; j < bossInfoSize; j++)
            {
                bossObjectInfo[j] = new TargetObject.TargetInfo(
                    targetPlaceId,
                    fishType,
                    10);
                targetPlaceId++;
            }
            targetObjects[102].SetTargetInfo(bossObjectInfo);

            targetObjects.Add(
                new TargetObject(
                    1,
                    fishStr + 4,
                    Vector2.zero,
                    UnityEngine.Random.Range(0, 60),
                    25
                    ));

            bossObjectInfo = new TargetObject.TargetInfo[bossInfoSize];

            for (int j = 0; j < bossInfoSize; j++)
            {
                bossObjectInfo[j] = new TargetObject.TargetInfo(
                    targetPlaceId,
                    fishType,
                    10);
                targetPlaceId++;
            }
            targetObjects[103].SetTargetInfo(bossObjectInfo);


            List<GunInfo> gunInfos = new List<GunInfo>();
            gunInfos.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gunInfos.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gunInfos.Add(new GunInfo(2, "VipGun", 0.15f, 2));

            List<SeatInfo> players = new List<SeatInfo>();
            _playerSeatNum = 1;

            // The controller is told this seat's last value is 250. The search below looks for 250
            // in the nine-entry ladder and does not find it, so _betAmountIndex stays 0, giving a
            // bet of 10.
            int userBetIndex = 250;

            gameHandler.InitGame(game, targetObjects, players, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0, userBetIndex), _playerSeatNum);

            StartCoroutine(CountDown(2, 1, 2));

            _id = 1;
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == userBetIndex)
                {
                    _betAmountIndex = i;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);

        }

        /// <summary>
        /// Runs ten spawn cycles, each about 30 s long. It waits a random 0 to 5 s, spawns the
        /// target, then waits out the rest of the interval. Spawn times are offset by 5 s plus 30 s
        /// per cycle. A roll of 0 makes type 201 and a roll of 1 makes type 202. A roll of 2 builds
        /// nothing new, so obj keeps the target from an earlier cycle, or null on the first cycle,
        /// and is still passed to the controller.
        /// </summary>
        IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime);
                int swType = UnityEngine.Random.Range(0, 3);
                if (swType == 0)
                {
                    obj = new TargetObject(
                        1,
                        "S" + UnityEngine.Random.Range(0, 2),
                        new Vector2(0, -UnityEngine.Random.Range(3f, 5f)),
                        (spawnTime + 5) + i * swSpawnInterval,
                        20
                        );
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] {
                                    new TargetObject.TargetInfo(swStartingId + i,201, 40)
                    });
                    // fishDict must already exist, so SimulateInit has to run before this
                    // coroutine.
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (swType == 1)
                {
                    obj = new TargetObject(
                        1,
                        "S" + UnityEngine.Random.Range(0, 2),
                        new Vector2(0, -UnityEngine.Random.Range(3.5f, 4.5f)),
                        (spawnTime + 5) + i * swSpawnInterval,
                        10
                        );
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] {
                                    new TargetObject.TargetInfo(swStartingId + i,202, 40)
                    });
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
