// Stand-in for the game servers: the Fenrivia arcade games on the game socket (funky monkey, horse racing): six runners,
// bets on the pair that finishes first and second (funky monkey: and three side bets). A bet names an amount for each
// slot; the round draws the runners' order at random, pays the winning slots' amounts times their odds, moves the credit.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ArcadeGame : IGameProtocol
    {
        const int Runners = 6, Pairs = Runners * (Runners - 1) / 2, Sides = 3;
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

        /// <summary>The round's table: [min, max] (horse racing: the starter, finisher and sprinter horses), the odds of each slot (1-based), the last results.</summary>
        JArray Block(Round round)
        {
            JArray head = horseRacing ? new JArray(round.Featured[0], round.Featured[1], round.Featured[2]) : new JArray(10, 5000);
            return new JArray(head, new JArray(round.Odds.Select((odds, slot) => new JArray(slot + 1, odds))), round.History);
        }

        /// <summary>New odds each round: the 15 pairs of runners, and for funky monkey the 3 side bets after them.</summary>
        void NewOdds(Random random, Round round)
        {
            round.Odds = new int[horseRacing ? Pairs : Pairs + Sides];
            for (int i = 0; i < round.Odds.Length; i++) round.Odds[i] = i < Pairs ? random.Next(3, 51) : random.Next(2, 6);
            for (int i = 0; i < 3; i++) round.Featured[i] = random.Next(1, Runners + 1);
        }

        /// <summary>A bet [amount per slot]: the total leaves the credit; the runners' order is drawn, the pair of the first two pays its amount × odds
        /// (funky monkey: and the drawn side bet its own), answered with id 2 action 9, then the credit (id 0 action 3).</summary>
        void Bet(Session session, Round round, JArray amounts)
        {
            int[] bets = new int[round.Odds.Length];
            for (int i = 0; i < Math.Min(bets.Length, amounts.Count); i++) bets[i] = Math.Max(0, (int)amounts[i]);
            double total = bets.Sum();
            if (!session.Account.Bet(total))
            {
                total = 0;
                bets = new int[bets.Length];
            }
            List<int> order = Enumerable.Range(1, Runners).OrderBy(_ => session.Random.Next()).ToList();
            int first = order[0], second = order[1];
            int pair = PairSlot(first, second);
            double payout = bets[pair] * round.Odds[pair];
            JArray row;
            if (horseRacing) row = new JArray(first, second, round.Odds[pair], -1, 0, 0, -1, -1, -1);
            else
            {
                int side = session.Random.Next(1, Sides + 1);
                payout += bets[Pairs + side - 1] * round.Odds[Pairs + side - 1];
                row = new JArray(Math.Min(first, second), Math.Max(first, second), round.Odds[pair], side, round.Odds[Pairs + side - 1], -1, 0, (int)payout);
            }
            double credit = session.Account.Settle(total, payout);
            round.LastBet = total;
            round.LastPayout = payout;
            round.History.Insert(0, row);
            int keep = horseRacing ? 5 : 3;
            if (round.History.Count > keep) round.History.RemoveAt(keep);
            NewOdds(session.Random, round);
            session.Send(2, 9, new JArray(new JArray(session.Account.Name, credit, total, payout), new JArray { row }, new JArray { Block(round) }));
            session.Send(0, 3, new JArray(0, credit));
        }

        /// <summary>The bet slot of a pair of runners, in any order: (1,2) is 0, (1,3) 1 ... (5,6) 14.</summary>
        static int PairSlot(int a, int b)
        {
            int low = Math.Min(a, b), high = Math.Max(a, b), slot = 0;
            for (int i = 1; i < low; i++) slot += Runners - i;
            return slot + high - low - 1;
        }
    }
}
