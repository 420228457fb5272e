// Stand-in for the game servers: the fish games (MinoDex) on the game socket. A table's round is a random school
// of fish on random routes, now and then a special fish among them; a shot takes its bet from the credit, a hit
// fish dies at random (the odds of its type) and pays its type's multiple of the shot's bet. The seven clients
// read one protocol with a few differences of their own (their guns, their special fish, the round end's shape).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class FishGame : IGameProtocol
    {
        /// <summary>What one fish game's client reads in its own way.</summary>
        public class Client
        {
            /// <summary>The gun ids a gun change (2/6) cycles through, as the client's FishGameController lists them.</summary>
            public int[] Guns = { 1, 2, 3 };
            /// <summary>Special fish type → the gun 2/9 equips when it dies (the drill and laser fish).</summary>
            public Dictionary<int, int> Equips = new Dictionary<int, int> { { 201, 4 }, { 202, 5 } };
            /// <summary>The special fish served, those the client spawns: the weapon fish (201 drill, 202 laser, 203 bomb crab) and its own.</summary>
            public int[] Specials = { 201, 202, 203 };
            /// <summary>The specialType that marks a fish whose death takes others along (its shot's gun, its rows' specialParam[0]).</summary>
            public int Chain = 7;
            /// <summary>A weapon fish's death row carries the bullets of its gun at [0] (Fish10).</summary>
            public bool BulletCount;
            /// <summary>The round end (2/7) nests its round row one array deeper (Fish10).</summary>
            public bool NestedRoundEnd;
        }

        /// <summary>The clients by the game a ticket names.</summary>
        public static readonly Dictionary<string, Client> Clients = new Dictionary<string, Client>
        {
            ["fish"] = new Client(),
            ["fish4"] = new Client(),
            ["fish5"] = new Client { Specials = new[] { 203 }, Chain = 10 },
            ["fish9"] = new Client { Specials = new int[0], Chain = 10 },
            ["fish10"] = new Client { Guns = new[] { 1, 4, 13 }, Equips = new Dictionary<int, int> { { 201, 4 }, { 206, 13 } }, Specials = new[] { 201, 206 }, Chain = 0, BulletCount = true, NestedRoundEnd = true },
            ["microfish"] = new Client(),
            ["branonex"] = new Client { Specials = new[] { 203 } },
        };

        /// <summary>Fish type → multiple of the bet it pays.</summary>
        static readonly Dictionary<int, int> Multiples = new Dictionary<int, int>
        {
            { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 5 }, { 5, 6 }, { 6, 8 }, { 7, 10 }, { 9, 15 }, { 10, 20 }, { 11, 25 }, { 12, 30 }, { 13, 40 }, { 14, 50 },
            { 201, 5 }, { 202, 5 }, { 203, 5 }, { 206, 5 }
        };
        static readonly int[] Types = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };
        /// <summary>The bet a seat starts with before its first shot (the clients' smallest).</summary>
        const double MinimumBet = 10;

        readonly double roundSeconds;
        readonly Client client;

        public FishGame(double roundSeconds, Client client = null)
        {
            this.roundSeconds = roundSeconds;
            this.client = client ?? Clients["fish"];
        }

        class Shot
        {
            public double Bet;
            public int Gun;
            public bool Settled;
        }

        class Table
        {
            public int TableId;
            public int Round;
            public int MapId;
            public DateTime RoundStart;
            public int SeatId = 1;
            public int GunType = 1;
            /// <summary>The gun of the gun change, which a special gun hands back to.</summary>
            public int NormalGun = 1;
            /// <summary>The shots left to the special gun before it hands back (one where the death row names none).</summary>
            public int Bullets;
            public double LastBet;
            /// <summary>Fish id → [type, specialType].</summary>
            public readonly Dictionary<int, int[]> Fish = new Dictionary<int, int[]>();
            public readonly Dictionary<string, Shot> Shots = new Dictionary<string, Shot>();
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
                table.NormalGun = client.Guns[(Array.IndexOf(client.Guns, table.NormalGun) + 1) % client.Guns.Length];
                Equip(session, table, table.NormalGun);
            }
            else if (id == 2 && actionId == 3) session.Send(2, 6, new JArray(session.Account.Id, 0));
        }

        /// <summary>The seat's gun: [player, gun] (2/9).</summary>
        void Equip(Session session, Table table, int gun)
        {
            table.GunType = gun;
            session.Send(2, 9, new JArray(session.Account.Id, gun));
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

        /// <summary>Sit [code, [player, name, gun, seat, credit, angle, bet]]: the seat's last bet, or the smallest.</summary>
        void Sit(Session session, Table table)
        {
            Account account = session.Account;
            session.Send(2, 2, new JArray(0, new JArray(account.Id, account.Name, table.GunType, table.SeatId, account.Balance, 0, table.LastBet > 0 ? table.LastBet : MinimumBet)));
        }

        /// <summary>
        /// A shot [angle, gunType, bet, bulletId]: the bet leaves the credit; echoed [player, angle, gun, bet, bullet, credit].
        /// The last shot of a special gun that 2/9 equipped (its one, or the bullets its death row gave) hands the seat back its gun; the shot a chain fish's death sends
        /// (its specialType as the gun) takes other fish of the round along.
        /// </summary>
        void Shoot(Session session, Table table, JArray eventData)
        {
            double bet = (double)eventData[2];
            int gun = (int)eventData[1];
            string bullet = eventData[3].ToString();
            if (session.Account.Bet(bet))
            {
                table.Shots[bullet] = new Shot { Bet = bet, Gun = gun };
                table.LastBet = bet;
            }
            session.Send(2, 4, new JArray(session.Account.Id, eventData[0], eventData[1], bet, eventData[3], session.Account.Balance));
            if (gun == table.GunType && gun != table.NormalGun && client.Equips.ContainsValue(gun) && --table.Bullets <= 0) Equip(session, table, table.NormalGun);
            if (client.Chain > 0 && gun == client.Chain && table.Shots.ContainsKey(bullet)) Chain(session, table, bullet);
        }

        /// <summary>A hit [shotId, [fish...]] (each hit request of a shot): each fish still swimming dies with the chance 1 / its multiple, paying multiple × bet.</summary>
        void Hit(Session session, Table table, JArray eventData)
        {
            string shotId = eventData[0].ToString();
            if (!table.Shots.TryGetValue(shotId, out Shot shot)) return;
            var results = new JArray();
            double win = 0;
            int equip = 0;
            foreach (JToken target in (JArray)eventData[1])
            {
                int fishId = (int)target;
                if (!table.Fish.TryGetValue(fishId, out int[] fish)) continue;
                int type = fish[0];
                int multiple = Multiples.TryGetValue(type, out int m) ? m : 10;
                bool dies = session.Random.NextDouble() < 1.0 / multiple;
                double payout = dies ? shot.Bet * multiple : 0;
                if (dies)
                {
                    table.Fish.Remove(fishId);
                    if (client.Equips.TryGetValue(type, out int gun)) equip = gun;
                }
                win += payout;
                results.Add(new JArray(fishId, type, 0, dies ? 0 : 1, payout, dies ? DeathRow(session, table, type) : new JArray()));
            }
            Settle(session, table, shotId, shot, results, win);
            if (equip > 0) Equip(session, table, equip);
        }

        /// <summary>The special row of a dead fish as its client reads it: the bomb crab's pattern at [2], a weapon fish's bullets at [0] (Fish10).</summary>
        JArray DeathRow(Session session, Table table, int type)
        {
            if (type == 203) return new JArray(0, 0, session.Random.Next(1, 4));
            if (!client.BulletCount || !client.Equips.ContainsKey(type)) return new JArray();
            // the bullets go to the gun, added to those left where it holds that weapon already
            int bullets = session.Random.Next(10, 31);
            table.Bullets = (table.GunType == client.Equips[type] ? table.Bullets : 0) + bullets;
            return new JArray(bullets.ToString());
        }

        /// <summary>The fish a chain fish takes along: a few of the round's fish die, each row marked with the chain's type.</summary>
        void Chain(Session session, Table table, string shotId)
        {
            Shot shot = table.Shots[shotId];
            var results = new JArray();
            double win = 0;
            foreach (KeyValuePair<int, int[]> fish in table.Fish.Where(f => f.Value[0] < 100).Take(3).ToList())
            {
                double payout = shot.Bet * Multiples[fish.Value[0]];
                table.Fish.Remove(fish.Key);
                win += payout;
                results.Add(new JArray(fish.Key, fish.Value[0], 0, 0, payout, new JArray(client.Chain)));
            }
            Settle(session, table, shotId, shot, results, win);
        }

        /// <summary>The hit's status [player, shot, credit, [[id, type, life, alive, payout, special]], the shot's gun] (2/5) and the credit (0/3).</summary>
        void Settle(Session session, Table table, string shotId, Shot shot, JArray results, double win)
        {
            double credit = session.Account.Settle(shot.Settled ? 0 : shot.Bet, win);
            shot.Settled = true;
            session.Send(2, 5, new JArray(session.Account.Id, shotId, credit, results, shot.Gun));
            session.Send(0, 3, new JObject { ["credit"] = credit });
        }

        /// <summary>
        /// A new round: a random map and a school of a fish every two seconds of the round, each [group, route, offset, spawn time,
        /// sustain, [[id, type, life, 0, [special]]]]; the last of them the client's special fish, each once in the round's first part; now and then a chain
        /// fish (a normal type of the chain's specialType).
        /// </summary>
        JArray NewRound(Session session, Table table)
        {
            Random random = session.Random;
            table.Round++;
            table.MapId = random.Next(1, 4);
            table.RoundStart = DateTime.UtcNow;
            table.Fish.Clear();
            table.Shots.Clear();
            var fish = new JArray();
            int count = Math.Max(client.Specials.Length + 5, (int)(roundSeconds / 2)), normal = count - client.Specials.Length;
            for (int i = 0; i < count; i++)
            {
                int fishId = table.Round * 1000 + i;
                int type = i < normal ? Types[random.Next(Types.Length)] : client.Specials[i - normal];
                int special = i < normal && client.Chain > 0 && random.Next(10) == 0 ? client.Chain : 0;
                table.Fish[fishId] = new[] { type, special };
                fish.Add(new JArray(1, "L" + random.Next(0, 500), new JArray(0, Math.Round(random.NextDouble() * 2 - 1, 2)),
                    Math.Round(random.NextDouble() * roundSeconds * (i < normal ? 0.8 : 0.4), 2) + 0.01, random.Next(10, 20),
                    new JArray { new JArray(fishId, type, 10, 0, new JArray(special)) }));
            }
            return fish;
        }

        /// <summary>
        /// At the round's end: the round update (ingame 3) and the next round's fish (ingame 7): [[state, time left, round time,
        /// map, status, its start, its sustain (no stun or freeze: 0)], fish].
        /// </summary>
        void ScheduleRound(Session session, Table table)
        {
            int round = table.Round;
            session.After(roundSeconds, () =>
            {
                if (table.Round != round) return;
                session.Send(2, 3, new JArray(table.Round + 1));
                JArray fish = NewRound(session, table);
                var info = new JArray(0, roundSeconds, roundSeconds, table.MapId, 0, 0, 0);
                session.Send(2, 7, new JArray(client.NestedRoundEnd ? new JArray { info } : info, fish));
                ScheduleRound(session, table);
            });
        }
    }
}
