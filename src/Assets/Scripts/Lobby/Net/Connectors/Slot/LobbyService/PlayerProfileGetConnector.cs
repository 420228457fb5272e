/*
 * Fetches the profile with a GET that carries the token, opId and client type in the query string.
 * Resolve then copies the reply's display name and personal message into a PlayerData.
 */
using DrataVik.StarterPack.Net;
using SimpleJSON;
using ValbeTia.Lobby.Model;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby
{
    /// <summary>Reads the player's profile (the lobby service's player info) into the player's data.</summary>
    public class PlayerProfileGetConnector : LobbyServiceConnectionManager
    {
        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
        }

        /// <summary>
        /// Typed as Request because GetUrl reads its fields; SetParam must run before GetUrl.
        /// </summary>
        private Request request;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            // E.g. token "a", opId "b" and clientType "c" add "?t=a&op=b&ct=c"; the values are
            // inserted as they are.
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.playerinfo]
                + string.Format("?t={0}&op={1}&ct={2}", request.token, request.opId, request.clientType);
        }

        public override string InitParameters()
        {
            // Empty because this GET carries everything in the URL.
            return "";
        }

        public void SetParam(Request request)
        {
            this.request = request;
        }

        /// <summary>
        /// Only the reply's player object is read; a field missing from it leaves the matching
        /// PlayerData value as it was.
        /// </summary>
        public void Resolve(string response, PlayerData playerData)
        {
            JSONNode player = JSON.Parse(response)["player"];
            if (player["displayName"] != null)
            {
                playerData.displayName = player["displayName"];
            }
            if (player["personalMsg"] != null)
            {
                playerData.personalMessage = player["personalMsg"];
            }
        }
    }
}
