/*
 * Builds a table's road summary from JSON: five counters and a list of past results, each parsed
 * into a Baccarat_HistoryData. A second entry point builds only the result of the current round
 * from integer codes and card counts, and stores it apart from the list.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace CybeTra
{
    public class Baccarat_CardHistoryData
    {
        public List<Baccarat_HistoryData> historyList;
        public int bankerCount;
        public int playerCount;
        public int tieCount;
        public int bankerPairCount;
        public int playerPairCount;
        public Baccarat_HistoryData currentHistoryData;
        /// <summary>
        /// Slot 3 is the player pair count and slot 4 the banker pair count, the reverse of the
        /// field order above.
        /// </summary>
        public void InitHistory(JSONNode jsonResult)
        {
            bankerCount = jsonResult[0].AsInt;
            playerCount = jsonResult[1].AsInt;
            tieCount = jsonResult[2].AsInt;
            playerPairCount = jsonResult[3].AsInt;
            bankerPairCount = jsonResult[4].AsInt;

            // historyList is replaced on every call, so an absent or non-array slot 5 gives an
            // empty list instead of keeping the old one.
            JSONArray resultList = jsonResult[5].AsArray;
            historyList = new List<Baccarat_HistoryData>();
            if (resultList != null)
            {
                for (int i = 0; i < resultList.Count; ++i)
                {
                    Baccarat_HistoryData history = new Baccarat_HistoryData();
                    history.InitHistoryData(resultList[i]);
                    historyList.Add(history);
                }
            }
        }
        public void InitCurrentBaccarat_HistoryData(int[] winType, int bankerCount, int playerCount)
        {
            currentHistoryData = new Baccarat_HistoryData();
            currentHistoryData.InitCurrentHistoryData(winType, bankerCount, playerCount);
        }
    }
}
