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

        [Fact]
        public void BranoNexEntersFiresPaysChangesGunItsBombCrabExplodesWhereItDiedAndItsLightningCatchesAFishItPicks() => Job("MinoDex.BranoNex", "branonex", "P804", 16, (scene, gun) =>
        {
            BombCrab(scene, gun);
            scene.UseWeapons(gun);
            Lightning(scene, gun);
        });

        [Fact]
        public void Fish9EntersFiresPaysChangesGunAndItsSlashBladeCutsFishTheDragCrosses() => Job("MinoDex.Fish9", "fish9", "P806", 16, Slash);

        [Fact]
        public void Fish10EntersFiresPaysChangesGunByTheBetAndFiresTheDrillOrMachineGunAWeaponFishGives() => Job("MinoDex.Fish10", "fish10", "P805", 16, SuperWeapon);

        /// <summary>
        /// MinoDex.Fish's vortex: the player fires at a chain fish of the vortex (specialType 8) until it dies, and the fish it
        /// takes along fly one after another into the vortex (the pool's second show, of effect type 2); once all have come, the
        /// gun shows the show's win. A show of fewer than three fish is waited out and another chain fish fired at.
        /// </summary>
        [Fact]
        public void MinoDexFishsVortexTakesEachFishAlongAndShowsItsWin()
        {
            global::GameServer.FishGame.Clients["fishvortex"] = new global::GameServer.FishGame.Client { Specials = new int[0], Chain = 8 };
            using (var scene = new FishScene("MinoDex.Fish", "fishvortex", "P810", 16))
            {
                // the fish prefabs' chain effects (specialType 7 to 9); the vortex's show; no show running
                foreach (GameObject group in Get<GameObject[]>(scene.Pool, "group1Pref"))
                {
                    Component fish = group.GetComponentInChildren(scene.Script("FishBehavior"));
                    Set(fish, "specialEffectObj", Enumerable.Range(7, 3).Select(n =>
                    {
                        var effect = new GameObject("Effect" + n);
                        effect.transform.SetParent(fish.transform, false);
                        return effect;
                    }).ToArray());
                }
                Set(Get<GameObject[]>(scene.Pool, "specialEffectMain")[1].GetComponent(scene.Script("SpecialFishBehavior")), "specialEffectType", 2);
                Set(scene.Pool, "_specialobj", null);
                MonoBehaviour gun = scene.Seated();
                Text win = Get<Text>(gun, "specialWinTxt2");
                for (int attempt = 0; ; attempt++)
                {
                    Assert.True(attempt < 4, "no vortex took three fish along");
                    GameObject show = null;
                    scene.FireAt(gun, f => FishScene.SpecialType(f) == 8, () => (show = Get<GameObject>(scene.Pool, "_specialobj")) != null, 60000);
                    Component vortex = show.GetComponent(scene.Script("SpecialFishBehavior"));
                    List<int> payouts = Get<List<int>>(vortex, "fishPayout");
                    if (payouts.Count < 3)
                    {
                        scene.Run(() => show == null && !Get<bool>(gun, "_isControlLocked"), 25000);
                        continue;
                    }
                    scene.Run(() => win.gameObject.activeSelf && win.text == payouts.Sum().ToString("###,###,###,##0"), 16000);
                    break;
                }
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>
        /// Seated a while, the player holds the left arrow key: the gun turns at its rotate speed by the frames' time, however
        /// long the game has run.
        /// </summary>
        [Theory]
        [InlineData("MinoDex.Fish4", "fish4", "P808", 24)]
        [InlineData("MinoDex.MicroFish", "microfish", "P809", 16)]
        public void TheHeldArrowKeyTurnsTheGunAtItsSpeed(string game, string server, string player, double roundSeconds)
        {
            using (var scene = new FishScene(game, server, player, roundSeconds))
            {
                MonoBehaviour gun = scene.Seated();
                scene.Wait(3f);
                scene.Run(() => !Get<bool>(gun, "shootLocked") && !Get<bool>(gun, "_isControlLocked"), 30000);
                float before = gun.transform.localEulerAngles.z, start = Time.time;
                Input.Hold(KeyCode.LeftArrow, true);
                scene.Wait(0.5f);
                Input.Hold(KeyCode.LeftArrow, false);
                EngineLoop.RunFrame();
                float turned = (gun.transform.localEulerAngles.z - before + 540f) % 360f - 180f;
                Assert.InRange(turned, 0.001f, Get<float>(gun, "gunRotateSpeed") * (Time.time - start + 0.1f));
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>
        /// MicroFish from its start under the host with a ticket that has expired: the server refuses it, and the game's error view
        /// shows the refusal, with no button.
        /// </summary>
        [Fact]
        public void MicroFishShowsTheRefusalOfAnExpiredTicket()
        {
            using (var scene = new FishScene("MinoDex.MicroFish", "microfish", "P807", ticketExpired: true))
            {
                MonoBehaviour error = Get<MonoBehaviour>(scene.Controller, "ev");
                Text message = Get<GameObject>(error, "errorMessage").GetComponent<Text>();
                scene.Run(() => message.text == "Verify Failed");
                Assert.True(error.gameObject.activeSelf);
                Assert.False(Get<GameObject>(error, "exitButton").activeSelf);
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>Fish9 seated: the player drags its volume view's music slider, then down to nothing; the game's music volume and the speaker icon follow.</summary>
        [Fact]
        public void Fish9sMusicSliderSetsTheMusicVolumeAndItsIcon()
        {
            using (var scene = new FishScene("MinoDex.Fish9", "fish9", "P808", 16))
            {
                scene.Seated();
                MonoBehaviour view = Get<MonoBehaviour>(scene.Bottom, "volumeView");
                object impl = Object.FindObjectOfType(scene.Script("GameImpl"));
                Image icon = Get<GameObject>(view, "musicOnOffButton").GetComponent<Image>();
                Get<Slider>(view, "musicSlider").value = 0.4f;
                Assert.Equal(0.4f, Get<float>(impl, "<musicVolume>k__BackingField"));
                Assert.Same(Get<Sprite[]>(view, "onOffSprite")[0], icon.sprite);
                Get<Slider>(view, "musicSlider").value = 0f;
                Assert.Equal(0f, Get<float>(impl, "<musicVolume>k__BackingField"));
                Assert.Same(Get<Sprite[]>(view, "onOffSprite")[1], icon.sprite);
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>Fish9 seated: the player drags its volume view's sound slider to 0.4 and taps the volume button; its click sounds at 0.4.</summary>
        [Fact]
        public void Fish9sSoundSliderSetsTheSoundEffectsVolume()
        {
            using (var scene = new FishScene("MinoDex.Fish9", "fish9", "P808", 16))
            {
                scene.Seated();
                Get<Slider>(Get<MonoBehaviour>(scene.Bottom, "volumeView"), "sfxSlider").value = 0.4f;
                MonoBehaviour sfx = Get<MonoBehaviour>(scene.Bottom, "sfxController");
                scene.BottomButton("volumeButton").onClick.Invoke();
                Assert.Contains(sfx.GetComponents<AudioSource>(), source => source.clip == Get<AudioClip>(sfx, "buttonSfx") && source.volume == 0.4f);
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>
        /// A game's job from its start (the games' rounds last 16 s; Fish4's 24 and Fish5's 20, as they lock the guns for a
        /// round's last 8 and 5 s): seated, fire by pointer at a fish until one dies and pays, fire by the auto button, the
        /// game's special weapon, change gun, leave by the home button. A weapon fish that a bullet takes on the way hands
        /// the gun its weapon, fired in turn.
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

                // the auto button fires on its own (Fish10's where the player last touched the sea: a tap): a bet taken; should a
                // weapon fish its bullets take hand the gun its weapon first (which stops Fish10's auto), that is fired, and again
                for (int attempt = 0; ; attempt++)
                {
                    scene.Auto(gun, true).onClick.Invoke();
                    if (Has(gun, "autoShootTargetSelected"))
                    {
                        scene.Aim(scene.Swimming());
                        scene.Wait(0.5f);
                    }
                    double credit = scene.Account.Balance;
                    int type = FishScene.GunType(gun);
                    bool bet = false;
                    scene.Run(() => { bet = scene.Account.Balance < credit; credit = scene.Account.Balance; return bet || FishScene.GunType(gun) != type; }, 12000);
                    if (bet || attempt == 2) { Assert.True(bet); break; }
                    scene.UseWeapons(gun);
                }
                scene.Auto(gun, false).onClick.Invoke();
                scene.UseWeapons(gun);

                special(scene, gun);
                scene.UseWeapons(gun);

                // the gun change: the server's next gun (BranoNex's client asks twice from the first, passing the second; Fish10's
                // gun changes its look at the next range of bets)
                GameObject before = FishScene.GunObject(gun);
                scene.Tap(scene.ChangeGun(gun), () => FishScene.GunObject(gun) != before && FishScene.GunObject(gun).activeSelf && !before.activeSelf);

                // leave: the home button leaves the table and the connection
                scene.BottomButton("homeObj", "homeButton").onClick.Invoke();
                scene.Run(() => scene.Manager == null && scene.TicketReleased());
                Assert.True(scene.Errors.Count == 0, string.Join("\n", scene.Errors));
            }
        }

        /// <summary>
        /// Fire by pointer at the drill and laser fish until each has died: the gun takes its weapon, the server's next gun (2/9)
        /// its shot button; its shot, the server hands the gun back. The drill flies through the fish (each hit answered) until it
        /// stops, drops its net and is gone; the laser's clip casts its beam's net, whose hit the server settles, and ends it.
        /// </summary>
        static void DrillOrLaser(FishScene scene, MonoBehaviour gun)
        {
            Button[] shot = Get<Button[]>(gun, "shotButton");
            var used = new List<int>();
            while (!used.Contains(4) || !used.Contains(5))
            {
                scene.FireAt(gun, new[] { 201, 202 }.Where(f => !used.Contains(f == 201 ? 4 : 5)).ToArray(), () => shot[0].gameObject.activeSelf, 45000);
                int rounds = scene.Account.Rounds.Count;
                List<int> weapons = scene.UseWeapons(gun);
                Assert.NotEmpty(weapons);
                Assert.All(weapons, w => Assert.Contains(w, new[] { 4, 5 }));
                Assert.True(Get<int>(gun, "thisGunType") <= 3);
                if (weapons.Contains(5))
                    scene.Run(() => scene.Account.Rounds.Skip(rounds).Any(r => r[0] > 0) && !Alive(scene, "Fish_LaserBulletBehavior"), 8000);
                if (weapons.Contains(4))
                {
                    scene.Run(() => scene.Account.Rounds.Count > rounds, 8000);
                    scene.Run(() => !Alive(scene, "Fish_DrillBulletBehavior"), 15000);
                }
                used.AddRange(weapons);
            }
        }

        static bool Alive(FishScene scene, string script) => Object.FindObjectsOfType(scene.Script(script)).Any(b => ((Component)b).gameObject.activeInHierarchy);

        /// <summary>
        /// Fire by pointer at the bomb crab until it dies: its death row's pattern (2/5) sends the bomb's shot (gun 6), and
        /// the bomb explodes where the crab died, the gun locked for the pattern (2 s a blast); the blasts' hits answered.
        /// </summary>
        static void BombCrab(FishScene scene, MonoBehaviour gun)
        {
            Type bomb = scene.Script("BombCrabBehavior");
            double credit = 0;
            // where each bomb crab swimming was last seen alive (a round's crab may still swim into the next's)
            var crabs = new Dictionary<Component, Vector3>();
            scene.FireAt(gun, new[] { 203 }, () =>
            {
                foreach (Component alive in Object.FindObjectsOfType(scene.Script("FishBehavior")).Cast<Component>().Where(f => Get<int>(f, "fishType") == 203 && f.transform.position.x < 1000f && f.GetComponent<Collider2D>().enabled))
                    crabs[alive] = alive.transform.position;
                credit = scene.Account.Balance;
                return Object.FindObjectsOfType(bomb).Any(b => ((Component)b).gameObject.activeInHierarchy);
            }, 45000);
            var explosion = (MonoBehaviour)Object.FindObjectsOfType(bomb).Single(b => ((Component)b).gameObject.activeInHierarchy);
            Assert.Same(gun, Get<object>(explosion, "gv"));
            Assert.Equal(6, Get<int>(explosion, "thisGunType"));
            Assert.Contains(crabs.Values, crab => Vector3.Distance(crab, explosion.transform.position) < 1f);
            Assert.True(Get<bool>(gun, "_isControlLocked"));
            int rounds = scene.Account.Rounds.Count;
            scene.Run(() => !Get<bool>(gun, "_isControlLocked"), 10000);
            Assert.True(scene.Account.Rounds.Count > rounds);
        }

        /// <summary>
        /// Fish10's: fire by pointer at the drill or machine-gun fish until one dies: its death row's bullets go to the gun, which
        /// the server's 2/9 makes the drill (4) or machine gun (13); fired by pointer (their hits answered) until they are spent,
        /// when the server hands back the normal gun.
        /// </summary>
        static void SuperWeapon(FishScene scene, MonoBehaviour gun)
        {
            scene.FireAt(gun, new[] { 201, 206 }, () => FishScene.GunType(gun) > 1, 45000);
            Assert.Contains(FishScene.GunType(gun), new[] { 4, 13 });
            object weapon = FishScene.Selected(gun);
            int bullets = Get<int>(weapon, "bulletCount");
            Assert.True(bullets >= 10);
            int rounds = scene.Account.Rounds.Count;
            Assert.NotEmpty(scene.UseWeapons(gun));
            Assert.Equal(1, FishScene.GunType(gun));
            Assert.True(Get<int>(weapon, "bulletCount") < bullets);
            Assert.True(scene.Account.Rounds.Count > rounds);
        }

        /// <summary>
        /// Fish9's slash blade (gun 3, two gun changes on): the player presses on the sea and drags the pointer to and fro across
        /// a fish; the blade follows the pointer, and each fish it cuts is hit (a shot of gun 3 a cut) until one dies and pays.
        /// </summary>
        static void Slash(FishScene scene, MonoBehaviour gun)
        {
            scene.Tap(scene.ChangeGun(gun), () => Get<int>(gun, "thisGunType") == 3);
            int rounds = scene.Account.Rounds.Count, frame = 0;
            Component fish = null;
            bool cut = false;
            scene.Run(() =>
            {
                // the fish dragged across died (its collider off) in view, or swam off: another
                if (fish != null && !fish.GetComponent<Collider2D>().enabled && Mathf.Abs(fish.transform.position.x) < 7f) cut = true;
                if (fish == null || !fish.GetComponent<Collider2D>().enabled || Mathf.Abs(fish.transform.position.x) > 7f)
                    fish = scene.InView().FirstOrDefault(f => Get<int>(f, "fishType") < 100 && Mathf.Abs(f.transform.position.x) < 5f);
                Input.Hold(KeyCode.Mouse0, fish != null);
                if (fish != null) Input.mousePosition = Camera.main.WorldToScreenPoint(fish.transform.position + new Vector3(++frame % 2 * 1.5f, 0f));
                return cut && scene.Account.Rounds.Skip(rounds).Any(r => r[1] > 0);
            }, 30000);
            Input.Hold(KeyCode.Mouse0, false);
            MonoBehaviour blade = Get<MonoBehaviour>(scene.Pool, "sb");
            Assert.Same(gun, Get<object>(blade, "gv"));
            Assert.Equal(3, Get<int>(blade, "gunType"));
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
