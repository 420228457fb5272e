/*
 * Posts a request to create a short login on the lobby service. The caller supplies RequestData
 * through SetRequest, which must run before InitParameters because InitParameters writes into that
 * object. Before serializing, InitParameters overwrites token with the current lobby token and
 * appKey with the current app key, so only username keeps the caller's value.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.Log;
using Shell.Data;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.LobbyService
{
    public class PlayerSecondaryLoginConnector : LobbyServiceConnectionManager
    {

        RequestData requestData;

        /// <summary>
        /// Marked serializable so JsonUtility writes username, token and appKey as JSON keys.
        /// </summary>
        [System.Serializable]
        public class RequestData
        {
            public string username;
            public string token;
            public string appKey;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return DataManager.Instance.serviceManager.lobbyServiceUrl + DataManager.Instance.serviceManager.lobbyServiceApiDict[DataManager.GameServicesManager.LobbyServiceAPI.createShortLogin];
        }

        public override string InitParameters()
        {
            // These writes go into the caller's own RequestData instance, so the caller sees the
            // token and app key set here too.
            requestData.token = LobbyServiceToken;
            requestData.appKey = Configuration.Instance.CurrentAppKeyString;
            return JsonUtility.ToJson(requestData);
        }

        public void SetRequest(RequestData data)
        {
            requestData = data;
        }
    }
}
