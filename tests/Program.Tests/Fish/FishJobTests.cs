using MinoDex;
using MinoDex.Fish;
using UnityEngine;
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
            }
        }
    }
}
