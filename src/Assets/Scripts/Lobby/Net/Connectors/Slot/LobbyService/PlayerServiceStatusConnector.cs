/*
 * Queries the lobby service status endpoint with a body-less GET. The query carries the client
 * platform as a number and the current app key, and no token.
 */
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;
using Shell.Data;
using UnityEngine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerServiceStatusConnector : LobbyServiceConnectionManager
    {
        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.status] + AppendQueries();
        }

        public override string InitParameters()
        {
            return "";
        }

        private string AppendQueries()
        {
            // Example: platform value 2 and app key "abc" give "?client=2&appkey=abc".
            return "?client=" + (int)Configuration.Instance.ClientPlatform + "&appkey=" + Configuration.Instance.CurrentAppKeyString;
        }
    }
}
