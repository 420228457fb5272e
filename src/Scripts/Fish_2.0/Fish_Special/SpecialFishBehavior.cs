/*
 * Runs a chain of special fish. AnimateFish takes the front of the type and position queues,
 * spawns that prefab as a child, and sends the first fish toward gunPos and each later fish after
 * the previous one. While fish move or exist, Update counts time. After 13 seconds with the queue
 * empty and nothing moving, it calls AllDie, which kills every spawned fish, sums their payouts
 * into total and reports it to the gun view. A separate 20-second timer resets the gun and
 * destroys this object in any case.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MinoDex.Fish5 {
    public class SpecialFishBehavior : MonoBehaviour {

        /// <summary>
        /// Maps a type code from fishTypeList to the prefab spawned for it.
        /// </summary>
        [System.Serializable]
        public class FishType {
            public GameObject prefab;
            public int fishType;
        }

        public FishType[] fishType;
        public GameObject testPrefab;
        /// <summary>
        /// fishTypeList and fishPosList are consumed together from the front, so they must stay the
        /// same length.
        /// </summary>
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        /// <summary>
        /// Indexed in step with spawnFishList2: entry i is the payout of the i-th spawned fish.
        /// </summary>
        public List<int> fishPayout = new List<int>();
        public Vector3 spawnPos;
        public float fishTimeCount;
        public GameObject currentFish;
        public bool isMoving;
        public GameObject laserEffect;
        public int fishCount;
        public Vector3 gunPos;
        public PoolView pv;
        public GunView gv;
        public List<GameObject> spawnFishList2 = new List<GameObject>();
        public int total;
        public GameObject coin;
        /// <summary>
        /// 1 selects Move, EnableEffect(1) and OnFinishSpecialFish. Any other value selects Move2
        /// and EnableEffect(0), but only 2 reports through OnFinishSpecialFish2.
        /// </summary>
        public int specialEffectType = 1;
        public Vector3 coinPos;
        public float destroyTimer;
        public bool isPlayer;
        public bool allDie;

        void Start() {
        }

        // Update is called once per frame
        void Update() {
            if (isMoving || spawnFishList2.Count > 0) {
                fishTimeCount += Time.deltaTime;
                // AllDie runs first so total is filled before it is reported, and the allDie check
                // stops the report from repeating on later frames.
                if (fishTimeCount >= 13 && fishTypeList.Count == 0 && !isMoving && !allDie) {
                    AllDie();

                    if (specialEffectType == 1) {
                        gv.OnFinishSpecialFish(total);
                    } else if (specialEffectType == 2) {
                        gv.OnFinishSpecialFish2(total);
                    }
                }
            }

            // This runs every frame even when idle, so the object never outlives 20 seconds.
            destroyTimer += Time.deltaTime;
            if (destroyTimer >= 20) {
                gv.ResetGunAfterSpecial();
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// total is added to, not reset: payouts 10, 20 and 30 starting from 0 give 60. fishPayout
        /// needs at least as many entries as there are spawned fish.
        /// </summary>
        public void AllDie() {
            if (allDie) {
                return;
            }
            allDie = true;
            isMoving = false;
            for (int i = 0; i < spawnFishList2.Count; i++) {
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
                total += fishPayout[i];
            }
            PlayWinSfx();
            Destroy(this.gameObject, 4f);
        }

        public void AnimateFish() {

            if (isMoving) {
                return;
            }

            if (fishTypeList.Count == 0) {
                isMoving = false;
                return;
            }

            fishCount++;
            isMoving = true;

            GameObject currFish = null;
            // If several entries share the code, the last one wins.
            for (int i = 0; i < fishType.Length; i++) {
                if (fishTypeList[0] == fishType[i].fishType) {
                    currFish = fishType[i].prefab;
                }
            }



            // The first fish heads to the gun, and the one-second call below clears isMoving and
            // recurses to spawn the next fish.
            if (currentFish == null) {
                GameObject newFish = Instantiate(currFish, gameObject.transform);
                newFish.transform.position = fishPosList[0];
                spawnFishList2.Add(newFish);

                currentFish = newFish;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                if (specialEffectType == 1) {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);
                } else {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(0);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos);
                }
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);

                // The lambda reads the currentFish field when it fires, so it acts on whichever
                // fish is current at that moment.
                LeanTween.delayedCall(gameObject, 1f, () => {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                    isMoving = false;
                    AnimateFish();
                });
            } else {
                // Later fish follow the previous one. This branch schedules nothing and leaves
                // isMoving true, so further calls return early until isMoving is cleared.
                GameObject newFish = Instantiate(currFish, gameObject.transform);
                newFish.transform.position = fishPosList[0];
                newFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                if (specialEffectType == 1) {
                    newFish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                } else {
                    newFish.GetComponent<SpecialFishUnitBehavior>().Move2(currentFish);
                }
                spawnFishList2.Add(newFish);
                currentFish = newFish;
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        /// <summary>
        /// Sounds play only when isPlayer is set. The controller is looked up on each call, and if
        /// none is found the call does nothing.
        /// </summary>
        public void playSfx() {
            if (!isPlayer) {
                return;
            }
            FishSfxController fsf = FindObjectOfType<FishSfxController>();
            if (fsf != null) {
                if (specialEffectType == 1) {
                    fsf.PlaySpecialFish();
                } else {
                    fsf.PlaySpecialFish2();
                }
            }
        }

        public void PlayWinSfx() {
            if (!isPlayer) {
                return;
            }
            FishSfxController fsf = FindObjectOfType<FishSfxController>();
            if (fsf != null) {
                fsf.PlaySpecialFishWin();
            }
        }
    }

}
