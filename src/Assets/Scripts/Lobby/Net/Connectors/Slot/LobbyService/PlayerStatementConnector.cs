/*
 * Requests the player's statement from the lobby service with a body-less GET. The URL is the base
 * URL, the statement API path and a query with the current token and operator id, the same query
 * shape PlayerBalanceConnector uses.
 */
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;
using UnityEngine.Networking;
using ValbeTia.Net;
using UnityEngine;
using ValbeTia.DB;
using ValbeTia.Log;
using ValbeTia.Lobby.Model;
using Shell.Data;
using SimpleJSON;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerStatementConnector : LobbyServiceConnectionManager
    {
        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.statement] + AppendQueries();
        }

        public override string InitParameters()
        {
            return "";
        }

        private string AppendQueries()
        {
            // Example: token "abc" and operator 7 give "?t=abc&op=7"; the token comes from
            // DataManager at the time the URL is built.
            return string.Format("?t={0}&op={1}", LobbyServiceToken, DataManager.Instance.operatorId);
        }
    }
}
