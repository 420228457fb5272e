/*
 * Holds two static lookup tables that Init builds from fixed values. Both properties are null
 * until Init runs, and each later call replaces them with new dictionaries instead of adding keys
 * again.
 */
using System.Collections.Generic;

namespace MinoDex.Fish5
{
    public static class FishGameInfo
    {
        public static Dictionary<int, int> groupInfo { get; private set; }

        public static Dictionary<string, int[]> routeOffsetRange { get; private set; }

        public static void Init()
        {
            groupInfo = new Dictionary<int, int>();
            routeOffsetRange = new Dictionary<string, int[]>();

            // Key 9 is not present, so reading groupInfo[9] or any other unlisted key with the
            // indexer throws KeyNotFoundException.
            groupInfo.Add(1, 1);
            groupInfo.Add(2, 5);
            groupInfo.Add(3, 5);
            groupInfo.Add(4, 5);
            groupInfo.Add(5, 6);
            groupInfo.Add(6, 11);
            groupInfo.Add(7, 5);
            groupInfo.Add(8, 9);
            groupInfo.Add(10, 165);
            groupInfo.Add(11, 208);
            groupInfo.Add(12, 170);

            routeOffsetRange.Add("r1", new int[] {-1,1});
        }
    }
}
