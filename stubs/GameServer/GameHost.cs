// Stand-in for the game servers: starts the game socket and the HTTP services on loopback, sharing the accounts and tickets.
using System.Collections.Generic;

namespace GameServer
{
    public class GameHost
    {
        public readonly Accounts Accounts = new Accounts();
        public readonly Tickets Tickets = new Tickets();
        public SocketServer Socket { get; private set; }
        public HttpServer Http { get; private set; }

        /// <summary>Seconds of a fish round; of a baccarat or arcade betting window.</summary>
        public double RoundSeconds = 60, BetSeconds = 15;
        /// <summary>The lobby service's status call reports maintenance while this is set.</summary>
        public bool Maintenance;

        /// <summary>Starts on the given ports (0: free ports); the seed makes the random outcomes repeat.</summary>
        public GameHost Start(int socketPort = 0, int httpPort = 0, int seed = 0)
        {
            var games = new Dictionary<string, IGameProtocol>
            {
                ["baccarat"] = new BaccaratGame(BetSeconds),
                ["arcade"] = new ArcadeGame(false),
                ["horseracing"] = new ArcadeGame(true),
                ["fenrivia"] = new FenriviaSlotGame(),
            };
            foreach (KeyValuePair<string, FishGame.Client> fish in FishGame.Clients) games[fish.Key] = new FishGame(RoundSeconds, fish.Value);
            Socket = new SocketServer(socketPort, Tickets, games, seed);
            Http = new HttpServer(httpPort, new List<IHttpService> { new LobbyService(this), new SlotService(this, seed), new MonkeyKingService(this, seed) { BetSeconds = (int)BetSeconds } });
            Socket.Start();
            Http.Start();
            return this;
        }

        /// <summary>A ticket onto a socket game for the player, as the lobby's game login hands it out.</summary>
        public string IssueTicket(string loginId, string game) => Tickets.Issue(Accounts.Login(loginId), game).ToString();

        public void Stop()
        {
            Socket.Stop();
            Http.Stop();
        }
    }
}
