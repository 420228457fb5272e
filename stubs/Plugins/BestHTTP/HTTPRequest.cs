// Stand-in for the BestHTTP plug-in's HTTPRequest: sends the request for real with System.Net.Http and hands the
// answer to the callback on the engine's main thread (EngineLoop.Post); a request that fails gets a null response.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        readonly Uri uri;
        readonly HTTPMethods methodType;
        readonly OnRequestFinishedDelegate callback;
        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri; this.methodType = methodType; this.callback = callback;
        }

        public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        public HTTPRequest Send()
        {
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(methodType.ToString().ToUpperInvariant()), uri);
                    if (RawData != null) message.Content = new ByteArrayContent(RawData);
                    // A header that HttpClient keeps for the body, such as Content-Type, goes on
                    // the content and is dropped when RawData is null, whereas BestHTTP writes
                    // each added header into the request.
                    foreach (var h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage answer = await client.SendAsync(message))
                        response = new HTTPResponse
                        {
                            Message = answer.ReasonPhrase,
                            Data = await answer.Content.ReadAsByteArrayAsync(),
                        };
                }
                catch (Exception e) { Debug.LogWarning("HTTPRequest " + uri + " failed: " + e.Message); }
                EngineLoop.Post(() => callback?.Invoke(this, response));
            });
            return this;
        }
    }
}
