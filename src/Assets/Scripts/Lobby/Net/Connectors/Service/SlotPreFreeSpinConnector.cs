/*
 * Posts a pre-free-spin request to the game service. The URL is resolved lazily: unless SetUrl has
 * given one, the first GetUrl call asks the AdaptiveGameManager singleton for the game service
 * URL, appends "PreFreeSpin" and caches the result for later calls. The body is whatever object
 * SetParam stored, serialized by JsonUtility.
 */
using DrataVik.StarterPack.Net;
using Shell.Stucture;
using UnityEngine;
using ValbeTia.Log;

namespace ValbeTia.Net
{
    public class SlotPreFreeSpinConnector : BaseConnector
    {
        public class Request
        {
            public string ProtocolVersion, SessionId, SlotId;
            public int Client, FreeType;

            /// <summary>
            /// Constructor argument order differs from field order: the client number comes before
            /// the slot id.
            /// </summary>
            public Request(string pVer, string session, int client, string id, int type)
            {
                ProtocolVersion = pVer;
                SessionId = session;
                Client = client;
                SlotId = id;
                FreeType = type;
            }
        }

        private string targetUrl = null;
        private object request;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }
        public override string GetUrl()
        {
            // Null means no URL has been set or built yet; calling SetUrl(null) makes the next
            // call rebuild it from the singleton.
            if (targetUrl == null)
            {
                targetUrl = Singleton<Integrate.AdaptiveGameManager>.Instance.GetGameServiceUrl() + "PreFreeSpin";
            }
            return targetUrl;
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        #region SETTERS
        public void SetUrl(string url)
        {
            targetUrl = url;
        }
        /// <summary>
        /// Accepts any object; InitParameters passes it as is to JsonUtility.ToJson.
        /// </summary>
        public void SetParam(object request)
        {
            this.request = request;
        }
        #endregion
    }
}
