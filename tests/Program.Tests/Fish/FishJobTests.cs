using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.Fish
{
    /// <summary>
    /// Each fish game's job from its FishGameController's start, hosted by AdaptiveGameManager with the ticket of the
    /// stand-in's game login, against the game-server stand-in on loopback: enter, fire by pointer and by the auto
    /// button, a kill paid, a gun change, the game's special weapon, leave. Each runs on the real clock for some seconds:
    /// the stand-in's rounds last real seconds and the special fish must swim into view and be caught.
    /// </summary>
    [Collection("Engine")]
    public class FishJobTests
    {
        [Fact]
        public void MinoDexFishEntersFiresPaysFiresItsDrillOrLaserChangesGunAndLeaves() => DrillOrLaserJob("MinoDex.Fish", "fish", "P800");

        [Fact]
        public void Fish4EntersFiresPaysFiresItsDrillOrLaserChangesGunAndLeaves() => DrillOrLaserJob("MinoDex.Fish4", "fish4", "P801", 24);

        /// <summary>
        /// The job of the games whose weapon fish hand the gun a drill (gun 4) or a laser (gun 5), fired by the gun's shot
        /// button: fire by pointer at one until it dies, fire its weapon, change gun, fire by the auto button, leave.
        /// </summary>
        static void DrillOrLaserJob(string game, string server, string player, double roundSeconds = 16)
        {
            using (var scene = new FishScene(game, server, player, roundSeconds))
            {
                MonoBehaviour gun = scene.Seated();
                Assert.Equal(scene.Account.Id, Get<int>(scene.Pool, "thisPlayerId"));

                // fire by pointer at the drill or laser fish until one dies: the shots' bets leave the credit, its payout comes
                // back, and the gun takes its weapon, the server's next gun (2/9) its shot button
                Button[] shot = Get<Button[]>(gun, "shotButton");
                scene.FireAt(gun, new[] { 201, 202 }, () => shot[0].gameObject.activeSelf, 45000);
                MonoBehaviour user = scene.Users[Get<int>(gun, "_gunSeatNum") - 1];
                scene.Run(() => scene.Account.Rounds.Any(r => r[1] > 0) && Get<double>(user, "balance") == scene.Account.Balance);

                // its shot (the drill flies through the fish, each hit answered), and the server hands the gun back; a second
                // weapon fish that died meanwhile hands the gun its weapon in turn
                var weapons = new List<int>();
                int rounds = scene.Account.Rounds.Count;
                while (shot[0].gameObject.activeSelf)
                {
                    int weapon = Get<int>(gun, "thisGunType");
                    Assert.Contains(weapon, new[] { 4, 5 });
                    weapons.Add(weapon);
                    scene.Aim(scene.Swimming());
                    double balance = scene.Account.Balance;
                    scene.Tap(shot[0], () => scene.Account.Balance < balance, 12000);
                    scene.Run(() => Get<int>(gun, "thisGunType") != weapon);
                    scene.Wait(0.2f);
                }
                Assert.Equal(1, Get<int>(gun, "thisGunType"));
                if (weapons.Contains(4)) scene.Run(() => scene.Account.Rounds.Count > rounds, 8000);
                if (weapons.Contains(5)) Assert.Contains(Object.FindObjectsOfType(scene.Script("Fish_LaserBulletBehavior")), b => ((Component)b).gameObject.activeInHierarchy);

                // the gun change: the server's next gun
                scene.Tap(Get<GameObject>(gun, "weaponBase").GetComponent<Button>(), () => Get<GameObject[]>(gun, "gunType")[1].activeSelf);

                // the auto button fires on its own
                double credit = scene.Account.Balance;
                Get<GameObject>(scene.Bottom, "autoObj").GetComponent<Button>().onClick.Invoke();
                scene.Run(() => scene.Account.Balance < credit, 12000);
                Get<GameObject>(scene.Bottom, "autoObj").GetComponent<Button>().onClick.Invoke();

                // leave: the home button leaves the table and the connection
                Get<GameObject>(scene.Bottom, "homeObj").GetComponent<Button>().onClick.Invoke();
                scene.Run(() => scene.Manager == null && scene.TicketReleased());
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }
    }
}
