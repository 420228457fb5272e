// Stand-in for the game servers: the Fenrivia arcade games on the game socket (funky monkey; horse racing, whose bets
// are on pairs of horses to finish first and second). A bet names an amount for each slot; the round draws the
// winner at random (the higher the odds, the rarer), pays the winning slot's amount times its odds, and moves the credit.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ArcadeGame : IGameProtocol
    {
        const int Horses = 6;
        static readonly int[] MonkeyOdds = { 2, 3, 4, 5, 8, 10, 20, 40 };
        readonly bool horseRacing;

        public ArcadeGame(bool horseRacing) { this.horseRacing = horseRacing; }

        class Round
        {
            public int[] Odds;
            public int[] Featured = new int[3];
            public double LastBet, LastPayout;
            public readonly JArray History = new JArray();
        }

        public void Start(Session session)
        {
            Account account = session.Account;
            var round = new Round();
            session.State = round;
            NewOdds(session.Random, round);
            session.Send(0, 1, new JArray(account.Id, account.Name, account.Balance, DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")));
            session.Send(2, 1, new JArray(new JArray(account.Name, account.Balance, round.LastBet, round.LastPayout), new JArray { Block(round) }));
        }

        public void Handle(Session session, int id, int actionId, JArray eventData)
        {
            if (id == 2 && actionId == 6) Bet(session, (Round)session.State, (JArray)eventData[0]);
        }

        /// <summary>The round's table: [min, max] (horse racing: the starter, finisher and sprinter horses), the odds of each slot, the last results.</summary>
        JArray Block(Round round)
        {
            JArray head = horseRacing ? new JArray(round.Featured[0], round.Featured[1], round.Featured[2]) : new JArray(1, 1000);
            return new JArray(head, new JArray(round.Odds.Select((odds, slot) => new JArray(slot + 1, odds))), round.History);
        }

        void NewOdds(Random random, Round round)
        {
            if (!horseRacing) { round.Odds = MonkeyOdds; return; }
            round.Odds = new int[Horses * (Horses - 1) / 2];
            for (int i = 0; i < round.Odds.Length; i++) round.Odds[i] = random.Next(3, 51);
            for (int i = 0; i < 3; i++) round.Featured[i] = random.Next(1, Horses + 1);
        }

        /// <summary>A bet [amount per slot]: the total leaves the credit, the drawn slot pays its amount × odds (id 2 action 9, then the credit, id 0 action 3).</summary>
        void Bet(Session session, Round round, JArray amounts)
        {
            int[] bets = amounts.Select(a => Math.Max(0, (int)a)).Take(round.Odds.Length).ToArray();
            double total = bets.Sum();
            if (!session.Account.Bet(total)) total = 0;
            if (total == 0) bets = new int[bets.Length];
            JArray row;
            int slot;
            if (horseRacing)
            {
                List<int> order = Race(session.Random);
                slot = PairSlot(order[0], order[1]);
                row = new JArray(order[0], order[1], round.Odds[slot], -1, 0, 0, -1, -1, -1);
            }
            else
            {
                slot = Weighted(session.Random, round.Odds);
                row = new JArray(slot + 1, 0, round.Odds[slot], -1, 0, -1, 0, 0);
            }
            double payout = slot < bets.Length ? bets[slot] * round.Odds[slot] : 0;
            if (!horseRacing) row[7] = (int)payout;
            double credit = session.Account.Settle(total, payout);
            round.LastBet = total;
            round.LastPayout = payout;
            round.History.Insert(0, row);
            if (round.History.Count > 5) round.History.RemoveAt(5);
            NewOdds(session.Random, round);
            session.Send(2, 9, new JArray(new JArray(session.Account.Name, credit, total, payout), new JArray { row }, new JArray { Block(round) }));
            session.Send(0, 3, new JArray(0, credit));
        }

        /// <summary>A slot drawn with the chance 1 / its odds.</summary>
        static int Weighted(Random random, int[] odds)
        {
            double pick = random.NextDouble() * odds.Sum(o => 1.0 / o);
            for (int i = 0; i < odds.Length; i++)
            {
                pick -= 1.0 / odds[i];
                if (pick <= 0) return i;
            }
            return odds.Length - 1;
        }

        /// <summary>The horses (1..6) in the order they finish.</summary>
        static List<int> Race(Random random) => Enumerable.Range(1, Horses).OrderBy(_ => random.Next()).ToList();

        /// <summary>The bet slot of a pair of horses, in any order: (1,2) is 0, (1,3) 1 ... (5,6) 14.</summary>
        static int PairSlot(int a, int b)
        {
            int low = Math.Min(a, b), high = Math.Max(a, b), slot = 0;
            for (int i = 1; i < low; i++) slot += Horses - i;
            return slot + high - low - 1;
        }
    }
}
