/*
 * Runs one special-fish sequence. AnimateFish takes queued fish types and positions one at a time
 * and spawns each fish, keeping it in spawnFishList2 and chaining it to the fish before it. The
 * first fish heads for gunPos and, one second later, calls AnimateFish again. Update waits for the
 * chain to settle, then AllDie pays every spawned fish and the total is reported to the gun view.
 * isMoving gates both spawning and the payout check, and allDie lets the payout run once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MinoDex.Fish9
{
    public class SpecialFishBehavior : MonoBehaviour
    {
        public FishType[] fishType;
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        /// <summary>
        /// Payout per spawned fish, matched by index to spawnFishList2, so it needs at least as
        /// many entries as there are spawned fish.
        /// </summary>
        public List<int> fishPayout = new List<int>();

        public List<GameObject> spawnFishList2 = new List<GameObject>();

        /// <summary>
        /// 1 selects the Move and EnableEffect(1) path and OnFinishSpecialFish; any other value
        /// takes the Move2 path, but a finish report is sent only for 2.
        /// </summary>
        public int specialEffectType = 1;

        public GameObject testPrefab;

        public float fishTimeCount = 0;

        public GameObject currentFish = null;

        public bool isMoving = false;

        public GameObject laserEffect;

        public int fishCount = 0;
        public Vector3 gunPos;

        public PoolView pv;
        public GunView gv;

        public int total = 0;
        public GameObject coin;
        public Vector3 coinPos;

        public float destroyTimer = 0;

        public bool isPlayer = false;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (isMoving == true || spawnFishList2.Count > 0)
            {
                // This clock runs only while a fish is moving or at least one fish exists, so it
                // starts with the first AnimateFish call.
                fishTimeCount += Time.deltaTime;

                // Payout waits for at least 13 s, an empty queue and no fish moving; allDie blocks
                // a second report on later frames.
                if (fishTimeCount >= 13 && fishTypeList.Count == 0 && isMoving == false && allDie == false)
                {
                    AllDie();
                    if (specialEffectType == 1)
                    {
                        gv.OnFinishSpecialFish(total);
                    }
                    else if (specialEffectType == 2)
                    {
                        gv.OnFinishSpecialFish2(total);
                    }

                }


            }
            // This is a separate hard limit: after 20 s of Updates the gun is reset and the object
            // destroyed, even if payout never happened.
            destroyTimer += Time.deltaTime;
            if (destroyTimer >= 20)
            {
                gv.ResetGunAfterSpecial();
                Destroy(gameObject);
            }
        }
        public bool allDie = false;
        public void AllDie()
        {
            if(allDie == true)
            {
                return;
            }
            allDie = true;
            isMoving = false;
            // Each fish gets the coin object before its death animation, and its payout is added
            // to total, e.g. payouts 5, 10 and 20 give 35.
            for (int i = 0; i < spawnFishList2.Count; i++)
            {
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
                total += fishPayout[i];
            }

            PlayWinSfx();
            

            // The four-second delay leaves time for the death animations before this object and
            // its child fish are destroyed.
            Destroy(gameObject, 4);
        }

        public void AnimateFish()
        {
            // Only one fish spawns at a time, so a call made during movement is ignored.
            if (isMoving == true)
            {
                return;
            }

            if (fishTypeList.Count == 0)
            {
                isMoving = false;


                return;
            }

            // Counted before spawning, so the first fish is numbered 1.
            fishCount += 1;

            isMoving = true;

            GameObject chooseFish = null;



            //get object to spawn
            for (int i = 0; i < fishType.Length; i++)
            {
                if (fishTypeList[0] == fishType[i].fishType)
                {
                    chooseFish = fishType[i].prefab;
                }
            }

            //spawn first fish
            if (currentFish == null)
            {
                GameObject curFish = Instantiate(chooseFish, gameObject.transform);

                curFish.transform.position = fishPosList[0];
                spawnFishList2.Add(curFish);

                currentFish = curFish;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);


                if (specialEffectType == 1)
                {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);
                }
                else
                {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(0);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos);
                }

                


                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);

                // After one second the first fish switches to effect 2, movement is cleared, and
                // the next queued fish is spawned.
                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                    isMoving = false;
                    AnimateFish();
                });
            }
            //spawn and move
            else
            {
                // Later fish move toward the previously spawned fish. isMoving stays true here; in
                // this class only the callback above and AllDie clear it.
                GameObject curFish = Instantiate(chooseFish, gameObject.transform);

                curFish.transform.position = fishPosList[0];

                curFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                if (specialEffectType == 1)
                {
                    curFish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                }
                else
                {
         
                    curFish.GetComponent<SpecialFishUnitBehavior>().Move2(currentFish);
                }
                spawnFishList2.Add(curFish);

                currentFish = curFish;

                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

            // Both queues drop their head together, keeping types and positions aligned.
            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);

        }

        /// <summary>
        /// Plays only for the local player, and only if a FishSfxController exists in the scene.
        /// </summary>
        public void playSfx()
        {
            if(isPlayer == false)
            {
                return;
            }
            FishSfxController sfx = GameObject.FindObjectOfType<FishSfxController>();
            if(sfx != null)
            {
                if (specialEffectType == 1)
                {
                    sfx.PlaySpecialFish();
                }
                else
                {
                    sfx.PlaySpecialFish2();
                }
                
            }
        }
        public void PlayWinSfx()
        {
            if (isPlayer == false)
            {
                return;
            }
            FishSfxController sfx = GameObject.FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                sfx.PlaySpecialFishWin();
            }
        }

        [System.Serializable]
        public class FishType
        {
            public GameObject prefab;
            public int fishType;
        }
    }

}
