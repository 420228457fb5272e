/*
 * Requests the player's balance from the lobby service with a body-less GET. The URL is the base
 * URL, the balance API path and a query carrying the current token and operator id.
 */
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;
using UnityEngine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerBalanceConnector : LobbyServiceConnectionManager
    {
        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.balance] + AppendQueries();
        }

        public override string InitParameters()
        {
            return "";
        }

        private string AppendQueries()
        {
            // Example: token "abc" and operator 7 give "?t=abc&op=7"; the token is read from
            // DataManager each time the URL is built.
            return string.Format("?t={0}&op={1}", LobbyServiceToken, DataManager.Instance.operatorId);
        }
    }
}
