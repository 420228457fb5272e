/*
 * Posts a bonus request to the game service. Unlike the spin connector there is no default URL:
 * GetUrl returns exactly what SetUrl last set, and null until then. The body is the object stored
 * by SetParam, serialized by JsonUtility; BonusRequest is one shape it accepts.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Net.Slot
{
    public class SlotBonusConnector : BaseConnector
    {
        /// <summary>
        /// JsonUtility writes these public field names as the JSON keys of the body.
        /// </summary>
        public class BonusRequest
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
