/*
 * Runs one arcade session as a Unity component: it logs in, asks the server for a round, counts
 * down the betting time, fetches the result and announces each stage through events. Requests go
 * out through a MonkeyKingConnectionManager. Replies come back into OnRequestSuccess or
 * OnRequestFailed, which route by connector class name to a resolver. The resolver copies reply
 * fields into the shared gameData and moves the state on. In normal mode a SequentialWorker queues
 * login and then GetGame, and the second task starts only when the login branch calls NextTask.
 * Status 200 means success, 201 from the game request and 702 from the result request retry after
 * one second, and other codes go to onErrorOccur.
 */
using Shell.Stucture;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using ValbeTia.SlotMachine;
using System;
using Shell.Data;
using Integrate;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// Implementing IRequester lets each connector report back here with its own class name as the
    /// connector id.
    /// </summary>
    public class MonkeyKingGameController : MonoBehaviour, IRequester
    {
        #region Serializable Classes
        /// <summary>
        /// JsonUtility fills these classes by matching field names to JSON keys exactly. A key that
        /// is missing leaves the field at its default.
        /// </summary>
        [System.Serializable]
        public class GameResponse
        {
            public int RoundID;
            public int BetEndTime;
            public List<GameData.BetIconData> PayoutList;
            public List<GameData.SideBetData> SideBet;
            public List<GameData.HistoryData> HistoryList;
        }

        [System.Serializable]
        public class BetHistoryResponse
        {
            /// <summary>
            /// Only BetHistory is read from this response.
            /// </summary>
            public int TokenID;
            public int Status;
            public List<GameData.BetHistoryData> BetHistory;
        }

        [System.Serializable]
        public class ResultResponse
        {
            /// <summary>
            /// SideBet is kept as a string, while the player's own side bet comes as an int. All of
            /// these fields are copied one by one into gameData.
            /// </summary>
            public List<GameData.ResultIconListData> IconList;
            public List<GameData.ResultPlayerWinData> PlayerWin;
            public string SideBet;
            public int    PlayerSideBet;
            public int[] BonusIcon;
            public int BonusType;
            public int BonusWin;
            public int Balance;
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Listeners receive the whole gameData, so they read whatever the resolver stored just
        /// before the call.
        /// </summary>
        public delegate void OnStateChanged(MonkeyKingGameState state, GameData gameData);
        public delegate void OnTimerTick(int second);
        public delegate void OnStatementReady(List<GameData.BetHistoryData> betHistoryDataList);
        public delegate void OnGameDataUpdate(GameData gameData);
        /// <summary>
        /// isDisplay tells the listener whether to show the error. Every caller in this class
        /// passes true.
        /// </summary>
        public delegate void OnErrorOccur(int status, bool isDisplay);
        public delegate void OnShowBonusWording();
        public delegate void OnBetSuccess(double balance);
        #endregion

        #region Events
        public event OnStateChanged   onStateChanged;
        public event OnTimerTick      onTimerTick;
        public event OnStatementReady onStatementReady;
        public event OnGameDataUpdate onPlayerDataUpdate;
        public event OnErrorOccur     onErrorOccur;
        public event OnShowBonusWording onShowBonusWording;
        public event OnBetSuccess     onBetSuccess;
        #endregion

        [Header("Test Login")]
        public MkAccount gameAccount;
        /// <summary>
        /// This is read only when the launcher supplies no login token, and gameAccount picks the
        /// entry.
        /// </summary>
        public Dictionary<MkAccount, string> mkTestAccountDictionary = new Dictionary<MkAccount, string>()
        {
            {MkAccount.Account1, "<TEST_TICKET_1>"},
            {MkAccount.Account2, "<TEST_TICKET_2>"},
            {MkAccount.Account3, "<TEST_TICKET_3>"},
            {MkAccount.Account4, "<TEST_TICKET_4>" }
        };

        /// <summary>
        /// Awake uses this to choose between the networked login sequence and an offline
        /// battle-scene test.
        /// </summary>
        [SerializeField]
        private Mode gameMode;

        [Header("BattleScene Test")]
        [SerializeField] private BonusType testBonusType = BonusType.SpiderDemon_SpecialBonus101;
        [SerializeField] private bool      wukongWin;

        [Space(10f)]
        public GameData gameData;

        [Tooltip("Ticket from the Lobby?")]
        [SerializeField]    private string      ticketForLogin;
        private             MonkeyKingConnectionManager     connectionManager;
        private             SequentialWorker sequentialWorker;
        /// <summary>
        /// This holds the last state announced, so Waiting and Result are not announced twice in a
        /// row.
        /// </summary>
        private             MonkeyKingGameState currentGameState;

        public void Awake()
        {
            // Both objects must exist before any task runs, because the tasks and the response
            // handlers use them.
            connectionManager = new MonkeyKingConnectionManager(this);
            sequentialWorker = new SequentialWorker();

            switch (gameMode)
            {
                case Mode.Normal:
                    // The order of the tasks matters. GetGame needs the token that the login reply
                    // stores in gameData.
                    sequentialWorker.AddTask(DoLogin);
                    sequentialWorker.AddTask(GetGame);
                    sequentialWorker.StartTask();
                    break;

                case Mode.TestBattle:
                    // Each bonus icon id is the bonus type value plus 100, so a type whose value
                    // is 5 gives the icons {105, 105}.
                    gameData.resultBonusIcon   = new int[] { (int)testBonusType + 100, (int)testBonusType + 100 };
                    gameData.resultBonusType   = (int)testBonusType;
                    gameData.resultBonusWin    = wukongWin ? 1 : 0;
                    // No request is sent in this mode, so Start announces Result straight away
                    // with the test data.
                    currentGameState           = MonkeyKingGameState.Result;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Start runs after Awake, so listeners that subscribed in their own Awake receive the
        /// first state here.
        /// </summary>
        private void Start()
        {
            if (onStateChanged != null)
            {
                onStateChanged(currentGameState, gameData);
            }
        }

        /*go through game login*/
        private void DoGameLogin()
        {
            // A player who came through the lobby must swap the lobby token for a game ticket
            // first, and the resolver then advances the worker. Otherwise the worker moves to the
            // next task at once.
            if (DataManager.hasGoneThroughGameLobby)
            {
                connectionManager.OpGameLogin();
                return;
            }

            sequentialWorker.NextTask();
        }

        private void DoLogin()
        {
            ticketForLogin = AdaptiveGameManager.Instance.LoginGameToken;
            // The static service URL is set before Login is sent.
            MonkeyKingConnectionManager.ServiceUrl = AdaptiveGameManager.Instance.LoginGameUrl;

            // With no launcher token, a ticket from the test account table is used and a warning
            // is logged.
            if (string.IsNullOrEmpty(ticketForLogin))
            {
                Debug.LogWarning("<color=red>Hardcoded Test Account</color> was used for MonkeyKing game login.");
                ticketForLogin = mkTestAccountDictionary[gameAccount];
            }

            connectionManager.Login(ticketForLogin);
        }

        // -- START OF IREQUEST INSTANCE --
        public void GetGame()
        {
            // This sends the server time from the last reply as the player time.
            connectionManager.GetGame(gameData.tokenId, gameData.serverTime);
        }

        public void PlaceBet(List<GameData.BetIconData> betIconList, List<GameData.SideBetData> sideBetList)
        {
            // Bets go into the round id taken from the last successful game reply.
            connectionManager.PlaceBet(gameData.tokenId, gameData.roundId, betIconList, sideBetList);
        }

        public void GetResult()
        {
            connectionManager.GetResult(gameData.tokenId, gameData.roundId);
        }

        public void GetStatement()
        {
            connectionManager.GetStatement(gameData.tokenId);
        }
        // -- END OF IREQUESTER INSTANCE --

        public void DoShowBonusWording()
        {
            if(onShowBonusWording != null)
            {
                onShowBonusWording();
            }
        }

        public void DoOnErrorOccur(int status, bool isDisplay)
        {
            // Any status whose decimal text starts with 2, and 702, is dropped. For example, 404
            // is forwarded, while 201 and 2500 are not. Nothing happens when no listener is
            // attached.
            if (onErrorOccur != null && !status.ToString().StartsWith("2") && status != 702)
            {
                onErrorOccur(status, isDisplay);
                return;
            }
        }

        // -- START OF IREQUESTER HANDLER --
        public void OnRequestSuccess(string response, string connectorId)
        {
            // Every reply first updates serverTime, playerTime and serverResponseStatus before the
            // connector-specific resolver runs.
            JSONNode rootNode                   = JSON.Parse(response);
            string   gameTokenId                = rootNode["TokenID"];

            gameData.serverTime          = (long)rootNode["ServerTime"].AsDouble;

            // playerTime is the local UTC time in whole seconds since 1970, cut down to an int.
            int      epochTime          = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
            gameData.playerTime         = epochTime;
            gameData.serverResponseStatus = rootNode["Status"].AsInt;

            // The token is replaced only when the reply carries a value other than "-1", so
            // replies without a TokenID keep the current token.
            if (gameTokenId != "-1" && gameTokenId != null)
            {
                gameData.tokenId = gameTokenId;
            }

            // This keeps the text after the last dot, so "ValbeTia.Arcade.MonkeyKing.BetConnector"
            // becomes "BetConnector". An id with no dot gives LastIndexOf -1 and stays whole.
            connectorId = connectorId.Substring(connectorId.LastIndexOf(".", StringComparison.Ordinal) + 1);
            switch (connectorId)
            {
                case "GameLoginConnector"       : ResolvePlayerGameLoginConnector(response);   break;
                case "LoginConnector":
                    Debug.Log("yay, we have this response from login connector");
                    ResolveLoginConnector(response);
                    // -- Work here if you want to add more request and response after Login
                    sequentialWorker.NextTask();
                    break;
                case "GameConnector"            : ResolveGameConnector(response);               break;
                case "ResultConnector"          : ResolveResultConnector(response);             break;
                case "StatementConnector"       : ResolveStatementConnector(response);          break;
                case "BetConnector"             : ResolveBetConnector(response);                break;
                default: Debug.LogWarning("unable to find a matching processor for id:" + connectorId); break;
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            Debug.Log("Connection Error: " + message);

            // Failures use the same status filter as DoOnErrorOccur, and their errors are always
            // marked for display.
            if (onErrorOccur != null && !code.ToString().StartsWith("2") && code != 702)
            {
                onErrorOccur(code, true);
                return;
            }
        }
        // -- END OF IREQUESTER HANDLER --


        #region To Game Controller
        public void DoStateWaiting()
        {
            // With no listener attached, the state is left unchanged.
            if (onStateChanged != null && currentGameState != MonkeyKingGameState.Waiting)
            {
                currentGameState = MonkeyKingGameState.Waiting;
                onStateChanged(MonkeyKingGameState.Waiting, gameData);
            }
        }

        private void DoStateReady()
        {
            // gameData.Reset runs after ResolveGameConnector has filled the new round's fields and
            // before Ready is announced.
            Reset();

            if (onStateChanged != null)
            {
                onStateChanged(MonkeyKingGameState.Ready, gameData);
                currentGameState = MonkeyKingGameState.Ready;
                // The countdown, and so the result request at its end, starts only when a listener
                // is attached.
                StartCoroutine(DoTimerToGetResult(gameData.betRemainTime));
            }

            // The bet history is refreshed at the start of every round.
            connectionManager.GetStatement(gameData.tokenId);
        }

        /*Counts down the remaining bet time, ticking once a second,
         *then signals the end of the bet period with -1 and requests the result of the round*/
        private IEnumerator DoTimerToGetResult(int tempTime)
        {
            do
            {
                onTimerTick(tempTime);
                tempTime -= 1;
                yield return new WaitForSecondsRealtime(1f); // WaitForSeconds not working cause of time scale
            }
            while (tempTime >= 0);

            onTimerTick(-1);
            connectionManager.GetResult(gameData.tokenId, gameData.roundId);
        }

        private void DoStateResult()
        {
            // This announces Result only on a change, so a repeated result reply does not fire the
            // event again.
            if (onStateChanged != null && currentGameState != MonkeyKingGameState.Result)
            {
                onStateChanged(MonkeyKingGameState.Result, gameData);
                currentGameState = MonkeyKingGameState.Result;
            }
        }

        private void Reset()
        {
            gameData.Reset();
        }
        #endregion


        #region RESOLVERS
        private void ResolvePlayerGameLoginConnector(string response) 
        {
            Debug.Log("we have the response from the game login..");
            // -- Got an exception here by using JSonUtility.FromJson
            JSONNode rootNode                   = SimpleJSON.JSON.Parse(response);
            // The ticket and service URL are nested under "gameLogin". The URL arrives escaped and
            // is unescaped before it is stored.
            ticketForLogin                      = rootNode["gameLogin"]["gameToken"];
            MonkeyKingConnectionManager.ServiceUrl = UnityEngine.WWW.UnEscapeURL(rootNode["gameLogin"]["url"]);

            // -- Move to the next task
            sequentialWorker.NextTask();
        }

        private void ResolveLoginConnector(string response)
        {
            JSONNode rootNode                   = SimpleJSON.JSON.Parse(response);
            gameData.playerName                 = rootNode["PlayerName"];
            gameData.balance                    = rootNode["Balance"].AsDouble;
            gameData.currency                   = rootNode["Currency"];
            gameData.exchangeRate               = rootNode["ExchangeRate"];
            gameData.serverResponseStatus       = rootNode["Status"].AsInt;

            // An error status reports the error and stops here. Otherwise the player is put in
            // Waiting and the bet history is fetched.
            if (onErrorOccur != null && !gameData.serverResponseStatus.ToString().StartsWith("2") && gameData.serverResponseStatus != 702)
            {
                onErrorOccur(gameData.serverResponseStatus, true);
                return;
            }

            onStateChanged(MonkeyKingGameState.Waiting, gameData);
            currentGameState = MonkeyKingGameState.Waiting;
            connectionManager.GetStatement(gameData.tokenId);
        }

        private void ResolveGameConnector(string response)
        {
            JSONNode rootNode                   = SimpleJSON.JSON.Parse(response);
            int status                   = rootNode["Status"].AsInt;

            // -- Game server not ready yet: ask again in a second and wait meanwhile
            if (status == 201)
            { 
                Debug.Log ("<color=red>Waiting</color>-pending game server ready. Retry in 1s");
                // The retry is tied to this gameObject and resends the playerTime that
                // OnRequestSuccess stored.
                LeanTween.delayedCall(gameObject, 1f, () => { connectionManager.GetGame(gameData.tokenId, gameData.playerTime); });

                if (currentGameState != MonkeyKingGameState.Result)
                {
                    DoStateWaiting();
                }
            }

            else if (status == 200)
            {
                // The typed lists come from JsonUtility, but RemainTime is read with SimpleJSON
                // because GameResponse has no field for it.
                GameResponse gameDataObj            = JsonUtility.FromJson<GameResponse>(response);
                gameData.betRemainTime              = rootNode["RemainTime"].AsInt;
                gameData.roundId                    = gameDataObj.RoundID;
                gameData.historyList                = gameDataObj.HistoryList;
                gameData.payoutList                 = gameDataObj.PayoutList;
                gameData.sideBetList                = gameDataObj.SideBet;

                DoStateReady();
            }

            else
            {
                // Any status other than 200 or 201 lands here and passes through the usual error
                // filter.
                gameData.serverResponseStatus       = rootNode["Status"].AsInt;

                if (onErrorOccur != null && !gameData.serverResponseStatus.ToString().StartsWith("2") && gameData.serverResponseStatus != 702)
                {
                    onErrorOccur(gameData.serverResponseStatus, true);
                    return;
                }
            }
        }

        private void ResolveStatementConnector(string response)
        {
            // The parsed bet history goes to every onStatementReady listener.
            BetHistoryResponse history          = JsonUtility.FromJson<BetHistoryResponse>(response);
            Debug.Log("<color=cyan>Statement Data available</color>");

            if (onStatementReady != null)
            {
                onStatementReady(history.BetHistory);
            }
            Debug.Log("on statement ready triggered");
        }

        public void DoPlayerDataUpdate(GameData _gameData)
        {
            if(onPlayerDataUpdate != null)
            {
                onPlayerDataUpdate(gameData);
            }
        }

        private void ResolveBetConnector(string response)
        {
            JSONNode rootNode                   = SimpleJSON.JSON.Parse(response);
            int status                          = rootNode["Status"].AsInt;

            // On success the new balance is stored and sent to listeners.
            if (status == 200)
            {
                gameData.balance                = rootNode["Balance"].AsDouble;

                Debug.Log("<color=yellow>Bet Success</color>");
                
                if (onBetSuccess != null)
                {
                    Debug.Log("<color=yellow>Update on - Bet Success</color>");
                    onBetSuccess(gameData.balance);
                }
            }
            else
            {
                // Any status other than 200 is reported without the 2xx or 702 filter used by the
                // other resolvers.
                gameData.serverResponseStatus   = status;

                if (onErrorOccur != null)
                {
                    onErrorOccur(gameData.serverResponseStatus, true);
                }
            }
        }

        private void ResolveResultConnector(string response)
        {
            JSONNode rootNode                   = SimpleJSON.JSON.Parse(response);
            int status                          = rootNode["Status"].AsInt;
            ResultResponse gameDataResult;

            // 702 means the result is not ready yet. The request is resent every second until
            // another status comes back.
            if (status == 702)
            {
                Debug.Log("<color=red>Retrive Result</color>-pending result server ready. Retry in 1s");

                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    connectionManager.GetResult(gameData.tokenId, gameData.roundId);
                });
            }
            else if (status == 200)
            {
                Debug.Log ("<color=orange>Displaying Result</color>-Showing results.");
                gameDataResult                  = JsonUtility.FromJson<ResultResponse>(response);

                // This reads the first icon, so an empty or missing IconList throws before any
                // result field is copied.
                Debug.Log("our value here: " + "Icon: " + gameDataResult.IconList[0].Icon + " " + "Position: " + gameDataResult.IconList[0].Position);
                gameData.resultIconList         = gameDataResult.IconList;
                gameData.resultPlayerWin        = gameDataResult.PlayerWin;
                gameData.resultSideBet          = gameDataResult.SideBet;
                gameData.resultPlayerSideBet    = gameDataResult.PlayerSideBet;
                gameData.resultBonusIcon        = gameDataResult.BonusIcon;
                gameData.resultBonusType        = gameDataResult.BonusType;
                // The balance in the result replaces the balance stored after the bet.
                gameData.balance                = gameDataResult.Balance;
                gameData.resultBonusWin         = gameDataResult.BonusWin;

                DoStateResult();
            }
            else
            {
                gameData.serverResponseStatus   = rootNode["Status"].AsInt;

                // Here the status is neither 200 nor 702, and other 2xx codes are still dropped by
                // the filter.
                if (onErrorOccur != null && !gameData.serverResponseStatus.ToString().StartsWith("2") && gameData.serverResponseStatus != 702)
                {
                    onErrorOccur(gameData.serverResponseStatus, true);
                    return;
                }
            }
        }
        #endregion
    }
}
