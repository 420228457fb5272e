/*
 * Sends a POST with a JSON body to the lobby service's favourite path. SetParam must supply the
 * body object first, because InitParameters serialises whatever was stored.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby
{
    /// <summary>Saves the player's favourite games ("id|id|...") with the lobby service.</summary>
    public class FavouriteUpdateConnector : LobbyServiceConnectionManager
    {
        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
            public string favourites;
        }

        /// <summary>
        /// Held as object; JsonUtility serialises the public fields of its runtime type, so a
        /// Request yields token, opId, clientType and favourites.
        /// </summary>
        private object request;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // The path is appended to the service URL with no separator in between.
            return DataManager.Instance.serviceManager.lobbyServiceUrl + "favourite";
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
