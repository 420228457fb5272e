/*
 * Supplies this game's fish group table by overriding CallFishInit to fill the shared
 * FishGameInfo.groupInfo with nine keyed group sizes.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MinoDex.BranoNex
{
    public class LiKuiFishGameController : FishGameController
    {
        public override void CallFishInit()
        {
            // A fresh dictionary replaces any earlier table, so calling this init again does not
            // make Add throw on keys already present.
            FishGameInfo.groupInfo = new Dictionary<int, int>();

            //fish group size information
            FishGameInfo.groupInfo.Add(1, 1);
            FishGameInfo.groupInfo.Add(2, 4);
            FishGameInfo.groupInfo.Add(3, 4);
            FishGameInfo.groupInfo.Add(4, 4);
            FishGameInfo.groupInfo.Add(5, 6);
            FishGameInfo.groupInfo.Add(6, 157);
            FishGameInfo.groupInfo.Add(7, 164);
            FishGameInfo.groupInfo.Add(8, 192);
            FishGameInfo.groupInfo.Add(9, 111);
        }
    }
}
