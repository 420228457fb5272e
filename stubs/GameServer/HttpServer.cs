// Stand-in for the game servers: the HTTP side on loopback (the lobby service, the slot game service, the Monkey
// King API). Each request goes to the first service that knows its path; the answer is JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>One HTTP request as a service sees it: the path's last part, the query and the JSON body.</summary>
    public class HttpCall
    {
        public string Path;
        public string Name;
        public System.Collections.Specialized.NameValueCollection Query;
        public JObject Body;
    }

    public interface IHttpService
    {
        /// <summary>The answer to the call, or null when the path is not this service's.</summary>
        JToken Answer(HttpCall call);
    }

    public class HttpServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<IHttpService> services;

        public HttpServer(int port, List<IHttpService> services)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.services = services;
        }

        public int Port { get; }

        public string Url => "http://127.0.0.1:" + Port;

        public void Start()
        {
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop() => listener.Close();

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            int status = 200;
            string text;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = context.Request.Url.AbsolutePath;
                var call = new HttpCall
                {
                    Path = path,
                    Name = path.Substring(path.LastIndexOf('/') + 1),
                    Query = context.Request.QueryString,
                    Body = body.TrimStart().StartsWith("{") ? JObject.Parse(body) : new JObject()
                };
                JToken answer = null;
                foreach (IHttpService service in services)
                {
                    answer = service.Answer(call);
                    if (answer != null) break;
                }
                if (answer == null) status = 404;
                text = answer == null ? "" : answer.ToString(Formatting.None);
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is ArgumentException)
            {
                status = 400;
                text = "";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            try
            {
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { }
        }
    }
}
