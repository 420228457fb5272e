// Stand-in for the game servers: the game socket (TCP on loopback). The client sends its ticket in plain text;
// a refused ticket is answered "netty::-1" (unknown), "netty::0" (in use) or an encrypted "netty::-2" (expired)
// and the connection closes; an accepted one gets the game's first messages, then requests and answers travel
// as hex AES JSON lines, the ping {"id":0,"actionId":2} answered with a pong. A session that outlives its
// lifetime is timed out: an encrypted "netty::-4", and the connection closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GSLibrary.Common.Security;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class SocketServer
    {
        readonly TcpListener listener;
        readonly Tickets tickets;
        readonly Dictionary<string, IGameProtocol> games;
        int seed;
        /// <summary>Seconds a session lasts from its ticket's acceptance until the server times it out; 0: no limit.</summary>
        public double SessionSeconds;

        public SocketServer(int port, Tickets tickets, Dictionary<string, IGameProtocol> games, int seed)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.tickets = tickets;
            this.games = games;
            this.seed = seed;
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Stop() => listener.Stop();

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { return; }
                var thread = new Thread(() => Serve(client)) { IsBackground = true };
                thread.Start();
            }
        }

        void Serve(TcpClient client)
        {
            var reader = new StreamReader(client.GetStream());
            var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            Session session = null;
            try
            {
                string line = reader.ReadLine();
                TicketCheck check = tickets.Check(line, out Ticket ticket);
                if (check == TicketCheck.Unknown || check == TicketCheck.Duplicate)
                {
                    writer.WriteLine(check == TicketCheck.Unknown ? "netty::-1" : "netty::0");
                    client.Close();
                    return;
                }
                if (check == TicketCheck.Expired)
                {
                    writer.WriteLine(AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt("netty::-2", ticket.Key)));
                    client.Close();
                    return;
                }
                session = new Session(client, writer, ticket, new Random(Interlocked.Increment(ref seed)));
                if (SessionSeconds > 0) session.After(SessionSeconds, () => { session.SendSecret("netty::-4"); session.Close(); });
                if (!games.TryGetValue(ticket.Game, out IGameProtocol game)) game = null;
                lock (session) game?.Start(session);
                while ((line = reader.ReadLine()) != null)
                {
                    string hex = line.Trim().TrimStart('[').TrimEnd(']');
                    if (hex.Length == 0) continue;
                    JObject request = JObject.Parse(AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(hex), ticket.Key));
                    int id = (int)request["id"];
                    int actionId = (int)request["actionId"];
                    JArray eventData = request["eventData"] as JArray ?? new JArray();
                    lock (session)
                    {
                        if (id == 0 && actionId == 2) session.Send(0, 2, new JArray());
                        else game?.Handle(session, id, actionId, eventData);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
            catch (Exception e) { Console.Error.WriteLine("game socket: " + e.Message); }
            finally
            {
                if (session != null)
                {
                    session.Closed = true;
                    tickets.Release(session.Ticket);
                }
                client.Close();
            }
        }
    }
}
