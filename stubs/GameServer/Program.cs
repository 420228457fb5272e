// Stand-in for the game servers: the console entry. Starts the socket and HTTP services on loopback and waits.
using System;

namespace GameServer
{
    public static class Program
    {
        /// <summary>dotnet run --project stubs/GameServer -- [socketPort] [httpPort]</summary>
        public static void Main(string[] args)
        {
            int socketPort = args.Length > 0 ? int.Parse(args[0]) : 9090;
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : 8080;
            GameHost host = new GameHost().Start(socketPort, httpPort, Environment.TickCount);
            Console.WriteLine("Game server stand-in: socket 127.0.0.1:" + host.Socket.Port + ", HTTP " + host.Http.Url + " (Enter or Ctrl+C to stop)");
            if (Console.ReadLine() == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            host.Stop();
        }
    }
}
