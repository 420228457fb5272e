// Stand-in for Unity's WWW: a request sent at once through the stand-in's UnityWebRequest (really over HTTP);
// a coroutine that yields it waits until the reply has arrived.
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        string cacheUrl;
        int cacheVersion;

        /// <summary>Fetches the bundle; once it has arrived whole, Caching holds the url at that version.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url) { cacheUrl = url, cacheVersion = version };

        public WWW(string url)
        {
            request = new UnityWebRequest(url, "GET", new DownloadHandlerBuffer(), null);
            request.SendWebRequest();
        }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        public string url => request.url;
        public bool isDone => request.isDone;
        public float progress => request.downloadProgress;
        public string error => request.error;
        public byte[] bytes => isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => isDone ? request.downloadHandler.text ?? "" : "";
        public Dictionary<string, string> responseHeaders => request.GetResponseHeaders() ?? new Dictionary<string, string>();
        /// <summary>A blank placeholder texture that takes the reply's bytes.</summary>
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        public override bool keepWaiting
        {
            get
            {
                if (!isDone) return true;
                // Caching learns of the bundle only when keepWaiting is read after the reply;
                // Unity caches it whether or not anything waits.
                if (cacheUrl != null && string.IsNullOrEmpty(error)) Caching.Store(cacheUrl, cacheVersion);
                return false;
            }
        }
        public void Dispose() => request.Dispose();

        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }
}
