/*
 * Logs the player out of the lobby service with a GET whose URL ends in "?t=" and the current
 * token. InitParameters returns an empty body, so the request data travels only in the URL.
 */
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerLogoutConnector : LobbyServiceConnectionManager
    {
        private object request;
        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.logout] + AppendToken();
        }

        public override string InitParameters()
        {
            return "";
        }

        string AppendToken()
        {
            // The token is read from DataManager when the URL is built, not when the connector is
            // created.
            return "?t=" + LobbyServiceToken;
        }

        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
