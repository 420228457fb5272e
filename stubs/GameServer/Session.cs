// Stand-in for the game servers: one player's connection to the game socket, speaking hex AES JSON lines.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using GSLibrary.Common.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Session
    {
        readonly TcpClient client;
        readonly StreamWriter writer;
        public readonly Ticket Ticket;
        public readonly Random Random;
        /// <summary>The game's own state for this player (its table, its round).</summary>
        public object State;
        public volatile bool Closed;

        public Session(TcpClient client, StreamWriter writer, Ticket ticket, Random random)
        {
            this.client = client;
            this.writer = writer;
            Ticket = ticket;
            Random = random;
        }

        public Account Account => Ticket.Account;

        /// <summary>Sends {"actionId":N,"id":G,"eventData":...} encrypted with the ticket's key (the client splits its input where "{"actionId":" begins).</summary>
        public void Send(int id, int actionId, JToken eventData)
        {
            var message = new JObject { ["actionId"] = actionId, ["id"] = id, ["eventData"] = eventData ?? new JArray() };
            SendSecret(message.ToString(Formatting.None));
        }

        public void SendSecret(string text) => SendLine(AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(text, Ticket.Key)));

        public void SendLine(string line)
        {
            if (Closed) return;
            try
            {
                lock (writer) writer.WriteLine(line);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                Close();
            }
        }

        /// <summary>Runs the action after the delay unless the connection has closed by then.</summary>
        public void After(double seconds, Action action)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                if (Closed) return;
                lock (this) action();
            }, null, TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
        }

        public void Close()
        {
            Closed = true;
            try { client.Client.Shutdown(SocketShutdown.Both); } catch (SocketException) { } catch (ObjectDisposedException) { }
            client.Close();
        }
    }

    /// <summary>A game's protocol on the socket: what it sends once the ticket is accepted, and its answers to each request.</summary>
    public interface IGameProtocol
    {
        void Start(Session session);
        void Handle(Session session, int id, int actionId, JArray eventData);
    }
}
