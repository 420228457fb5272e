// Stand-in for the game servers: the fish game (MinoDex) on the game socket. A table's round is a random school
// of fish on random routes; a shot takes its bet from the credit, a hit fish dies at random (the odds of its type)
// and pays its type's multiple of the shot's bet.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class FishGame : IGameProtocol
    {
        /// <summary>Fish type → multiple of the bet it pays.</summary>
        static readonly Dictionary<int, int> Multiples = new Dictionary<int, int>
        {
            { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }, { 6, 8 }, { 7, 10 }, { 9, 15 }, { 10, 20 }, { 11, 25 }, { 12, 30 }, { 13, 40 }, { 14, 50 }
        };
        static readonly int[] Types = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        readonly double roundSeconds;

        public FishGame(double roundSeconds) { this.roundSeconds = roundSeconds; }

        class Table
        {
            public int TableId;
            public int Round;
            public int MapId;
            public DateTime RoundStart;
            public int SeatId = 1;
            public int GunType = 1;
            public double LastBet;
            public readonly Dictionary<int, int> Fish = new Dictionary<int, int>();
            public readonly Dictionary<string, double> Shots = new Dictionary<string, double>();
        }

        public void Start(Session session)
        {
            Account account = session.Account;
            session.State = new Table();
            session.Send(0, 1, new JObject
            {
                ["credit"] = account.Balance, ["serverDateTime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), ["username"] = account.Name,
                ["id"] = account.Id, ["setting"] = new JArray(0), ["baseCurrType"] = 0, ["baseCurrRate"] = 1, ["playerCurrType"] = 0,
                ["playerCurrRate"] = 1, ["ctryCode"] = "MY"
            });
            session.Send(1, 1, new JArray(new JArray(1, 0, 4), new JArray(2, 0, 4)));
        }

        public void Handle(Session session, int id, int actionId, JArray eventData)
        {
            var table = (Table)session.State;
            if (id == 1 && actionId == 1) Join(session, table, eventData);
            else if (id == 1 && actionId == 2) session.Send(1, 1, new JArray(new JArray(1, 0, 4), new JArray(2, 0, 4)));
            else if (id == 2 && actionId == 1) Sit(session, table);
            else if (id == 2 && actionId == 4) Shoot(session, table, eventData);
            else if (id == 2 && actionId == 5) Hit(session, table, eventData);
            else if (id == 2 && actionId == 6)
            {
                table.GunType = table.GunType % 3 + 1;
                session.Send(2, 9, new JArray(table.SeatId, table.GunType));
            }
            else if (id == 2 && actionId == 3) session.Send(2, 6, new JArray(session.Account.Id, 0));
        }

        /// <summary>Join [tableId, -1] (or the reconnect form [1, tableId]): the start data with the round's fish.</summary>
        void Join(Session session, Table table, JArray eventData)
        {
            table.TableId = eventData.Count > 1 && (int)eventData[1] != -1 ? (int)eventData[1] : (int)eventData[0];
            JArray fish = NewRound(session, table);
            double elapsed = (DateTime.UtcNow - table.RoundStart).TotalSeconds;
            session.Send(2, 1, new JArray(new JArray(table.Round, table.TableId), 1, -1,
                new JArray(new JArray(roundSeconds - elapsed, roundSeconds, table.MapId), fish)));
            ScheduleRound(session, table);
        }

        void Sit(Session session, Table table)
        {
            Account account = session.Account;
            session.Send(2, 2, new JArray(0, new JArray(account.Id, account.Name, table.GunType, table.SeatId, account.Balance, 0, table.LastBet)));
        }

        /// <summary>A shot [angle, gunType, bet, bulletId]: the bet leaves the credit; echoed [player, angle, gun, bet, bullet, credit].</summary>
        void Shoot(Session session, Table table, JArray eventData)
        {
            double bet = (double)eventData[2];
            string bullet = eventData[3].ToString();
            if (session.Account.Bet(bet))
            {
                table.Shots[bullet] = bet;
                table.LastBet = bet;
            }
            session.Send(2, 4, new JArray(session.Account.Id, eventData[0], eventData[1], bet, eventData[3], session.Account.Balance));
        }

        /// <summary>A hit [shotId, [fish...]]: each fish still swimming dies with the chance 1 / its multiple, paying multiple × bet.</summary>
        void Hit(Session session, Table table, JArray eventData)
        {
            string shot = eventData[0].ToString();
            if (!table.Shots.TryGetValue(shot, out double bet)) return;
            table.Shots.Remove(shot);
            var results = new JArray();
            double win = 0;
            foreach (JToken target in (JArray)eventData[1])
            {
                int fishId = (int)target;
                if (!table.Fish.TryGetValue(fishId, out int type)) continue;
                int multiple = Multiples[type];
                bool dies = session.Random.NextDouble() < 1.0 / multiple;
                double payout = dies ? bet * multiple : 0;
                if (dies) table.Fish.Remove(fishId);
                win += payout;
                results.Add(new JArray(fishId, type, 0, dies ? 0 : 1, payout, new JArray()));
            }
            double credit = session.Account.Settle(bet, win);
            session.Send(2, 5, new JArray(session.Account.Id, shot, credit, results, table.GunType));
            session.Send(0, 3, new JObject { ["credit"] = credit });
        }

        /// <summary>A new round: a random map and school, each fish [group, route, offset, spawn time, sustain, [[id, type, life, 0, [special]]]].</summary>
        JArray NewRound(Session session, Table table)
        {
            Random random = session.Random;
            table.Round++;
            table.MapId = random.Next(1, 4);
            table.RoundStart = DateTime.UtcNow;
            table.Fish.Clear();
            var fish = new JArray();
            for (int i = 0; i < 30; i++)
            {
                int fishId = table.Round * 1000 + i;
                int type = Types[random.Next(Types.Length)];
                table.Fish[fishId] = type;
                fish.Add(new JArray(1, "L" + random.Next(0, 500), new JArray(0, Math.Round(random.NextDouble() * 2 - 1, 2)),
                    Math.Round(random.NextDouble() * roundSeconds * 0.8, 2) + 0.01, random.Next(10, 20),
                    new JArray { new JArray(fishId, type, 10, 0, new JArray(0)) }));
            }
            return fish;
        }

        /// <summary>At the round's end: the round update (ingame 3) and the next round's fish (ingame 7).</summary>
        void ScheduleRound(Session session, Table table)
        {
            int round = table.Round;
            session.After(roundSeconds, () =>
            {
                if (table.Round != round) return;
                session.Send(2, 3, new JArray(table.Round + 1));
                JArray fish = NewRound(session, table);
                session.Send(2, 7, new JArray(new JArray(0, 0, roundSeconds, table.MapId, 1, 0, roundSeconds), fish));
                ScheduleRound(session, table);
            });
        }
    }
}
