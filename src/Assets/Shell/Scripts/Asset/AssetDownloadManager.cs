/*
 * Keeps the registered contents by id and answers each content request at once when nothing needs
 * downloading, or else queues it. One coroutine drains the queue, downloading a request's bundle
 * urls in order before it takes the next, and adds each finished id to the downloaded set so later
 * requests skip the cache check. The running request's progress is published through the
 * StreamedContentReference of its kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shell.Stucture;
using UnityEngine;
using UnityEngine.Networking;

namespace Shell.Asset {
	/// <summary>
	/// Downloads the asset bundles of the contents the lobby registers (the games' scenes), one request after
	/// another, and tells each request's caller when its bundles are in. A content downloaded once, or whose
	/// bundles are cached at its version, needs no download.
	/// </summary>
	public class AssetDownloadManager : Singleton<AssetDownloadManager> {
		/// <summary>
		/// Contents are indexed directly here, so an id must be added through
		/// AddEmptyRequestContent before it is requested.
		/// </summary>
		private readonly Dictionary<string, IStreamableAsset> contents = new Dictionary<string, IStreamableAsset>();
		private readonly HashSet<string> downloaded = new HashSet<string>();
		private readonly Dictionary<RequestAssetType, StreamedContentReference> streams = new Dictionary<RequestAssetType, StreamedContentReference>();
		private readonly Queue<KeyValuePair<RequestData, Action<string, RequestData>>> queue = new Queue<KeyValuePair<RequestData, Action<string, RequestData>>>();
		/// <summary>
		/// Set while DownloadQueue runs; a new coroutine starts only when it is null, so one drain
		/// loop runs at a time.
		/// </summary>
		private Coroutine downloadCoroutine;

		public bool GetIsIdInsideDictionary(string id) {
			return contents.ContainsKey(id);
		}

		public void AddEmptyRequestContent(IStreamableAsset asset) {
			contents[asset.GetId()] = asset;
		}

		/// <summary>
		/// The first bundle url not cached at the parsed version decides true. Example: urls a and
		/// b at version "3", with a cached and b not, gives true.
		/// </summary>
		public bool GetIsRequiredDownload(RequestType type, string id) {
			if (downloaded.Contains(id)) {
				return false;
			}
			RequestDetails details = contents[id].GetRequestAssetDetails(type);
			if (details.urls == null) {
				return false;
			}
			int version = int.Parse(details.version);
			foreach (string url in details.urls) {
				if (!Caching.IsVersionCached(url, version)) {
					return true;
				}
			}
			return false;
		}

		public StreamedContentReference GetStreamedContentReference(RequestAssetType type) {
			StreamedContentReference reference;
			if (!streams.TryGetValue(type, out reference)) {
				reference = new StreamedContentReference();
				streams[type] = reference;
			}
			return reference;
		}

		/// <summary>Downloads the content's bundles (when needed), then calls onCompleted with the id and the request.</summary>
		public void CreateAssetContentRequest(string id, RequestType type, Action<string, RequestData> onCompleted) {
			RequestData requestData = new RequestData(id);
			if (!GetIsRequiredDownload(type, id)) {
				onCompleted?.Invoke(id, requestData);
				return;
			}
			// Requests queued while the loop runs are still served, because it rechecks the queue
			// count after each download.
			queue.Enqueue(new KeyValuePair<RequestData, Action<string, RequestData>>(requestData, onCompleted));
			if (downloadCoroutine == null) {
				downloadCoroutine = StartCoroutine(DownloadQueue());
			}
		}

		private IEnumerator DownloadQueue() {
			while (queue.Count > 0) {
				KeyValuePair<RequestData, Action<string, RequestData>> request = queue.Dequeue();
				// Yielding the nested enumerator finishes this request's download before the next
				// one is dequeued.
				yield return Download(request.Key, request.Value);
			}
			downloadCoroutine = null;
		}

		private IEnumerator Download(RequestData requestData, Action<string, RequestData> onCompleted) {
			string id = requestData.operationId;
			// When the same id was queued twice before its first download ended, the second
			// request is answered here without downloading again.
			if (downloaded.Contains(id)) {
				onCompleted?.Invoke(id, requestData);
				yield break;
			}
			IStreamableAsset asset = contents[id];
			RequestType type = asset.GetRequestType();
			RequestDetails details = asset.GetRequestAssetDetails(type);
			// the content kinds and their streams have the same names
			StreamedContentReference reference = GetStreamedContentReference((RequestAssetType)(int)type);
			reference.currentRequestData = requestData;
			// These are reset per request, so GetDownloadProgress covers only this request's
			// bundles. With two bundles, the first done and the second half done, it reads 0.75.
			reference.bundleCount = details.urls.Length;
			reference.bundlesDone = 0;
			foreach (string url in details.urls) {
				using (UnityWebRequest webRequest = UnityWebRequestAssetBundle.GetAssetBundle(url, (uint)int.Parse(details.version), 0)) {
					reference.currentWebRequest = webRequest;
					yield return webRequest.SendWebRequest();
					reference.currentWebRequest = null;
					if (webRequest.result != UnityWebRequest.Result.Success) {
						Debug.LogError("Download of " + url + " failed: " + webRequest.error);
						yield break;
					}
				}
				reference.bundlesDone++;
			}
			downloaded.Add(id);
			onCompleted?.Invoke(id, requestData);
		}
	}
}
