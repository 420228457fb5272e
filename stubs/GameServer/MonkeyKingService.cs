// Stand-in for the game servers: the Monkey King arcade API (login, game, bet, result, betinfo: the statement). Each round draws
// a random icon on the wheel and a side result (B, P, T); bets are taken from the balance and paid from the payout list.
// Icons are numbered as the client numbers them: the character (1-4) then its colour (1-3), 11 to 43. The two bonus reels
// stop on two different bonus icons (101-104): the stand-in plays no bonus battle.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class MonkeyKingService : IHttpService
    {
        public const string ServicePath = "/MonkeyKing/";
        const int Success = 200, NotReady = 201, BadToken = 401, NotEnoughCoins = 402, WrongRound = 403;
        /// <summary>The icons and their payouts; the wheel holds each icon twice, position p the icon p % 12.</summary>
        static readonly int[] Icons = { 11, 12, 13, 21, 22, 23, 31, 32, 33, 41, 42, 43 };
        static readonly int[] Payouts = { 2, 3, 4, 5, 6, 8, 10, 12, 15, 20, 25, 40 };
        static readonly string[] Sides = { "B", "P", "T" };
        static readonly int[] SidePayouts = { 2, 2, 8 };

        class Player
        {
            public Account Account;
            public int RoundId;
            public Dictionary<int, int> IconBets = new Dictionary<int, int>();
            public Dictionary<string, int> SideBets = new Dictionary<string, int>();
            public JObject Result;
            public DateTime ResultTime;
            public readonly List<JObject> History = new List<JObject>();
            public readonly List<JObject> Statement = new List<JObject>();
        }

        readonly GameHost host;
        readonly Random random;
        readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
        int nextToken = 5000, nextRound = 1;
        public int BetSeconds = 15;

        public MonkeyKingService(GameHost host, int seed)
        {
            this.host = host;
            random = new Random(seed + 7);
        }

        public JToken Answer(HttpCall call)
        {
            if (call.Path.IndexOf(ServicePath, StringComparison.OrdinalIgnoreCase) < 0) return null;
            lock (players)
            {
                if (call.Name == "login") return Login((string)call.Body["TicketID"]);
                int token = (int?)call.Body["TokenID"] ?? -1;
                if (!players.TryGetValue(token, out Player player)) return Reply(BadToken, token, null);
                switch (call.Name)
                {
                    case "game": return Game(player, token);
                    case "bet": return Bet(player, token, call.Body);
                    case "result": return Result(player, token, (int?)call.Body["RoundID"] ?? -1);
                    case "betinfo":
                    case "statement": return Reply(Success, token, new JObject { ["BetHistory"] = new JArray(player.Statement) });
                    default: return null;
                }
            }
        }

        JObject Login(string ticketText)
        {
            Account account = host.Accounts.BySession(ticketText);
            if (account == null && host.Tickets.Check(ticketText, out Ticket ticket) == TicketCheck.Accepted) account = ticket.Account;
            if (account == null) return Reply(BadToken, -1, null);
            int token = nextToken++;
            players[token] = new Player { Account = account };
            return Reply(Success, token, new JObject { ["PlayerName"] = account.Name, ["Balance"] = (long)account.Balance, ["Currency"] = "MYR", ["ExchangeRate"] = "1" });
        }

        /// <summary>The open round: its number, the time left to bet, the payouts and the last results. While the last result is
        /// shown (BetSeconds after it was drawn) the next round is not open yet: "not ready", and the client asks again.</summary>
        JObject Game(Player player, int token)
        {
            if (player.Result != null && (DateTime.UtcNow - player.ResultTime).TotalSeconds < BetSeconds) return Reply(NotReady, token, null);
            if (player.RoundId == 0 || player.Result != null)
            {
                player.RoundId = nextRound++;
                player.Result = null;
                player.IconBets.Clear();
                player.SideBets.Clear();
            }
            return Reply(Success, token, new JObject
            {
                ["RoundID"] = player.RoundId, ["RemainTime"] = BetSeconds, ["BetEndTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + BetSeconds,
                ["PayoutList"] = new JArray(Payouts.Select((payout, i) => new JObject { ["Icon"] = Icons[i], ["Value"] = 0, ["Payout"] = payout })),
                ["SideBet"] = new JArray(Sides.Select((side, i) => new JObject { ["Type"] = side, ["Value"] = 0, ["Payout"] = SidePayouts[i] })),
                ["HistoryList"] = new JArray(player.History)
            });
        }

        /// <summary>Bets on icons and sides of the open round, taken from the balance.</summary>
        JObject Bet(Player player, int token, JObject body)
        {
            if ((int?)body["RoundID"] != player.RoundId || player.Result != null) return Reply(WrongRound, token, null);
            var icons = (body["BetIcon"] as JArray ?? new JArray()).Select(b => ((int)b["Icon"], (int)b["Value"])).Where(b => b.Item2 > 0 && Array.IndexOf(Icons, b.Item1) >= 0).ToList();
            var sides = (body["SideBet"] as JArray ?? new JArray()).Select(b => ((string)b["Type"], (int)b["Value"])).Where(b => b.Item2 > 0 && Array.IndexOf(Sides, b.Item1) >= 0).ToList();
            int total = icons.Sum(b => b.Item2) + sides.Sum(b => b.Item2);
            if (!player.Account.Bet(total)) return Reply(NotEnoughCoins, token, new JObject { ["Balance"] = (long)player.Account.Balance });
            foreach (var (icon, value) in icons) player.IconBets[icon] = player.IconBets.GetValueOrDefault(icon) + value;
            foreach (var (side, value) in sides) player.SideBets[side] = player.SideBets.GetValueOrDefault(side) + value;
            return Reply(Success, token, new JObject { ["Balance"] = (long)player.Account.Balance });
        }

        /// <summary>The round's result, drawn once: the icon where the wheel stops, the side, and the player's wins.</summary>
        JObject Result(Player player, int token, int roundId)
        {
            if (roundId != player.RoundId) return Reply(WrongRound, token, null);
            if (player.Result != null) return player.Result;
            int position = random.Next(Icons.Length * 2);
            int icon = Icons[position % Icons.Length];
            int side = random.Next(10) == 0 ? 2 : random.Next(2);
            int bonus = 101 + random.Next(4), otherBonus = 101 + (bonus - 101 + 1 + random.Next(3)) % 4;
            int iconWin = player.IconBets.GetValueOrDefault(icon) * Payouts[position % Icons.Length];
            int sideWin = player.SideBets.GetValueOrDefault(Sides[side]) * SidePayouts[side];
            int bet = player.IconBets.Values.Sum() + player.SideBets.Values.Sum();
            double balance = player.Account.Settle(bet, iconWin + sideWin);
            player.History.Insert(0, new JObject { ["Icon"] = icon, ["Type"] = Sides[side], ["BonusType"] = 0 });
            if (player.History.Count > 20) player.History.RemoveAt(20);
            if (bet > 0)
                player.Statement.Insert(0, new JObject
                {
                    ["BetDateTime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), ["BetID"] = player.RoundId.ToString(), ["TotalBet"] = bet,
                    ["TotalWin"] = iconWin + sideWin, ["Icon"] = icon, ["SideBet"] = Sides[side], ["BonusType"] = 0, ["IconPayout"] = Payouts[position % Icons.Length]
                });
            player.ResultTime = DateTime.UtcNow;
            player.Result = Reply(Success, token, new JObject
            {
                ["IconList"] = new JArray(new JObject { ["Icon"] = icon, ["Position"] = position }),
                ["PlayerWin"] = new JArray(new JObject { ["Icon"] = icon, ["Win"] = iconWin }),
                ["SideBet"] = Sides[side], ["PlayerSideBet"] = sideWin, ["BonusIcon"] = new JArray(bonus, otherBonus), ["BonusType"] = 0, ["BonusWin"] = 0,
                ["Balance"] = (long)balance
            });
            return player.Result;
        }

        static JObject Reply(int status, int token, JObject fields)
        {
            var reply = new JObject { ["Status"] = status, ["TokenID"] = token, ["ServerTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            if (fields != null) foreach (var field in fields) reply[field.Key] = field.Value;
            return reply;
        }
    }
}
