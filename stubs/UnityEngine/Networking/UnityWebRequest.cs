// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): it really sends the request over HTTP with
// System.Net.Http on a background task (file:// URLs are read from disk), and the reply is handed to the main
// thread through EngineLoop.Post, where the request and its UnityWebRequestAsyncOperation become done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>Seconds before the request is abandoned; 0 waits as long as it takes.</summary>
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        /// <summary>
        /// This stub never sets DataProcessingError, which Unity sets when the download handler
        /// fails to process the data.
        /// </summary>
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Reads 0 until the reply has arrived and 1 after it, whereas Unity reports the fraction
        /// downloaded so far.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        /// <summary>
        /// Each call starts a new send here, whereas Unity throws InvalidOperationException when a
        /// request that was already sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation(this);
            byte[] body = uploadHandler?.data;
            string contentType = GetRequestHeader("Content-Type") ?? uploadHandler?.contentType ?? "application/octet-stream";
            var headers = requestHeaders.Where(h => !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)).ToList();
            string target = url, verb = method;
            int seconds = timeout;
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(target);
                    if (uri.IsFile)
                    {
                        byte[] bytes = File.ReadAllBytes(uri.LocalPath);
                        EngineLoop.Post(() => Complete(op, 200, null, bytes, new Dictionary<string, string>(), null));
                        return;
                    }
                    var message = new HttpRequestMessage(new HttpMethod(verb), uri);
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using var cancel = seconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(seconds)) : new CancellationTokenSource();
                    using HttpResponseMessage response = await client.SendAsync(message, cancel.Token);
                    byte[] data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    var received = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value), StringComparer.OrdinalIgnoreCase);
                    EngineLoop.Post(() => Complete(op, (long)response.StatusCode, "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase, data, received, null));
                }
                catch (OperationCanceledException) { EngineLoop.Post(() => Complete(op, 0, null, null, null, "Request timeout")); }
                catch (Exception e) { EngineLoop.Post(() => Complete(op, 0, null, null, null, "Cannot connect to destination host: " + e.Message)); }
            });
            return op;
        }

        void Complete(UnityWebRequestAsyncOperation op, long code, string status, byte[] data, Dictionary<string, string> headers, string failure)
        {
            responseCode = code;
            responseHeaders = headers;
            if (data != null) downloadHandler?.Receive(data);
            if (failure != null) { result = Result.ConnectionError; error = failure; }
            else if (code >= 400) { result = Result.ProtocolError; error = status; }
            else { result = Result.Success; downloadHandler?.Succeeded(); }
            isDone = true;
            op.isDone = true;
        }

        public void Dispose() { downloadHandler?.Dispose(); uploadHandler?.Dispose(); }

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// The crc reaches the handler but nothing checks it, whereas Unity fails the request when
        /// a nonzero crc does not match the bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, version, crc), null);
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        /// <summary>
        /// The handler ignores its readable flag, so nonReadable changes nothing here, whereas
        /// Unity then gives a texture whose pixels scripts cannot read.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(!nonReadable), null);
    }
}
