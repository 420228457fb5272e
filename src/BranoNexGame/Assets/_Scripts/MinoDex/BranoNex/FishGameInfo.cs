/*
 * Holds two static lookup tables filled by Init. groupInfo maps keys 1 through 9 to integers, and
 * routeOffsetRange maps the key "r1" to a two-element array. Both stay null until Init runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public static class FishGameInfo
    {
        public static Dictionary<int, int> groupInfo;
        public static Dictionary<string, int[]> routeOffsetRange;
        /// <summary>
        /// Builds new dictionaries before adding, so calling Init again replaces the tables instead
        /// of throwing on duplicate keys.
        /// </summary>
        public static void Init()
        {
            groupInfo = new Dictionary<int, int>();
            routeOffsetRange = new Dictionary<string, int[]>();
            groupInfo.Add(1, 1);
            groupInfo.Add(2, 4);
            groupInfo.Add(3, 4);
            groupInfo.Add(4, 4);
            groupInfo.Add(5, 6);
            groupInfo.Add(6, 157);
            groupInfo.Add(7, 164);
            groupInfo.Add(8, 192);
            groupInfo.Add(9, 105);
            routeOffsetRange.Add("r1", new int[] { -1, 1 });
        }
    }
}
