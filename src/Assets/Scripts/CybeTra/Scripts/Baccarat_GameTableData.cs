/*
 * Holds the state of the table a player joined. One call copies table settings by position from a
 * JSON array and takes every other value as a ready-made argument. It mixes table-wide data
 * (limits, round, card history, top winner) with the local player's stats and bet history.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace CybeTra
{
    public class Baccarat_GameTableData
    {
        public int _tableId;
        public int _tableNumber;
        public int _minBet;
        public int _maxBet;
        public int _delayCount;
        public int _currentRoundId;
        public int _currentDelay;
        public int _remainingCard;
        public List<Baccarat_GamePlayerData> _playerDataList;
        public Baccarat_CardHistoryData _historyData;
        public bool _restoreSession;
        public double _buyin;
        public string _roundName = "";
        /// <summary>
        /// Defaults to -1 and is not set by InitGameTableData, so it stays -1 until other code
        /// assigns it.
        /// </summary>
        public int _seatId = -1;
        public int _isDone;
        public bool _waiting;
        public int _waitCount;
        public int _topWinSeat;
        public float _topWinRate;
        public string _topWinName;
        public string _topWinAvatar;
        public int _biggestWin;
        public int _biggestWinStreak;
        public float _biggestWinRate;
        public int _winStreak;
        public float _winRate;
        public string _joinDate;

        public List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();

        /// <summary>
        /// Only indexes 0–4 of tableSettingArr are read: id, number, min bet, max bet and delay
        /// count.
        /// </summary>
        public void InitGameTableData(JSONNode tableSettingArr, int currentRoundId, List<Baccarat_GamePlayerData> playerDataList, int currentDelay, Baccarat_CardHistoryData historyData, int remainingCard, int topWinSeat, float topWinRate, string topWinName, string topWinAvatar, string roundName, List<Baccarat_BetHistoryData> betHistory, int biggestWin, int biggestWinStreak, float biggestWinRate, int winStreak, float winRate, string joinDate)
        {
            _tableId = tableSettingArr[0].AsInt;
            _tableNumber = tableSettingArr[1].AsInt;
            _minBet = tableSettingArr[2].AsInt;
            _maxBet = tableSettingArr[3].AsInt;
            _delayCount = tableSettingArr[4].AsInt;
            _currentRoundId = currentRoundId;
            _currentDelay = currentDelay;
            _remainingCard = remainingCard;
            _historyData = historyData;
            // A new list is made, so later adds or removes on the caller's list do not reach this
            // one. The player objects inside are still shared.
            _playerDataList = new List<Baccarat_GamePlayerData>(playerDataList);
            _topWinRate = topWinRate;
            _topWinSeat = topWinSeat;
            _topWinName = topWinName;
            _topWinAvatar = topWinAvatar;
            _roundName = roundName;
            // betHistory and historyData are stored by reference, so changes the caller makes to
            // them later show up here.
            _betHistory = betHistory;
            _biggestWin = biggestWin;
            _biggestWinStreak = biggestWinStreak;
            _biggestWinRate = biggestWinRate;
            _winStreak = winStreak;
            _winRate = winRate;
            _joinDate = joinDate;
        }
    }
}
