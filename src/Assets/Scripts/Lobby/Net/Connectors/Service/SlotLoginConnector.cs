/*
 * Posts a login request to the game service's "Login" endpoint and maps the JSON reply directly
 * onto Response with JsonUtility. SetParam must run first, because InitParameters serializes the
 * stored request. Resolve keeps the result in responseData as well as returning it.
 */
using System;
using DrataVik.StarterPack.Net;
using UnityEngine;

namespace ValbeTia.Net
{
    public class SlotLoginConnector : BaseConnector
    {
        private LoginRequest loginRequest;

        public Response responseData;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return gameServiceHost + "Login";
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(loginRequest);
        }

        public void SetParam(LoginRequest request)
        {
            this.loginRequest = request;
        }

        public Response Resolve(String response)
        {
            // The object created here is replaced by FromJson's result on the next line;
            // JsonUtility fills fields whose names match reply keys exactly and leaves the rest at
            // their defaults.
            responseData = new Response();
            responseData = JsonUtility.FromJson<Response>(response);
            return responseData;
        }

        public class LoginRequest
        {
            public string ProtocolVersion;
            public string SlotId;
            public int Client;
            public string SessionId;
        }

        /// <summary>
        /// Field names must match the reply's JSON keys exactly, including case, for JsonUtility to
        /// fill them.
        /// </summary>
        public class Response
        {
            public int Status;
            public string SessionId;
            public string Username;
            public double TotalCoins;
        }
    }
}
