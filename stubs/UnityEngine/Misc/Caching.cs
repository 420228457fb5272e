// Stand-in for Unity's Caching of downloaded asset bundles: the cache is ready and holds no bundle.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready => true;
        public static bool IsVersionCached(string url, int version) => false;
    }
}
