/*
 * Sends every server request of the arcade game and returns nothing itself. Each public method
 * creates a new connector, sets the game controller as its requester, and fills a request with the
 * fixed version, the arcade id and the caller's token or round. It then starts the connector's
 * Connect coroutine on that controller. Replies come back through the controller's IRequester
 * callbacks, so the controller chooses what to send next. Each connector field holds only the
 * latest instance of its kind. A new call replaces it, but a coroutine that is already running on
 * the controller keeps running.
 */
using DrataVik.StarterPack.Net;
using Shell.Data;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingConnectionManager
    {
        private static string _serviceUrl;
        /// <summary>
        /// The field is static, so every instance shares it. The controller overwrites it during
        /// login. A null or empty value falls back to the built-in default on the next read, so
        /// assigning an empty string restores that default.
        /// </summary>
        public static string ServiceUrl
        {
            get {
                if (string.IsNullOrEmpty(_serviceUrl))
                    _serviceUrl = "http://arcade-api.example/ArcApi/api/";
				return _serviceUrl;
            }
            set { _serviceUrl = value; }
        }

        /// <summary>
        /// Connector coroutines need a MonoBehaviour to run on, and this controller also receives
        /// each connector's success or failure callback.
        /// </summary>
        private MonkeyKingGameController monkeyKingGameController;
        private LoginConnector           loginConnector;
        private GameConnector            gameConnector;
        private BetConnector             betConnector;
        private ResultConnector          resultConnector;
        private StatementConnector       statementConnector;
        private GameLoginConnector       playerGameLoginConnector;

        /// <summary>
        /// These are copied into every request built below. The game login uses only the arcade id,
        /// which it passes through SetGameData.
        /// </summary>
        private const string             Version        = "1.0.0";
        private const string             ArcadeID       = "AC001";


        public MonkeyKingConnectionManager(MonkeyKingGameController controller)
        {
            monkeyKingGameController = controller;
        }

        /// <summary>
        /// This request takes the lobby token and operator id from the DataManager singleton and
        /// sends the configured client platform as an int. The controller reads a game ticket and a
        /// service URL from the reply.
        /// </summary>
        public void OpGameLogin()
        {
            playerGameLoginConnector = new GameLoginConnector();
            playerGameLoginConnector.SetRequester(monkeyKingGameController);
            playerGameLoginConnector.SetGameData(DataManager.Instance.lobbyToken, ArcadeID, DataManager.Instance.operatorId, (int)Shell.Data.Configuration.Instance.ClientPlatform);

            monkeyKingGameController.StartCoroutine(playerGameLoginConnector.Connect());
        }

        /// <summary>
        /// The ticket is sent as TicketID. The controller stores the TokenID from the reply, and
        /// later calls send that token.
        /// </summary>
        public void Login(string ticket)
        {
            loginConnector              = new LoginConnector();
            loginConnector.SetRequester(monkeyKingGameController);

            LoginConnector.Request requestData  = new LoginConnector.Request();
            requestData.Version                 = Version;
            requestData.ArcadeID                = ArcadeID;
            requestData.TicketID                = ticket;

            loginConnector.SetParam(requestData);
            monkeyKingGameController.StartCoroutine(loginConnector.Connect());
        }

        /// <summary>
        /// playerTime is sent as given. The controller passes the last server time on the first
        /// call and its local epoch seconds when it retries after status 201.
        /// </summary>
        public void GetGame(string token, long playerTime)
        {
            gameConnector                   = new GameConnector();
            gameConnector.SetRequester(monkeyKingGameController);

            GameConnector.Request requestData   = new GameConnector.Request();
            requestData.Version                 = Version;
            requestData.ArcadeID                = ArcadeID;
            requestData.TokenID                 = token;
            requestData.PlayerTime              = playerTime;

            gameConnector.SetParam(requestData);
            monkeyKingGameController.StartCoroutine(gameConnector.Connect());
        }

        /// <summary>
        /// This is the only request that sends ClientID, read from the configured platform each
        /// time a bet is placed. The round must be the one the last game reply returned.
        /// </summary>
        public void PlaceBet(string token, int round, List<GameData.BetIconData> betIconList, List<GameData.SideBetData> sideBetList)
        {
            int clientID                      = (int)Shell.Data.Configuration.Instance.ClientPlatform;
            betConnector                      = new BetConnector();
            betConnector.SetRequester(monkeyKingGameController);

            BetConnector.Request requestData  = new BetConnector.Request();
            requestData.Version               = Version;
            requestData.ArcadeID              = ArcadeID;
            requestData.TokenID               = token;
            requestData.ClientID              = clientID;
            requestData.RoundID               = round;
            requestData.BetIcon               = betIconList;
            requestData.SideBet               = sideBetList;

            betConnector.SetParam(requestData);
            monkeyKingGameController.StartCoroutine(betConnector.Connect());
        }

        /// <summary>
        /// The controller calls this when the bet countdown ends, and again once a second while the
        /// server answers 702.
        /// </summary>
        public void GetResult(string token, int round)
        {
            resultConnector                    = new ResultConnector();
            resultConnector.SetRequester(monkeyKingGameController);

            ResultConnector.Request requestData = new ResultConnector.Request();
            requestData.Version                = Version;
            requestData.ArcadeID               = ArcadeID;
            requestData.TokenID                = token;
            requestData.RoundID                = round;

            resultConnector.SetParam(requestData);
            monkeyKingGameController.StartCoroutine(resultConnector.Connect());
        }

        /// <summary>
        /// This fetches the player's bet history. The controller requests it after login and at the
        /// start of every ready round.
        /// </summary>
        public void GetStatement(string token)
        {
            statementConnector                      = new StatementConnector();
            statementConnector.SetRequester(monkeyKingGameController);

            StatementConnector.Request requestData  = new StatementConnector.Request();
            requestData.Version                     = Version;
            requestData.ArcadeID                    = ArcadeID;
            requestData.TokenID                     = token;

            statementConnector.SetParam(requestData);
            monkeyKingGameController.StartCoroutine(statementConnector.Connect());
        }
    }
}
