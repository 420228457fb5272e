/*
 * Sends a free-spin POST to the game service URL from AdaptiveGameManager with "FreeSpin"
 * appended, using the JSON of whatever object SetParam received as the body.
 */
using Integrate;
using DrataVik.StarterPack.Net;
using Shell.Stucture;
using UnityEngine;
namespace ValbeTia.Net
{
    public class SlotFreeSpinConnector : BaseConnector
    {
        public class FreeSpinRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        public class FreeSpinRequestOcean : FreeSpinRequest
        {
            public int FreeType;
        }

        /// <summary>
        /// Held as object so either request class fits. JsonUtility serializes the runtime type, so
        /// a FreeSpinRequestOcean also sends FreeType.
        /// </summary>
        private object request;

        public SlotFreeSpinConnector() : base(null)
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return Singleton<AdaptiveGameManager>.Instance.GetGameServiceUrl() + "FreeSpin";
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
