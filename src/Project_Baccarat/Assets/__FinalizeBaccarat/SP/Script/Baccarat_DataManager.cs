/*
 * Connects the Baccarat lobby and table screens to the game server through a single data manager.
 * Raw JSON messages from the socket come into OnReceiveIncomingMessage, which routes them on their
 * "id" value (system, lobby or game) and then on "actionId" to parsers. The parsers turn the JSON
 * arrays into data objects and pass them to whichever lobby or game controller is registered at
 * that moment. Player identity, credit, bet history, the lobby table list, the lobby message and
 * game messages that arrived before a game controller existed are all cached, so a controller that
 * registers later is brought up to date at once. Outgoing requests use the same id/actionId pair
 * through SendSocketRequestData.
 */
using UnityEngine;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Data;
using System.Collections.Generic;
using System;
using SimpleJSON;

namespace CybeTra
{
    public class Baccarat_DataManager : GSLibrary.Common.Data.DataManager
    {
        /// <summary>
        /// Table list cached only while no handler has taken it; Register hands it to a lobby
        /// controller that registers later.
        /// </summary>
        private List<Baccarat_LobbyTableData> lobbyTableDataList = new List<Baccarat_LobbyTableData>();
        /// <summary>
        /// Latest lobby announcement, replayed to a lobby controller on Register; an empty string
        /// means none has arrived yet.
        /// </summary>
        private string lobbyMessage = "";

        /// <summary>
        /// Every registered connector, with no duplicates; OnConnectionClosed walks this list to
        /// broadcast a disconnect.
        /// </summary>
        private List<IConnector> connectorList = new List<IConnector>();

        public bool isConnected;

        /// <summary>
        /// Player identity from the system-connected message; -1 and the empty or "-1" strings
        /// remain until that message arrives.
        /// </summary>
        private int _id = -1;
        private string _playerId = "";
        private string _countryCode = "-1";
        private int _playerSeatNum = -1;

        /// <summary>
        /// Found in the scene by Start or LoadInit; a non-null value means InitGame has already
        /// been called on it.
        /// </summary>
        protected GameImpl gameImpl;

        private List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();

        /// <summary>
        /// At most one lobby and one game controller receive callbacks at a time; a later Register
        /// of the same kind replaces the earlier one.
        /// </summary>
        private Baccarat_LobbyBaseController lobbyHandler;
        private Baccarat_GameBaseController gameHandler;

        private string _username;
        private string _avatarLink;
        private string _personalMsg;
        private double _credit;
        private string _dateTime;
        private int _baseCurrType;
        private double _baseCurrRate;
        private int _playerCurrType;
        private double _playerCurrRate;

        /// <summary>
        /// Raw game messages (id "2") received while no game controller was registered, kept in
        /// arrival order so Register can replay them.
        /// </summary>
        private List<string> pendingList = new List<string>();

        public bool loginStatus;

        private Baccarat_GameTableData gameTableData;

        // Use this for initialization
        private void Start()
        {
            if (gameImpl == null)
            {
                gameImpl = GameObject.FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                {
                    gameImpl.InitGame(this);
                }
            }
        }

        /// <summary>
        /// Sends everything cached so far to the new connector before adding it to connectorList,
        /// so it starts with current state rather than waiting for the server to resend.
        /// </summary>
        public override void Register(IConnector connector)
        {
            if (connector is Baccarat_LobbyBaseController)
            {
                lobbyHandler = (Baccarat_LobbyBaseController)connector;
                // The lobby's table list is sent only when non-empty; OnReceiveTableList clears
                // the cache after delivering it to a handler, so this branch only runs when the
                // list arrived while no handler was registered.
                if (lobbyTableDataList.Count > 0)
                {
                    lobbyHandler.OnReceiveTableList(lobbyTableDataList);
                }
                if (lobbyMessage.Length > 0 && lobbyHandler != null)
                {
                    lobbyHandler.OnReceiveLobbyMessage(lobbyMessage);
                }

                lobbyHandler.OnReceiveSystemConnected(_id, _username, _credit, _betHistory, _avatarLink, _personalMsg, _countryCode, _playerId);
            }
            else if (connector is Baccarat_GameBaseController)
            {
                gameHandler = (Baccarat_GameBaseController)connector;
                gameHandler.OnReceiveSystemConnected(_id, _username, _credit, _avatarLink, _personalMsg);
                // Replays buffered game messages with restore set, so a buffered table-init
                // message does not clear pendingList while the loop is still indexing it;
                // gameHandler is already set, so the replay adds nothing to the list.
                for (int i = 0; i < pendingList.Count; i++)
                {
                    OnReceiveIncomingMessage(pendingList[i], true);
                }
            }
            // Checked so that registering the same connector twice does not make it receive
            // connection-closed twice.
            if (!connectorList.Contains(connector))
            {
                connectorList.Add(connector);
            }
        }

