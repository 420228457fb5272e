/*
 * Posts version, arcade, token and a RoundID to the service's result route. SetParam keeps the
 * payload and InitParameters serializes its public fields with JsonUtility, so the body always
 * reflects whatever object was set last.
 */
using System;
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class ResultConnector : BaseConnector
    {
        public class Request
        {
            public string Version;
            public string ArcadeID;
            public string TokenID;
            public int RoundID;
        }

        private object request;

        public ResultConnector() : base(null)
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return MonkeyKingConnectionManager.ServiceUrl + "result";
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
