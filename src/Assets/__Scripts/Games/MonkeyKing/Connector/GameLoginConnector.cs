/*
 * Builds the game login call for the base connector. SetGameData fills the request, and
 * InitParameters turns it into the JSON body of a POST to the fixed url.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    // The operator's game login: the lobby token for this arcade game; the reply's gameLogin.gameToken
    // is the ticket for the game service at gameLogin.url.
    public class GameLoginConnector : BaseConnector
    {
        [System.Serializable]
        public class Request
        {
            public string token;
            public string gameId;
            public string opId;
            public int clientType;
        }

        private Request request;

        public GameLoginConnector() : base(null)
        {
        }

        /// <summary>
        /// Call this before InitParameters so the body holds these values. Each call replaces the
        /// whole request.
        /// </summary>
        public void SetGameData(string token, string gameId, string opId, int clientType)
        {
            request = new Request();
            request.token = token;
            request.gameId = gameId;
            request.opId = opId;
            request.clientType = clientType;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return "https://lobby.example/mobilelobbyws.svc/gamelogin";
        }

        public override string InitParameters()
        {
            // JsonUtility writes the public fields of Request by name: token, gameId, opId and
            // clientType.
            return JsonUtility.ToJson(request);
        }
    }
}