        /// <summary>
        /// Clears the matching handler field, so later messages of that kind go unhandled, or for
        /// game messages are buffered in pendingList until another game controller registers.
        /// </summary>
        public override void Unregister(IConnector connector)
        {
            if (connectorList.Contains(connector))
            {
                connectorList.Remove(connector);
            }
            if (connector is Baccarat_LobbyBaseController)
            {
                lobbyHandler = null;
            }
            else if (connector is Baccarat_GameBaseController)
            {
                gameHandler = null;
            }
        }

        public void InitGame(String ip, int port, String token)
        {
            socketManager.ConnectSocket(ip, port, token);
        }

        /// <summary>
        /// Does the same as Start, but also marks loginStatus, and only when this call performed
        /// the GameImpl initialization; if Start already found it, loginStatus is left unchanged.
        /// </summary>
        public void LoadInit()
        {
            if (gameImpl == null)
            {
                gameImpl = GameObject.FindObjectOfType<GameImpl>();
                if (gameImpl != null)
                {
                    gameImpl.InitGame(this);
                    loginStatus = true;
                }
            }
        }

        public void ReconnectToGame(String ip, int port, String token)
        {
            socketManager.ReconnectSocket(ip, port, token);
        }

        protected override bool isLoginScene()
        {
            return false;
        }

        /// <summary>
        /// The first dispatch level is the "id" field: "0" system, "1" lobby, "2" game; other ids
        /// are logged and dropped.
        /// </summary>
        public override void OnReceiveIncomingMessage(string data, bool restore = false)
        {
            Debug.Log("OnReceiveIncomingMessage::" + data);
            JSONNode jsonResult = JSON.Parse(data);
            var id = (string)jsonResult["id"];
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
                // The message is processed before it is buffered, so side effects such as building
                // gameTableData and telling the lobby the join succeeded happen immediately even
                // without a game controller.
                ProcessGameIncomingMessage(jsonResult);

                // A table-init message (actionId "1") starts a fresh buffer; because the clear
                // comes before the add below, the init message becomes the first entry. For
                // example, init, then two bets, arriving with only the lobby registered leaves
                // three entries, replayed in that order when the game controller registers.
                if ((string)jsonResult["actionId"] == "1" && !restore)
                {
                    pendingList.Clear();
                }

                if (gameHandler == null)
                {
                    pendingList.Add(data);
                }
            }
        }

