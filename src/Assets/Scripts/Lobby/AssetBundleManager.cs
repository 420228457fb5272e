using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.OneGame.Core
{
    /// <summary>
    /// Fetches a game room's asset bundles: each bundle's url with its version through WWW. A loaded bundle is kept
    /// until Unload; a download only fetches it (into Caching, by the url with its version). downloadGameWWW is the last request, null when it failed.
    /// </summary>
    public class AssetBundleManager
    {
        public enum ActionType
        {
            load,
            download
        }

        /// <summary>
        /// Static, so it is shared by every manager. The key is the url with its version, so a new
        /// version never reuses old bytes.
        /// </summary>
        private static readonly Dictionary<string, byte[]> loadedBundles = new Dictionary<string, byte[]>();

        public WWW downloadGameWWW;

        public IEnumerator LoadOrDownloadAssetBundle(string url, int version, ActionType actionType)
        {
            // A url ending in "room.unity3d" with version 3 becomes "room.unity3d?3".
            string bundleUrl = url + "?" + version;
            // Only a load is skipped when already held. A download always goes through
            // LoadFromCacheOrDownload.
            if (actionType == ActionType.load && loadedBundles.ContainsKey(bundleUrl))
                yield break;

            // a local request: a download and a load may run at once on this manager
            WWW request = actionType == ActionType.load ? new WWW(bundleUrl) : WWW.LoadFromCacheOrDownload(bundleUrl, version);
            downloadGameWWW = request;
            yield return request;

            if (!string.IsNullOrEmpty(request.error))
            {
                Debug.LogError("Asset bundle " + bundleUrl + " failed: " + request.error);
                downloadGameWWW = null;
                yield break;
            }

            // Set again because another run may have replaced the field while this one waited.
            downloadGameWWW = request;
            if (actionType == ActionType.load)
                loadedBundles[bundleUrl] = request.bytes;
        }

        public static void Unload()
        {
            loadedBundles.Clear();
        }
    }
}
