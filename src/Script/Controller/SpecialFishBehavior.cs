/*
 * Runs one special-fish sequence: queued fish are spawned one by one as a chain, then all are
 * killed together and their payouts summed into total. AnimateFish spawns and dequeues, Update
 * times the run and reports total to the gun view, and AllDie pays each fish by index. The object
 * is destroyed 4 seconds after AllDie, or once destroyTimer reaches 20 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class SpecialFishBehavior : MonoBehaviour
	{
		public FishType[] fishType;
		public GameObject testPrefab;
        public float fishTimeCount;
        public GameObject currentFish;
		public bool isMoving;
		public GameObject laserEffect;
		public int fishCount = 0;
		public Vector3 gunPos;
		public PoolView pv;
		public GunView gv;
		public int total;
		public GameObject coin;
		public Vector3 coinPos;
		public float destroyTimer = 0;
		public bool isPlayer;
		public bool allDie;

		public List<int> fishTypeList = new List<int>();
		public List<Vector3> fishPosList = new List<Vector3>(); 
		public List<int> fishPayout = new List<int>();
		public List<GameObject> spawnFishList2 = new List<GameObject>();

		private void Start()
		{
		}

        void Update()
        {
            if (isMoving || spawnFishList2.Count > 0)
            {
                fishTimeCount += Time.deltaTime;

				// Fires after 13 seconds of activity once the queue is empty and no spawn is in
				// progress. allDie stops a second run, and total is read after AllDie has added
				// the payouts.
				if (fishTimeCount >= 13 && fishTypeList.Count == 0 && !isMoving && !allDie)
				{
					AllDie();
					gv.OnFinishSpecialFish(total);
				}
            }

			// This counts in every state, so at 20 seconds the gun is reset and the object
			// destroyed even if the sequence never finished.
			destroyTimer += Time.deltaTime;
			if (destroyTimer >= 20)
			{
				gv.ResetGunAfterSpecial();
				Destroy(gameObject);
			}
        }

		public void AllDie()
		{
			if (allDie)
				return;

			allDie = true;
			isMoving = false;
			// fishPayout is read at the same index as spawnFishList2, so it needs at least as many
			// entries; payouts add to any earlier total.
			for (var i = 0; i < spawnFishList2.Count; i++)
			{
				spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
				spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
				total += fishPayout[i];
			}
			PlayWinSfx();
			Destroy(gameObject, 4);
		}

		public void AnimateFish()
		{
			if (isMoving)
				return;
			
			if (fishTypeList.Count == 0)
			{
				isMoving = false;
				return;
			}

			fishCount++;
			isMoving = true;

			GameObject fishTypePrefab = null;
			// When several entries have the matching fishType, the last one wins.
			for(var i = 0 ; i < fishType.Length ; i++)
			{
				if (fishTypeList[0] == fishType[i].fishType)
				{
					fishTypePrefab = fishType[i].prefab;
				}
			}
            
			// The first fish heads for gunPos. After 1 second it switches to effect 2, clears
			// isMoving and calls AnimateFish again to spawn the next fish.
			if (currentFish == null)
			{
				GameObject g = Instantiate(fishTypePrefab, gameObject.transform);
				g.transform.position = fishPosList[0];
				spawnFishList2.Add(g);
				currentFish = g;
				currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
				currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);
				currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
				currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
				currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);

                LeanTween.delayedCall(gameObject, 1f, () => {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                    isMoving = false;
                    AnimateFish();
                });
			}
			else 
			{
				// Each later fish follows the previously spawned one and becomes the new
				// currentFish, which builds the chain.
				GameObject f = Instantiate(fishTypePrefab, gameObject.transform);
				f.transform.position = fishPosList[0];
				f.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                f.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
				spawnFishList2.Add(f);
				currentFish = f;
				currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
				currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

			// fishTypeList and fishPosList act as parallel queues, and both heads are popped once
			// the fish is spawned.
			fishTypeList.RemoveAt(0);
			fishPosList.RemoveAt(0);
		}

		public void playSfx()
		{
            if (!isPlayer)
                return;
			var fiSfx = FindObjectOfType<FishSfxController>();
			if (fiSfx != null)
			    fiSfx.PlaySpecialFish();
		}

		public void PlayWinSfx()
		{
			if (!isPlayer)
				return;
			var fiSfx = FindObjectOfType<FishSfxController>();
			if (fiSfx != null)
				fiSfx.PlaySpecialFishWin();
		}

        [System.Serializable]
        public class FishType
		{
			public GameObject prefab;
			public int fishType;
		}
    }
}
