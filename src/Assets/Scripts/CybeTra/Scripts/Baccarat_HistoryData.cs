/*
 * Turns one round's outcome into a road entry: a winner letter, two pair flags and the higher of
 * two card counts. The outcome comes either from JSON or from raw integer codes, and both methods
 * use the same code table.
 */
using SimpleJSON;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_HistoryData
    {
        /// <summary>
        /// Starts as "T", so a code list with no 0, 1 or 2 still reads as a tie.
        /// </summary>
        public string winType = "T";
        public int winPoint;

        public bool bankerPair;
        public bool playerPair;

        /// <summary>
        /// Codes 0, 1 and 2 set the letter B, P or T, and the last one in the list wins. Codes 3
        /// and 4 set the player and banker pair flags, and other codes are ignored. For [0,4] the
        /// letter is "B" and bankerPair is true.
        /// </summary>
        public void InitHistoryData(JSONNode jsonResult)
        {
            JSONArray dataArray = jsonResult[0].AsArray;
            for (int i = 0; i < dataArray.Count; i++)
            {
                if (dataArray[i].AsInt == 0)
                {
                    winType = "B";
                }
                if (dataArray[i].AsInt == 1)
                {
                    winType = "P";
                }
                if (dataArray[i].AsInt == 2)
                {
                    winType = "T";
                }
                if(dataArray[i].AsInt == 3)
                {
                    playerPair = true;
                }
                if (dataArray[i].AsInt == 4)
                {
                    bankerPair = true;
                }
            }

            // winPoint becomes the larger of slots 1 and 2: with 7 and 5 it is 7, and with 3 and 8
            // it is 8. Equal values give that value.
            winPoint = jsonResult[1].AsInt;
            if(winPoint < jsonResult[2].AsInt)
            {
                winPoint = jsonResult[2].AsInt;
            }
        }
        /// <summary>
        /// Uses the same code table as InitHistoryData, but the codes come from an int array and
        /// the two counts from arguments. A null winType throws on Length.
        /// </summary>
        public void InitCurrentHistoryData(int[] winType, int bankerCount, int playerCount)
        {
            for (int i = 0; i < winType.Length; i++)
            {
                if (winType[i] == 0)
                {
                    this.winType = "B";
                }
                if (winType[i] == 1)
                {
                    this.winType = "P";
                }
                if (winType[i] == 2)
                {
                    this.winType = "T";
                }
                if (winType[i] == 3)
                {
                    playerPair = true;
                }
                if (winType[i] == 4)
                {
                    bankerPair = true;
                }
            }

            winPoint = bankerCount;
            if (winPoint < playerCount)
            {
                winPoint = playerCount;
            }
        }

    }

}
