/*
 * Posts version, arcade and ticket IDs to the service's login route. SetParam keeps the payload
 * and InitParameters turns it into JSON through JsonUtility, so the request must be set before
 * parameters are built.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class LoginConnector : BaseConnector
    {
        public class Request
        {
            public string Version;
            public string ArcadeID;
            public string TicketID;
        }

        private object request;

        public LoginConnector() : base(null)
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return MonkeyKingConnectionManager.ServiceUrl + "login";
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
