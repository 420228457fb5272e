/*
 * Connects a socket game server to the fish-shooting game controller. Incoming JSON text is parsed
 * and routed by its "id" category and its "actionId" to system, lobby and in-game handlers. Those
 * handlers update cached player state and pass typed objects such as Game, TargetObject, SeatInfo
 * and GunShoot to the registered FishGameController. Outgoing requests go through
 * SendSocketRequestData as a category, an action and up to four string parameters. The expected
 * order is: connect and verify, receive the connected-player data, get a table list and join,
 * receive start-game data, then request a seat. A simulation region drives the same controller
 * from local random data in a chain of timed coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;
using GSLibrary.Common.Data;
using GSLibrary.Common.Connection;
using DrataVik.StarterPack;

namespace MinoDex.MicroFish
{
    /// <summary>
    /// Holds one gameHandler, the arcade controller that registered, plus a list of every
    /// registered connector. Connectors in that list are only told when the connection closes,
    /// while gameHandler receives all game traffic.
    /// </summary>
    public class FishDataManager : DataManager
    {
        private List<ArcadeLobbyRoomData> lobbyTableDataList = new List<ArcadeLobbyRoomData>();
        /// <summary>
        /// Latest lobby text, taken from the first event element of lobby action 5.
        /// </summary>
        private string lobbyMessage = "";
        /// <summary>
        /// Every registered connector, with no duplicates; OnConnectionClosed walks this list to
        /// broadcast a closure.
        /// </summary>
        private List<IConnector> connectorList = new List<IConnector>();

        /// <summary>
        /// Chooses how the scene's GameImpl is started when the arcade controller registers:
        /// InitGame when true, StandaloneInitGame when false.
        /// </summary>
        [SerializeField] protected bool integrateWithOneS;
        /// <summary>
        /// Found in the scene on first need and then reused; once it is set, neither Register nor
        /// SelectPlayer initializes it again.
        /// </summary>
        protected GameImpl gameImpl;
        /// <summary>
        /// Receives every parsed server event; most in-game handlers call it without a null check,
        /// so an arcade controller must have registered before game traffic arrives.
        /// </summary>
        private FishGameController gameHandler;

        #region INITIAL PARAMETER
        private string _username;
        private double _credit;
        private string _dateTime;
        /// <summary>
        /// Stays -1 until the system-connected message supplies the server id; seat and status
        /// messages compare their player ids against it to recognize the local player.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// Static, so the currency from the most recent connected message is shared by all
        /// instances.
        /// </summary>
        public static string _currency = "";

        //country code
        private string _countryCode = "-1";

        //avatar
        private int _avatarId = -1;

        //seat
        private int _playerSeatNum = -1;

        //bet amount
        private int[] _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000, 2000, 5000, 10000 };
        
        //currency rate
        private int _baseCurrType;
        private double _baseCurrRate;
        private int _playerCurrType;
        private double _playerCurrRate;

        //in game
        private int _betAmountIndex;
        /// <summary>
        /// Starts at 0; the first ChangeWeaponType call moves it to 1, and after that it cycles
        /// through 1, 2 and 3.
        /// </summary>
        private int _weaponIndex;
        /// <summary>
        /// Holds the id of the last shot made by UpdateGunShoot; it is reset to 0 when a fish list
        /// of type 0 starts a new round.
        /// </summary>
        private long bulletId;
        /// <summary>
        /// Stays 0 until start-game data arrives; OnReceiveTableList treats 0 as "no table yet" and
        /// sends a fresh join instead of a reconnect join.
        /// </summary>
        private int tableId;

        #endregion
        /// <summary>
        /// Lock object for UpdateGunShoot, so creating the shot id, sending the shot and updating
        /// it locally happen as one step.
        /// </summary>
        Object locker = new Object();
        /// <summary>
        /// Weapon chosen by the last ChangeWeaponType call; SimulateSwFire restores it after a
        /// special-weapon shot.
        /// </summary>
        private int lastUseWeapon = 1;

        /// <summary>
        /// Only a Fish_ArcadeGameController becomes gameHandler, and it is cast to
        /// FishGameController. The scene's GameImpl is looked up once, then started in integrated
        /// or standalone mode. If none is found, gameImpl stays null and a later registration tries
        /// again. Every connector, arcade or not, is added to connectorList once.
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

        public Text debugText;

        public int value;
        /// <summary>
        /// Sets a preset login on helper by index. Each handled index from 1 to 18 writes a fixed
        /// player id. Any other index leaves helper.playerId unchanged but still sets the password.
        /// It then hides loginPanel and, only when no GameImpl is bound yet, finds one and calls
        /// InitGame.
        /// </summary>
        public void SelectPlayer(int i)
        {
            helper.password = "<password>";
            if(i == 7)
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
            else if (i == 3)
            {
                helper.playerId = "55201755";

            }
            else if (i == 4)
            {
                helper.playerId = "30665970";

            }
            else if (i == 5)
            {
                helper.playerId = "41289743";

            }
            else if (i == 6)
            {
                helper.playerId = "14824606";

            }
            else if (i == 8)
            {
                helper.playerId = "86313107";

            }
            else if (i == 9)
            {
                helper.playerId = "80606718";

            }
            else if (i == 10)
            {
                helper.playerId = "70176750";

            }
            else if (i == 11)
            {
                helper.playerId = "29069666";

            }
            else if (i == 12)
            {
                helper.playerId = "57087612";

            }
            else if (i == 13)
            {
                helper.playerId = "32547519";

            }
            else if (i == 14)
            {
                helper.playerId = "58270210";

            }
            else if (i == 15)
            {
                helper.playerId = "45466969";

            }
            else if (i == 16)
            {
                helper.playerId = "57734109";

            }
            else if (i == 17)
            {
                helper.playerId = "30665970";

            }
            else if (i == 18)
            {
                helper.playerId = "55201755";

            }

            if (loginPanel != null) loginPanel.SetActive(false);
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                {
                    gameImpl.InitGame(this);
                }
            }
        }

        public DrataVik.StarterPack.SampleGameHelper helper;
        public GameObject loginPanel;
        /// <summary>
        /// Removes the connector from the broadcast list only; gameHandler keeps its reference, so
        /// in-game handlers still reach it.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
        }

        /// <summary>
        /// Stores the endpoint and token in the base-class fields before connecting: ip is also
        /// written to url, and the token goes into dgo. debugText is written without a null check,
        /// so it must be assigned.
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
        /// Reconnects with the given values but does not update the stored ip, port or token
        /// fields.
        /// </summary>
        public void ReconnectToGame(string ip, int port, string token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        #region PROCESS SERVER MSG

        /// <summary>
        /// Routes by the top-level "id" string: "0" for system, "1" for lobby, "2" for in-game. A
        /// missing or other id drops the message silently. Each category handler then switches on
        /// "actionId".
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            JSONNode jsonResult = JSON.Parse(data);
            string id = jsonResult["id"];
            if (id == "0")
            {
                ProcessSystemIncomingMessage(jsonResult);
            }
            else if (id == "1")
            {
                ProcessLobbyIncomingMessage(jsonResult);
            }
            else if (id == "2")
            {
                ProcessIngameIncomingMsg(jsonResult);
            }
        }

        /// <summary>
        /// System actions: 1 connected, 2 pong, 3 credit update, 4 maintenance; any other action is
        /// ignored.
        /// </summary>
        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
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
        /// Caches the player's credit, server time, name, id, avatar, currency types and rates, and
        /// country code. The avatar is the first element of eventData.setting. The controller then
        /// checks the starting credit.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;
            _dateTime = jsonResult["eventData"]["serverDateTime"];
            _username = jsonResult["eventData"]["username"];
            _id = jsonResult["eventData"]["id"].AsInt;
            _avatarId = jsonResult["eventData"]["setting"].AsArray[0].AsInt;
            _baseCurrType = jsonResult["eventData"]["baseCurrType"].AsInt;
            _baseCurrRate = jsonResult["eventData"]["baseCurrRate"].AsDouble;
            _playerCurrType = jsonResult["eventData"]["playerCurrType"].AsInt;
            _playerCurrRate = jsonResult["eventData"]["playerCurrRate"].AsDouble;
            _countryCode = jsonResult["eventData"]["ctryCode"];

            if (gameHandler != null)
            {
                gameHandler.CheckPlayerCredit(_credit);
            }

            // A present currency replaces the static _currency. A currency containing "HP" swaps
            // in a six-value bet list starting at 100, and _betAmountIndex is left untouched here.
            if (jsonResult["eventData"]["currency"] != null)
            {
                _currency = jsonResult["eventData"]["currency"];
                if (_currency.Contains("HP"))
                {
                    _betAmountArray = new int[] { 100, 150, 200, 300, 500, 1000 };
                }
            }
        }

        /// <summary>
        /// The pong payload is ignored; the round-trip time comes from the base class
        /// GetPingPongTime and is passed on to UpdateConnectionRespondTime.
        /// </summary>
        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        /// <summary>
        /// Overwrites the cached credit and pushes it to the controller, so a later credit check
        /// sees the server value.
        /// </summary>
        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            _credit = jsonResult["eventData"]["credit"].AsDouble;

            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// eventData is positional: maintenance type, description, start text and end text, passed
        /// to the controller unchanged.
        /// </summary>
        private void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int type = eventData[0].AsInt;
            string maintenceDesc = eventData[1];
            string maintenceFrom = eventData[2];
            string maintenceTo = eventData[3];

            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(type, maintenceDesc, maintenceFrom, maintenceTo);
            }
        }

        /// <summary>
        /// Lobby actions: 1 table list, 3 join rejected, 4 table update, 5 lobby message, 6 lobby
        /// state; action 2 and any other action are ignored.
        /// </summary>
        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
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
        /// The table list's content is only logged. With tableId 0 (nothing joined yet) it sends a
        /// join for table 1, which becomes parameters "1" and "-1". Once start-game data has set
        /// tableId to, say, 5, a later list sends a reconnect join with "1" and "5".
        /// </summary>
        private void OnReceiveTableList(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveTableList: " + jsonResult.ToString());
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
            // The whole eventData node is read as a string and passed to the controller as the
            // rejection text.
            string s = jsonResult["eventData"];
            Debug.Log("OnReceiveTableRejectJoin :: " + jsonResult.ToString());
            if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(s);
            }
        }

        private void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            JSONArray nData = eventData[0].AsArray;
        }

        private void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            lobbyMessage = eventData[0];
        }

        /// <summary>
        /// Only state 0 acts: it calls OnRecieveTableKick; any other state is ignored.
        /// </summary>
        private void OnReceiveLobbyState(JSONNode jsonResult)
        {
            int lobbyState = jsonResult["eventData"].AsInt;
            if (lobbyState == 0)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnRecieveTableKick();
                }
            }

        }

        /// <summary>
        /// In-game actions: 1 start data, 2 sit-in, 3 round update, 4 shot, 5 fish status, 6 player
        /// leave, 7 fish list, 9 gun type; action 8 and others are ignored.
        /// </summary>
        private void ProcessIngameIncomingMsg(JSONNode jsonResult)
        {
            string actionId = jsonResult["actionId"];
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
        /// eventData is positional: element 0 holds the table id at index 1, element 2 holds the
        /// seats, and element 3 holds the round state. The handler builds a Game, its surviving
        /// target groups and the seats, gives them to the controller, and only then asks to sit, so
        /// the seat reply arrives after the controller has game state.
        /// </summary>
        private void OnReceiveStartGameData(JSONNode jsonResult)
        {
            Debug.Log("OnReceiveStartGameData: " + jsonResult.ToString());
            JSONArray eventData = jsonResult["eventData"].AsArray;
            Game game;
            List<TargetObject> targetList = new List<TargetObject>();
            List<SeatInfo> seatList = new List<SeatInfo>();
            tableId = eventData[0].AsArray[1].AsInt;
            // A round value of -1 means no running round: a placeholder Game is built, and no
            // targets or seats are parsed.
            if (eventData[3].AsInt == -1)
            {
                game = new Game(-1, -1, 60f, 60f);
            }
            else
            {
                debugText.text = "";
                JSONArray gData = eventData[3].AsArray;
                // gData[0] is [earlier time, round start, map]. For [100, 130, 2], curGameTime is
                // 130 - 100 = 30, and the Game is built as (1, 2, 130, 30).
                double roundStartTime = gData[0].AsArray[1].AsDouble;
                double curGameTime = roundStartTime - gData[0].AsArray[0].AsDouble;

                game = new Game(1, gData[0].AsArray[2].AsInt, roundStartTime, curGameTime);

                JSONArray fData = gData[1].AsArray;
                for (int i = 0; i < fData.Count; i++)
                {
                    JSONArray gameData = fData[i].AsArray;
                    double score = gameData[3].AsDouble;
                    // Only groups whose value at index 3 is greater than the game's curGameTime
                    // are kept. With curGameTime 30, a group with 25 is dropped and one with 45 is
                    // added.
                    if (score > game.curGameTime)
                    {
                        TargetObject tct = new TargetObject(gameData[0].AsInt, gameData[1], new Vector2(gameData[2].AsArray[0].AsFloat, gameData[2].AsArray[1].AsFloat), score, gameData[4].AsDouble);
                        List<TargetObject.TargetInfo> tInfoList = new List<TargetObject.TargetInfo>();
                        JSONArray tData = gameData[5].AsArray;
                        // The member count comes from FishGameInfo.groupInfo for the group id, not
                        // from the array length, so tData must hold at least that many entries.
                        // Each member is read from indices 0, 1, 2 and the first element of index
                        // 4.
                        int len = FishGameInfo.groupInfo[tct.groupId];
                        for (int j = 0; j < len; j++)
                        {
                            TargetObject.TargetInfo tInfo = new TargetObject.TargetInfo(tData[j].AsArray[0].AsInt, tData[j].AsArray[1].AsInt, tData[j].AsArray[2].AsDouble, 0, tData[j].AsArray[4].AsArray[0].AsInt);
                            tInfoList.Add(tInfo);
                        }
                        tct.SetTargetInfo(tInfoList.ToArray());
                        targetList.Add(tct);
                    }
                }

                // Seats are read only while a round exists and element 2 is not -1. Each seat
                // array is passed to SeatInfo in the order index 3, 0, 1, 2, 4, 5, 6.
                if (eventData[2].AsInt != -1)
                {
                    JSONArray sData = eventData[2].AsArray;
                    for (int i = 0; i < sData.Count; i++)
                    {
                        JSONArray sInfo = sData[i].AsArray;
                        SeatInfo seat = new SeatInfo(
                            sInfo[3].AsInt,
                            sInfo[0].AsInt,
                            sInfo[1],
                            sInfo[2].AsInt,
                            sInfo[4].AsDouble,
                            sInfo[5].AsFloat,
                            sInfo[6].AsDouble);
                        seatList.Add(seat);
                    }
                }
            }
            gameHandler.InitGame(game, targetList, seatList, _id);
            OnRequestSitTable();
        }

        /// <summary>
        /// A type of 0 is a successful sit-in and carries one seat array; any other type is passed
        /// to the controller as a failure code.
        /// </summary>
        public void OnReceiveSitInData(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int type = eventData[0].AsInt;
            if (type == 0)
            {
                JSONArray sInfo = eventData[1].AsArray;
                SeatInfo seat = new SeatInfo(
                    sInfo[3].AsInt,
                    sInfo[0].AsInt,
                    sInfo[1],
                    sInfo[2].AsInt,
                    sInfo[4].AsDouble,
                    sInfo[5].AsFloat,
                    sInfo[6].AsInt);

                // Only a seat belonging to the local player updates _playerSeatNum. Other players'
                // seats pass on the current local seat, which stays -1 until the player has sat.
                if (seat.playerId == _id)
                {
                    _playerSeatNum = seat.seatId;
                }
                gameHandler.OnReceivePlayerSitIn(seat, _playerSeatNum);
            }
            else
            {
                gameHandler.ReceiveSitInFail(type);
            }
        }

        public void OnReceiveRoundUpdateData(JSONNode jsonResult)
        {
            // Clears the status text and passes the first event element as the round update type.
            debugText.text = "";
            int type = jsonResult["eventData"].AsArray[0].AsInt;
            gameHandler.ReceiveRoundUpdate(type);
        }

        /// <summary>
        /// Layout matches what UpdateGunShoot sends: [player id, angle, gun type, bet, shot id,
        /// credit]. Indices 1 and 2 are swapped into GunShoot's (player, gun type, angle, ...)
        /// order, and index 5 also updates that player's credit.
        /// </summary>
        public void OnReceiveFireinfo(JSONNode jsonResult)
        {
            JSONArray data = jsonResult["eventData"].AsArray;
            GunShoot gs = new GunShoot(data[0].AsInt, data[2].AsInt, data[1].AsFloat, data[3].AsDouble, data[4].AsLong, data[5].AsDouble);
            gameHandler.UpdateAllGunShoot(gs);
            gameHandler.UpdatePlayerCredit(data[0].AsInt, data[5].AsDouble);
        }

        /// <summary>
        /// eventData is [player id, shot id, credit after the hit, target array, hit flag]. Each
        /// target array gives a TargetInfo, where index 3 equal to 1 is read as the alive flag.
        /// Index 2 of eventData is passed as both the death update value and the player's credit.
        /// </summary>
        public void OnReceiveFishStatus(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int id = eventData[0].AsInt;
            int isHit = eventData[4].AsInt;
            long shootId = eventData[1].AsLong;
            double move = eventData[2].AsDouble;
            int specialBullet = -1;
            JSONArray dataArray = eventData[3].AsArray;
            var tList = new List<TargetObject.TargetInfo>();
            for (int i = 0; i < dataArray.Count; i++)
            {
                JSONNode data = dataArray[i];
                TargetObject.TargetInfo t = new TargetObject.TargetInfo(data[0].AsInt, data[1].AsInt, data[2].AsInt, data[3].AsInt == 1, data[4].AsDouble, data[5].AsArray);
                tList.Add(t);

                // Checks dead targets in order until one maps to a non-negative special weapon.
                // For dead targets of types [5, 203], type 5 gives -1 and type 203 gives 6, so the
                // shot grants weapon 6.
                if (!t.isAlive && specialBullet < 0)
                {
                    specialBullet = VarifyIsSpecialWeapon(t.targetType);
                }
            }
            gameHandler.UpdateFishDeath(id, isHit, move, tList.ToArray());
            gameHandler.UpdatePlayerCredit(id, move);

            // The special weapon goes to the shot's owner; the last argument tells the controller
            // whether that owner is the local player.
            if (specialBullet > 0)
            {
                gameHandler.ReceiveSpecialWeapon(shootId, specialBullet, id == _id);
            }
        }

        /// <summary>
        /// eventData is [player id, leave type]; the third argument is always 0 here.
        /// </summary>
        public void OnReceivePlayerLeave(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            int playerId = eventData[0].AsInt;
            int type = eventData[1].AsInt;
            gameHandler.OnReceiveTablePlayerLeave(playerId, type, 0);
        }

        /// <summary>
        /// Unlike start-game data, the header fData[0] is [type, earlier time, round start, map],
        /// one position further along, and no groups are filtered out by elapsed time.
        /// </summary>
        public void OnReceiveFishList(JSONNode jsonResult)
        {
            JSONArray fData = jsonResult["eventData"].AsArray;
            Game game;
            List<TargetObject> tList = new List<TargetObject>();
            JSONArray gData = fData[1].AsArray;
            for (int i = 0; i < gData.Count; i++)
            {
                JSONArray gameData = gData[i].AsArray;
                TargetObject tct = new TargetObject(gameData[0].AsInt, gameData[1], new Vector2(gameData[2].AsArray[0].AsFloat, gameData[2].AsArray[1].AsFloat), gameData[3].AsDouble, gameData[4].AsDouble);
                List<TargetObject.TargetInfo> tInfoList = new List<TargetObject.TargetInfo>();
                JSONArray tData = gameData[5].AsArray;
                int len = FishGameInfo.groupInfo[tct.groupId];
                for (int j = 0; j < len; j++)
                {
                    TargetObject.TargetInfo tInfo = new TargetObject.TargetInfo(tData[j].AsArray[0].AsInt, tData[j].AsArray[1].AsInt, tData[j].AsArray[2].AsDouble, 0, tData[j].AsArray[4].AsArray[0].AsInt);
                    tInfoList.Add(tInfo);
                }
                tct.SetTargetInfo(tInfoList.ToArray());
                tList.Add(tct);
            }
            // For a header [0, 100, 130, 3], curGameTime is 130 - 100 = 30, and the Game is built
            // as (1, 3, 130, 30).
            double roundStartTime = fData[0].AsArray[2].AsDouble;
            double curGameTime = roundStartTime - fData[0].AsArray[1].AsDouble;

            game = new Game(1, fData[0].AsArray[3].AsInt, roundStartTime, curGameTime);

            // Type 0 starts a new round and resets bulletId; type 1 appends a further batch of
            // fish to the current round; any other type is dropped.
            int type = fData[0].AsArray[0].AsInt;
            if (type == 0)
            {
                bulletId = 0L;
                gameHandler.OnGameRoundUpdate(tList, game);
            }
            else if (type == 1)
            {
                gameHandler.ReceiveNextBatchFish(tList, game);
            }
        }

        /// <summary>
        /// The two event values are passed as they arrive into GunTypeChanged and broadcast to
        /// every gun.
        /// </summary>
        private void OnReceiveGunType(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            GunTypeChanged newGunType = new GunTypeChanged(eventData[0].AsInt, eventData[1].AsInt);
            gameHandler.UpdateAllGunType(newGunType);
        }

        #endregion

        #region SEND MSG

        /// <summary>
        /// Fresh join: the table id is the first parameter and "-1" the second, so the server has
        /// no previous table.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", tableId + "", "-1", null, false);
        }

        /// <summary>
        /// Reconnect join: the first parameter is fixed at "1" and the previous table id goes
        /// second, the reverse of a fresh join.
        /// </summary>
        public void OnRequestReconnectJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", "1", tableId + "", null, false);
        }

        public void OnRequestTableList(int categoryId)
        {
            SendSocketRequestData("1", "2", categoryId + "", null, null, false);
        }

        public void OnRequestSitTable()
        {
            SendSocketRequestData("2", "1", null, null, null, false);
        }

        /// <summary>
        /// Reports the hit fish as a JSON array string after the shot id: {3, 7, 12} becomes
        /// "[3,7,12]". An empty array sends nothing, because the closing bracket is only added
        /// after the last element.
        /// </summary>
        public void UpdateFishGetHit(int[] hittedFish, int weaponId, long shootId)
        {
            if (hittedFish.Length > 0)
            {
                string jsonArray = "[";
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    jsonArray += hittedFish[i] + "";
                    if (i < hittedFish.Length - 1)
                    {
                        jsonArray += ",";
                    }
                    else
                    {
                        jsonArray += "]";
                    }
                }
                SendSocketRequestData("2", "5", shootId + "", jsonArray, null, false);
            }
        }

        /// <summary>
        /// Creates a shot id, sends angle, gun type, bet and id in the order OnReceiveFireinfo
        /// reads them back, and shows the shot locally straight away. The local copy has credit 0
        /// and keeps the caller's fishId.
        /// </summary>
        public void UpdateGunShoot(GunShoot gunShoot)
        {
            lock (locker)
            {
                // The timestamp gives 19 digits down to 10 microseconds; it fits in a long while
                // the year's first digit is below 9. Shots in the same 10-microsecond tick would
                // get the same id.
                bulletId = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfffff"));
                GunShoot gs = new GunShoot(gunShoot.playerId, gunShoot.gunType, gunShoot.shootAngle, gunShoot._betValue, bulletId, 0, gunShoot.fishId);
                SendSocketRequestData("2", "4", gunShoot.shootAngle + "", gunShoot.gunType + "", gunShoot._betValue + "", bulletId + "", false);
                gameHandler.UpdateOwnShoot(gs);
            }
        }

        public void OnRequestLeaveTable()
        {
            Debug.Log("Leave Table");
            SendSocketRequestData("2", "3", null, null, null, false);
        }

        public void UpdateGunType(GunTypeChanged gunChanged)
        {
            SendSocketRequestData("2", "6", null, null, null, false);
        }

        public void UpdateGunMove(GunMove gunMove)
        {
        }
        #endregion

        /// <summary>
        /// Maps a target type to a special weapon number: type 203 gives 6, and every other type
        /// gives -1.
        /// </summary>
        int VarifyIsSpecialWeapon(int fishType)
        {
            if (fishType == 203)
            {
                return 6;
            }
            return -1;
        }

        /// <summary>
        /// Moves the bet index and clamps it to the array. For example, index 10 of the 12-value
        /// list plus 5 gives 15, clamped to 11, which selects 10000; below 0 it is set to 0.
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
        /// Cycles the weapon as 1, 2, 3, 1; any index of 3 or more, not only 3, wraps to 1. The new
        /// weapon is broadcast keyed by the local seat number.
        /// </summary>
        public void ChangeWeaponType()
        {
            Debug.Log("Change Gun Type Func Called");
            if (_weaponIndex >= 3)
            {
                _weaponIndex = 1;
            }
            else
            {
                _weaponIndex++;
            }

            lastUseWeapon = _weaponIndex;
            gameHandler.UpdateAllGunType(new GunTypeChanged(_playerSeatNum, _weaponIndex));
        }

        public override void OnSuspend()
        {
            Debug.Log("Suspend");
        }
        #region FROM SERVER
        /// <summary>
        /// Tells the base class this is the game scene, not the login scene.
        /// </summary>
        protected override bool isLoginScene()
        {
            return false;
        }

        protected void UpdateConnectionRespondTime(double range)
        {

        }

        /// <summary>
        /// Broadcasts the closure to every registered connector, then tells the game controller to
        /// disconnect.
        /// </summary>
        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            foreach (IConnector connector in connectorList)
            {
                // Equals(null) is used because on an interface reference == null only checks the
                // reference, while Equals calls the object's own override. For Unity objects, that
                // override reports a destroyed object as equal to null.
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
        /// A reconnect attempt puts the controller into its disconnected state before the outcome
        /// is known.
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
        /// Looks up GameImpl again instead of using the cached gameImpl, and asks it for a new
        /// token.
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
            gameHandler.ShowError("Connect Socket Fail");
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");

            debugText.text = "Verify Failed...";
            gameHandler.ShowError("Verify Failed");
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
            debugText.text = "Connect Socket Success...";
        }

        /// <summary>
        /// Ping-pong starts only after verification or a successful reconnect; pong replies come
        /// back as system action 2.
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
            gameHandler.ShowError("On Reconnect Fail");
        }

        /// <summary>
        /// Stops ping-pong before telling connectors the connection is closed, so a ping is not
        /// sent in the middle of teardown.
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
        #endregion

        /// <summary>
        /// The order matters: stop ping-pong, send the leave request while the socket is still
        /// open, disconnect as a user-initiated close, then destroy this object.
        /// </summary>
        public void CleanUp()
        {
            DisablePingPong(true);
            OnRequestLeaveTable();
            if (socketManager != null)
            {
                socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            }
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }




        #region SIMULATION

        void SimulateGunShoot(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
        }

        /// <summary>
        /// Plays a special-weapon shot, then switches the local player's gun back to the last
        /// weapon chosen through ChangeWeaponType.
        /// </summary>
        public void SimulateSwFire(GunShoot gunShoot)
        {
            gameHandler.UpdateAllGunShoot(gunShoot);
            gameHandler.UpdateAllGunType(new GunTypeChanged(_id, lastUseWeapon));
        }

        void SimulateFishDeath(int[] hittedFish, int weaponId, double betValue)
        {
            // An integer range of 0 to 5 yields 0 to 4, so the single-fish kill below happens with
            // a chance of 1 in 5.
            int luck = UnityEngine.Random.Range(0, 5);
            if (weaponId > 3)
            {
                List<TargetObject.TargetInfo> tList = new List<TargetObject.TargetInfo>();
                for (int i = 0; i < hittedFish.Length; i++)
                {
                    if (hittedFish[i] != 201 && hittedFish[i] != 202)
                    {
                        fishDict[hittedFish[i]].thisFishDeath();
                        fishDict[hittedFish[i]].setPayout(betValue * UnityEngine.Random.Range(1, 10));
                        tList.Add(fishDict[hittedFish[i]]);
                    }
                    gameHandler.UpdateFishDeath(_id, 1, _credit, tList.ToArray());
                }
            }

            if (luck == 1)
            {
                FishDeathInfo fishDeath = new FishDeathInfo(_id, hittedFish[0], _betAmountArray[_betAmountIndex] * UnityEngine.Random.Range(1, 21));
                FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
                if (fishSfx != null)
                {
                    fishSfx.PlayFish();
                }
                TargetObject.TargetInfo t = fishDict[hittedFish[0]];

                t.thisFishDeath();
                // The payout is the bet times a whole number from 1 to 9, because the integer
                // Random.Range excludes its upper bound.
                t.setPayout(betValue * UnityEngine.Random.Range(1, 10));

                gameHandler.UpdateFishDeath(_id, 1, _credit, new TargetObject.TargetInfo[] { t });


                if (hittedFish[0] == 201 || hittedFish[0] == 202)
                {
                    // Killing id 201 switches the player's gun to mode 4, and killing 202 switches
                    // it to mode 5.
                    int newMode = hittedFish[0] == 201 ? 4 : hittedFish[0] == 202 ? 5 : 0;
                    gameHandler.UpdateAllGunType(new GunTypeChanged(_id, newMode));
                }
            }
        }

        /// <summary>
        /// Group types the simulation may give single fish; SimulateInit picks from the second
        /// entry onward.
        /// </summary>
        int[] singleGroup = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        /// <summary>
        /// Sends one round update after a delay and schedules the next. Starting from
        /// SimulateInit's (2,1) after 2 s, the chain runs (2,2) after 60 s, (1,1) at once, (2,0)
        /// after 5 s, and (2,0) calls SimulateInit, which starts the loop again.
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
                StartCoroutine(CountDown(2, 2, 60f));
            }
            else if (roundIndex == 2 && roundPhase == 2)
            {
                StartCoroutine(CountDown(1, 1, 0f));
            }
            else if (roundIndex == 1 && roundPhase == 1)
            {
                StartCoroutine(CountDown(2, 0, 5f));
            }
        }

        #region SW
        /// <summary>
        /// Super-weapon targets get ids 9999 plus the spawn number, so they stay apart from
        /// SimulateInit's ids, which start at 0.
        /// </summary>
        int swStartingId = 9999;
        /// <summary>
        /// Upper bound of the random spawn delay; swSpawnMinTime (default 0) is the lower bound.
        /// </summary>
        float swSpawnManTime = 5.0f;
        /// <summary>
        /// Total length of each spawn step, 30 seconds.
        /// </summary>
        float swSpawnInterval = 30f;

        TargetObject obj;

        List<int> swIdList;
        float swSpawnMinTime;

        /// <summary>
        /// Runs 10 spawn steps. Each waits a random delay, rolls 0 to 2, builds a type 201 or 202
        /// target for rolls 0 or 1, and registers its info in fishDict. It then sends the object to
        /// the controller.
        /// </summary>
        IEnumerator SimulateSuperWeapon()
        {
            swIdList = new List<int>();

            for (int i = 0; i < 10; i++)
            {
                float spawnTime = UnityEngine.Random.Range(swSpawnMinTime, swSpawnManTime);
                yield return new WaitForSeconds(spawnTime);
                int id = UnityEngine.Random.Range(0, 3);
                if (id == 0)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0.0f, -UnityEngine.Random.Range(3.0f, 5.0f)), spawnTime + 5.0f + (i * swSpawnInterval), 20);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 201, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                else if (id == 1)
                {
                    obj = new TargetObject(1, "S" + UnityEngine.Random.Range(0, 2), new Vector2(0.0f, -UnityEngine.Random.Range(3.5f, 4.5f)), spawnTime + 5.0f + (i * swSpawnInterval), 10);
                    obj.SetTargetInfo(new TargetObject.TargetInfo[] { new TargetObject.TargetInfo(swStartingId + i, 202, 40) });
                    fishDict.Add(swStartingId + i, obj.targetInfo[0]);
                }
                swIdList.Add(swStartingId + i);
                gameHandler.ReceiveSwObj(obj);
                // Waits out the rest of the step, so the delay plus this wait always totals
                // swSpawnInterval.
                yield return new WaitForSeconds(swSpawnInterval - spawnTime);
            }
        }
        #endregion

        /// <summary>
        /// Every simulated fish info by id, shared with SimulateFishDeath and SimulateSuperWeapon;
        /// SimulateInit creates a fresh one each time.
        /// </summary>
        Dictionary<int, TargetObject.TargetInfo> fishDict;
        private Game game;
        private int roomMul = 2;
        /// <summary>
        /// Builds a random round for offline play: 100 groups with sequential fish ids, then four
        /// map-specific groups. It seats the local player, starts the round countdown chain and
        /// resets the bet list.
        /// </summary>
        void SimulateInit()
        {
            fishDict = new Dictionary<int, TargetObject.TargetInfo>();
            // The integer Random.Range(1, 4) picks map 1, 2 or 3.
            game = new Game(1, UnityEngine.Random.Range(1, 4), 60, 0);
            FishGameInfo.Init();

            List<TargetObject> tList = new List<TargetObject>();

            int index = 0;
            for (int i = 0; i < 100; i++)
            {
                // Rolls 0 to 9 and keeps group types 2, 3 and 4; the other seven values become
                // type 1, so about 70 percent of groups are single fish.
                int type = UnityEngine.Random.Range(0, 10);
                if (type != 2 && type != 3 && type != 4)
                {
                    type = 1;
                }

                tList.Add(new TargetObject(type, "L" + UnityEngine.Random.Range(0, 500), Vector2.zero, UnityEngine.Random.Range(0, 60), UnityEngine.Random.Range(10, 20)));
                int len = FishGameInfo.groupInfo[type];
                TargetObject.TargetInfo[] tInfoList = new TargetObject.TargetInfo[len];
                if (type == 1)
                {
                    tInfoList[0] = new TargetObject.TargetInfo(index, singleGroup[UnityEngine.Random.Range(1, singleGroup.Length)], 10);
                    fishDict.Add(index, tInfoList[0]);
                    index++;
                }
                else if (type == 2)
                {
                    tInfoList[0] = new TargetObject.TargetInfo(index, 1, 10);
                    fishDict.Add(index, tInfoList[0]);
                    index++;
                    tInfoList[1] = new TargetObject.TargetInfo(index, 1, 10);
                    fishDict.Add(index, tInfoList[1]);
                    index++;
                    tInfoList[2] = new TargetObject.TargetInfo(index, 1, 10);
                    fishDict.Add(index, tInfoList[2]);
                    index++;
                    tInfoList[3] = new TargetObject.TargetInfo(index, 1, 10);
                    fishDict.Add(index, tInfoList[3]);
                    index++;

                }
                else if (type == 3)
                {
                    tInfoList[0] = new TargetObject.TargetInfo(index, 2, 10);
                    fishDict.Add(index, tInfoList[0]);
                    index++;
                    tInfoList[1] = new TargetObject.TargetInfo(index, 2, 10);
                    fishDict.Add(index, tInfoList[1]);
                    index++;
                    tInfoList[2] = new TargetObject.TargetInfo(index, 1, 10);
                    fishDict.Add(index, tInfoList[2]);
                    index++;

                }
                else if (type == 4)
                {
                    for (int j = 0; j < len; j++)
                    {
                        tInfoList[j] = new TargetObject.TargetInfo(index, 8, 10);
                        fishDict.Add(index, tInfoList[j]);
                        index++;
                    }
                }
                tList[i].SetTargetInfo(tInfoList);
            }

            // The map chooses a name prefix and a fish type: map 1 uses "C" and 20, map 2 "D" and
            // 21, map 3 "T" and 22.
            string s = "C";
            int stId = 20;
            if (game.mapId == 2)
            {
                s = "D";
                stId = 21;
            }
            else if (game.mapId == 3)
            {
                s = "T";
                stId = 22;
            }

            // Adds groups 100 to 103, named with the prefix plus 1 to 4. Their fish ids continue
            // from the running index.
            tList.Add(new TargetObject(1, s + 1, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            int singleLen = FishGameInfo.groupInfo[1];
            TargetObject.TargetInfo[] cT = new TargetObject.TargetInfo[singleLen];
            for (int i = 0; i < singleLen; i++)
            {
                cT[i] = new TargetObject.TargetInfo(index, stId, 10);
                index++;
            }
            tList[100].SetTargetInfo(cT);

            tList.Add(new TargetObject(1, s + 2, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            cT = new TargetObject.TargetInfo[singleLen];
            for (int i = 0; i < singleLen; i++)
            {
                cT[i] = new TargetObject.TargetInfo(index, stId, 10);
                index++;
            }
            tList[101].SetTargetInfo(cT);

            tList.Add(new TargetObject(1, s + 3, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            cT = new TargetObject.TargetInfo[singleLen];
            for (int i = 0; i < singleLen; i++)
            {
                cT[i] = new TargetObject.TargetInfo(index, stId, 10);
                index++;
            }
            tList[102].SetTargetInfo(cT);

            tList.Add(new TargetObject(1, s + 4, Vector2.zero, UnityEngine.Random.Range(0, 60), 25));
            cT = new TargetObject.TargetInfo[singleLen];
            for (int i = 0; i < singleLen; i++)
            {
                cT[i] = new TargetObject.TargetInfo(index, stId, 10);
                index++;
            }
            tList[103].SetTargetInfo(cT);

            List<GunInfo> gList = new List<GunInfo>();
            gList.Add(new GunInfo(0, "NormalGun", 0.25f, 0));
            gList.Add(new GunInfo(1, "SpecialGun", 0.2f, 1));
            gList.Add(new GunInfo(2, "VipGun", 0.15f, 2));

            List<SeatInfo> sList = new List<SeatInfo>();

            // The simulated local player always sits in seat 1 with id 1 and a bet of 250.
            _playerSeatNum = 1;

            int betAmount = 250;

            gameHandler.InitGame(game, tList, sList, 1);
            gameHandler.OnReceivePlayerSitIn(new SeatInfo(_playerSeatNum, 1, "player1", 0, 1234567, 0f, betAmount), _playerSeatNum);
            StartCoroutine(CountDown(2, 1, 2f));

            _id = 1;
            _betAmountArray = new int[] { 10, 20, 50, 100, 150, 200, 300, 500, 1000 };
            _betAmountIndex = 0;
            // Looks for the seat's bet in the new list; 250 is not in it, so the index stays 0 and
            // the bet is 10.
            for (int i = 0; i < _betAmountArray.Length; i++)
            {
                if (_betAmountArray[i] == betAmount)
                {
                    _betAmountIndex = i;
                    break;
                }
            }
            gameHandler.PlayerChangeBetAmount(0);
        }
        #endregion
    }
}
