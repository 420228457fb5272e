// Stand-in for the game servers: the lobby service (mobile service version and asset list; login, short login,
// player info, balance, jackpot, statement, cash-out, logout and game login), in the reply shapes its connectors read.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class LobbyService : IHttpService
    {
        public const string ServicePath = "/LobbyService/MobileLobbyWS.svc/";
        const string OperatorId = "op1";
        /// <summary>Where the rooms' asset bundles are fetched: the version's downloadUrl + roomUrl + the bundle's name.</summary>
        const string RoomsPath = "/download/rooms/";

        /// <summary>The rooms of the lobby: game id, title, scene, the game it opens (a socket game or an HTTP service), lines.</summary>
        public static readonly string[][] Games =
        {
            new[] { "700001", "Fish", "Fish", "fish", "0" },
            new[] { "700002", "Baccarat", "Baccarat", "baccarat", "0" },
            new[] { "700003", "Funky Monkey", "FunkyMonkey", "arcade", "0" },
            new[] { "700004", "Horse Racing", "HorseRacing", "horseracing", "0" },
            new[] { "700005", "Fenrivia Slot", "FenriviaSlot", "fenrivia", "25" },
            new[] { "700009", "Slot", "SlotMachine", "slot", "25" },
            new[] { "AC001", "Monkey King", "MonkeyKing", "monkeyking", "0" },
        };

        readonly GameHost host;
        readonly DateTime started = DateTime.UtcNow;

        public LobbyService(GameHost host) { this.host = host; }

        public JToken Answer(HttpCall call)
        {
            if (call.Path.StartsWith(RoomsPath, StringComparison.OrdinalIgnoreCase)) return Bundle(call.Path.Substring(RoomsPath.Length), call.Query);
            if (call.Path.StartsWith("/mobileservice/", StringComparison.OrdinalIgnoreCase))
            {
                if (call.Name.StartsWith("version", StringComparison.OrdinalIgnoreCase)) return Version();
                if (call.Path.IndexOf("/asset", StringComparison.OrdinalIgnoreCase) >= 0) return Assets();
                return null;
            }
            if (call.Path.IndexOf("lobbyws.svc/", StringComparison.OrdinalIgnoreCase) < 0) return null;
            string token = call.Query["t"] ?? (string)call.Body["token"];
            switch (call.Name.ToLowerInvariant())
            {
                case "login": return Login(call.Body);
                case "status": return Status();
                case "createshortlogin": return WithAccount(token, (account, t) => ShortLogin(account, t, (string)call.Body["username"]));
                case "favourite": return WithAccount(token, (account, t) => { lock (account) account.Favourites = (string)call.Body["favourites"] ?? ""; return Reply(200, t, null); });
                case "playerinfo":
                case "balance": return WithAccount(token, (account, t) => Reply(200, t, Player(account)));
                case "jackpot": return WithAccount(token, (account, t) => Jackpots(t));
                case "statement": return WithAccount(token, (account, t) => Statement(account, t));
                case "cashout": return WithAccount(token, CashOut);
                case "logout": return WithAccount(token, (account, t) => { host.Accounts.CloseSession(t); return Reply(200, null, null); });
                case "gamelogin": return WithAccount(token, (account, t) => GameLogin(account, t, (string)call.Body["gameId"]));
                default: return null;
            }
        }

        JObject Version()
        {
            var lobby = new JObject { ["serviceUrl"] = host.Http.Url + ServicePath };
            foreach (string api in new[] { "status", "login", "createShortLogin", "logout", "balance", "playerinfo", "statement", "jackpot", "gamelogin", "gamelist", "jCasinoForward", "cashOut" })
                lobby[api] = api;
            return new JObject
            {
                ["meta"] = new JObject { ["theme"] = "default", ["event"] = new JArray() },
                ["version"] = new JObject { ["downloadUrl"] = host.Http.Url + "/download/", ["appUrl"] = "app", ["roomUrl"] = "rooms/", ["needUpdate"] = false, ["latestBuildNumber"] = 0, ["isOffline"] = false },
                ["api"] = new JObject { ["iosPlist"] = "", ["asset"] = "/mobileservice/app/asset/" },
                ["lobby"] = lobby
            };
        }

        /// <summary>A room's bundle ("PC_Scene.unity3d"): no art here, so a record of the scene and version it holds; unknown rooms are not found.</summary>
        static JObject Bundle(string name, System.Collections.Specialized.NameValueCollection query)
        {
            string scene = name.EndsWith(".unity3d") && name.IndexOf('_') > 0 ? name.Substring(name.IndexOf('_') + 1, name.Length - name.IndexOf('_') - 9) : null;
            if (Array.Find(Games, g => g[2] == scene) == null) return null;
            return new JObject { ["bundle"] = name, ["scene"] = scene, ["version"] = query?.Count > 0 ? query.Get(0) : "" };
        }

        static JObject Assets()
        {
            var assets = new JArray();
            foreach (string[] game in Games)
                assets.Add(new JObject
                {
                    ["id"] = game[0], ["title"] = game[1], ["titleLocale"] = new JArray(game[1], game[1]), ["lines"] = int.Parse(game[4]), ["ways"] = 0,
                    ["scene"] = game[2], ["isNew"] = false, ["isHot"] = false, ["isDevMode"] = false, ["isSpecial"] = false, ["thumbVersion"] = 1,
                    ["webHnd"] = "", ["isWeb"] = false, ["c"] = game[3] == "slot" || game[3] == "fenrivia" ? 1 : 2, ["isComingSoon"] = false,
                    ["comingSoonText"] = "", ["isOnline"] = "true", ["version"] = 1
                });
            return new JObject { ["Assets"] = assets };
        }

        /// <summary>The service's state: in maintenance while the host says so.</summary>
        JObject Status() => new JObject
        {
            ["maintenance"] = new JArray(new JObject { ["isMaintenance"] = host.Maintenance, ["secondaryNameMaintenance"] = host.Maintenance })
        };

        /// <summary>A short login is a name of 3 to 12 letters or digits that no other player holds; a player names one once.</summary>
        JObject ShortLogin(Account account, string token, string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length < 3 || name.Length > 12 || !System.Linq.Enumerable.All(name, char.IsLetterOrDigit))
                return Error(400, "Invalid secondary login id");
            if (account.SecondaryLoginId != "" || host.Accounts.HasSecondaryLogin(name))
                return Error(409, "Secondary login id not available");
            lock (account) account.SecondaryLoginId = name;
            return Reply(200, token, new JObject { ["secondaryLoginId"] = name });
        }

        JObject Login(JObject body)
        {
            string loginId = (string)body["playerLoginId"];
            if (string.IsNullOrEmpty(loginId) || string.IsNullOrEmpty((string)body["playerPassword"]))
                return Error(401, "Invalid login id or password");
            Account account = host.Accounts.Login(loginId, (string)body["playerPassword"]);
            if (account == null) return Error(401, "Invalid login id or password");
            return Reply(200, host.Accounts.OpenSession(account), Player(account));
        }

        JObject WithAccount(string token, Func<Account, string, JObject> answer)
        {
            Account account = host.Accounts.BySession(token);
            return account == null ? Error(401, "Session expired") : answer(account, token);
        }

        static JObject Player(Account account) => new JObject
        {
            ["playerId"] = account.LoginId, ["displayName"] = account.Name, ["coinsBalance"] = account.Balance, ["fundBalance"] = account.Balance,
            ["coinsRate"] = 1, ["currency"] = "MYR", ["operatorId"] = OperatorId, ["hasCreatedShortLogin"] = account.SecondaryLoginId != "",
            ["secondaryLoginId"] = account.SecondaryLoginId, ["favourites"] = account.Favourites
        };

        /// <summary>The jackpots grow with the time since the server started.</summary>
        JObject Jackpots(string token)
        {
            double grown = Math.Round((DateTime.UtcNow - started).TotalSeconds * 0.5, 2);
            var jackpots = new JArray(new JObject
            {
                ["JackpotID"] = "1", ["JackpotName"] = "Progressive",
                ["Amount"] = new JArray(100000 + grown * 8, 10000 + grown * 4, 1000 + grown * 2, 100 + grown)
            });
            JObject reply = Reply(200, token, null);
            reply["jackpots"] = jackpots;
            return reply;
        }

        /// <summary>Today's rounds of the player: bets, wins, win-lose and the count.</summary>
        static JObject Statement(Account account, string token)
        {
            double bets = 0, wins = 0;
            int games;
            lock (account)
            {
                foreach (double[] round in account.Rounds) { bets += round[0]; wins += round[1]; }
                games = account.Rounds.Count;
            }
            JObject reply = Reply(200, token, null);
            reply["statement"] = new JArray(new JObject
            {
                ["Date"] = DateTime.UtcNow.ToString("yyyy-MM-dd"), ["TotalBetsAmount"] = bets.ToString(CultureInfo.InvariantCulture),
                ["TotalWinsAmount"] = wins.ToString(CultureInfo.InvariantCulture), ["WinLose"] = (wins - bets).ToString(CultureInfo.InvariantCulture),
                ["TotalGames"] = games
            });
            reply["jStatement"] = CashStatement(account, bets, wins);
            return reply;
        }

        /// <summary>The cash statement of the last 7 days, today first: today's turnover and win-lose from the rounds, the balance
        /// at each day's end (earlier days: today's opening balance, no play).</summary>
        static JArray CashStatement(Account account, double bets, double wins)
        {
            double balance;
            lock (account) balance = account.Balance;
            var days = new JArray();
            for (int day = 0; day < 7; day++)
                days.Add(new JObject
                {
                    ["Date"] = DateTime.UtcNow.AddDays(-day).ToString("yyyy-MM-dd"), ["Balance"] = day == 0 ? balance : balance - (wins - bets),
                    ["Winlose"] = day == 0 ? wins - bets : 0, ["TurnOver"] = day == 0 ? bets : 0, ["ValidTurnOver"] = day == 0 ? bets : 0,
                    ["Commission"] = 0, ["Deposit"] = 0, ["Withdrawal"] = 0, ["Settlement"] = 0
                });
            return days;
        }

        /// <summary>Cash-out takes the whole balance out; the reply names the amount.</summary>
        static JObject CashOut(Account account, string token)
        {
            double amount;
            lock (account) { amount = account.Balance; account.Balance = 0; }
            return Reply(200, token, new JObject { ["balance"] = amount, ["balanceInCoins"] = amount });
        }

        /// <summary>The game's address and a ticket onto it: the socket games' host:port, or the HTTP service's URL.</summary>
        JObject GameLogin(Account account, string token, string gameId)
        {
            string[] game = Array.Find(Games, g => g[0] == gameId);
            if (game == null) return Error(404, "Unknown game " + gameId);
            Ticket ticket = host.Tickets.Issue(account, game[3]);
            string url = game[3] == "slot" ? host.Http.Url + SlotService.ServicePath
                : game[3] == "monkeyking" ? host.Http.Url + MonkeyKingService.ServicePath
                : "127.0.0.1:" + host.Socket.Port;
            JObject reply = Reply(200, token, null);
            reply["gameLogin"] = new JObject { ["url"] = url, ["gameToken"] = ticket.ToString(), ["gameId"] = gameId };
            return reply;
        }

        static JObject Reply(int status, string token, JObject player)
        {
            var reply = new JObject { ["details"] = new JObject { ["status"] = status, ["token"] = token, ["description"] = "", ["description_cn"] = "" } };
            if (player != null) reply["player"] = player;
            return reply;
        }

        static JObject Error(int status, string description) => new JObject
        {
            ["details"] = new JObject { ["status"] = status, ["description"] = description, ["description_cn"] = description }
        };
    }
}
