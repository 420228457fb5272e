using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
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
        public void MinoDexFishEntersFiresPaysChangesGunFiresItsDrillOrLaserAndLeaves() => Job("MinoDex.Fish", "fish", "P800", 16, DrillOrLaser);

        [Fact]
        public void Fish4EntersFiresPaysChangesGunFiresItsDrillOrLaserAndLeaves() => Job("MinoDex.Fish4", "fish4", "P801", 24, DrillOrLaser);

        [Fact]
        public void Fish5EntersFiresPaysChangesGunAndItsLightningCatchesAFishItPicks() => Job("MinoDex.Fish5", "fish5", "P802", 20, Lightning);

        [Fact]
        public void MicroFishEntersFiresPaysChangesGunAndItsLightningCatchesAFishItPicks() => Job("MinoDex.MicroFish", "microfish", "P803", 16, Lightning);

        /// <summary>
        /// A game's job from its start (the games' rounds last 16 s; Fish4's 24 and Fish5's 20, as they lock the guns for a
        /// round's last 8 and 5 s):
        /// seated, fire by pointer at a fish until one dies and pays, change gun, fire by the auto button, the game's special
        /// weapon, leave by the home button. A weapon fish that a bullet takes on the way hands the gun its weapon, fired in turn.
        /// </summary>
        static void Job(string game, string server, string player, double roundSeconds, Action<FishScene, MonoBehaviour> special)
        {
            using (var scene = new FishScene(game, server, player, roundSeconds))
            {
                MonoBehaviour gun = scene.Seated();
                Assert.Equal(scene.Account.Id, Get<int>(scene.Pool, "thisPlayerId"));

                // fire by pointer at a fish until one dies: the shots' bets leave the credit, the payout comes back
                scene.FireAt(gun, 0, () => scene.Account.Rounds.Any(r => r[1] > 0), 45000);
                MonoBehaviour user = scene.Users[Get<int>(gun, "_gunSeatNum") - 1];
                scene.Run(() => Get<double>(user, "balance") == scene.Account.Balance);
                scene.UseWeapons(gun);

                // the gun change: the server's next gun
                scene.Tap(scene.ChangeGun(gun), () => Get<int>(gun, "thisGunType") == 2 && Get<GameObject[]>(gun, "gunType")[1].activeSelf);

                // the auto button fires on its own
                double credit = scene.Account.Balance;
                scene.Auto(gun, true).onClick.Invoke();
                scene.Run(() => scene.Account.Balance < credit, 12000);
                scene.Auto(gun, false).onClick.Invoke();
                scene.UseWeapons(gun);

                special(scene, gun);

                // leave: the home button leaves the table and the connection
                scene.BottomButton("homeObj", "homeButton").onClick.Invoke();
                scene.Run(() => scene.Manager == null && scene.TicketReleased());
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>
        /// Fire by pointer at the drill or laser fish until one dies: the gun takes its weapon, the server's next gun (2/9)
        /// its shot button; its shot (the drill flies through the fish, each hit answered), the server hands the gun back.
        /// </summary>
        static void DrillOrLaser(FishScene scene, MonoBehaviour gun)
        {
            Button[] shot = Get<Button[]>(gun, "shotButton");
            scene.FireAt(gun, new[] { 201, 202 }, () => shot[0].gameObject.activeSelf, 45000);
            int rounds = scene.Account.Rounds.Count;
            List<int> weapons = scene.UseWeapons(gun);
            Assert.NotEmpty(weapons);
            Assert.All(weapons, w => Assert.Contains(w, new[] { 4, 5 }));
            Assert.Equal(2, Get<int>(gun, "thisGunType"));
            if (weapons.Contains(4)) scene.Run(() => scene.Account.Rounds.Count > rounds, 8000);
            if (weapons.Contains(5)) Assert.Contains(Object.FindObjectsOfType(scene.Script("Fish_LaserBulletBehavior")), b => ((Component)b).gameObject.activeInHierarchy);
        }

        /// <summary>
        /// The lightning (gun 3, the gun change's next): the player touches a fish, which the lightning picks (a ray cast
        /// from the pointer); held, its bolts (shots of gun 3 at that fish) hit it until it dies and pays.
        /// </summary>
        static void Lightning(FishScene scene, MonoBehaviour gun)
        {
            scene.Tap(scene.ChangeGun(gun), () => Get<int>(gun, "thisGunType") == 3);
            Component fish = null;
            int rounds = scene.Account.Rounds.Count;
            Input.Hold(KeyCode.Mouse0, true);
            scene.Run(() =>
            {
                // the touched fish, again when it has swum off (the pointer let go and pressed anew)
                if (fish == null || !fish.GetComponent<Collider2D>().enabled || Mathf.Abs(fish.transform.position.x) > 7f)
                {
                    fish = scene.InView().FirstOrDefault(f => Get<int>(f, "fishType") < 100 && Mathf.Abs(f.transform.position.x) < 5f);
                    Input.Hold(KeyCode.Mouse0, false);
                    if (fish == null) return false;
                }
                else Input.Hold(KeyCode.Mouse0, true);
                FishScene.PointAt(fish);
                if (Get<int>(gun, "selectedFishId") == 0) rounds = scene.Account.Rounds.Count;   // what is won once it has picked one
                return scene.Account.Rounds.Skip(rounds).Any(r => r[1] > 0);
            }, 30000);
            Input.Hold(KeyCode.Mouse0, false);
            Assert.NotEqual(0, Get<int>(gun, "selectedFishId"));
        }
    }
}
