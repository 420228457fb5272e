using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.Fish
{
    /// <summary>Where the other fish games take their own paths: their special fish and special weapons.</summary>
    [Collection("Engine")]
    public class FishGamesTests
    {
        [Fact]
        public void Fish4TheDrillFishCaughtArmsTheGunWithADrillThatPiercesTheFishItMeets()
        {
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text + trace); };
            Application.logMessageReceived += log;
            try
            {
                using (var scene = new FishScene("MinoDex.Fish4"))
                {
                    MonoBehaviour gun = scene.Guns[1];
                    // the scene's special fish and its drill: a bullet that flies through the fish, its net
                    TestKit.Set(scene.Pool, "swPref", new[] { scene.FishGroupPrefab(201) });
                    GameObject drill = FishScene.Prefab("DrillBullet");
                    drill.AddComponent<Animator>();
                    var drillBullet = drill.AddComponent(scene.Script("Fish_DrillBulletBehavior"));
                    TestKit.Set(drillBullet, "netPrefab", FishScene.Prefab("DrillNet"));
                    TestKit.Set(TestKit.Get<object>(gun, "drillBase"), "BulletPrefab", drill);
                    TestKit.Set(TestKit.Get<object>(gun, "drillBase"), "gv", gun);

                    scene.Enter(1000, 201, 3);
                    System.Type fishBehavior = scene.Script("FishBehavior");
                    TestKit.Pump(() => Object.FindObjectsOfType(fishBehavior).Count(f => TestKit.Get<object>(f, "fish") != null) == 2);
                    GameObject[] guns = TestKit.Get<GameObject[]>(gun, "gunType");
                    Button[] shot = TestKit.Get<Button[]>(gun, "shotButton");
                    Assert.False(guns[3].activeSelf);

                    // fish status: the drill fish (201) caught by the player: the gun takes the drill and waits for the server's gun
                    scene.Deliver("{\"actionId\":5,\"id\":2,\"eventData\":[" + FishScene.PlayerId + ",1,1030,[[501,201,0,0,30,[]]],1]}");
                    Assert.True(guns[3].activeSelf);
                    Assert.True(TestKit.Get<bool>(gun, "_isControlLocked"));
                    Assert.DoesNotContain(shot, b => b.gameObject.activeSelf);
                    scene.Deliver("{\"actionId\":9,\"id\":2,\"eventData\":[" + FishScene.PlayerId + ",4]}");
                    EngineLoop.Run(70);
                    Assert.All(shot, b => Assert.True(b.gameObject.activeSelf));

                    // the drill's shot goes out as gun type 4, and the drill flies through the fish, sending each it meets as a drill hit
                    shot[0].onClick.Invoke();
                    string fire = scene.Receive();
                    Assert.Matches("^\\{\"id\":2,\"actionId\":4,\"eventData\":\\[0,4,10,\\d+\\]\\}$", fire);
                    string shotId = fire.Split(',')[5].TrimEnd(']', '}');
                    Assert.Equal("{\"id\":2,\"actionId\":5,\"eventData\":[" + shotId + ",[502]]}", scene.Receive());
                    Assert.Contains(Object.FindObjectsOfType(drillBullet.GetType()), b => ((Component)b).gameObject.activeInHierarchy);
                    Assert.Empty(errors);
                }
            }
            finally { Application.logMessageReceived -= log; }
        }
    
        [Fact]
        public void BranoNexTheBombCrabCaughtSendsTheBombShotAndExplodesWhereItDiedLockingTheGunForItsPattern()
        {
            var errors = new List<string>();
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text + trace); };
            Application.logMessageReceived += log;
            try
            {
                using (var scene = new FishScene("MinoDex.BranoNex"))
                {
                    MonoBehaviour gun = scene.Guns[1];
                    // the scene's bomb crab and its explosion
                    TestKit.Set(scene.Pool, "swPref", new[] { scene.FishGroupPrefab(203) });
                    GameObject boom = FishScene.Prefab("Boom");
                    System.Type bombCrab = scene.Script("BombCrabBehavior");
                    new GameObject("Crab").AddComponent(bombCrab).transform.SetParent(boom.transform, false);
                    foreach (MonoBehaviour g in scene.Guns) TestKit.Set(g, "boomEffect", boom);

                    scene.Enter(1000, 203);
                    System.Type fishBehavior = scene.Script("FishBehavior");
                    TestKit.Pump(() => Object.FindObjectsOfType(fishBehavior).Any(f => TestKit.Get<object>(f, "fish") != null));
                    Vector3 crab = ((Component)Object.FindObjectsOfType(fishBehavior).First(f => TestKit.Get<object>(f, "fish") != null)).transform.position;

                    // fish status: the bomb crab (203) caught by the player, its explosion pattern 2: the gun fires the bomb (gun type 6)
                    scene.Send("{\"actionId\":5,\"id\":2,\"eventData\":[" + FishScene.PlayerId + ",1,1030,[[501,203,0,0,30,[0,0,2]]],1]}");
                    string fire = scene.Receive();
                    Assert.Matches("^\\{\"id\":2,\"actionId\":4,\"eventData\":\\[0,6,10,\\d+\\]\\}$", fire);
                    long shotId = long.Parse(fire.Split(',')[5].TrimEnd(']', '}'));
                    var explosion = (MonoBehaviour)Object.FindObjectsOfType(bombCrab).Single(b => ((Component)b).gameObject.activeInHierarchy);
                    // where the crab died: further along its route (left to right across the middle), than when last seen
                    Assert.Equal(crab.y, explosion.transform.position.y, 3);
                    Assert.InRange(explosion.transform.position.x, crab.x, 1f);
                    Assert.Same(gun, TestKit.Get<object>(explosion, "gv"));
                    Assert.Equal(shotId, TestKit.Get<long>(explosion, "bulletId"));
                    Assert.Equal(6, TestKit.Get<int>(explosion, "thisGunType"));

                    // the gun stays locked while the pattern explodes (2 × 2 s), then takes control again
                    Assert.True(TestKit.Get<bool>(gun, "_isControlLocked"));
                    EngineLoop.Run(200);
                    Assert.True(TestKit.Get<bool>(gun, "_isControlLocked"));
                    EngineLoop.Run(60);
                    Assert.False(TestKit.Get<bool>(gun, "_isControlLocked"));
                    Assert.Empty(errors);
                }
            }
            finally { Application.logMessageReceived -= log; }
        }
    }
}
