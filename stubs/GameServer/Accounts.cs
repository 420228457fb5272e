// Stand-in for the game servers: the players' accounts, their balances moved by bets and wins.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>A player of the stand-in: a number, a login and a balance in coins.</summary>
    public class Account
    {
        public int Id;
        public string LoginId;
        public string Name;
        public double Balance;
        /// <summary>The short login the player named (createShortLogin) and the favourite rooms ("id|id"), kept by the lobby service.</summary>
        public string SecondaryLoginId = "", Favourites = "";
        /// <summary>The password the account was first logged in with.</summary>
        public string Password;
        public readonly List<double[]> Rounds = new List<double[]>();

        /// <summary>Takes the bet when the balance holds it; false otherwise.</summary>
        public bool Bet(double amount)
        {
            lock (this)
            {
                if (amount < 0 || amount > Balance) return false;
                Balance -= amount;
                return true;
            }
        }

        /// <summary>Gives back bets taken before the round is played.</summary>
        public double Refund(double amount)
        {
            lock (this) return Balance += amount;
        }

        /// <summary>Pays the win and records the round (bet, win) for the statement.</summary>
        public double Settle(double bet, double win)
        {
            lock (this)
            {
                Balance += win;
                Rounds.Add(new[] { bet, win });
                return Balance;
            }
        }
    }

    /// <summary>The accounts, made on a player's first login with the starting balance; the first password given stays the account's.</summary>
    public class Accounts
    {
        public double StartingBalance = 10000;
        readonly Dictionary<string, Account> byLogin = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> byToken = new Dictionary<string, Account>();

        /// <summary>The player's account; with a password, null when it is not the account's.</summary>
        public Account Login(string loginId, string password = null)
        {
            lock (byLogin)
            {
                if (!byLogin.TryGetValue(loginId, out Account account))
                {
                    account = new Account { Id = 1000 + byLogin.Count + 1, LoginId = loginId, Name = loginId, Balance = StartingBalance };
                    byLogin[loginId] = account;
                }
                if (password == null) return account;
                account.Password = account.Password ?? password;
                return account.Password == password ? account : null;
            }
        }

        /// <summary>A new session token for the account.</summary>
        public string OpenSession(Account account)
        {
            string token = System.Guid.NewGuid().ToString("N");
            lock (byLogin) byToken[token] = account;
            return token;
        }

        public Account BySession(string token)
        {
            lock (byLogin) return token != null && byToken.TryGetValue(token, out Account account) ? account : null;
        }

        public bool HasSecondaryLogin(string name)
        {
            lock (byLogin) foreach (Account account in byLogin.Values) if (string.Equals(account.SecondaryLoginId, name, System.StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        public void CloseSession(string token)
        {
            lock (byLogin) if (token != null) byToken.Remove(token);
        }
    }
}
