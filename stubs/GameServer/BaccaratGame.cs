// Stand-in for the game servers: the baccarat tables (CybeTra) on the game socket. Each round: a new game, a betting
// window, the hand dealt from a shuffled eight-deck shoe by the baccarat drawing rules, the bets settled, the end.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class BaccaratGame : IGameProtocol
    {
        /// <summary>Bet areas, in the order the client sends and reads them.</summary>
        public const int Banker = 0, Player = 1, Tie = 2, PlayerPair = 3, BankerPair = 4;
        /// <summary>What an area returns per unit bet when it wins (stake included).</summary>
        static readonly double[] Returns = { 1.95, 2, 9, 12, 12 };

        readonly double betSeconds;

        public BaccaratGame(double betSeconds) { this.betSeconds = betSeconds; }

        class Table
        {
            public int TableId;
            public int Round;
            public bool Betting;
            public int[] Bets = new int[5];
            public int[] LastBets = new int[5];
            public readonly List<int> Shoe = new List<int>();
            public readonly int[] Counts = new int[5];
            public readonly JArray Results = new JArray();
            public readonly JArray BetHistory = new JArray();
        }

        public void Start(Session session)
        {
            Account account = session.Account;
            session.State = new Table();
            session.Send(0, 1, new JArray(account.Id, account.Name, account.Balance, Now(), new JArray(0, 0, new JArray(), new JArray("", "", "MY", account.LoginId))));
            session.Send(1, 1, TableList(session));
        }

        public void Handle(Session session, int id, int actionId, JArray eventData)
        {
            var table = (Table)session.State;
            if (id == 1 && actionId == 2) session.Send(1, 1, TableList(session));
            else if (id == 1 && actionId == 1) Join(session, table, (int)eventData[0]);
            else if (id == 2 && actionId == 6) Bet(session, table, eventData);
            else if (id == 2 && actionId == 4) { table.TableId = 0; table.Round++; session.Send(1, 1, TableList(session)); }
        }

        JArray TableList(Session session)
        {
            var table = (Table)session.State;
            var list = new JArray();
            for (int t = 1; t <= 3; t++)
                list.Add(new JArray(t, t, 10, 5000, 7, table.TableId == t ? 1 : 0, new JArray("", "", 0), History(table), table.Round, (int)betSeconds, (int)betSeconds, 0));
            return list;
        }

        static JArray History(Table table) => new JArray(table.Counts[Banker], table.Counts[Player], table.Counts[Tie], table.Counts[PlayerPair], table.Counts[BankerPair], table.Results);

        /// <summary>Join: the table init (the table's setting [id, number, min bet, max bet, delay] as the client's
        /// Baccarat_GameTableData reads it, state, the seated player, the road so far, the timings), then the rounds begin.</summary>
        void Join(Session session, Table table, int tableId)
        {
            Account account = session.Account;
            table.TableId = tableId;
            var seat = new JArray(account.Id, 1, account.Name, 1, account.Balance,
                new JArray(0, "", 0, 0, account.Name, "", 0, "MYR", account.LoginId), new JArray(table.Bets), table.BetHistory, new JArray(0, 0, 0, 0, 0, Now()));
            session.Send(2, 1, new JArray(new JArray(tableId, tableId, 10, 5000, 7), 0, new JArray { seat }, 0, History(table), 0, table.Results.Count, "",
                table.BetHistory, new JArray((int)betSeconds, (int)betSeconds * 2, 0, 0, 0, "")));
            NewRound(session, table, table.TableId);
        }

        void NewRound(Session session, Table table, int tableId)
        {
            if (table.TableId != tableId) return;
            table.Round++;
            table.Bets = new int[5];
            table.Betting = true;
            int round = table.Round;
            session.Send(2, 2, new JArray(1, 0, new JArray(new JArray(1, Guid.NewGuid().ToString("N").Substring(0, 8), 1), round, Now())));
            session.Send(2, 3, new JArray(1, (int)betSeconds, new JArray(Now())));
            session.After(betSeconds, () => Deal(session, table, round));
        }

        /// <summary>Bets [[areas...], [0]] add to the round's; [null, [1]] confirms, [null, [2]] repeats the last round's, [null, [3]] clears.</summary>
        void Bet(Session session, Table table, JArray eventData)
        {
            int type = (int)((JArray)eventData[1])[0];
            int[] add = new int[5];
            if (type == 0 && eventData[0] is JArray areas) for (int i = 0; i < Math.Min(5, areas.Count); i++) add[i] = Math.Max(0, (int)areas[i]);
            if (type == 2) add = (int[])table.LastBets.Clone();
            int amount = add.Sum();
            if (!table.Betting || (amount > 0 && !session.Account.Bet(amount))) amount = 0;
            else if (type == 3)
            {
                amount = -table.Bets.Sum();
                session.Account.Refund(-amount);
                table.Bets = new int[5];
            }
            else for (int i = 0; i < 5; i++) table.Bets[i] += add[i];
            session.Send(2, 6, new JArray(session.Account.Id, type, amount, new JArray(table.Bets), new JArray(session.Account.Balance), new JArray(0, new JArray(table.Bets))));
            session.Send(0, 3, new JArray(session.Account.Id, session.Account.Balance));
        }

        /// <summary>No more bets; the hand by the drawing rules; the areas that win; the player's payout; then the round's end and the next.</summary>
        void Deal(Session session, Table table, int round)
        {
            if (table.Round != round) return;
            table.Betting = false;
            session.Send(2, 3, new JArray(0, 0, new JArray(Now())));
            if (table.Shoe.Count < 6) Shuffle(session.Random, table.Shoe);
            var player = new List<int> { Draw(table), Draw(table) };
            var banker = new List<int> { Draw(table), Draw(table) };
            int p = Points(player), b = Points(banker);
            if (p < 8 && b < 8)
            {
                int third = -1;
                if (p <= 5) { third = Draw(table); player.Add(third); }
                int thirdValue = third < 0 ? -1 : Value(third);
                bool bankerDraws = third < 0 ? b <= 5
                    : b <= 2 || (b == 3 && thirdValue != 8) || (b == 4 && thirdValue >= 2 && thirdValue <= 7)
                    || (b == 5 && thirdValue >= 4 && thirdValue <= 7) || (b == 6 && (thirdValue == 6 || thirdValue == 7));
                if (bankerDraws) banker.Add(Draw(table));
                p = Points(player);
                b = Points(banker);
            }
            var outcome = new List<int> { b > p ? Banker : p > b ? Player : Tie };
            if (Rank(player[0]) == Rank(player[1])) outcome.Add(PlayerPair);
            if (Rank(banker[0]) == Rank(banker[1])) outcome.Add(BankerPair);

            var winLose = new int[5];
            double payout = 0;
            for (int area = 0; area < 5; area++)
            {
                double back = outcome.Contains(area) ? table.Bets[area] * Returns[area]
                    : outcome[0] == Tie && (area == Banker || area == Player) ? table.Bets[area] : 0;
                payout += back;
                winLose[area] = (int)Math.Round(back - table.Bets[area]);
            }
            int bet = table.Bets.Sum();
            double balance = session.Account.Settle(bet, payout);
            foreach (int code in outcome) table.Counts[code]++;
            table.Results.Add(new JArray(new JArray(outcome), b, p));
            table.LastBets = bet > 0 ? (int[])table.Bets.Clone() : table.LastBets;
            if (bet > 0)
                table.BetHistory.Add(new JArray(round.ToString(), Now(), bet, (int)Math.Round(payout - bet), (int)balance, table.Bets[Banker], winLose[Banker],
                    table.Bets[Player], winLose[Player], table.Bets[Tie], winLose[Tie], table.Bets[PlayerPair], winLose[PlayerPair], table.Bets[BankerPair],
                    winLose[BankerPair], new JArray(banker.Select(Code)), new JArray(player.Select(Code)), table.TableId.ToString()));

            var hand = new JArray(new JArray(banker.Select(Code)), new JArray(player.Select(Code)), new JArray(outcome),
                new JArray(b, p), new JArray(new JArray(player), new JArray(banker)));
            var results = new JArray { new JArray(session.Account.Id, 1, 0, new JArray(winLose.Concat(new[] { (int)payout, (int)Math.Round(payout - bet) })), (int)balance) };
            session.Send(2, 9, new JArray(hand, results, (int)payout));
            session.Send(0, 3, new JArray(session.Account.Id, balance));
            int tableId = table.TableId;
            session.After(betSeconds * 0.2, () =>
            {
                if (table.Round != round) return;
                session.Send(2, 2, new JArray(2));
                session.After(betSeconds * 0.2, () => { if (table.Round == round) NewRound(session, table, tableId); });
            });
        }

        static void Shuffle(Random random, List<int> shoe)
        {
            shoe.Clear();
            for (int deck = 0; deck < 8; deck++) for (int card = 0; card < 52; card++) shoe.Add(card);
            for (int i = shoe.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (shoe[i], shoe[j]) = (shoe[j], shoe[i]);
            }
        }

        static int Draw(Table table)
        {
            int card = table.Shoe[table.Shoe.Count - 1];
            table.Shoe.RemoveAt(table.Shoe.Count - 1);
            return card;
        }

        /// <summary>A card 0..51: rank 1 (ace) to 13 (king) is card % 13 + 1, the suit card / 13.</summary>
        static int Rank(int card) => card % 13 + 1;
        /// <summary>A card as the client names it: its rank (A, 2-9, T, J, Q, K), then its suit (S, H, C, D).</summary>
        static string Code(int card) => "A23456789TJQK"[card % 13].ToString() + "SHCD"[card / 13];
        static int Value(int card) => Rank(card) >= 10 ? 0 : Rank(card);
        static int Points(List<int> hand) => hand.Sum(Value) % 10;
        static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
