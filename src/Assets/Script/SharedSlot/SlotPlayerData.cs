/*
 * Fills a player's name and credit from the first two positions of a JSON array response.
 */
using SimpleJSON;
using System;
using UnityEngine;

namespace Fenrivia.Slot
{
    public class SlotPlayerData
    {
        public String playerName;
        public double playerCredit;

        public void Init(JSONNode jsonResult)
        {
            playerName = jsonResult[0];
            playerCredit = jsonResult[1].AsDouble;
        }
    }
}
