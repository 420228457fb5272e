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
                var bullet = new GameObject("Bullet");
                bullet.AddComponent<SpriteRenderer>();
                FishScene.Set(bullet.AddComponent<Fish_BulletBehavior>(), "speed", 5f);
                FishScene.Set(gun, "bulletPrefs", new[] { bullet, bullet, bullet, bullet });

                gun.ToggleAutoShot();
                string shot = scene.Receive();
                gun.ToggleAutoShot();

                Assert.StartsWith("{\"id\":2,\"actionId\":4,\"eventData\":[0,1,10,", shot);
                Fish_BulletBehavior flying = Object.FindObjectsOfType<Fish_BulletBehavior>().Single(b => b.gameObject != bullet);
                Vector3 start = flying.transform.position;
                EngineLoop.Run(10);
                Assert.True(flying.transform.position != start);
            }
        }

        [Fact]
        public void TheBetButtonRaisesTheBetAndTheServersGunTypeChangesTheGun()
        {
            using (var scene = new FishScene())
            {
                scene.Enter();
                GunView gun = scene.guns[1];
                Button plus = FishScene.Get<Button>(gun, "plusBetButton");
                plus.onClick.Invoke();
                Assert.Equal("20", FishScene.Get<Text>(gun, "betText").text);

                gun.ChangeWeapon();
                Assert.Equal("{\"id\":2,\"actionId\":6,\"eventData\":[]}", scene.Receive());
                scene.Deliver("{\"actionId\":9,\"id\":2,\"eventData\":[" + FishScene.PlayerId + ",2]}");
                GameObject[] guns = FishScene.Get<GameObject[]>(gun, "gunType");
                Assert.True(guns[1].activeSelf);
                Assert.False(guns[0].activeSelf);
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
