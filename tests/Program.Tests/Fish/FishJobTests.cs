using System.Linq;
using MinoDex.Fish;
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
        public void MinoDexFishEntersFiresPaysFiresItsDrillOrLaserChangesGunAndLeaves()
        {
            using (var scene = new FishScene("MinoDex.Fish", "fish", "P800", 16))
            {
                var gun = (GunView)scene.Seated();
                Assert.Equal(scene.Account.Id, scene.pool.ThisPlayerId);

                // fire by pointer at the drill or laser fish until one dies: the shots' bets leave the credit, its payout comes
                // back, and the gun takes its weapon, the server's next gun (2/9) its shot button
                Button[] shot = Get<Button[]>(gun, "shotButton");
                scene.FireAt(gun, new[] { 201, 202 }, () => shot[0].gameObject.activeSelf, 30000);
                scene.Run(() => scene.Account.Rounds.Any(r => r[1] > 0) && scene.users[gun.gunSeatNum - 1].balance == scene.Account.Balance);
                int weapon = Get<int>(gun, "thisGunType");
                Assert.Contains(weapon, new[] { (int)Fish_GunType.Drill, (int)Fish_GunType.Laser });

                // its shot (the drill flies through the fish, each hit answered); the server hands the gun back
                scene.Aim(scene.Swimming());
                int rounds = scene.Account.Rounds.Count;
                double credit = scene.Account.Balance;
                scene.Tap(shot[0], () => scene.Account.Balance < credit);
                scene.Run(() => !shot[0].gameObject.activeSelf && Get<int>(gun, "thisGunType") == 1);
                if (weapon == (int)Fish_GunType.Drill) scene.Run(() => scene.Account.Rounds.Count > rounds, 8000);
                else Assert.Contains(Object.FindObjectsOfType<Fish_LaserBulletBehavior>(), b => b.gameObject.activeInHierarchy);

                // the gun change: the server's next gun
                scene.Tap(Get<GameObject>(gun, "weaponBase").GetComponent<Button>(), () => Get<GameObject[]>(gun, "gunType")[1].activeSelf);

                // the auto button fires on its own
                credit = scene.Account.Balance;
                Get<GameObject>(scene.Bottom, "autoObj").GetComponent<Button>().onClick.Invoke();
                scene.Run(() => scene.Account.Balance < credit);
                Get<GameObject>(scene.Bottom, "autoObj").GetComponent<Button>().onClick.Invoke();

                // leave: the home button leaves the table and the connection
                Get<GameObject>(scene.Bottom, "homeObj").GetComponent<Button>().onClick.Invoke();
                scene.Run(() => scene.Manager == null && scene.TicketReleased());
                Assert.Empty(scene.Errors);
            }
        }
    }
}
