/*
 * Posts a jackpot status request for a slot and turns the JSON reply into a Response holding the
 * four current jackpot amounts and four winner histories. SetParam must be called before the
 * request is sent, because InitParameters serializes whatever request is stored at that moment.
 * Resolve parses the reply by hand with SimpleJSON, stores the result in responseData and returns
 * it. Each history array goes through BuildWinnerDataList, which turns amounts and timestamps into
 * display strings.
 */
using System;
using System.Collections.Generic;
using DrataVik.Slot;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using UnityEngine;
using ValbeTia.Log;

namespace ValbeTia.Net
{
    public class SlotJackpotStatusConnector : BaseConnector
    {
        /// <summary>
        /// Stored by SetParam and read only when InitParameters serializes the body.
        /// </summary>
        private JackpotStatusRequest request;

        /// <summary>
        /// Replaced with a new object on every Resolve call, so it holds only the latest reply.
        /// </summary>
        public Response responseData;

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }

        public override string GetUrl()
        {
            return gameServiceHost + "JackpotStatus";
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        public void SetParam(JackpotStatusRequest request)
        {
            this.request = request;
        }

        public Response Resolve(String response)
        {
            responseData = new Response();
            JSONNode node = JSON.Parse(response);
            responseData.status = node["Status"].AsInt;
            responseData.sessionId = node["SessionId"];

            // Each amount is parsed with long.Parse, so a value that is not a whole number makes
            // Resolve throw before any history is read.
            long grandJackpotAmount = long.Parse(node["Grand"]);
            long majorJackpotAmount = long.Parse(node["Major"]);
            long minorJackpotAmount = long.Parse(node["Minor"]);
            long miniJackpotAmount = long.Parse(node["Mini"]);

            ValbeTia.Lobby.Model.JackpotData jackpot = new ValbeTia.Lobby.Model.JackpotData(grandJackpotAmount, majorJackpotAmount, minorJackpotAmount, miniJackpotAmount);
            responseData.jackpotData = jackpot;

            JSONArray grandListArray = node["GrandHistory"].AsArray;
            JSONArray majorListArray = node["MajorHistory"].AsArray;
            JSONArray minorListArray = node["MinorHistory"].AsArray;
            JSONArray miniListArray = node["MiniHistory"].AsArray;

            responseData.grandWinnerList = BuildWinnerDataList(grandListArray);
            responseData.majorWinnerList = BuildWinnerDataList(majorListArray);
            responseData.minorWinnerList = BuildWinnerDataList(minorListArray);
            responseData.miniWinnerList = BuildWinnerDataList(miniListArray);

            return responseData;
        }

        /// <summary>
        /// Builds one entry per array element, in array order. The amount pattern groups digits,
        /// e.g. 1234567 becomes "1,234,567" with a comma group separator, and its final 0 makes an
        /// amount of 0 print as "0".
        /// </summary>
        public List<JackpotWinnerData> BuildWinnerDataList(JSONArray jackpotCategoryDataArray)
        {
            List<JackpotWinnerData> list = new List<JackpotWinnerData>();
            
            foreach (JSONNode currJackpotData in jackpotCategoryDataArray)
            {
                JackpotWinnerData jwd = new JackpotWinnerData();
                DateTime timestamp = ToDateTime(DateTime.UtcNow, long.Parse(currJackpotData["TimeStamp"]));
                jwd.amount = long.Parse(currJackpotData["Amount"]).ToString("###,###,###,##0");
                jwd.playerName = currJackpotData["Player"];
                jwd.slotId = currJackpotData["SlotId"];
                // The quoted slashes are literal, so the date always uses "/" whatever the
                // culture's date separator; the time uses the current culture's long time format.
                jwd.date = timestamp.ToString("dd'/'MM'/'yyy");
                jwd.time = timestamp.ToLongTimeString();

                list.Add(jwd);
            }

            return list;
        }
        
        /// <summary>
        /// Adds timestamp as seconds to 1970-01-01 08:00:00, so results are eight hours ahead of a
        /// plain Unix-epoch reading; only target's Kind is used. Example: 3600 gives 1970-01-01
        /// 09:00:00.
        /// </summary>
        public DateTime ToDateTime(DateTime target, long timestamp)
        {
            var startTime = new DateTime(1970, 1, 1, 8, 0, 0, target.Kind);
            return startTime.AddSeconds(timestamp);
        }

        /// <summary>
        /// JsonUtility writes these public field names as the JSON keys of the request body.
        /// </summary>
        public class JackpotStatusRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        /// <summary>
        /// Filled field by field in Resolve rather than by JsonUtility, so its names need not match
        /// the reply's keys.
        /// </summary>
        public class Response
        {
            public int status;
            public string sessionId;
            public ValbeTia.Lobby.Model.JackpotData jackpotData;
            public List<JackpotWinnerData> grandWinnerList;
            public List<JackpotWinnerData> majorWinnerList;
            public List<JackpotWinnerData> minorWinnerList;
            public List<JackpotWinnerData> miniWinnerList;
        }
    }
}
