/*
 * Holds the cards and outcome codes of one hand as three lists, parsed from a three-slot JSON
 * array.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
namespace CybeTra
{
    public class Baccarat_ShowHandData
    {
        public List<string> bankerCardList;
        public List<string> playerCardList;
        public List<int> resultType;

        /// <summary>
        /// All three lists are rebuilt on each call, so a second call replaces the old hand instead
        /// of adding to it. Slots 0 and 1 are card strings and slot 2 is integer outcome codes.
        /// </summary>
        public void InitResult(JSONNode jsonResult)
        {
            JSONArray banker = jsonResult[0].AsArray;
            JSONArray player = jsonResult[1].AsArray;
            JSONArray outcome = jsonResult[2].AsArray;

            bankerCardList = new List<string>();
            for (int i = 0; i < banker.Count; i++)
            {
                bankerCardList.Add(banker[i]);
            }

            playerCardList = new List<string>();
            for (int i = 0; i < player.Count; i++)
            {
                playerCardList.Add(player[i]);
            }

            resultType = new List<int>();
            for (int i = 0; i < outcome.Count; i++)
            {
                resultType.Add(outcome[i].AsInt);
            }
        }
    }
}
