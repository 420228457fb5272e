// Stand-in for the game servers: the tickets that let a player onto the game socket ("key##ticket").
using System;
using System.Collections.Generic;

namespace GameServer
{
    public enum TicketCheck { Accepted, Unknown, Duplicate, Expired }

    /// <summary>A ticket as the lobby hands it to a game: the AES key before "##", the ticket's own number after.</summary>
    public class Ticket
    {
        public string Key;
        public string Id;
        public Account Account;
        public string Game;
        public DateTime Issued;
        public bool InUse;

        public override string ToString() => Key + "##" + Id;
    }

    public class Tickets
    {
        public TimeSpan Lifetime = TimeSpan.FromMinutes(10);
        readonly Dictionary<string, Ticket> issued = new Dictionary<string, Ticket>();
        readonly Random random = new Random();

        /// <summary>A new ticket onto the named game (fish, baccarat, arcade, horseracing, fenrivia) for the account.</summary>
        public Ticket Issue(Account account, string game)
        {
            lock (issued)
            {
                byte[] key = new byte[8];
                random.NextBytes(key);
                var ticket = new Ticket { Key = Convert.ToHexString(key), Id = Guid.NewGuid().ToString("N"), Account = account, Game = game, Issued = DateTime.UtcNow };
                issued[ticket.ToString()] = ticket;
                return ticket;
            }
        }

        /// <summary>Checks the ticket a client sends: known, not in use by another connection, not older than its lifetime.</summary>
        public TicketCheck Check(string text, out Ticket ticket)
        {
            lock (issued)
            {
                if (text == null || !issued.TryGetValue(text.Trim(), out ticket)) { ticket = null; return TicketCheck.Unknown; }
                if (ticket.InUse) return TicketCheck.Duplicate;
                if (DateTime.UtcNow - ticket.Issued > Lifetime) return TicketCheck.Expired;
                ticket.InUse = true;
                return TicketCheck.Accepted;
            }
        }

        public void Release(Ticket ticket)
        {
            lock (issued) ticket.InUse = false;
        }
    }
}
