/*
 * Supplies a connector that POSTs a JSON form of the object last passed to SetParam to a fixed
 * URL; DataSender makes one in Setup and calls SetParam before each Connect coroutine.
 */
using UnityEngine;
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand
{
    public class SyncDataConnector : BaseConnector
    {
        public string url = "http://172.18.5.12:6767/api/sync/command";
        private object request;

        public SyncDataConnector() : base(null)
        {
        }

        public override string GetUrl()
        {
            return url;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string InitParameters()
        {
            string jsonString = JsonUtility.ToJson(request);
            return jsonString;
        }

        public void SetParam(object request)
        {
            this.request = request;
        }
    }
}
