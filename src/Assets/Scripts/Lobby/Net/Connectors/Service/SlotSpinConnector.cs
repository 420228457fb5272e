/*
 * Posts spin requests to the game service. SpinRequest and ReSpinRequest are the two body shapes;
 * SetParam accepts either, and InitParameters serializes it with JsonUtility. GetUrl returns the
 * URL given by SetUrl, or builds gameServiceHost plus "Spin" on its first call and reuses it. A
 * later change to gameServiceHost is not seen once the URL is cached.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Net
{
    public class SlotSpinConnector : BaseConnector 
    {
        public class SpinRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
            public long BetValue;
            public long LineBet;
            public int TotalLines;
        }

        /// <summary>
        /// Same fields as SpinRequest minus the bet value, line bet and line count.
        /// </summary>
        public class ReSpinRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        private string targetUrl = null;
        private object request;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            if (targetUrl == null)
            {
                targetUrl = gameServiceHost + "Spin";
            }
            return targetUrl;
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        public void SetUrl(string url)
        {
            targetUrl = url;
        }

        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
