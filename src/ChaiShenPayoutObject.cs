/*
 * Spawns a burst of payout coins at this object's position and tweens each to a random point
 * inside an ellipse around it. Each coin is then executed toward the destination marker with a
 * growing delay, and returned through the supplied dispose callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class ChaiShenPayoutObject : PayoutObject
    {
        /// <summary>
        /// Radii of the scatter ellipse on x and y; a zero size keeps every coin at the spawn
        /// point.
        /// </summary>
        [SerializeField]
        private Vector2 coinSplashableCircleSize = Vector2.zero;

        [SerializeField]
        private float flyToDuration = 0.3f;

        [SerializeField]
        private float preFlyInterval = 0.05f;

        [SerializeField]
        private int coinsSpawnCount = 10;

        private PayoutObject.CoinSpawnHandler.ExecutionProperties coinExecution;

        public override void HandleSpawned(double amount, CoinSpawnHandler.ExecutionProperties coinExecutionProperties)
        {
            ApplyAmount(amount);
            this.coinExecution = coinExecutionProperties;

            // With the defaults, coin i gets a delay of 0.3 + i × 0.05 seconds, so the last coin
            // (i = 9) gets 0.75 s.
            for (int i = 0; i < coinsSpawnCount; i++)
            {
                var coin = coinExecution.spawnCoinAction().GetComponent<PayoutCoin>();
                var targetPos = UnityEngine.Random.insideUnitCircle;
                // Set before the tween so the move starts here; the target's z comes from this
                // reset position.
                coin.transform.position = this.transform.position;
                LeanTween.move(coin.gameObject, new Vector3(this.transform.position.x + targetPos.x * coinSplashableCircleSize.x, this.transform.position.y + targetPos.y * coinSplashableCircleSize.y, coin.transform.position.z), flyToDuration);
                coin.Execute(coinExecution.desinationMarker, (PayoutCoin targetCoin) => 
                {
                    coinExecution.disposeCoinAction(targetCoin);
                }, flyToDuration + i * preFlyInterval, false);
            }

        }
    }
}
