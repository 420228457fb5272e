/*
 * Turns one spin response, a JSON array, into plain fields for the reel and win display. Init
 * reads round totals from element 0, reel symbols and stop positions from element 1, line wins
 * from element 2 and the follow-up action from element 3. Every list and totalWin only grow during
 * Init, so each response needs a fresh instance.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Fenrivia.Slot
{
    public class SlotSpinData
    {
        /// <summary>
        /// Maps each reel index, in the order the reels appear in the response, to that reel's
        /// symbol strings.
        /// </summary>
        public Dictionary<int, List<string>> symbolsList = new Dictionary<int, List<string>>();
        public bool isSpecialEvent;
        public int eventType;
        public double totalWin;
        public double totalGameWin;
        public int retriggerNum;
        public int roundId;
        public int lineNum;
        public int freeSpinSelectionType;
        public int freeSpinSelectionNum;
        public int freeSpinMultiplier;
        public int freeSpinNum;
        public double curTotalWin;
        public double preWinAmount;
        public double playerCredit;
        /// <summary>
        /// These five lists run in parallel: entry n of each describes the same winning line.
        /// </summary>
        public List<int> tempWinLineList = new List<int>();
        public List<string> tempSymbolWinList = new List<string>();
        public List<int> tempSymbolWinCountList = new List<int>();
        public List<double> tempSymbolWinNumList = new List<double>();
        public List<int> tempSymbolWaysList = new List<int>();
        public List<int> reelPosList = new List<int>();
        public int gameAction = -1;
        public string playerName="";

        public void Init(JSONNode jsonResult)
        {
            JSONArray symbolsData = new JSONArray();
            JSONArray stopLocData = new JSONArray();
            JSONArray winData = new JSONArray();
            JSONArray gameData = new JSONArray();
            JSONArray subGameData = new JSONArray();

            gameData = jsonResult.AsArray;

            playerName = gameData[1];

            subGameData = gameData[0].AsArray;

            //SpinData

            freeSpinNum = subGameData[3].AsInt;
            // Positions inside element 0 are 2 multiplier, 3 free spins, 4 lines, 6 current total,
            // 7 previous win and 9 retriggers.
            lineNum = subGameData[4].AsInt;
            freeSpinMultiplier = subGameData[2].AsInt;
            preWinAmount = subGameData[7].AsDouble;
            curTotalWin = subGameData[6].AsDouble;
            retriggerNum = subGameData[9].AsInt;

            symbolsData = jsonResult[1][0].AsArray;
            stopLocData = jsonResult[1][1].AsArray;

            winData = jsonResult[2].AsArray;
            // Reads the same element as preWinAmount, element 0 position 7, so both fields hold
            // the same number.
            totalGameWin = jsonResult[0][7].AsDouble;
            gameAction = jsonResult[3][0].AsInt;

            // A leading 2 marks event type 0 and a 3 marks event type 1; any other value leaves
            // isSpecialEvent false and eventType 0 on a fresh instance.
            if (jsonResult[0][0].AsInt == 2)
            {
                isSpecialEvent = true;
                eventType = 0;
            }
            else if(jsonResult[0][0].AsInt == 3)
            {
                isSpecialEvent = true;
                eventType = 1;
            }

            if (winData.Count>0)
            {        
                foreach (KeyValuePair<string, JSONNode> winDataItem in winData)
                {
                    JSONNode singleLineWin = (JSONNode)winDataItem;

                    // Entries with one element or none are skipped; fuller ones hold line, symbol,
                    // count, amount and ways at positions 0 to 4.
                    if (singleLineWin.Count > 1)
                    {
                        tempSymbolWinNumList.Add(singleLineWin[3].AsDouble);
                        tempSymbolWinCountList.Add(singleLineWin[2].AsInt);
                        tempSymbolWinList.Add(singleLineWin[1]);
                        tempWinLineList.Add(singleLineWin[0].AsInt);
                        tempSymbolWaysList.Add(singleLineWin[4].AsInt);
                        // Sums every listed line amount, so wins of 5 and 2.5 give a totalWin of
                        // 7.5.
                        totalWin += singleLineWin[3].AsDouble;
                    }
                }
            }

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

                // Keys count up from 0 in response order, so the first reel's symbols land under
                // key 0.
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
