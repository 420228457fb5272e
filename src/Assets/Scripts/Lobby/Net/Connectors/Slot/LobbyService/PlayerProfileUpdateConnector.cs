/*
 * Posts the new display name and personal message, together with token, opId and client type, as
 * JSON to the lobby service's profile path. SetParam stores the body beforehand.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby
{
    /// <summary>Saves the player's display name and personal message with the lobby service.</summary>
    public class PlayerProfileUpdateConnector : LobbyServiceConnectionManager
    {
        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
            public string displayName;
            public string personalMsg;
        }

        /// <summary>
        /// Any object is accepted; JsonUtility writes its runtime type's public fields, so a
        /// Request sends personalMsg under that name.
        /// </summary>
        private object request;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // The path is appended to the service URL with no separator in between.
            return DataManager.Instance.serviceManager.lobbyServiceUrl + "profile";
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
