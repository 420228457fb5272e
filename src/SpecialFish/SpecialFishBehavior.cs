/*
 * Runs one chained special-fish sequence. fishTypeList and fishPosList act as parallel queues, and
 * each AnimateFish call spawns the head of the queue as a child unit. The first unit tweens to
 * gunPos, and each later unit tweens toward the one before it. A later unit's trigger hit calls
 * AnimateFish again, so the chain advances one fish per contact. Update watches two timers: after
 * 13 seconds with the queue empty and nothing moving, AllDie pays out every unit and gv gets the
 * total; at 20 seconds the object removes itself regardless.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MinoDex.Fish4
{
    public class SpecialFishBehavior : MonoBehaviour 
    {
        [System.Serializable]
        public class FishType {
            public GameObject prefab;
            public int fishType;
        }
        
        public FishType[] fishType;
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        /// <summary>
        /// These payouts are matched by index to spawnFishList2 in AllDie, so this list needs at
        /// least as many entries as there are spawned units.
        /// </summary>
        public List<int> fishPayout = new List<int>();
        public GameObject testPrefab;
        public float fishTimeCount;

        public GameObject currentFish;

        public List<GameObject>spawnFishList2 = new List<GameObject>();

        // 1 = special1
        // 2 = special2
        public int specialEffectType = 1;

        public bool isMoving;

        public GameObject laserEffect;

        public int fishCount;

        public Vector3 gunPos;

        public PoolView pv;

        public GunView gv;

        public int total;

        public GameObject coin;

        public Vector3 coinPos;

        public float destroyTimer;

        public bool isPlayer;

        public bool allDie;

        void Start () {

        }

        void Update () {
            // fishTimeCount only advances once something is moving or has spawned, so the
            // 13-second limit counts from the first spawn.
            if (isMoving || spawnFishList2.Count > 0) {
                fishTimeCount += Time.deltaTime;

                if (fishTimeCount >= 13f && fishTypeList.Count == 0 && !isMoving && !allDie) {
                    // AllDie must run before the gun callback because it is what sums the payouts
                    // into total. Its allDie flag keeps this branch to a single pass.
                    AllDie();

                    if (specialEffectType == 1) {
                        gv.OnFinishSpecialFish(this.total);
                    } else if (specialEffectType == 2) {
                        gv.OnFinishSpecialFish2(this.total);
                    }
                    
                }
            }
            // destroyTimer runs from the first frame whatever the state, so the gun is reset after
            // 20 seconds even if the sequence never finishes.
            destroyTimer += Time.deltaTime;

            if (destroyTimer >= 20f) {
                gv.ResetGunAfterSpecial();
                GameObject.Destroy(this.gameObject);
            }
        }

        public void AllDie () {
            if(allDie)
                return;
            
            allDie = true;
            isMoving = false;
            
            for (var i = 0 ; i < spawnFishList2.Count ; i++) {
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = this.coin;
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
                total += fishPayout[i];
            }
            PlayWinSfx();

            // Four seconds covers the coin flights, which end 1.7 seconds after each death call.
            GameObject.Destroy(this.gameObject, 4f);
        }

        public void AnimateFish () {
            // Both unit collisions and the delayed calls lead here, and only a call that finds
            // isMoving false spawns a unit.
            if (isMoving) {
                return;
            }

            if (fishTypeList.Count == 0) {
                isMoving = false;
                return;
            }
            fishCount++;
            isMoving = true;
            GameObject fish = null;
            for (int i = 0; i < fishType.Length; i++) {
                // The last matching entry wins, and a matching entry must exist.
                if(fishTypeList[0] == fishType[i].fishType) {
                    fish = fishType[i].prefab;
                }
            }
            // The lead unit flies to the gun position. The next spawn comes from a delayed call: 1
            // second for type 1, which switches to effect 2 first, or 0.2 seconds for type 2.
            if (currentFish == null) {
                GameObject spawn = GameObject.Instantiate(fish, this.gameObject.transform);
                spawn.transform.position = fishPosList[0];
                spawnFishList2.Add(spawn);
                currentFish = spawn;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                if (specialEffectType == 1) {
                        currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);
                        currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);
                } else {
                        currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(0);
                        currentFish.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos); 
                }

                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = this.coinPos;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
                if (specialEffectType == 1) {
                    LeanTween.delayedCall (this.gameObject, 1f, () => {
                        currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                        isMoving = false;
                        AnimateFish();
                    });
                } else if (specialEffectType == 2) {
                    LeanTween.delayedCall (this.gameObject, 0.2f, () => {
                        isMoving = false;
                        AnimateFish();
                    });
                } 
            } else {
                // Later units target the previous unit, and their successor is spawned from that
                // unit's OnTriggerEnter2D.
                GameObject spawn = GameObject.Instantiate(fish, this.gameObject.transform);
                spawn.transform.position = fishPosList[0];
                spawn.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                if (specialEffectType == 1) {
                    spawn.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                } else {
                    spawn.GetComponent<SpecialFishUnitBehavior>().Move2(currentFish);
                }
                spawnFishList2.Add(spawn);
             currentFish = spawn;
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = this.coinPos;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);

            }
            // Both queues are dequeued only after spawning, because the code above reads index 0
            // of each.
            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        public void playSfx() {
            // Sound plays only for the player's own sequence.
            if(!isPlayer)
                return;
            
            var fishSfx = GameObject.FindObjectOfType<FishSfxController>();
            if(fishSfx != null) {
                fishSfx.PlaySpecialFish();
            }
        }
        
        public void PlayWinSfx() {
            if(!isPlayer)
                return;
            
            var fishSfx = GameObject.FindObjectOfType<FishSfxController>();
            if(fishSfx != null) {
                fishSfx.PlaySpecialFishWin();
            }
        }
    }
}
