/*
 * Posts version, arcade, token and player time to the service's game route. SetParam stores the
 * payload object and InitParameters serializes its public fields with JsonUtility, so SetParam
 * must be called before the body is built.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class GameConnector : BaseConnector
    {
        public class Request
        {
            public string Version;
            public string ArcadeID;
            public string TokenID;
            public long PlayerTime;
        }

        private object request;

        public GameConnector() : base(null)
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return MonkeyKingConnectionManager.ServiceUrl + "game";
        }

        public override string InitParameters()
        {
            var param = JsonUtility.ToJson(request);
            return param;
        }
        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
