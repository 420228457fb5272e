/*
 * Connects a slot game launched from the lobby to its slot server. Awake finds the object tagged
 * GameMetadata, takes its IGameHelper and registers this game with it. OnInitialize and
 * OnNewTicketArrived each open a new OneSlotConnectionManager with the ticket and log in. Server
 * results come back through the virtual subscriber callbacks, which subclasses override, and
 * OnCleanup detaches from the connection.
 */
using System.Collections.Generic;
using DrataVik.Net;
using DrataVik.StarterPack;
using Integrate;
using UnityEngine;
using ValbeTia.Lobby.Model;

namespace DrataVik.Slot
{
    /// <summary>
    /// Base of a slot game that the lobby runs: hands itself to the lobby's game helper, logs in to the slot
    /// server with the ticket the helper initializes it with, and hands the login on to the game.
    /// </summary>
    public abstract class SlotMachineGame : MonoBehaviour, IGame, OneSlotConnectionManager.ISubsriber
    {
        [SerializeField]
        protected string protocolVersion;

        protected IGameHelper gameHelper;

        private OneSlotConnectionManager connectionManager;

        protected virtual void Awake()
        {
            GameObject metaData = GameObject.FindWithTag("GameMetadata");
            if (metaData == null)
            {
                // Without the metadata object, gameHelper stays null and no init is requested.
                Debug.LogError("missing gameHelper object in this scene");
                return;
            }

            gameHelper = metaData.GetComponent<IGameHelper>();
            // The helper is handed this game along with the game id read back from the lobby.
            gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
        }

        public virtual void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            Login(ticket);
        }

        public virtual void OnNewTicketArrived(int code, string ticket)
        {
            Login(ticket);
        }

        public virtual void OnLoginSuccess(string username, double balance, string response)
        {
        }

        public virtual void OnJackpotStatusReceived(JackpotData jackpotData, List<JackpotWinnerData> grandWinnerList, List<JackpotWinnerData> majorWinnerList, List<JackpotWinnerData> minorWinnerList, List<JackpotWinnerData> miniWinnerList)
        {
        }

        public virtual void OnFailed(int code, string message, string connectorId)
        {
            // Logged as connector id, code and message, then reported to the helper when one
            // exists.
            Debug.LogError(string.Format("{0} failed: {1} {2}", connectorId, code, message));
            if (gameHelper != null)
            {
                gameHelper.ReportError(code, message, gameHelper.GetGameIdFromLobby());
            }
        }

        public virtual void OnCleanup()
        {
            if (connectionManager != null)
            {
                // Detaches this game as subscriber and drops the reference, so the next Login
                // starts from a new manager.
                connectionManager.SetSubscriber(null);
                connectionManager = null;
            }
        }

        private void Login(string ticket)
        {
            // Each login builds a new manager from the game service URL, protocolVersion, the
            // ticket and the lobby game id, and subscribes to it before DoLogin.
            connectionManager = new OneSlotConnectionManager(this, AdaptiveGameManager.Instance.GetGameServiceUrl(), protocolVersion, ticket, gameHelper.GetGameIdFromLobby());
            connectionManager.SetSubscriber(this);
            connectionManager.DoLogin();
        }
    }
}
