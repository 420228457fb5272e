/*
 * Holds one seated player's profile, credit, bets and stats, filled from one of two server JSON
 * layouts. InitGamePlayerData reads the full layout, which includes the bet list, bet history and
 * a stats block. InitGamePlayerData2 reads a shorter layout and marks the player as seated. Both
 * cut the display id at its first "@".
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_GamePlayerData
    {
        public int _playerId;
        public int _seatId;
        public double _buyIn;
        public double _credit;
        public string _userName;
        public bool _hasSitIn;
        public bool _isPlaying;
        public int _currencyType;
        public string _avatarLink;
        public float _winRate;
        public string _nickname;
        public string _message;
        /// <summary>
        /// Fixed at five slots, so a bet list from the server may hold at most five values or the
        /// copy loop throws IndexOutOfRangeException.
        /// </summary>
        public int[] _betList = new int[5];
        public List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();
        public int _biggestWin;
        public int _biggestWinStreak;
        public float _biggestWinRate;
        public int _winStreak;
        public float _currentWinRate;
        public string _joinDate = "";
        public string _currency = "";
        public string _displayId = "";
        /// <summary>
        /// Slot 5 is a nested profile array read at indexes 0, 1, 2, 4, 5, 7 and 8; indexes 3 and 6
        /// are skipped. Bet history entries are appended, so a second call adds to the old list.
        /// </summary>
        public void InitGamePlayerData(JSONNode jsonResult)
        {
            _playerId = jsonResult[0].AsInt;
            _seatId = jsonResult[1].AsInt;
            _userName = jsonResult[2];
            // The seated flag is true only when the value is exactly 1; 0, 2 or a missing value
            // all give false.
            _hasSitIn = jsonResult[3].AsInt == 1 ? true : false;
            _credit = jsonResult[4].AsDouble;
            _currencyType = jsonResult[5][0].AsInt;
            _avatarLink = jsonResult[5][1];
            _winRate = jsonResult[5][2].AsFloat;
            _nickname = jsonResult[5][4];
            _message = jsonResult[5][5];
            _currency = jsonResult[5][7];
            _displayId = jsonResult[5][8];
            // Keeps only the text before the first "@": "abc@host" becomes "abc". An id with no
            // "@" is left as it is.
            if (_displayId.Contains("@"))
            {
                _displayId = _displayId.Substring(0, _displayId.IndexOf("@", StringComparison.Ordinal));
            }

            // Copies into the existing array without clearing it, so with a shorter list the later
            // slots keep their earlier values.
            JSONArray betList = jsonResult[6].AsArray;
            for (int i = 0; i < betList.Count; i++)
            {
                _betList[i] = betList[i];
            }

            JSONArray betHistoryList = jsonResult[7].AsArray;
            for (int i = 0; i < betHistoryList.Count; i++)
            {
                Baccarat_BetHistoryData history = new Baccarat_BetHistoryData();
                history.InitData(betHistoryList[i]);
                _betHistory.Add(history);
            }

            // Slot 8 is a six-item stats array: biggest win, biggest streak, biggest rate, current
            // streak, current rate and join date.
            _biggestWin = jsonResult[8].AsArray[0].AsInt;
            _biggestWinStreak = jsonResult[8].AsArray[1].AsInt;
            _biggestWinRate = jsonResult[8].AsArray[2].AsFloat;
            _winStreak = jsonResult[8].AsArray[3].AsInt;
            _currentWinRate = jsonResult[8].AsArray[4].AsFloat;
            _joinDate = jsonResult[8].AsArray[5];
        }

        /// <summary>
        /// A shorter layout: slot 5 is skipped, and the profile sits four levels deep at [6][3].
        /// Win rate, nickname, bets, history and stats are left untouched, so they keep any earlier
        /// values.
        /// </summary>
        public void InitGamePlayerData2(JSONNode jsonResult)
        {
            _playerId = jsonResult[0].AsInt;
            _seatId = jsonResult[1].AsInt;
            _userName = jsonResult[2];
            _credit = jsonResult[3].AsDouble;
            _buyIn = jsonResult[4].AsDouble;
            _hasSitIn = true;
            // AsArray is used at each level here, unlike the direct indexing in
            // InitGamePlayerData, so the nesting must be real arrays.
            _avatarLink = jsonResult[6].AsArray[3].AsArray[0];
            _message = jsonResult[6].AsArray[3].AsArray[1];
            _currency = jsonResult[6].AsArray[3].AsArray[2];
            _displayId = jsonResult[6].AsArray[3].AsArray[3];
            if (_displayId.Contains("@"))
            {
                _displayId = _displayId.Substring(0, _displayId.IndexOf("@", StringComparison.Ordinal));
            }
        }
    }
}
