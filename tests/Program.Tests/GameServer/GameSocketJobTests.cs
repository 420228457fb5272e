/*
 * Uses the fish game's socket manager directly, with no scene. It connects with a host ticket,
 * reads each reply through Next with its two numbers, and joins a table that brings a school of 30
 * fish. It then shoots at them until a hit pays. After every shot and hit, it checks the credit
 * the server reports against a running total.
 */
using SimpleJSON;
using Xunit;

namespace Program.Tests.GameServer
{
    /// <summary>The game socket against the stand-in, through GSSocketManager and DataManager as the games use them.</summary>
    [Collection("Engine")]
    public class GameSocketJobTests
    {
        [Fact]
        public void AFishTableIsJoinedAndAShotTakesItsBetWhileAHitFishPaysItsMultiple()
        {
            var host = Loopback.Start();
            try
            {
                SocketDataManager fish = SocketDataManager.Connect(host.IssueTicket("P100", "fish"));

                JSONNode connected = fish.Next(0, 1);
                // Connecting and verifying are recorded in that order.
                Assert.Equal(new[] { "Connected", "Verified" }, fish.calls);
                Assert.Equal(10000, connected["eventData"]["credit"].AsDouble);
                fish.Next(0, 2);
                fish.Next(1, 1);

                fish.SendSocketRequestData("1", "1", "1", "-1", null, false);
                JSONArray start = fish.Next(2, 1)["eventData"].AsArray;
                Assert.Equal(1, start[0][1].AsInt);
                JSONArray school = start[3][1].AsArray;
                Assert.Equal(30, school.Count);
                fish.SendSocketRequestData("2", "1", null, null, null, false);
                Assert.Equal(0, fish.Next(2, 2)["eventData"][0].AsInt);

                double credit = 10000;
                bool paid = false;
                for (int shot = 0; shot < 60 && !paid; shot++)
                {
                    // Each shot bets 10 under the id 1000 + shot, and the hit request below
                    // repeats that id.
                    fish.SendSocketRequestData("2", "4", "45", "1", "10", (1000 + shot).ToString(), false);
                    JSONArray echoed = fish.Next(2, 4)["eventData"].AsArray;
                    credit -= 10;
                    Assert.Equal(credit, echoed[5].AsDouble);

                    // Aims at the fish ids in turn, cycling through the 30 with shot % 30.
                    fish.SendSocketRequestData("2", "5", (1000 + shot).ToString(), "[" + school[shot % 30][5][0][0].AsInt + "]", null, false);
                    JSONArray hit = fish.Next(2, 5)["eventData"].AsArray;
                    JSONNode target = hit[3][0];
                    // A hit target with 0 in field 3 pays field 4, e.g. 9990 after a shot plus 200
                    // gives 10190.
                    if (target != null && target[3].AsInt == 0)
                    {
                        Assert.True(target[4].AsDouble >= 20);
                        credit += target[4].AsDouble;
                        paid = true;
                    }
                    Assert.Equal(credit, hit[2].AsDouble);
                    // A separate credit reply must agree with the hit's credit.
                    Assert.Equal(credit, fish.Next(0, 3)["eventData"]["credit"].AsDouble);
                }
                Assert.True(paid);
            }
            finally { host.Stop(); }
        }
    }
}
