/*
 * Builds two static lookup tables from fixed values: one maps integer keys to integer counts, and
 * one maps a string key to a two-element int array. Both properties stay null until Init runs, and
 * only this class can replace them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
    public static class FishGameInfo
    {
        public static Dictionary<int , int> groupInfo { get; private set; }
        public static Dictionary<string, int[]> routeOffsetRange { get; private set; }

        /// <summary>
        /// 魚群類型id , 個數
        /// </summary>
        public static void Init()
        {
            // Fresh dictionaries make a repeated Init call start over instead of throwing on the
            // duplicate Add calls below.
            groupInfo = new Dictionary<int, int>();
            routeOffsetRange = new Dictionary<string, int[]>();
            groupInfo.Add(1, 1);
            groupInfo.Add(2, 5);
            groupInfo.Add(3, 4);
            groupInfo.Add(4, 4);
            groupInfo.Add(5, 252);
            groupInfo.Add(6, 134);
            groupInfo.Add(7, 281);
            groupInfo.Add(8, 168);
            groupInfo.Add(9, 6);
            groupInfo.Add(10, 4);
            groupInfo.Add(11, 4);
            groupInfo.Add(12, 6);
            groupInfo.Add(13, 11);
            groupInfo.Add(14, 5);

            routeOffsetRange.Add("r1", new int[] { -1, 1 });
        }
    }
}
