// Stand-in for the game servers: the slot game service (Login, Spin, ReSpin, FreeSpin, PreFreeSpin, Bonus, Jackpot,
// JackpotStatus, ServerInfo). A spin draws random symbols for the room's reels and rows (its own symbols and wild where
// its classes name them, a blank between them where its reels hold one), pays the lines the request plays on the room's
// line table, or its ways (RoomShape: as the client's classes for the room the request names define them), and moves
// the balance by the total bet (lineBet × lines × betValue) and the win; three free-spin scatters (symbol 2) start free
// spins, three bonus symbols (3) the bonus game in a room whose own classes hold one (RoomShape.BonusGame) or another
// client's slot (its amount a multiplier of the total bet: on the BonusScale ladder, or as the room's pick reads it,
// RoomShape.BonusPicks: room 3500's 10, 5 or 3 for the reels holding the bonus symbol × one of 1 to 8; credited in that
// spin and sent as BonusScale, BonusMultiplier and BonusCoinsWin while the bonus is open; in any other classic room they
// pay nothing and the spin stays in the normal game), five wilds on a line a jackpot from the pool (sent as Jackpot
// {Type, Amount}, paid in that spin). In a room whose bonus game holds a jackpot pick (RoomShape.JackpotPick), four
// bonus symbols or more open it in mode 3 (its bonus amount drawn and paid as the bonus's): its pick's Jackpot call
// draws the jackpot from the pool and pays it (JackpotType, TotalCoinsWin), and the game closes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class SlotService : IHttpService
    {
        public const string ServicePath = "/SlotService/";
        public const int Success = 200, BadSession = 401, NotEnoughCoins = 402;
        public const int Normal = 0, FreeSpin = 1, Bonus = 2, JackpotGame = 3, NoJackpot = 4;
        internal const int Reels = 5, Rows = 3, Symbols = 12, Wild = 1, Scatter = 2, BonusSymbol = 3;
        const string Protocol = "1.0";

        /// <summary>The rows of each line, reel by reel (the common 25 lines of a 5 × 3 room); a winning line's "Line" is its index here, from 0, as the clients index their line tables.</summary>
        public static readonly int[][] Lines =
        {
            new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 1, 2, 1, 0 }, new[] { 2, 1, 0, 1, 2 },
            new[] { 0, 0, 1, 0, 0 }, new[] { 2, 2, 1, 2, 2 }, new[] { 1, 2, 2, 2, 1 }, new[] { 1, 0, 0, 0, 1 }, new[] { 1, 0, 1, 0, 1 },
            new[] { 1, 2, 1, 2, 1 }, new[] { 0, 1, 0, 1, 0 }, new[] { 2, 1, 2, 1, 2 }, new[] { 1, 1, 0, 1, 1 }, new[] { 1, 1, 2, 1, 1 },
            new[] { 0, 1, 1, 1, 0 }, new[] { 2, 1, 1, 1, 2 }, new[] { 0, 2, 0, 2, 0 }, new[] { 2, 0, 2, 0, 2 }, new[] { 0, 2, 2, 2, 0 },
            new[] { 2, 0, 0, 0, 2 }, new[] { 0, 0, 2, 0, 0 }, new[] { 2, 2, 0, 2, 2 }, new[] { 1, 0, 2, 0, 1 }, new[] { 1, 2, 0, 2, 1 },
        };

        class Play
        {
            public Account Account;
            public int SlotId;
            public RoomShape Shape;
            public int BetValue = 1, LineBet = 1, TotalLines = 25;
            public int Mode;
            public int FreeSpinsTotal, FreeSpinsDone;
            public double BonusAmount;
            public int ReSpin;
        }

        readonly GameHost host;
        readonly Random random;
        readonly Dictionary<string, Play> plays = new Dictionary<string, Play>();
        readonly List<JObject> jackpotWinners = new List<JObject>();
        double jackpotPool = 50000;

        public SlotService(GameHost host, int seed)
        {
            this.host = host;
            random = new Random(seed);
        }

        public JToken Answer(HttpCall call)
        {
            if (call.Path.IndexOf(ServicePath, StringComparison.OrdinalIgnoreCase) < 0) return null;
            lock (plays)
            {
                if (call.Name == "ServerInfo") return new JObject { ["ProtocolVersion"] = Protocol, ["Status"] = Success };
                if (call.Name == "Login") return Login(call.Body);
                string sessionId = (string)call.Body["SessionId"];
                if (sessionId == null || !plays.TryGetValue(sessionId, out Play play)) return new JObject { ["Status"] = BadSession, ["SessionId"] = sessionId };
                switch (call.Name)
                {
                    case "Spin": return Spin(play, sessionId, call.Body, false);
                    case "ReSpin": return Spin(play, sessionId, call.Body, true);
                    case "FreeSpin": return FreeSpinRound(play, sessionId, call.Body);
                    case "PreFreeSpin": return State(play, sessionId, Success);
                    case "Bonus": return BonusRound(play, sessionId);
                    case "Jackpot": return JackpotRound(play, sessionId);
                    case "JackpotStatus": return JackpotStatus(sessionId);
                    default: return null;
                }
            }
        }

        /// <summary>Login with the game login's ticket (or the lobby session): a slot session with the player's coins and bet limits.</summary>
        JObject Login(JObject body)
        {
            string token = (string)body["SessionId"];
            Account account = host.Accounts.BySession(token);
            if (account == null && host.Tickets.Check(token, out Ticket ticket) == TicketCheck.Accepted) account = ticket.Account;
            if (account == null) return new JObject { ["Status"] = BadSession, ["ProtocolVersion"] = Protocol };
            var play = new Play { Account = account, SlotId = int.TryParse((string)body["SlotId"], out int slot) ? slot : 0 };
            play.Shape = RoomShape.Of(play.SlotId);
            play.TotalLines = play.Shape.Lines.Length;
            string sessionId = Guid.NewGuid().ToString("N");
            plays[sessionId] = play;
            JObject reply = State(play, sessionId, Success);
            reply["ProtocolVersion"] = Protocol;
            reply["Username"] = account.Name;
            reply["BetValue"] = play.BetValue;
            reply["LineBet"] = play.LineBet;
            reply["TotalLines"] = play.TotalLines;
            reply["Currency"] = "MYR";
            reply["ExchangeRate"] = 1;
            reply["PLB"] = "1,2,3,5,10";
            reply["PBV"] = "1,2,5,10";
            reply["SLBMax"] = 10;
            reply["SBVMax"] = 10;
            reply["LastSpinResult"] = ReelSets(Draw(play.Shape)); // the reels the UnityUI rooms show before the first spin
            reply["Mdata"] = new JObject { ["PLB"] = "1,2,3,5,10", ["PBV"] = "1,2,5,10", ["SLBMax"] = 10, ["SBVMax"] = 10 };
            return reply;
        }

        JObject Spin(Play play, string sessionId, JObject body, bool reSpin)
        {
            if (!reSpin)
            {
                play.BetValue = (int?)body["BetValue"] ?? play.BetValue;
                play.LineBet = (int?)body["LineBet"] ?? play.LineBet;
                play.TotalLines = Math.Clamp((int?)body["TotalLines"] ?? play.TotalLines, 1, play.Shape.Lines.Length);
            }
            double totalBet = reSpin ? 0 : (double)play.BetValue * play.LineBet * play.TotalLines;
            if (play.Mode != Normal && !reSpin) return State(play, sessionId, Success);
            if (!play.Account.Bet(totalBet)) return new JObject { ["Status"] = NotEnoughCoins, ["SessionId"] = sessionId, ["TotalCoins"] = Coins(play.Account.Balance) };
            jackpotPool += totalBet * 0.01;
            return Result(play, sessionId, totalBet);
        }

        /// <summary>A free spin: no bet, the win doubled; the mode goes back to normal after the last one. The first of a room's choice plays the count of the free type chosen.</summary>
        JObject FreeSpinRound(Play play, string sessionId, JObject body)
        {
            if (play.Mode != FreeSpin) return State(play, sessionId, Success);
            if (play.FreeSpinsDone == 0 && play.Shape.FreeSpinsOfType.TryGetValue((int?)body["FreeType"] ?? 0, out int chosen)) play.FreeSpinsTotal = chosen;
            play.FreeSpinsDone++;
            JObject reply = Result(play, sessionId, 0, 2);
            if (play.FreeSpinsDone >= play.FreeSpinsTotal && (int)reply["AddFreeSpins"] == 0)
            {
                play.Mode = Normal;
                play.FreeSpinsDone = play.FreeSpinsTotal = 0;
                reply["CurrentMode"] = Normal;
                if (play.Shape.Classic) reply["CurrentFreeSpins"] = reply["TotalFreeSpins"] = 0; // a classic room reads the state after the last one (no free spins); another client's slot counts total − current + 1 = 0 left
            }
            return reply;
        }

        /// <summary>The bonus game closes on the bonus amount drawn (and credited) in the spin that started it.</summary>
        JObject BonusRound(Play play, string sessionId)
        {
            if (play.Mode != Bonus) return State(play, sessionId, Success);
            double win = play.BonusAmount;
            play.Mode = Normal;
            JObject reply = State(play, sessionId, Success);
            reply["TotalCoinsWin"] = Coins(win);
            reply["BonusAmount"] = Coins(win);
            play.BonusAmount = 0;
            return reply;
        }

        /// <summary>The bonus game's jackpot pick: in mode 3 the jackpot it holds, drawn from the pool and paid, and the game closes (mode 0, its bonus paid with the spin); else no jackpot (type 4): back to the bonus game, its amount and mode.</summary>
        JObject JackpotRound(Play play, string sessionId)
        {
            JObject jackpot = play.Mode == JackpotGame ? DrawJackpot(play) : null;
            if (jackpot != null)
            {
                play.Account.Settle(0, (double)jackpot["Amount"]);
                play.Mode = Normal;
                play.BonusAmount = 0;
            }
            JObject reply = State(play, sessionId, Success);
            reply["JackpotType"] = jackpot?["Type"] ?? NoJackpot;
            reply["TotalCoinsWin"] = jackpot?["Amount"] ?? Coins(play.BonusAmount);
            return reply;
        }

        /// <summary>A jackpot won: a random one of the four, taken from the pool (grand the whole pool) and listed among the winners; the type and the amount.</summary>
        JObject DrawJackpot(Play play)
        {
            int category = random.Next(4);
            double win = Math.Floor(jackpotPool / new[] { 1, 10, 100, 1000 }[category]);
            jackpotPool -= win;
            lock (jackpotWinners) jackpotWinners.Add(new JObject { ["Category"] = category, ["Amount"] = win.ToString("0"), ["Player"] = play.Account.Name, ["SlotId"] = play.SlotId.ToString(), ["TimeStamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() });
            return new JObject { ["Type"] = category, ["Amount"] = Coins(win) };
        }

        JObject JackpotStatus(string sessionId)
        {
            var reply = new JObject { ["Status"] = Success, ["SessionId"] = sessionId };
            string[] names = { "Grand", "Major", "Minor", "Mini" };
            for (int i = 0; i < 4; i++)
            {
                reply[names[i]] = Math.Floor(jackpotPool / new[] { 1, 10, 100, 1000 }[i]).ToString("0");
                var history = new JArray();
                lock (jackpotWinners) foreach (JObject winner in jackpotWinners) if ((int)winner["Category"] == i) history.Add(winner);
                reply[names[i] + "History"] = history;
            }
            return reply;
        }

        /// <summary>Draws the reels, pays the lines and moves the mode: 3+ scatters in a normal spin give 10 free spins (none more during them, so they end), 3+ bonus symbols the bonus game where the room holds one (its amount paid now; 4+ in mode 3 where the room's bonus game has the jackpot pick), five wilds on a line in a normal spin the jackpot (paid now, its amount in the win, as the rooms take it out of the win shown until their jackpot game ends).</summary>
        JObject Result(Play play, string sessionId, double totalBet, int multiplier = 1)
        {
            int[,] reels = Draw(play.Shape);
            int scatters = reels.Cast<int>().Count(s => s == Scatter), bonuses = reels.Cast<int>().Count(s => s == BonusSymbol);
            var winningLines = new JArray();
            double win = 0;
            bool jackpot = false;
            for (int l = 0; l < play.TotalLines && !play.Shape.Ways; l++)
            {
                int count = LineCount(reels, play.Shape.Lines[l], out int symbol, play.Shape);
                if (count < 3) continue;
                double lineWin = Pay(symbol, count, play.Shape) * play.LineBet * play.BetValue * multiplier;
                if (symbol == play.Shape.Wild && count == reels.GetLength(0)) jackpot = true;
                win += lineWin;
                int[] line = play.Shape.Lines[l]; // MetaData: each reel's symbol of the run, -1 past it (room 2800 reads it)
                winningLines.Add(new JObject { ["Line"] = l, ["NumberOfSymbol"] = count, ["CoinsWin"] = lineWin, ["Direction"] = 1, ["Symbol"] = symbol,
                    ["MetaData"] = string.Join(",", line.Select((row, c) => c < count ? reels[c, row] : -1)) });
            }
            var winningSymbols = new JArray();
            if (play.Shape.Ways) win += Ways(reels, play.LineBet * play.BetValue * multiplier, winningSymbols);
            int addFreeSpins = 0;
            double bonus = 0;
            JObject jackpotWon = null;
            if (scatters >= 3 && play.Mode == Normal)
            {
                addFreeSpins = 10;
                play.FreeSpinsTotal += addFreeSpins;
                play.Mode = FreeSpin;
            }
            else if (bonuses >= 3 && play.Mode == Normal && (play.Shape.BonusGame || !play.Shape.Classic)) // a classic room that holds no bonus game stays in the normal game
            {
                play.Mode = bonuses > 3 && play.Shape.JackpotPick ? JackpotGame : Bonus;
                int bonusReels = Enumerable.Range(0, reels.GetLength(0)).Count(c => Enumerable.Range(0, reels.GetLength(1)).Any(r => reels[c, r] == BonusSymbol)); // as the room's bonus game counts them
                bonus = play.BonusAmount = (double)play.LineBet * play.BetValue * play.TotalLines
                    * (play.Shape.BonusPicks == null ? random.Next(2, 11) : play.Shape.BonusOfReels[bonusReels] * play.Shape.BonusPicks[random.Next(play.Shape.BonusPicks.Length)]);
            }
            else if (jackpot && play.Mode == Normal)
            {
                jackpotWon = DrawJackpot(play);
                win += (double)jackpotWon["Amount"];
            }
            play.Account.Settle(totalBet, win + bonus);

            JObject reply = State(play, sessionId, Success);
            if (jackpotWon != null) reply["Jackpot"] = jackpotWon;
            reply["SpinResult"] = ReelSets(reels);
            reply["WinningLines"] = winningLines;
            if (play.Shape.Ways) reply["WinningSymbols"] = winningSymbols;
            reply["TotalCoinsWin"] = Coins(win);
            reply["TotalBet"] = Coins(totalBet);
            reply["AddFreeSpins"] = addFreeSpins;
            reply["Multiplier"] = multiplier;
            return reply;
        }

        /// <summary>A spin's symbols, reel by reel, drawn from the room's; on reels with a blank between each two symbols, a symbol on every other row from the first or the second, blanks (0) between.</summary>
        int[,] Draw(RoomShape shape)
        {
            var reels = new int[shape.Reels, shape.Rows];
            for (int c = 0; c < shape.Reels; c++)
            {
                int blank = shape.Blanks ? random.Next(2) : -1; // the rows of the blanks: odd or even
                for (int r = 0; r < shape.Rows; r++) reels[c, r] = r % 2 == blank ? 0 : shape.Symbols[random.Next(shape.Symbols.Length)];
            }
            return reels;
        }

        /// <summary>The reels as the clients read them: [{Reel, Symbols: [row 0, row 1, ...]}].</summary>
        static JArray ReelSets(int[,] reels)
        {
            var sets = new JArray();
            for (int c = 0; c < reels.GetLength(0); c++)
            {
                var symbols = new JArray();
                for (int r = 0; r < reels.GetLength(1); r++) symbols.Add(reels[c, r]);
                sets.Add(new JObject { ["Reel"] = c, ["Symbols"] = symbols });
            }
            return sets;
        }

        /// <summary>The run of one symbol from the left along the line, wilds (the room's) standing in for it; a blank ends it.</summary>
        internal static int LineCount(int[,] reels, int[] line, out int symbol, RoomShape shape = null)
        {
            int wild = shape?.Wild ?? Wild;
            symbol = wild;
            int count = 0;
            for (int c = 0; c < reels.GetLength(0); c++)
            {
                int s = reels[c, line[c]];
                if (s == Scatter || s == BonusSymbol || s == 0 && shape?.Blanks == true) break;
                if (s != wild)
                {
                    if (symbol == wild) symbol = s;
                    else if (s != symbol) break;
                }
                count++;
            }
            return count;
        }

        /// <summary>A ways room's wins: each symbol on adjacent reels from the left (wilds standing in), paid a run a way, with the rows of every way ("Pos", reel by reel).</summary>
        static double Ways(int[,] reels, double lineBet, JArray winning)
        {
            double win = 0;
            for (int symbol = 0; symbol < Symbols; symbol++)
            {
                if (symbol == Wild || symbol == Scatter || symbol == BonusSymbol) continue;
                var ways = new List<List<int>> { new List<int>() };
                for (int c = 0; c < reels.GetLength(0); c++)
                {
                    var rows = Enumerable.Range(0, reels.GetLength(1)).Where(r => reels[c, r] == symbol || reels[c, r] == Wild).ToList();
                    if (rows.Count == 0) break;
                    ways = ways.SelectMany(way => rows.Select(r => way.Append(r).ToList())).ToList();
                }
                int kind = ways[0].Count;
                ways.RemoveAll(way => way.Select((r, c) => reels[c, r]).All(s => s == Wild)); // wilds alone pay no symbol
                if (kind < 3 || ways.Count == 0) continue;
                double coins = Pay(symbol, kind) * ways.Count * lineBet;
                win += coins;
                winning.Add(new JObject { ["Symbol"] = symbol, ["Pos"] = new JArray(ways.Select(way => new JArray(way))), ["CoinsWin"] = Coins(coins), ["Multiplier"] = new JArray(1) });
            }
            return win;
        }

        /// <summary>What a run pays, in line bets: the rarer (lower, earlier among the room's) symbols more.</summary>
        internal static double Pay(int symbol, int count, RoomShape shape = null)
        {
            int rank = shape == null ? symbol : Array.IndexOf(shape.Symbols, symbol);
            double three = symbol == (shape?.Wild ?? Wild) ? 50 : 2 + ((shape?.Symbols.Length ?? Symbols) - rank) * 2;
            return count == 3 ? three : count == 4 ? three * 3 : three * 10;
        }

        /// <summary>Coins as the clients parse them (long.Parse of TotalCoins, TotalCoinsWin): whole amounts without a fraction.</summary>
        static JToken Coins(double amount) => amount == Math.Floor(amount) && Math.Abs(amount) < long.MaxValue ? new JValue((long)amount) : new JValue(amount);

        /// <summary>The multipliers of the total bet that a ladder bonus game (room 700's guess game) climbs, one a step.</summary>
        internal static readonly int[] BonusScale = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 15, 20 };

        static JObject State(Play play, string sessionId, int status)
        {
            var state = new JObject
            {
                ["Status"] = status, ["SessionId"] = sessionId, ["TotalCoins"] = Coins(play.Account.Balance), ["CurrentMode"] = play.Mode,
                // the free spin up next, counted from 1, as the clients show total − current + 1 left
                ["CurrentFreeSpins"] = play.FreeSpinsTotal > 0 ? play.FreeSpinsDone + 1 : 0, ["TotalFreeSpins"] = play.FreeSpinsTotal, ["BonusAmount"] = Coins(play.BonusAmount),
                ["TotalCoinsWin"] = 0, ["ReSpin"] = play.ReSpin, ["Multiplier"] = 1, ["AddFreeSpins"] = 0,
                ["ReelMultiplier"] = string.Join(",", Enumerable.Repeat(1, play.Shape?.Reels ?? Reels)) // each reel's multiplier, as room 5300 reads a list: none drawn, 1
            };
            if (play.Mode == Bonus) // the bonus drawn as the ladder's multiplier of the total bet, and the coins it pays
            {
                state["BonusScale"] = new JArray(BonusScale);
                state["BonusMultiplier"] = (int)(play.BonusAmount / ((double)play.LineBet * play.BetValue * play.TotalLines));
                state["BonusCoinsWin"] = Coins(play.BonusAmount);
            }
            return state;
        }
    }
}
