using System.Linq;
using MinoDex;
using MinoDex.Fish;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.Fish
{
    /// <summary>The fish game's jobs (MinoDex.Fish), from its data manager's messages to its guns and fish and back.</summary>
    [Collection("Engine")]
    public class FishJobTests
    {
        [Fact]
        public void EnteringARoomSeatsThePlayerAtItsOwnGun()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                GunView gun = scene.guns[1];
                Assert.True(gun.myOwnGun);
                Assert.Equal(2, gun.gunSeatNum);
                Assert.False(scene.guns[0].myOwnGun);
            }
        }

        [Fact]
        public void FiringSendsTheShotAndABulletFlies()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                GunView gun = scene.guns[1];
                gun.ToggleAutoShot();
                string shot = scene.Receive();
                gun.ToggleAutoShot();

                Assert.StartsWith("{\"id\":2,\"actionId\":4,\"eventData\":[0,1,10,", shot);
                Fish_BulletBehavior flying = Object.FindObjectsOfType<Fish_BulletBehavior>().First(b => b.gameObject.activeInHierarchy);
                Vector3 start = flying.transform.position;
                EngineLoop.Run(3);
                Assert.True(flying == null || flying.transform.position != start);
            }
        }

        [Fact]
        public void ABulletThatHitsAFishSendsTheHitAndTheServersStatusKillsItAndPaysOut()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                TestKit.Pump(() => Object.FindObjectsOfType<FishBehavior>().Any(f => f.fish != null && f.fish.targetId == 501));
                FishBehavior fish = Object.FindObjectsOfType<FishBehavior>().Single(f => f.fish != null && f.fish.targetId == 501);

                GunView gun = scene.guns[1];
                gun.ToggleAutoShot();
                string hit = scene.Receive();
                while (hit != null && hit.StartsWith("{\"id\":2,\"actionId\":4,")) hit = scene.Receive();
                gun.ToggleAutoShot();
                Assert.Matches("^\\{\"id\":2,\"actionId\":5,\"eventData\":\\[\\d+,\\[501\\]\\]\\}$", hit);

                // fish status: [player, shot, credit after the payout, [[id, type, life, alive, payout, special]], count]
                scene.Deliver("{\"actionId\":5,\"id\":2,\"eventData\":[" + FishScene.PlayerId + ",1,1030,[[501,3,0,0,30,[]]],1]}");
                Assert.True(fish.isDeath);
                Assert.Equal(1030, scene.users[1].balance);
                EngineLoop.Run(70);
                Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "30");
            }
        }

        [Fact]
        public void TheBetButtonRaisesTheBetAndTheServersGunTypeChangesTheGun()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                GunView gun = scene.guns[1];
                Button plus = TestKit.Get<Button>(gun, "plusBetButton");
                plus.onClick.Invoke();
                Assert.Equal("20", TestKit.Get<Text>(gun, "betText").text);

                gun.ChangeWeapon();
                Assert.Equal("{\"id\":2,\"actionId\":6,\"eventData\":[]}", scene.Receive());
                scene.Deliver("{\"actionId\":9,\"id\":2,\"eventData\":[" + FishScene.PlayerId + ",2]}");
                GameObject[] guns = TestKit.Get<GameObject[]>(gun, "gunType");
                Assert.True(guns[1].activeSelf);
                Assert.False(guns[0].activeSelf);
            }
        }

        [Fact]
        public void TheServersLaserShowsTheShotButtonsAndItsShotIsSentAsALaserShot()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                GunView gun = scene.guns[1];
                Button[] shotButtons = TestKit.Get<Button[]>(gun, "shotButton");
                Assert.DoesNotContain(shotButtons, b => b.gameObject.activeSelf);

                scene.Deliver("{\"actionId\":9,\"id\":2,\"eventData\":[" + FishScene.PlayerId + "," + (int)Fish_GunType.Laser + "]}");
                Assert.All(shotButtons, b => Assert.True(b.gameObject.activeSelf));

                shotButtons[0].onClick.Invoke();
                Assert.StartsWith("{\"id\":2,\"actionId\":4,\"eventData\":[0," + (int)Fish_GunType.Laser + ",10,", scene.Receive());
                Assert.Contains(Object.FindObjectsOfType<Fish_LaserBulletBehavior>(), b => b.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void LeavingSendsLeaveAndDisconnects()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                scene.manager.CleanUp();
                Assert.Equal("{\"id\":2,\"actionId\":3,\"eventData\":[]}", scene.Receive());
                Assert.Null(scene.Receive());
            }
        }
    }
}
