/*
 * Holds two static lookup tables that Init fills: an int-to-int map and a map from names to
 * integer ranges. Until Init runs, both properties are null. Each call to Init replaces them with
 * fresh tables.
 */
using System.Collections.Generic;


namespace MinoDex.MicroFish 
{
    public static class FishGameInfo 
    {
        #region Public Fields

        public static Dictionary<int, int> groupInfo { get; private set; }
        public static Dictionary<string, int[]> routeOffsetRange { get; private set; }

        public static void Init()
        {
            groupInfo = new Dictionary<int, int>();
            routeOffsetRange = new Dictionary<string, int[]>();

            groupInfo.Add(1, 1);
            groupInfo.Add(2, 4);
            groupInfo.Add(3, 4);
            groupInfo.Add(4, 4);
            groupInfo.Add(5, 10);
            groupInfo.Add(6, 2);
            groupInfo.Add(21, 68);
            groupInfo.Add(22, 118);

            routeOffsetRange.Add("r1", new int[] { -1, 1 });
        }
    }
    #endregion
}
