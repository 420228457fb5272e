// Stand-in for Unity's Caching of downloaded asset bundles: the cache is ready and holds the bundles fetched through
// WWW.LoadFromCacheOrDownload (by url and version) for the run.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static bool ready => true;
        public static bool IsVersionCached(string url, int version) { lock (cached) return cached.Contains(version + " " + url); }
        public static bool ClearCache() { lock (cached) cached.Clear(); return true; }

        internal static void Store(string url, int version) { lock (cached) cached.Add(version + " " + url); }
    }
}
