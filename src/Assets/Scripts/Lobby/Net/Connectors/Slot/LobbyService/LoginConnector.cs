/*
 * Posts a JSON login body to the lobby service's login path. SetParam must store the body before
 * InitParameters serialises it.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.Net.LobbyService;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby
{
    /// <summary>The player's login to the lobby service; the answer carries the session token and the player.</summary>
    public class LoginConnector : LobbyServiceConnectionManager
    {
        public class PlayerLoginRequest
        {
            public string playerLoginId;
            public string playerPassword;
            public string appKey;
        }

        /// <summary>
        /// Typed as object, so any instance is accepted; JsonUtility writes the public fields of
        /// its actual type, e.g. a PlayerLoginRequest's id, password and app key.
        /// </summary>
        private object request;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // The path comes from the API dictionary under the login key; a dictionary without
            // that key throws.
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.login];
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
