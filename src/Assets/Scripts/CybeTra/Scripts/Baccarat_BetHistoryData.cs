/*
 * Holds one past bet record for a player, filled in by position from a JSON array. InitData reads
 * eighteen slots in a fixed order: id, date, then fourteen integer totals for the bet and payout
 * of each type, then two card arrays and a table value.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_BetHistoryData
    {
        public string transId = "";
        public string date = "";
        public int validBet = 0;
        public int winLose = 0;
        public int balance = 0;
        public int bankerBet = 0;
        public int bankerPayout = 0;
        public int playerBet = 0;
        public int playerPayout = 0;
        public int tieBet = 0;
        public int tiePayout = 0;
        public int ppBet = 0;
        public int ppPayout = 0;
        public int bpBet = 0;
        public int bpPayout = 0;
        public List<string> bankerCards = new List<string>();
        public List<string> playerCards = new List<string>();
        public string table = "";

        /// <summary>
        /// Reads slots 0–17 by position, so the sender's order must match the field order here
        /// exactly. The card loops append to the lists and never clear them, so calling this twice
        /// on one object doubles the cards.
        /// </summary>
        public void InitData(JSONNode jsonResult)
        {
            transId = jsonResult[0];
            date = jsonResult[1];
            validBet = jsonResult[2].AsInt;
            winLose = jsonResult[3].AsInt;
            balance = jsonResult[4].AsInt;
            bankerBet = jsonResult[5].AsInt;
            bankerPayout = jsonResult[6].AsInt;
            playerBet = jsonResult[7].AsInt;
            playerPayout = jsonResult[8].AsInt;
            tieBet = jsonResult[9].AsInt;
            tiePayout = jsonResult[10].AsInt;
            ppBet = jsonResult[11].AsInt;
            ppPayout = jsonResult[12].AsInt;
            bpBet = jsonResult[13].AsInt;
            bpPayout = jsonResult[14].AsInt;
            // Each card entry is stored as the string form of its JSON node.
            for (int i = 0; i < jsonResult[15].AsArray.Count; i++)
            {
                bankerCards.Add(jsonResult[15].AsArray[i]);
            }
            for (int i = 0; i < jsonResult[16].AsArray.Count; i++)
            {
                playerCards.Add(jsonResult[16].AsArray[i]);
            }
            table = jsonResult[17];
        }
    }
}
