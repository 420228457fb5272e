/*
 * Posts a cash-out request to the lobby service. The URL is the lobby service base URL plus the
 * path stored under cashOut in the API dictionary. The body is the object stored by SetParam,
 * serialized with JsonUtility when the request is built.
 */
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;
using UnityEngine;

namespace ValbeTia.Net.LobbyService
{
    public class CashOutConnector : LobbyServiceConnectionManager
    {
        private object request;
        /// <summary>
        /// One body shape with token, operator id and client type; SetParam takes it as a plain
        /// object, so its public fields become the JSON keys.
        /// </summary>
        public class Request
        {
            public string token;
            public string opId;
            public string clientType;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.cashOut];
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
