/*
 * Plays one special-fish sequence: queued fish types and spawn positions are consumed front-first
 * by AnimateFish, each spawned unit is chained to the gun position or to the previously spawned
 * unit, and AllDie later pays all spawned units out at once. The first unit gets a one-second
 * delayed call that clears isMoving and calls AnimateFish again, which spawns the next queued
 * fish. spawnFishList2 and fishPayout are read by the same index, so payouts must be listed in
 * spawn order. Update destroys the object after 20 seconds whatever state the sequence is in.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MinoDex.BranoNex
{
    public class SpecialFishBehavior : MonoBehaviour
    {
        [System.Serializable]
        public class FishType
        {
            public GameObject prefab;
            public int fishType;
        }

        public FishType[] fishType;
        public GameObject testPrefab;
        /// <summary>
        /// Queue of fish type ids, kept in step with fishPosList; AnimateFish removes index 0 from
        /// both after every spawn.
        /// </summary>
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        public List<int> fishPayout = new List<int>();
        public float fishTimeCount = 0;
        public GameObject currentFish = null;
        /// <summary>
        /// Every unit spawned so far, in spawn order; AllDie pairs entry i with fishPayout[i].
        /// </summary>
        public List<GameObject> spawnFishList2 = new List<GameObject>();

        public bool isMoving = false;
        public int specialEffectType = 1;
        //laser
        public GameObject laserEffect;
        /// <summary>
        /// Running spawn number handed to SetNumber: 1 for the first unit, 2 for the second, and so
        /// on.
        /// </summary>
        public int fishCount = 0;
        public Vector3 gunPos;
        public PoolView pv;
        public GunView gv;
        public int total = 0;
        public GameObject coin;
        public Vector3 coinPos;
        public float destroyTimer = 0;
        public bool isPlayer = false;
        public bool allDie = false;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Counts real time since the component started, independent of whether the sequence is
            // still animating.
            destroyTimer += Time.deltaTime;

            if (destroyTimer >= 20)
            {
                // Timeout path: the gun is reset before the object goes, and Destroy only takes
                // effect at the end of the frame.
                gv.ResetGunAfterSpecial();
                Destroy(this.gameObject);
            }
        }

        public void AllDie()
        {
            // Makes payout happen once; a second call would otherwise replay death animations and
            // add every payout to total again.
            if (allDie)
                return;
            
            allDie = true;
            isMoving = false;

            for (int i = 0; i < spawnFishList2.Count; i++)
            {
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);

                // Example: payouts 10 and 25 for two spawned units leave total at 35.
                total += fishPayout[i];
            }

            PlayWinSfx();
            // The four-second delay leaves time for the death animations and win sound before the
            // group object is removed.
            Destroy(this.gameObject, 4);
        }

        public void AnimateFish()
        {
            // Blocks re-entry while a spawn is in progress; the delayed callback below clears the
            // flag before recursing.
            if (isMoving) return;

            if (fishTypeList.Count == 0)
            {
                isMoving = false;
                return;
            }

            fishCount += 1;
            isMoving = true;
            GameObject fish = null;

            // Picks the prefab whose fishType matches the head of the queue; when several entries
            // match, the last one wins.
            for (int i = 0; i < fishType.Length; i++)
            {
                if (fishTypeList[0] == fishType[i].fishType)
                {
                    fish = fishType[i].prefab;
                }
            }

            // The first unit anchors the chain and heads for gunPos; every later unit follows the
            // unit spawned just before it.
            if (currentFish == null)
            {
                GameObject tempFish = Instantiate(fish, this.gameObject.transform);
                tempFish.transform.position = fishPosList[0];
                spawnFishList2.Add(tempFish);
                currentFish = tempFish;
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

                // After one second, switches the head unit to effect 2 and spawns the next queued
                // fish through a recursive call.
                LeanTween.delayedCall(gameObject, 1, ()=> {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                    isMoving = false;
                    AnimateFish();
                });

            }
            else
            {
                GameObject tempFish = Instantiate(fish, this.gameObject.transform);
                tempFish.transform.position = fishPosList[0];
                tempFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                if (specialEffectType == 1)
                {
                    tempFish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                }
                else
                {
                    tempFish.GetComponent<SpecialFishUnitBehavior>().Move2(currentFish); ;
                }
                spawnFishList2.Add(tempFish);
                currentFish = tempFish;
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        public void playSfx()
        {
            // Sound is limited to sequences flagged isPlayer, and nothing plays when no
            // FishSfxController exists in the scene.
            if (!isPlayer)
                return;

            var fsfx = FindObjectOfType<FishSfxController>();
            if (fsfx != null)
                fsfx.PlaySpecialFish();
        }

        public void PlayWinSfx()
        {
            if (!isPlayer) return;

            var fsfx = FindObjectOfType<FishSfxController>();
            if (fsfx != null)
                fsfx.PlaySpecialFishWin();
        }
    }

}
