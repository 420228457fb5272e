using System.Collections.Generic;
using CybeTra;
using Program.Tests.TableArcade;
using UnityEngine;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>A baccarat round against the stand-in over the game socket, through Baccarat_DataManager.</summary>
    [Collection("Engine")]
    public class BaccaratJobTests
    {
        [Fact]
        public void ABaccaratBetIsTakenThenTheDealtHandSettlesItByTheRules()
        {
            var host = Loopback.Start(betSeconds: 1);
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += log;
            try
            {
                var table = new GameObject("DataManager").AddComponent<Baccarat_DataManager>();
                double Credit() => (double)TestKit.Get<object>(table, "_credit");
                table.InitGame("203.0.113.30", 8000, host.IssueTicket("P600", "baccarat"));
                TestKit.Pump(() => table.isConnected);
                Assert.Equal(10000, Credit());

                table.OnRequestJoinTable(1);
                TestKit.Pump(() => TestKit.Get<object>(table, "gameTableData") != null);
                table.OnRequestBet(new[] { 100, 0, 0, 0, 0 });
                TestKit.Pump(() => Credit() == 9900);

                TestKit.Pump(() => Credit() != 9900 || host.Accounts.Login("P600").Rounds.Count == 1);
                double balance = host.Accounts.Login("P600").Balance;
                TestKit.Pump(() => Credit() == balance);
                Assert.Contains(balance - 9900, new double[] { 0, 100, 195 });
                Assert.Empty(errors);
            }
            finally
            {
                Application.logMessageReceived -= log;
                host.Stop();
            }
        }
    }
}
