/*
 * Builds an operator-login POST for BaseConnector. The URL is the configured game server URL plus
 * "OPLogin", and the body is the JSON of the request passed to SetParam. Callers set GameServerUrl
 * and call SetParam before the request is sent, then pass the reply text to Resolve.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Net
{
    public class FakeOpLoginConnector : BaseConnector
    {
        private string _gameServerUrl;
        /// <summary>
        /// Write-only. If it is never set, GetUrl yields just "OPLogin" because a null string
        /// concatenates as empty.
        /// </summary>
        public string GameServerUrl
        {
            set { _gameServerUrl = value; }
        }

        private OpLoginRequest opLoginRequest;

        public FakeOpLoginConnector() : base(null)
        {
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return _gameServerUrl + "OPLogin";
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(opLoginRequest);
        }

        public class OpLoginRequest
        {
            public string ProtocolVersion;
            public string SlotId;
            public int Client;
            public string LoginId;
            public int OPId;
        }

        public class OpLoginResponse
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Status;
            public string StatusDescription;
            public string GameServerUrl;

            public override string ToString()
            {
                return string.Format("[OpLoginResponse: ProtocolVersion={0}, SessionId={1}, Status={2}, StatusDescription={3}, GameServerUrl={4}]", ProtocolVersion, SessionId, Status, StatusDescription, GameServerUrl);
            }
        }

        public void SetParam(OpLoginRequest request)
        {
            opLoginRequest = request;
        }

        public OpLoginResponse Resolve(string response)
        {
            OpLoginResponse result = JsonUtility.FromJson<OpLoginResponse>(response);
            // The game server URL in the reply is replaced with the one this connector was
            // configured with.
            result.GameServerUrl = _gameServerUrl;
            return result;
        }
    }
}
