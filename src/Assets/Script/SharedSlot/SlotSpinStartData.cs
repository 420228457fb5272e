/*
 * Parses the response that restores a player's state when a slot game starts, including any round
 * left unfinished. Init fills playerData from element 1, then reads element 2. A -1 there leaves
 * roundId at -1 and skips everything else; otherwise the round id decides where the game row,
 * reels and wins are found. Round 1 reads spin totals, while rounds 2 and 4 mark a special event
 * of type 0 or 4 and read their own restore data. Lists only grow during Init, so each response
 * needs a fresh instance.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Fenrivia.Slot
{
    public class SlotSpinStartData
    {
        public SlotPlayerData playerData = new SlotPlayerData();

        public Dictionary<int, List<string>> symbolsList = new Dictionary<int, List<string>>();
        public bool isSpecialEvent;
        public int eventType;
        public double totalWin;
        public int retriggerNum;
        public int roundId;
        public int lineNum;
        public int freeSpinSelectionType;
        public int freeSpinSelectionNum;
        public int freeSpinMultiplier;
        public int freeSpinNum;
        public double curTotalWin;
        public double preWinAmount;

        public List<int> tempWinLineList = new List<int>();
        public List<string> tempSymbolWinList = new List<string>();
        public List<int> tempSymbolWinCountList = new List<int>();
        public List<double> tempSymbolWinNumList = new List<double>();
        public List<int> reelPosList = new List<int>();
        public int gameAction = -1;
        /// <summary>
        /// Stays 1 when there is no round to resume; every handled round overwrites it from game
        /// row position 5.
        /// </summary>
        public int betValue=1;
        public JSONArray restoreDataBonusArr = new JSONArray();  
        public int restoreData1;
        /// <summary>
        /// Has no initializer, so it stays null unless round 2 reports a game action above -1.
        /// </summary>
        public JSONArray restoreDataFSArr;
        public int restoreDataBonusRemaining;

        public void Init(JSONNode jsonResult)
        {
            playerData.Init(jsonResult[1].AsArray);

            JSONArray resultArr = jsonResult[2].AsArray;
            JSONArray symbolsData = new JSONArray();
            JSONArray stopLocData = new JSONArray();
            JSONArray winData = new JSONArray();
            JSONArray resultArrSeparator = new JSONArray();
            JSONArray gameData = new JSONArray();

            // A plain -1 in place of the round array means there is nothing to restore.
            if (jsonResult[2].AsInt != -1)
            {
                roundId = resultArr[0][0].AsInt;

                if (roundId == 1)
                {
                    // In round 1 the round array itself is the container, so its element 0 is both
                    // the header holding the round id and the game row.
                    resultArrSeparator = resultArr.AsArray;
                    gameData = resultArrSeparator[0].AsArray;
                    //SpinData
                    betValue = gameData[5].AsInt;
                    freeSpinNum = gameData[3].AsInt;
                    lineNum = gameData[4].AsInt;
                    freeSpinMultiplier = gameData[2].AsInt;
                    preWinAmount = gameData[7].AsDouble;
                    curTotalWin = gameData[6].AsDouble;
                    retriggerNum = gameData[9].AsInt;

                    JSONArray restoreData = gameData[10].AsArray;
                    restoreData1 = restoreData[0].AsInt; 

                    // The current total is reduced by the previous win, so 50 and 20 leave
                    // curTotalWin at 30; a freeSpinNum of -1 or below keeps the full total.
                    if (freeSpinNum > -1)
                    {
                        curTotalWin -= preWinAmount;
                    }

                }
                else if (roundId == 2)
                {
                    // In rounds 2 and 4 the reels, stops and wins sit inside element 2, with the
                    // header at element 0 and restore data at element 1.
                    resultArrSeparator = resultArr[2].AsArray;
                    gameAction = resultArr[0][1].AsInt;

                    gameData = resultArrSeparator[0].AsArray;
                    //SpinData
                    betValue = gameData[5].AsInt;

                    JSONArray restoreData = gameData[10].AsArray;
                    restoreData1 = restoreData[0].AsInt;

                    if (gameAction > -1)
                    {
                        restoreDataFSArr = resultArr[1].AsArray;
                    }

                    isSpecialEvent = true;
                    eventType = 0;
                }
                else if (roundId == 4)
                {
                    resultArrSeparator = resultArr[2].AsArray;
                    gameData = resultArrSeparator[0].AsArray;
                    //SpinData
                    betValue = gameData[5].AsInt;

                    // A -1 at header position 1 skips the bonus restore data, leaving
                    // restoreDataBonusRemaining at 0 and restoreDataBonusArr empty.
                    if (resultArr[0][1].AsInt != -1) {
                        restoreDataBonusRemaining = resultArr[1][1].AsInt;

                        restoreDataBonusArr = resultArr[1][2].AsArray;
                    }

                    isSpecialEvent = true;
                    eventType = 4;
                }


                // Reels, stop positions and wins are read at the same offsets for every handled
                // round, relative to the container chosen above.
                symbolsData = resultArrSeparator[1][0].AsArray;
                stopLocData = resultArrSeparator[1][1].AsArray;
                winData = resultArrSeparator[2].AsArray;

            }
            else
            {
                roundId = -1;
            }

            if (roundId != -1)
            {

                if (winData.Count > 0)
                {
                    foreach (KeyValuePair<string, JSONNode> winDataItem in winData)
                    {
                        JSONNode singleLineWin = (JSONNode)winDataItem;

                        // Uses the same skip rule and positions as a spin result, but the ways
                        // value at position 4 is not read here.
                        if (singleLineWin.Count > 1)
                        {
                            tempSymbolWinNumList.Add(singleLineWin[3].AsDouble);
                            tempSymbolWinCountList.Add(singleLineWin[2].AsInt);
                            tempSymbolWinList.Add(singleLineWin[1]);
                            tempWinLineList.Add(singleLineWin[0].AsInt);
                            totalWin += singleLineWin[3].AsDouble;
                        }
                    }
                }

                // Reel keys count from 0 in response order, and stop positions are appended in
                // that same order.
                int id = 0;
                foreach (KeyValuePair<string, JSONNode> item in symbolsData)
                {
                    JSONNode jsonNode = (JSONNode)item;
                    List<string> symbols = new List<string>();

                    foreach (KeyValuePair<string, JSONNode> symbolItem in jsonNode.AsArray)
                    {
                        JSONNode symbolNode = (JSONNode)symbolItem;
                        symbols.Add((string)symbolNode);
                    }

                    symbolsList[id] = symbols;
                    id++;
                }

                id = 0;

                foreach (KeyValuePair<string, JSONNode> item in stopLocData)
                {
                    JSONNode jsonNode = (JSONNode)item;
                    reelPosList.Add(jsonNode.AsInt);
                }
            }

        }
    }
}
