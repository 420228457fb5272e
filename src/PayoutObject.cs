/*
 * Shows a payout amount, releases itself after lifeTime, and spawns a small grid of coins around
 * itself that each fly to a destination marker. Awake links the nested CoinSpawnHandler to this
 * component and builds a table of centred grid offsets for the supported coin counts.
 * HandleSpawned then writes the amount and starts a spawn coroutine on this object. The coin count
 * comes from the fish type, and each coin is obtained and released through delegates in
 * ExecutionProperties, while OnAcquired receives the dispose action that the lifetime timer later
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class PayoutObject : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private float lifeTime = 2f;

        [SerializeField]
        private Text amountText = null;

        [SerializeField]
        private CoinSpawnHandler coinSpawnHandler = null;

        private Action<GameObject> disposeAction;

        private void Awake()
        {
            this.coinSpawnHandler.Setup(this);
        }

        public virtual void HandleSpawned(double amount, CoinSpawnHandler.ExecutionProperties coinExecutionProperties)
        {
            ApplyAmount(amount);
            this.coinSpawnHandler.ExecuteSpawn(coinExecutionProperties);
        }

        protected void ApplyAmount(double amount)
        {
            amountText.text = amount.ToString();
        }

        public void OnAcquired(Action<GameObject> disposeAction)
        {
            this.disposeAction = disposeAction;
            // A lifeTime of zero or less starts no timer, so the object stays out until something
            // else disposes it.
            if (lifeTime > 0)
            {
                StartCoroutine(ExecuteDispose());
            }
        }

        public void OnDisposed()
        {

        }

        private IEnumerator ExecuteDispose()
        {
            yield return new WaitForSeconds(lifeTime);
            if (disposeAction != null)
            {
                disposeAction(gameObject);
            }
        }

        [Serializable]
        public class CoinSpawnHandler
        {
            [SerializeField]
            private float spawnInterval = 0.1f;

            [SerializeField]
            private float coinSize = 1;

            /// <summary>
            /// Coins per row in the offset grid; larger counts wrap onto further rows below.
            /// </summary>
            private int maxXCount = 4;

            private MonoBehaviour mono;

            /// <summary>
            /// Keys of the offset table; a spawnCount from spawnCountProperties must be one of
            /// these for the lookup in ExecuteSpawnCoins to find an entry.
            /// </summary>
            private int[] availableCounts = new int[] { 2, 3, 4, 8 };

            [SerializeField]
            private SpawnCountProperties[] spawnCountProperties;

            /// <summary>
            /// Overwritten by each ExecuteSpawn and read again when coins arrive, so coins still
            /// flying from an earlier spawn are released through the most recently stored
            /// delegates.
            /// </summary>
            private ExecutionProperties executionProperties;

            private Dictionary<int, List<Vector3>> coinOffsetDictionary;

            public void Setup(MonoBehaviour mono)
            {
                this.mono = mono;
                ConstructCoinStartPonts();
            }


            public void ExecuteSpawn(ExecutionProperties executionProperties)
            {
                this.executionProperties = executionProperties;
                // The coroutine runs on the owning MonoBehaviour, so it stops if that object is
                // deactivated.
                mono.StartCoroutine(ExecuteSpawnCoins());
            }

            private IEnumerator ExecuteSpawnCoins()
            {
                int countToSpawn = 0;
                // There is no break, so when several entries list the same fish type the last one
                // wins; no match leaves the count at zero and spawns nothing.
                for (int i = 0; i < spawnCountProperties.Length; i++)
                {
                    if (spawnCountProperties[i].IsFishTypeInvolved(executionProperties.fishType))
                    {
                        countToSpawn = spawnCountProperties[i].spawnCount;
                    }
                }

                if (countToSpawn == 0)
                {
                    yield break;
                }


                var targetOffsets = coinOffsetDictionary[countToSpawn];

                for (int i = 0; i < countToSpawn; i++)
                {
                    if (targetOffsets.Count <= i)
                    {
                        break;
                    }
                    // The acquired object must carry a PayoutCoin; each coin starts at its grid
                    // offset from this object, and the next coin follows spawnInterval seconds
                    // later.
                    var spawned = executionProperties.spawnCoinAction().GetComponent<PayoutCoin>();
                    spawned.transform.position = mono.transform.position + targetOffsets[i];
                    spawned.Execute(executionProperties.desinationMarker, OnCoinReachDesination, -1, true);
                    yield return new WaitForSeconds(spawnInterval);
                }   
            }

            private void OnCoinReachDesination(PayoutCoin targetCoin)
            {
                executionProperties.disposeCoinAction(targetCoin);
            }

            private void ConstructCoinStartPonts()
            {
                coinOffsetDictionary = new Dictionary<int, List<Vector3>>();
                for (int i = 0; i < availableCounts.Length; i++)
                {
                    List<Vector3> points = new List<Vector3>();

                    // get Y value start position
                    var yCount = Mathf.CeilToInt((float)availableCounts[i] / maxXCount);
                    // Rows are laid out downward from startingYPos and each row is centred on x;
                    // for example, count 8 with coinSize 1 gives rows at y 0.5 and -0.5, each with
                    // x at -1.5, -0.5, 0.5 and 1.5.
                    float startingYPos = GetStartingOffset(yCount, coinSize);
                    for (int j = 0; j < yCount; j++)
                    {
                        int xCount = 0;
                        if (j == yCount - 1)
                        {
                            // The last row takes the remainder, with 0 meaning a full row; count 3
                            // gives one row of 3 coins starting at x -1.
                            xCount = availableCounts[i] % maxXCount;
                            if (xCount == 0)
                            {
                                xCount = maxXCount;
                            }
                        }
                        else
                        {
                            xCount = maxXCount;
                        }
                        float startingXPos = -GetStartingOffset(xCount, coinSize);
                        for (int k = 0; k < xCount; k++)
                        {
                            var targetOffset = new Vector3(startingXPos + k * coinSize, startingYPos - j * coinSize, 0);
                            points.Add(targetOffset);
                        }    
                    }
                    coinOffsetDictionary.Add(availableCounts[i], points);
                }   
            }

            private float GetStartingOffset(int count, float size)
            {
                // Returns the distance from the centre to the first coin: 4 coins of size 1 give
                // 1.5, while 3 coins give 1 because the middle coin sits on the centre.
                if (count % 2 == 0)
                {
                    return count / 2 * size - size / 2f; // calculate middle of the two coins
                }
                else
                {
                    return Mathf.FloorToInt(count / 2f) * size;
                }
            }

            public class ExecutionProperties
            {
                public int fishType;
                public GameObjectAcquireFunction spawnCoinAction;
                public Action<PayoutCoin> disposeCoinAction;
                public Transform desinationMarker;

                public ExecutionProperties(int fishType, GameObjectAcquireFunction spawnCoinAction, Action<PayoutCoin> disposeCoinAction, Transform desinationMarker)
                {
                    this.fishType = fishType;
                    this.spawnCoinAction = spawnCoinAction;
                    this.disposeCoinAction = disposeCoinAction;
                    this.desinationMarker = desinationMarker;
                }
            }

            [Serializable]
            public class SpawnCountProperties
            {
                public int[] fishTypes;

                public int spawnCount;

                public bool IsFishTypeInvolved(int fishType)
                {
                    for (int i = 0; i < fishTypes.Length; i++)
                    {
                        if (fishType == fishTypes[i])
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }
    }
}
