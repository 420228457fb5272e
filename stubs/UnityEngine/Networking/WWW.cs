// Stand-in for Unity's WWW: a GET, or a POST when it has a body, sent for real through UnityWebRequest.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation operation;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, postData == null ? "GET" : "POST");
            if (postData != null) request.uploadHandler = new UploadHandlerRaw(postData);
            request.downloadHandler = new DownloadHandlerBuffer();
            if (headers != null)
                foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            operation = request.SendWebRequest();
        }

        public string url => request.url;
        public bool isDone => operation.isDone;
        public string error => isDone ? request.error : null;
        public string text => isDone ? request.downloadHandler.text ?? "" : "";
        public byte[] bytes => isDone ? request.downloadHandler.data : null;
        public override bool keepWaiting => !isDone;

        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s);

        public void Dispose() { }
    }
}
