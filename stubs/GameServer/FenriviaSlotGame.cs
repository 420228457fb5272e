// Stand-in for the game servers: the Fenrivia slot on the game socket. A spin [[0], [lines, bet, multiplier], [bet]]
// takes lines × bet × multiplier from the credit, stops each reel at a random place, pays the lines the stops make
// (the slot game service's pays on the Fenrivia slot's own 25 lines, BaseController.LineDefinition: row 0 the bottom) and
// answers the symbols row by row from the top (the client turns them over: its row 0 is the bottom), the stops, the
// winning lines [line, symbol, count, win, direction 1 = from the left] and the credit.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class FenriviaSlotGame : IGameProtocol
    {
        /// <summary>Symbol codes by number, as the client names them (1 the wild w1, 2 the free-spin scatter c1, 3 the bonus b1).</summary>
        static readonly string[] Names = { "s1", "w1", "c1", "b1", "s2", "s3", "s4", "s5", "s6", "s7", "s8", "s9" };

        /// <summary>The rows of each line reel by reel, row 0 the bottom (the client's BaseController.LineDefinition).</summary>
        static readonly int[][] Lines =
        {
            new[] { 1, 1, 1, 1, 1 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 1, 0, 1, 2 }, new[] { 0, 1, 2, 1, 0 },
            new[] { 1, 2, 2, 2, 1 }, new[] { 1, 0, 0, 0, 1 }, new[] { 2, 2, 1, 0, 0 }, new[] { 0, 0, 1, 2, 2 }, new[] { 0, 2, 1, 0, 1 },
            new[] { 1, 0, 1, 2, 1 }, new[] { 2, 1, 1, 1, 2 }, new[] { 0, 1, 1, 1, 0 }, new[] { 2, 1, 2, 1, 2 }, new[] { 0, 1, 0, 1, 0 },
            new[] { 1, 1, 2, 1, 1 }, new[] { 1, 1, 0, 1, 1 }, new[] { 2, 2, 0, 2, 2 }, new[] { 0, 0, 2, 0, 0 }, new[] { 2, 0, 0, 0, 2 },
            new[] { 0, 2, 2, 2, 0 }, new[] { 1, 2, 0, 2, 1 }, new[] { 1, 0, 2, 0, 1 }, new[] { 2, 0, 2, 0, 2 }, new[] { 0, 2, 0, 2, 0 },
        };
        const int StripLength = 30;

        public void Start(Session session)
        {
            Account account = session.Account;
            session.Send(0, 1, new JArray(account.Id, account.Name, account.Balance, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")));
            session.Send(2, 1, new JArray(new JArray(0), new JArray(account.Name, account.Balance), -1));
        }

        public void Handle(Session session, int id, int actionId, JArray eventData)
        {
            if (id != 2 || actionId != 6 || !(eventData.Count > 1 && eventData[1] is JArray setting)) return;
            int lines = Math.Clamp((int)setting[0], 1, Lines.Length), bet = Math.Max(0, (int)setting[1]), multiplier = Math.Max(1, (int)setting[2]);
            double totalBet = (double)lines * bet * multiplier;
            if (!session.Account.Bet(totalBet)) { session.Send(0, 3, new JArray(0, session.Account.Balance)); return; }

            Random random = session.Random;
            var reels = new int[SlotService.Reels, SlotService.Rows];
            var stops = new JArray();
            for (int c = 0; c < SlotService.Reels; c++)
            {
                int stop = random.Next(StripLength);
                stops.Add(stop);
                for (int r = 0; r < SlotService.Rows; r++) reels[c, r] = Strip(c, stop + r);
            }
            var symbols = new JArray();
            for (int r = SlotService.Rows - 1; r >= 0; r--)
                symbols.Add(new JArray(Enumerable.Range(0, SlotService.Reels).Select(c => Names[reels[c, r]])));
            var wins = new JArray();
            double win = 0;
            for (int l = 0; l < lines; l++)
            {
                int count = SlotService.LineCount(reels, Lines[l], out int symbol);
                if (count < 3) continue;
                double lineWin = SlotService.Pay(symbol, count) * bet * multiplier;
                win += lineWin;
                wins.Add(new JArray(l + 1, Names[symbol], count, lineWin, 1));
            }
            double credit = session.Account.Settle(totalBet, win);
            session.Send(2, 9, new JArray(new JArray(1, 0, multiplier, -1, lines, bet, win, win, 0, 0, new JArray(0)), new JArray(symbols, stops), wins, new JArray(1)));
            session.Send(0, 3, new JArray(0, credit));
        }

        /// <summary>The reel's symbol at a place on its strip: a fixed strip per reel, so that a stop names its symbols.</summary>
        static int Strip(int reel, int place) => (int)((uint)((place % StripLength) * 2654435761u + (uint)reel * 40503u) % SlotService.Symbols);
    }
}
