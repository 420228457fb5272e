using UnityEngine.Networking;

namespace Shell.Asset {
	/// <summary>The download going on for one kind of content: the request and how far its bundles have come.</summary>
	public class StreamedContentReference {
		public RequestData currentRequestData;
		internal UnityWebRequest currentWebRequest;
		internal int bundleCount;
		internal int bundlesDone;

		/// <summary>From 0 to 1 over all the bundles of the current request.</summary>
		public float GetDownloadProgress() {
			if (bundleCount == 0) {
				return 0f;
			}
			float current = currentWebRequest != null ? currentWebRequest.downloadProgress : 0f;
			return (bundlesDone + current) / bundleCount;
		}
	}
}
