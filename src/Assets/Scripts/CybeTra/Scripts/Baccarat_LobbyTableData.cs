/*
 * Holds one table's lobby summary: limits, seat counts, top winner, road history and round timing,
 * read by position from a JSON array. The initial build and the update take the same twelve slots
 * in the same way.
 */
using SimpleJSON;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_LobbyTableData
    {
        public int _tableId;
        public int _tableNumber;
        public int _minBet;
        public int _maxBet;
        public int _playerSize;
        public int _maxPlayer;
        public string topWinnerName = "";
        public string topWinnerAvatar = "";
        public float topWinnerPercentage;
        public Baccarat_CardHistoryData historyData;
        public int _roundId;
        public int _roundTime;
        public int _roundTimeBase;
        public int _tableType;
        public void InitLobbyTableData(JSONNode jsonResult)
        {
            _tableId = jsonResult[0].AsInt;
            _tableNumber = jsonResult[1].AsInt;
            _minBet = jsonResult[2].AsInt;
            _maxBet = jsonResult[3].AsInt;
            // Slot 4 is the maximum seats and slot 5 the current player count, the reverse of the
            // field order above.
            _maxPlayer = jsonResult[4].AsInt;
            _playerSize = jsonResult[5].AsInt;
            JSONArray topWinnerInfo = jsonResult[6].AsArray;
            // Only null is checked, so a top-winner array with fewer than three items still gets
            // indexed.
            if (topWinnerInfo != null)
            {
                topWinnerName = topWinnerInfo[0];
                topWinnerAvatar = topWinnerInfo[1];
                topWinnerPercentage = topWinnerInfo[2].AsFloat;
            }
            // Road history is rebuilt as a new Baccarat_CardHistoryData, so callers holding the
            // old one keep stale data.
            JSONArray historyDataJSON = jsonResult[7].AsArray;
            if (historyDataJSON != null)
            {
                historyData = new Baccarat_CardHistoryData();
                historyData.InitHistory(historyDataJSON);
            }
            _roundId = jsonResult[8].AsInt;
            _roundTime = jsonResult[9].AsInt;
            _roundTimeBase = jsonResult[10].AsInt;
            _tableType = jsonResult[11].AsInt;
        }

        /// <summary>
        /// Same as InitLobbyTableData on the same object. When slot 6 or 7 is not an array, the
        /// earlier top winner or history is kept, not cleared.
        /// </summary>
        public void UpdateLobbyTableData(JSONNode jsonResult)
        {
            _tableId = jsonResult[0].AsInt;
            _tableNumber = jsonResult[1].AsInt;
            _minBet = jsonResult[2].AsInt;
            _maxBet = jsonResult[3].AsInt;
            _maxPlayer = jsonResult[4].AsInt;
            _playerSize = jsonResult[5].AsInt;
            JSONArray topWinnerInfo = jsonResult[6].AsArray;
            if (topWinnerInfo != null)
            {
                topWinnerName = topWinnerInfo[0];
                topWinnerAvatar = topWinnerInfo[1];
                topWinnerPercentage = topWinnerInfo[2].AsFloat;
            }
            JSONArray historyDataJSON = jsonResult[7].AsArray;
            if (historyDataJSON != null)
            {
                historyData = new Baccarat_CardHistoryData();
                historyData.InitHistory(historyDataJSON);
            }
            _roundId = jsonResult[8].AsInt;
            _roundTime = jsonResult[9].AsInt;
            _roundTimeBase = jsonResult[10].AsInt;
            _tableType = jsonResult[11].AsInt;
        }
    }
}
