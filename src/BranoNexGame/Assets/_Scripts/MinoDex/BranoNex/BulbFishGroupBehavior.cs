/*
 * Runs one bulb fish group's lifetime against game time. SpawnBulbFish stores the pool view and
 * group data, initializes the child BulbFishBehavior with the group's first target, registers it
 * with the pool view and the game area, and then runs a first time check. SwimGroup repeats that
 * check on each call: it shows the fish once when time enters the spawn window and tears it down
 * once time passes the window's end. Removal and speed-up both unregister the fish and clear
 * exist, after which time checks do nothing.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class BulbFishGroupBehavior : MonoBehaviour
  {
    private PoolView pv;
    public TargetObject bulbFishGroup { get; private set; }

    private bool swimCondition;

    private bool exist;

    public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
      exist = true;
      bulbFishGroup = targetGroup;
      pv = poolView;
      BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
      bulbFish.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
      // InitBulbFish is handed this group, and RemoveBulbFish clears exist, so exist is checked
      // again here; if it was cleared, registration is skipped.
      if (!exist)
      {
        return;
      }
      pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, bulbFish);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.SetType(bulbFishGroup.targetInfo[0].targetId,
        bulbFishGroup.targetInfo[0].targetType, bulbFish);

      UpdateBulbFishGroupPosition(curGameTime);
    }//~

    internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
    {
      pv.RemoveBulbFishGroup(this);
      var fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.RemoveType(bulbFishBehavior.fish.targetId);
      exist = false;
    }

    private void UpdateBulbFishGroupPosition(double currentTime)
    {
      if (exist)
      {
        // The window includes both ends. With spawnTime 10 and sustainTime 5, the fish shows for
        // times 10 through 15, and a time of 15.1 disables it.
        if (currentTime >= bulbFishGroup.spawnTime &&
          (currentTime <= (bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)))
        {
          // swimCondition makes ShowAnimation run only once per entry into the window.
          if (!swimCondition)
          {
            EnableGameObject();
            GetComponentInChildren<BulbFishBehavior>().ShowAnimation();
            swimCondition = true;
          }
        }
        else if (currentTime > bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
        {
          DisableBulbFish();
        }
      }
    }//~

    public void SpeedUpGroupPosition()
    {
      DisableBulbFish();
      BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.RemoveType(bulbFish.fish.targetId);
    }//~

    private void DisableBulbFish()
    {
      pv.RemoveBulbFishGroup(this);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      BulbFishBehavior bulbFish = GetComponentInChildren<BulbFishBehavior>();
      fishArea.RemoveType(bulbFish.fish.targetId);
      if (swimCondition)
      {
        swimCondition = false;
        GetComponentInChildren<BulbFishBehavior>().HideAnimation();
      }
      exist = false;
    }//~

    public void EnableGameObject()
    {
      gameObject.SetActive(true);
    }//~
    public void DisableGameObject()
    {
      gameObject.SetActive(false);
      // Clearing swimCondition lets a later in-window check show the fish again while exist is
      // still true.
      swimCondition = false;
    }//~

    public void SwimGroup(double curGameTime)
    {
      UpdateBulbFishGroupPosition(curGameTime);
    }//~
  }
}
