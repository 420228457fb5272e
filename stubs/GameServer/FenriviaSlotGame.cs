// Stand-in for the game servers: the Fenrivia slot on the game socket. A spin [[0], [lines, bet, multiplier], [bet]]
// takes lines × bet × multiplier from the credit, stops each reel at a random place, pays the lines the stops make
// (the slot game service's lines and pays) and answers the symbols, the stops, the winning lines and the credit.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class FenriviaSlotGame : IGameProtocol
    {
        /// <summary>Symbol names by number (1 the wild, 2 the scatter, 3 the bonus).</summary>
        static readonly string[] Names = { "A", "W", "S", "B", "K", "Q", "J", "10", "9", "P1", "P2", "P3" };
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
            int lines = Math.Clamp((int)setting[0], 1, SlotService.Lines.Length), bet = Math.Max(0, (int)setting[1]), multiplier = Math.Max(1, (int)setting[2]);
            double totalBet = (double)lines * bet * multiplier;
            if (!session.Account.Bet(totalBet)) { session.Send(0, 3, new JArray(0, session.Account.Balance)); return; }

            Random random = session.Random;
            var reels = new int[SlotService.Reels, SlotService.Rows];
            var stops = new JArray();
            var symbols = new JArray();
            for (int c = 0; c < SlotService.Reels; c++)
            {
                int stop = random.Next(StripLength);
                stops.Add(stop);
                var column = new JArray();
                for (int r = 0; r < SlotService.Rows; r++)
                {
                    reels[c, r] = Strip(c, stop + r);
                    column.Add(Names[reels[c, r]]);
                }
                symbols.Add(column);
            }
            var wins = new JArray();
            double win = 0;
            for (int l = 0; l < lines; l++)
            {
                int count = SlotService.LineCount(reels, SlotService.Lines[l], out int symbol);
                if (count < 3) continue;
                double lineWin = SlotService.Pay(symbol, count) * bet * multiplier;
                win += lineWin;
                wins.Add(new JArray(l + 1, Names[symbol], count, lineWin, 0));
            }
            double credit = session.Account.Settle(totalBet, win);
            session.Send(2, 9, new JArray(new JArray(1, 0, multiplier, -1, lines, bet, win, win, 0, 0, new JArray(0)), new JArray(symbols, stops), wins, new JArray(1)));
            session.Send(0, 3, new JArray(0, credit));
        }

        /// <summary>The reel's symbol at a place on its strip: a fixed strip per reel, so that a stop names its symbols.</summary>
        static int Strip(int reel, int place) => (int)((uint)((place % StripLength) * 2654435761u + (uint)reel * 40503u) % SlotService.Symbols);
    }
}
