/*
 * Holds one player's result for a round, filled by position from a JSON array. Slot 2 is skipped,
 * slot 3 is a seven-item win/lose array and slot 4 is the balance.
 */
using SimpleJSON;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_GamePlayerResultData
    {
        public int playerId;
        public int seatId;
        public int bankerWinLose;
        public int playerWinLose;
        public int tieWinLose;
        public int bankerPairWinLose;
        public int playerPairWinLose;
        public int totalPayout;
        public int totalWinLose;
        public int gameBalance;
        public void InitPlayerResult(JSONNode jsonResult)
        {
            playerId = jsonResult[0].AsInt;
            seatId = jsonResult[1].AsInt;
            // The inner order is banker, player, tie, player pair, banker pair, total payout,
            // total win/lose. The two pair values are the reverse of the field order above.
            JSONArray winLose = jsonResult[3].AsArray;
            bankerWinLose = winLose[0].AsInt;
            playerWinLose = winLose[1].AsInt;
            tieWinLose = winLose[2].AsInt;
            playerPairWinLose = winLose[3].AsInt;
            bankerPairWinLose = winLose[4].AsInt;
            totalPayout = winLose[5].AsInt;
            totalWinLose = winLose[6].AsInt;
            gameBalance = jsonResult[4].AsInt;
        }
    }
}
