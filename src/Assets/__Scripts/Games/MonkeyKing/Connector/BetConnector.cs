/*
 * Sends a bet as a POST to the service's bet route. A caller stores the payload with SetParam, and
 * InitParameters later serializes that object's public fields to JSON with JsonUtility, so
 * SetParam must come first. Request holds the round, the client and the icon and side bet lists.
 */
using DrataVik.StarterPack.Net;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BetConnector : BaseConnector
    {
        [System.Serializable]
        public class Request
        {
            public string Version;
            public string ArcadeID;
            public string TokenID;
            public int RoundID;
            public int ClientID;
            public List<GameData.BetIconData> BetIcon;
            public List<GameData.SideBetData> SideBet;
        }

        private object request;

        public BetConnector() : base(null)
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            // ServiceUrl is joined to the route with no separator added.
            return MonkeyKingConnectionManager.ServiceUrl + "bet";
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
