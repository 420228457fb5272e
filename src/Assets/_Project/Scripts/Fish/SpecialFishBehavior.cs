/*
 * Runs a timed special-fish sequence. AnimateFish spawns one fish per call from the front of
 * fishTypeList and fishPosList, and each new fish is sent toward the previous one. Update counts
 * time while a spawn is underway or fish exist. After 13 seconds with the queue empty, it calls
 * AllDie, which plays each spawned fish's death with its fishPayout entry, sums total and reports
 * it to the GunView. Separately, a 20-second timer resets the gun and destroys the object. Sounds
 * play only when isPlayer is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MinoDex.Fish
{
  public class SpecialFishBehavior : MonoBehaviour
  {
    [Serializable]
    public class FishType
    {
      public GameObject prefab;
      public int fishType;
    }
    /// <summary>
    /// Maps fishType codes to prefabs for AnimateFish.
    /// </summary>
    public FishType[] fishType;
    public GameObject testPrefab;
    /// <summary>
    /// Queued spawns, consumed front first together with fishPosList, so both lists must stay the
    /// same length.
    /// </summary>
    public List<int> fishTypeList = new List<int>();
    public List<Vector3> fishPosList = new List<Vector3>();
    public float fishTimeCount = 0;

    public GameObject currentFish;
    public bool isMoving;

    public GameObject laserEffect;
    public int fishCount;

    public Vector3 gunPos;

    /// <summary>
    /// Payout per spawned fish, indexed like spawnFishList2. AllDie reads fishPayout[i] for every
    /// spawned fish, so it needs at least that many entries.
    /// </summary>
    public List<int> fishPayout = new List<int>();

    public PoolView pv;
    public GunView gv;

    public List<GameObject> spawnFishList2 = new List<GameObject>();

    public int total = 0;
    public int specialEffectType = 1;
    public GameObject coin;
    public Vector3 coinPos;

    public float destroyTimer = 0;
    public bool isPlayer;
    public bool allDie;
    /// <summary>
    /// Keeps the finish report to one call, since Update keeps running until the object is
    /// destroyed.
    /// </summary>
    private bool finishReported;

    void Start()
    {

    }

    void Update()
    {
      if(isMoving || spawnFishList2.Count > 0)
      {
        fishTimeCount += Time.deltaTime;

        // Finishes only once the queue is drained and no spawn is in progress.
        if(fishTimeCount >= 13f && fishTypeList.Count == 0 && !isMoving && !finishReported)
        {
          finishReported = true;
          AllDie();
          if(specialEffectType == 1)
            gv.OnFinishSpecialFish(total);
          else if(specialEffectType == 2)
            gv.OnFinishSpecialFish2(total);
        }
      }

      destroyTimer += Time.deltaTime;
      // Counts from the first frame, not from the first spawn as fishTimeCount does, and resets
      // the gun whether or not the finish was reported.
      if(destroyTimer >= 20f)
      {
        gv.ResetGunAfterSpecial();
        Destroy(this.gameObject);
      }
    }

    public void AllDie()
    {
      // Guards against adding the payouts to total twice.
      if (allDie) return;

      allDie = true;
      isMoving = false;


      for(int i = 0; i < spawnFishList2.Count; i++)
      {
        spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
        spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
        total += fishPayout[i];
      }
      PlayWinSfx();

      Destroy(this.gameObject, 4f);
    }

    public void AnimateFish()
    {
      // Only one spawn at a time; calls made while isMoving is true are dropped.
      if (isMoving) return;

      if(fishTypeList.Count == 0)
      {
        isMoving = false;
        return;
      }

      fishCount += 1;
      isMoving = true;

      GameObject fishPrefab = null;
      // There is no break, so if several entries share a code, the last one's prefab is used.
      for(int i = 0; i < fishType.Length; i++)
      {
        if(fishTypeList[0] == fishType[i].fishType)
        {
          fishPrefab = fishType[i].prefab;
        }
      }

      // The first fish heads to gunPos. Every later fish moves toward the fish spawned before it,
      // forming a chain.
      if (currentFish == null)
      {
        GameObject tempFish = Instantiate(fishPrefab, this.gameObject.transform);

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

        // After one second, clears isMoving and calls AnimateFish again so the next queued fish
        // spawns.
        LeanTween.delayedCall(this.gameObject, 1f, () =>
        {
          currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
          isMoving = false;
          AnimateFish();
        });
      }
      else
      {
        GameObject tempFish = Instantiate(fishPrefab, this.gameObject.transform);

        tempFish.transform.position = fishPosList[0];
        tempFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

        if (specialEffectType == 1)
        {
          tempFish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
        }
        else
        {
          tempFish.GetComponent<SpecialFishUnitBehavior>().Move2(currentFish);
        }

        spawnFishList2.Add(tempFish);
        currentFish = tempFish;
        currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
        currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
      }

      // Dequeues after spawning, so both lists shrink together.
      fishTypeList.RemoveAt(0);
      fishPosList.RemoveAt(0);
    }

    public void playSfx()
    {
      if (!isPlayer) {
        return;
      }
      FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
      if (fishSfxController != null) {
        fishSfxController.PlaySpecialFish();
      }
    }

    public void PlayWinSfx()
    {
      if (!isPlayer) {
        return;
      }
      FishSfxController fishSfxController = FindObjectOfType<FishSfxController>();
      if (fishSfxController != null) {
        fishSfxController.PlaySpecialFishWin();
      }
    }
  }
}
