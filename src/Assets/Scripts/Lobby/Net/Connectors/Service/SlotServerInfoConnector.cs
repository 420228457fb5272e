/*
 * Sends a body-less GET to the game service's "ServerInfo" endpoint and reads the reply's
 * ProtocolVersion into a Response. Resolve stores that Response in responseData and also returns
 * it.
 */
using System;
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Net
{
    public class SlotServerInfoConnector : BaseConnector
    {
        public Response responseData;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        public override string GetUrl()
        {
            return gameServiceHost + "ServerInfo";
        }

        public override string InitParameters()
        {
            return "";
        }

        public Response Resolve(String response)
        {
            responseData = new Response();
            responseData = JsonUtility.FromJson<Response>(response);
            return responseData;
        }

        /// <summary>
        /// JsonUtility fills ProtocolVersion only from a reply key with exactly that name.
        /// </summary>
        public class Response
        {
            public string ProtocolVersion;
        }
    }
}