        private void ProcessSystemIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];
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
        /// Reads eventData positions 0 to 3 as id, username, credit and date-time, and position 4
        /// as a nested array whose [2] is the bet history and whose [3] is the profile.
        /// </summary>
        private void OnReceiveSystemConnected(JSONNode jsonResult)
        {
            _id = jsonResult["eventData"][0].AsInt;
            _username = (string)jsonResult["eventData"][1];
            _credit = jsonResult["eventData"][2].AsDouble;
            _dateTime = (string)jsonResult["eventData"][3];

            JSONArray betHistoryData = jsonResult["eventData"][4][2].AsArray;
            List<Baccarat_BetHistoryData> tableBetHistoryList = new List<Baccarat_BetHistoryData>();
            for (int i = 0; i < betHistoryData.Count; i++)
            {
                Baccarat_BetHistoryData obData = new Baccarat_BetHistoryData();
                obData.InitData(betHistoryData[i]);
                tableBetHistoryList.Add(obData);
            }

            // Stored as a separate copy, so the list handed to the lobby below is not the same
            // object as the cached one.
            _betHistory = new List<Baccarat_BetHistoryData>(tableBetHistoryList);

            JSONArray userData = jsonResult["eventData"][4][3].AsArray;
            // The profile array is optional; without it the avatar, message, country and player id
            // keep their previous values.
            if (userData != null)
            {
                _avatarLink = (string)userData[0];
                _personalMsg = (string)userData[1];
                _countryCode = (string)userData[2];
                _playerId = (string)userData[3];
                // Everything from the first "@" onward is cut off, so "p1@x" becomes "p1"; a value
                // without "@" is kept whole.
                if (_playerId.Contains("@"))
                {
                    _playerId = _playerId.Substring(0, _playerId.IndexOf("@", StringComparison.Ordinal));
                }
            }

            if (lobbyHandler != null)
            {
                lobbyHandler.OnReceiveSystemConnected(_id, _username, _credit, tableBetHistoryList, _avatarLink, _personalMsg, _countryCode, _playerId);
            }

            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemConnected(_id, _username, _credit, _avatarLink, _personalMsg);
            }
            // Set only after both handlers have been notified; OnConnectionClosed resets it.
            isConnected = true;
        }

        /// <summary>
        /// The payload is ignored; the round-trip time comes from the base class ping-pong timer.
        /// </summary>
        private void OnReceiveSystemPong(JSONNode jsonResult)
        {
            UpdateConnectionRespondTime(GetPingPongTime());
        }

        private void OnReceivePlayerUpdate(JSONNode jsonResult)
        {
            // Only eventData[1], the new credit, is read; it overwrites the cached credit used by
            // later Register calls.
            _credit = jsonResult["eventData"][1].AsDouble;


            if (lobbyHandler != null)
            {
                lobbyHandler.OnPlayerCreditUpdate(_credit);
            }

            if (gameHandler != null)
            {
                gameHandler.OnPlayerCreditUpdate(_credit);
            }
        }

        /// <summary>
        /// Expects four eventData entries in a fixed order: level, start date, estimated end and a
        /// custom message, forwarded unchanged to both handlers.
        /// </summary>
        private void OnReceiveSystemMaintenance(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            var fromLevel = eventData[0].AsInt;
            var startDate = (string)eventData[1];
            var toEstimateDate = (string)eventData[2];
            var customMessage = (string)eventData[3];

            if (lobbyHandler != null)
            {
                lobbyHandler.OnReceiveSystemMaintenance(fromLevel, startDate, toEstimateDate, customMessage);
            }

            if (gameHandler != null)
            {
                gameHandler.OnReceiveSystemMaintenance(fromLevel, startDate, toEstimateDate, customMessage);
            }
        }

        /// <summary>
        /// Lobby actionIds 1, 3, 4, 5 and 6 are handled; any other value, including "2", is
        /// ignored.
        /// </summary>
        private void ProcessLobbyIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];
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
        /// Rebuilds the cache from scratch, so a new list replaces the previous one rather than
        /// merging with it.
        /// </summary>
        private void OnReceiveTableList(JSONNode jsonResult)
        {
            lobbyTableDataList.Clear();
            JSONArray eventData = jsonResult["eventData"].AsArray;

            for (int i = 0; i < eventData.Count; i++)
            {
                Baccarat_LobbyTableData lobbyTableData = new Baccarat_LobbyTableData();
                lobbyTableData.InitLobbyTableData(eventData[i]);
                lobbyTableDataList.Add(lobbyTableData);
            }

            // Each handler gets its own copy, so one controller changing its list cannot affect
            // the other or the snapshot.
            List<Baccarat_LobbyTableData> tableList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);

            if (lobbyHandler != null)
            {
                lobbyHandler.OnReceiveTableList(new List<Baccarat_LobbyTableData>(tableList));
                // Once a handler has the list the cache is emptied, so a controller that registers
                // later does not receive a list that may be stale.
                lobbyTableDataList.Clear();
            }

            if (gameHandler != null)
            {
                gameHandler.OnReceiveTableList(new List<Baccarat_LobbyTableData>(tableList));
                lobbyTableDataList.Clear();
            }
        }

        /// <summary>
        /// Delivered to only one controller: the lobby if registered, otherwise the game
        /// controller.
        /// </summary>
        private void OnReceiveTableRejectJoin(JSONNode jsonResult)
        {
            Debug.Log("<color=green>OnReceiveTableRejectJoin</color>");
            var message = (string)jsonResult["eventData"];
            if (lobbyHandler != null)
            {
                lobbyHandler.OnReceiveJoinTableReject(message);
            }
            else if (gameHandler != null)
            {
                gameHandler.OnReceiveJoinTableReject(message);
            }
        }

        /// <summary>
        /// Builds a separate data object for each handler, so neither shares a mutable instance
        /// with the other.
        /// </summary>
        private void OnReceiveTableUpdate(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult["eventData"].AsArray;
            if (lobbyHandler != null)
            {
                Baccarat_LobbyTableData lobbyTableData = new Baccarat_LobbyTableData();
                lobbyTableData.UpdateLobbyTableData(eventData);
                lobbyHandler.OnReceiveTableUpdate(lobbyTableData);
            }

            if (gameHandler != null)
            {
                Baccarat_LobbyTableData lobbyTableData = new Baccarat_LobbyTableData();
                lobbyTableData.UpdateLobbyTableData(eventData);
                gameHandler.OnReceiveTableUpdate(lobbyTableData);
            }
        }

        private void OnReceiveLobbyMessage(JSONNode jsonResult)
        {
            // Cached even with no lobby controller present, so Register can show it later.
            lobbyMessage = (string)jsonResult["eventData"].AsArray[0];
            if (lobbyHandler != null)
            {
                lobbyHandler.OnReceiveLobbyMessage(lobbyMessage);
            }
        }

        /// <summary>
        /// Only an eventData value of 0 has an effect, which is removing the player from the table.
        /// </summary>
        private void OnReceiveLobbyState(JSONNode jsonResult)
        {
            if (jsonResult["eventData"].AsInt == 0 && gameHandler != null)
            {
                gameHandler.OnRecieveTableKick();
            }
        }

        /// <summary>
        /// Game actionIds 4, 5, 11, 13, 14, 16, 17 and 18 are recognized but have no handler;
        /// unlisted values such as "15" are also ignored.
        /// </summary>
        private void ProcessGameIncomingMessage(JSONNode jsonResult)
        {
            var actionId = (string)jsonResult["actionId"];
            if (actionId == "1")
            {
                OnReceiveTableInit(jsonResult["eventData"]);
            }
            else if (actionId == "2")
            {
                OnReceiveTableNewGame(jsonResult["eventData"]);
            }
            else if (actionId == "3")
            {
                OnReceiveBetRound(jsonResult["eventData"]);
            }
            else if (actionId == "4" || actionId == "5")
            {
            }
            else if (actionId == "6")
            {
                OnReceivePlayerBet(jsonResult["eventData"]);
            }
            else if (actionId == "7")
            {
                OnReceiveTablePlayerSit(jsonResult["eventData"]);
            }
            else if (actionId == "8")
            {
                OnReceivePlayerSitOut(jsonResult["eventData"]);
            }
            else if (actionId == "9")
            {
                OnReceiveShowHand(jsonResult["eventData"]);
            }
            else if (actionId == "10")
            {
                OnReceiveMessage(jsonResult["eventData"]);
            }
            else if (actionId == "11")
            {
            }
            else if (actionId == "12")
            {
                OnReceivePlayerLeave(jsonResult["eventData"]);
            }
            else if (actionId == "13" || actionId == "14" || actionId == "16" || actionId == "17" || actionId == "18")
            {
            }
        }

        /// <summary>
        /// Receives only the eventData node. Positions 0 to 4 and 6 to 9 of that array are read in
        /// order to build gameTableData.
        /// </summary>
        private void OnReceiveTableInit(JSONNode jsonResult)
        {
            var eventData = jsonResult.AsArray;
            var roundId = eventData[0].AsArray;
            var gameState = eventData[1].AsInt;
            var dealerId = 0;
            var playerTurnTimeLimit = -1f;
            var playerTurnStartTime = "";
            var playerTurnServerTime = "";
            List<Baccarat_GamePlayerData> gamePlayerDataList = new List<Baccarat_GamePlayerData>();
            // A value of -1 at position 2 means there is no player array, which leaves the list
            // empty and the turn fields at their defaults.
            if (eventData[2].AsInt != -1)
            {
                JSONArray gamePlayerData = eventData[2].AsArray;
                for (int i = 0; i < gamePlayerData.Count; i++)
                {
                    Baccarat_GamePlayerData obData = new Baccarat_GamePlayerData();
                    obData.InitGamePlayerData(gamePlayerData[i].AsArray);
                    gamePlayerDataList.Add(obData);
                    JSONNode playerTurn = gamePlayerData[i];
                    // Picks the seat with the largest non-zero time limit at [5][2] as the current
                    // turn. For example, limits 0, 15 and 10 select the seat with 15, taking its
                    // [1] as dealerId, [2] as start time and [5][1] as server time.
                    if (gamePlayerData[i][5][2].AsFloat > playerTurnTimeLimit && gamePlayerData[i][5][2].AsFloat != 0)
                    {
                        dealerId = playerTurn[1].AsInt;
                        playerTurnTimeLimit = playerTurn[5][2].AsFloat;
                        playerTurnStartTime = playerTurn[2];
                        playerTurnServerTime = playerTurn[5][1];
                    }
                }
            }

            var roomBankerId = eventData[3].AsInt;
            JSONArray currentCardHis = eventData[4].AsArray;
            Baccarat_CardHistoryData currentBaccaratCardHistoryData = new Baccarat_CardHistoryData();
            currentBaccaratCardHistoryData.InitHistory(currentCardHis);
            var bigRoadNo = eventData[6].AsInt;

            gameTableData = new Baccarat_GameTableData();

            var dealerHandId = (string)eventData[7];
            // jsonResult and eventData refer to the same node here, so jsonResult[8] is
            // eventData[8].
            JSONArray betHistoryData = jsonResult[8].AsArray;
            List<Baccarat_BetHistoryData> tableBetHistoryList = new List<Baccarat_BetHistoryData>();
            for (int i = 0; i < betHistoryData.Count; i++)
            {
                Baccarat_BetHistoryData obData = new Baccarat_BetHistoryData();
                obData.InitData(betHistoryData[i]);
                tableBetHistoryList.Add(obData);
            }

            // The player's cached bet history is replaced by the table's history at init.
            _betHistory = new List<Baccarat_BetHistoryData>(tableBetHistoryList);

            // Position 9 holds six timing and text values in order: lock-bet time, game time, peek
            // countdown, no-more-bet time, sit-by time and a message.
            var lockBetTime = jsonResult[9].AsArray[0].AsInt;
            var gameTime = jsonResult[9].AsArray[1].AsInt;
            var peekCountdown = jsonResult[9].AsArray[2].AsFloat;
            var noMoreBetTime = jsonResult[9].AsArray[3].AsInt;
            var playerSitByTime = jsonResult[9].AsArray[4].AsFloat;
            // This local shadows the lobbyMessage field, so the table message is passed only into
            // gameTableData and does not change the cached lobby message.
            var lobbyMessage = (string)jsonResult[9].AsArray[5];
            gameTableData.InitGameTableData(roundId, gameState, gamePlayerDataList, roomBankerId, currentBaccaratCardHistoryData, bigRoadNo, dealerId, playerTurnTimeLimit, playerTurnStartTime, playerTurnServerTime, dealerHandId, tableBetHistoryList, lockBetTime, gameTime, peekCountdown, noMoreBetTime, playerSitByTime, lobbyMessage);

            if (lobbyHandler != null)
            {
                // The lobby is told the join succeeded when the table init arrives, before any
                // game controller may exist to receive the data.
                lobbyHandler.OnReceiveJoinTableSuccess(0);
            }

            if (gameHandler != null)
            {
                gameHandler.OnReceiveTableInitData(gameTableData);
            }
        }

        /// <summary>
        /// jsonResult[0] selects the sub-event: 0 resets the table with new seat data, 1 announces
        /// a new round, 2 ends the game; other values do nothing.
        /// </summary>
        private void OnReceiveTableNewGame(JSONNode jsonResult)
        {
            var type = jsonResult[0].AsInt;
            //if new game
            if (type == 0)
            {
                var dealerId = 0;
                // Here the turn limit is an int and starts at 0, unlike the float starting at -1
                // in OnReceiveTableInit, so only positive limits are selected.
                var playerTurnTimeLimit = 0;
                var playerTurnStartTime = "";
                var playerTurnServerTime = "";
                JSONArray gamePlayerData = jsonResult[1].AsArray;
                List<Baccarat_GamePlayerData> gamePlayerDataList = new List<Baccarat_GamePlayerData>();
                for (int i = 0; i < gamePlayerData.Count; i++)
                {
                    Baccarat_GamePlayerData obData = new Baccarat_GamePlayerData();
                    obData.InitGamePlayerData(gamePlayerData[i]);
                    gamePlayerDataList.Add(obData);
                    JSONNode obj = gamePlayerData[i];
                    if (gamePlayerData[i][5][2].AsInt > playerTurnTimeLimit && gamePlayerData[i][5][2].AsInt != 0)
                    {
                        dealerId = obj[1].AsInt;
                        playerTurnTimeLimit = obj[5][2].AsInt;
                        playerTurnStartTime = obj[2];
                        playerTurnServerTime = obj[5][1];
                    }
                    // The bet history of the seat belonging to the logged-in player (_id) replaces
                    // the cached history.
                    if (obData._playerId == _id)
                    {
                        _betHistory = new List<Baccarat_BetHistoryData>(obData._betHistory);
                    }
                }

                if (gameHandler != null)
                {
                    gameHandler.OnReceiveTableReset(gamePlayerDataList, dealerId, playerTurnTimeLimit, playerTurnStartTime, playerTurnServerTime);
                }
                return;
            }
            else if (type == 1)
            {
                var eventData = jsonResult[2].AsArray;
                // The first element of the nested array at position 0 flags validity; only a value
                // of 1 makes the seed and dealer id get read, otherwise they stay "" and 0.
                bool validNewGame = eventData[0].AsArray[0].AsInt == 1;
                var roundId = eventData[1].AsInt;
                var serverTime = (string)eventData[2];
                var seed = "";
                var dealerId = 0;
                if (validNewGame == true)
                {
                    seed = (string)eventData[0].AsArray[1];
                    dealerId = eventData[0].AsArray[2].AsInt;
                }

                if (gameHandler != null)
                {
                    gameHandler.OnReceiveNewGame(validNewGame, roundId, serverTime, seed, dealerId);
                }
                return;
            }
            else if (type == 2)
            {
                //End
                if (gameHandler != null)
                {
                    gameHandler.OnReceiveEndGame();
                }
                return;
            }
        }

        /// <summary>
        /// Type 0 is read but produces no callback; only type 1 forwards the remaining time and the
        /// server time.
        /// </summary>
        private void OnReceiveBetRound(JSONNode jsonResult)
        {
            var type = jsonResult[0].AsInt;
            var remainTime = jsonResult[1].AsInt;
            var serverTime = (string)jsonResult[2].AsArray[0];

            if (type == 0)
            {
                //No More Bet
                return;
            }
            else if (type == 1)
            {
                if (gameHandler != null)
                {
                    gameHandler.OnReceiveBetRound(remainTime, serverTime);
                }
                return;
            }
        }

        private void OnReceivePlayerBet(JSONNode jsonResult)
        {
            var type = jsonResult[1].AsInt;
            var amount = jsonResult[2].AsInt;

            JSONArray areaBetArray = jsonResult[3].AsArray;
            // Both per-area arrays have a fixed length of 5 and are filled from index 0; missing
            // entries stay 0, and a server array longer than five would throw
            // IndexOutOfRangeException.
            var areaBetList = new int[5];
            if (areaBetArray != null)
            {
                for (int i = 0; i < areaBetArray.Count; i++)
                {
                    areaBetList[i] = areaBetArray[i].AsInt;
                }
            }

            var playerBalance = jsonResult[4].AsArray[0].AsInt;
            // The bonus is read as an int and then widened to double, so any fractional part in
            // the JSON is not kept.
            double bonusBalance = jsonResult[5].AsArray[0].AsInt;
            JSONArray areaTotalBetArray = jsonResult[5].AsArray[1].AsArray;
            var areaTotalBetList = new int[5];
            for (int i = 0; i < areaTotalBetArray.Count; i++)
            {
                areaTotalBetList[i] = areaTotalBetArray[i].AsInt;
            }

            if (gameHandler != null)
            {
                gameHandler.OnReceivePlayerBet(type, amount, areaBetList, playerBalance, bonusBalance, areaTotalBetList);
            }
        }

        private void OnReceiveTablePlayerSit(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult.AsArray;
            Baccarat_GamePlayerData playerData = new Baccarat_GamePlayerData();
            playerData.InitGamePlayerData2(eventData);
            if (gameHandler != null)
            {
                gameHandler.OnReceiveTablePlayerSit(playerData);
            }
        }

        /// <summary>
        /// Element 0 holds the round result, the big road cards at [2], two counters at [3] and the
        /// player/banker cards at [4]; element 1 holds per-player results and element 2 the chips
        /// won.
        /// </summary>
        private void OnReceiveShowHand(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult.AsArray[0].AsArray;
            JSONArray playerEventData = jsonResult.AsArray[1].AsArray;
            var chipWon = jsonResult.AsArray[2].AsInt;

            Baccarat_ShowHandData result = new Baccarat_ShowHandData();

            result.InitResult(eventData);

            JSONArray cards = eventData[2].AsArray;
            var bigRoadArray = new int[cards.Count];

            for (int i = 0; i < cards.Count; i++)
            {
                bigRoadArray[i] = cards[i].AsInt;
            }


            // These two values from eventData[3] are passed with the card array to build the
            // current big-road entry.
            int namcao = eventData[3].AsArray[0].AsInt;
            int cao = eventData[3].AsArray[1].AsInt;

            Baccarat_CardHistoryData currentBigRoad = new Baccarat_CardHistoryData();
            currentBigRoad.InitCurrentBaccarat_HistoryData(bigRoadArray, namcao, cao);

            List<int> playerCards = new List<int>();
            List<int> bankerCards = new List<int>();

            JSONArray playerCardsArr = eventData[4].AsArray[0].AsArray;
            JSONArray bankerCardsArr = eventData[4].AsArray[1].AsArray;

            for (int i = 0; i < playerCardsArr.Count; i++)
            {
                playerCards.Add((int)playerCardsArr[i]);
            }
            for (int i = 0; i < bankerCardsArr.Count; i++)
            {
                bankerCards.Add((int)bankerCardsArr[i]);
            }

            List<Baccarat_GamePlayerResultData> playerResult = new List<Baccarat_GamePlayerResultData>();
            if (playerEventData != null)
            {
                for (int i = 0; i < playerEventData.Count; i++)
                {
                    // Entries whose [1] is -1 are skipped, so only players with a real result
                    // reach the controller.
                    if (playerEventData[i][1].AsInt != -1)
                    {
                        Baccarat_GamePlayerResultData data = new Baccarat_GamePlayerResultData();
                        data.InitPlayerResult(playerEventData[i]);
                        playerResult.Add(data);
                    }
                }
            }

            if (gameHandler != null)
            {
                gameHandler.OnReceiveShowHand(result, playerResult, currentBigRoad, playerCards, bankerCards, chipWon);
            }
        }

        private void OnReceiveMessage(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult.AsArray;
            if (gameHandler != null)
            {
                // Unlike the string casts used elsewhere, ToString gives the node's JSON text, so
                // a string value arrives with its quotes and escapes.
                gameHandler.OnReceiveMessage(eventData[1].ToString());
            }
        }

        private void OnReceivePlayerSitOut(JSONNode jsonResult)
        {
            JSONArray eventData = jsonResult.AsArray;
            var userId = (int)eventData[0];
            if (gameHandler != null)
            {
                gameHandler.OnReceivePlayerSitOut(userId);
            }
        }

        private void OnReceivePlayerLeave(JSONNode jsonResult)
        {
        }

        /// <summary>
        /// Requests mirror the incoming scheme: the first argument is the id group ("1" lobby, "2"
        /// game) and the second the actionId.
        /// </summary>
        public void OnRequestJoinTable(int tableId)
        {
            SendSocketRequestData("1", "1", tableId.ToString());
        }

        public void OnRequestTableList()
        {
            SendSocketRequestData("1", "2");
        }

        public void OnRequestBet(int [] betArray)
        {
            // All four bet requests use game actionId "6"; the trailing one-element array picks
            // the operation, 0 here, with 1, 2 and 3 sent by confirm, rebet and clear, which carry
            // no bet array.
            SendSocketRequestData("2", "6", betArray, new int[] { 0 });
        }

        public void OnRequestReBet()
        {
            SendSocketRequestData("2", "6", null, new int[] { 2 });
        }

        public void OnRequestConfirmBet()
        {
            SendSocketRequestData("2", "6", null, new int[] { 1 });
        }

        public void OnRequestClearBet()
        {
            SendSocketRequestData("2", "6", null, new int[] { 3 });
        }

        public void OnRequestSendMessage(string message)
        {
            SendSocketRequestData("2", "7", message);
        }

        public void OnRequestLeaveTable()
        {
            SendSocketRequestData("2", "4");
        }

        public override void OnSuspend()
        {
            Debug.Log("Suspend");
        }

        /// <summary>
        /// Only the lobby controller displays the round-trip time; the game controller is not told.
        /// </summary>
        protected void UpdateConnectionRespondTime(double range)
        {
            if (lobbyHandler != null)
            {
                lobbyHandler.OnUpdateServerRespondTime(range);
            }
        }

        protected void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            isConnected = false;
            // Equals(null) is used instead of ==; when a connector is a UnityEngine.Object, that
            // override reports a destroyed object as equal to null, so such connectors are
            // skipped.
            foreach (IConnector connector in connectorList)
            {
                if (!connector.Equals(null))
                {
                    Debug.Log("<color=orange>We're going to disconnect</color>");
                    connector.OnConnectionClosed(type, gameState);
                }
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
        }

        public override void OnLoginFailed(GSConnectionErrorType typeId)
        {
            Debug.Log("<color=cyan>On Login Failed</color>");
            if (gameHandler != null)
            {
                gameHandler.OnLoginFailed();
            }
        }

        public override void OnConnectingSocket()
        {
            Debug.Log("<color=cyan>On Connecting Socket</color>");
        }

        public override void OnReconnecting()
        {
            // Ping-pong is turned off while reconnecting and turned back on in OnVerifySuccess.
            DisablePingPong();
            Debug.Log("<color=cyan>On Reconnecting</color>");
        }

        public override void OnRequestReconnect()
        {
            Debug.Log("<color=cyan>On Request Reconnect</color>");
            // Asks GameImpl for a new token before notifying the controllers, so the reconnect can
            // use fresh credentials.
            GameObject.FindObjectOfType<GameImpl>().RequestNewToken();
            if (lobbyHandler != null)
            {
                lobbyHandler.OnRequestReconnect();
            }
            if (gameHandler != null)
            {
                gameHandler.OnRequestReconnect();
            }
        }

        public override void OnVerifying()
        {
            Debug.Log("<color=cyan>On Verifying</color>");
        }

        public override void OnConnectSocketFailed()
        {
            Debug.Log("<color=cyan>On Connect Socket Fail</color>");
            if (lobbyHandler != null)
            {
                lobbyHandler.OnConnectSocketFailed();
            }
            if (gameHandler != null)
            {
                gameHandler.OnConnectSocketFailed();
            }
        }

        public override void OnVerifyFailed()
        {
            Debug.Log("<color=cyan>On Verify Fail</color>");
            string Message = "Netty -1";
            if (lobbyHandler != null)
            {
                lobbyHandler.OnVerifyFailed(Message);
            }
            if (gameHandler != null)
            {
                gameHandler.OnVerifyFailed(Message);
            }
        }

        public override void OnConnectSocketSuccess()
        {
            Debug.Log("<color=cyan>On Connect Socket Success</color>");
        }

        public override void OnVerifySuccess()
        {
            // A successful verification is reported to both controllers as a reconnect success,
            // after ping-pong has been enabled again.
            EnabledPingPong();
            Debug.Log("<color=cyan>On Verify Success</color>");
            if (lobbyHandler != null)
            {
                lobbyHandler.OnReconnectSuccess();
            }
            if (gameHandler != null)
            {
                gameHandler.OnReconnectSuccess();
            }
        }

        public override void OnReconnectFail()
        {
            Debug.Log("<color=cyan>On Reconnect Fail</color>");
            if (gameHandler != null)
            {
                gameHandler.OnReconnectFail();
            }
        }

        public override void OnDisconnect(GSConnectionErrorType typeId)
        {
            // Ping-pong stops before the connectors are told, so no pong arrives after they have
            // treated the connection as closed.
            DisablePingPong();
            OnConnectionClosed(typeId, GSGameState.Disconnected);
            Debug.Log("<color=cyan>On Disconnect</color>");
        }

        public override void OnReconnectSuccess()
        {
            Debug.Log("<color=cyan>On Reconnect Success</color>");
            if (gameHandler != null)
            {
                gameHandler.OnReconnectSuccess();
            }
        }

        /// <summary>
        /// Disconnects before destroying the GameObject, so the socket is not left open after this
        /// manager is gone.
        /// </summary>
        public void CleanUp()
        {
            Debug.Log("Clean up");
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
            GameObject.Destroy(this.gameObject);
        }

        public void OnRequestLogout()
        {
            ForceDisconnect();
        }

        /// <summary>
        /// Ends the socket session as a user-initiated disconnect without destroying this object,
        /// unlike CleanUp.
        /// </summary>
        public void ForceDisconnect()
        {
            socketManager.Disconnect(GSConnectionErrorType.USER_INITIATE_DISCONNECT);
        }
    }

}
