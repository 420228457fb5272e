/*
 * Controls when one crocodile group is visible and registered, driven by game time. SpawnCrocodile
 * must be called first: it stores the pool and group, initializes the child CrocodileBehavior from
 * the first target entry, and registers it with PoolView and Fish_GameAreaBehavior. SwimGroup then
 * compares the time with spawnTime and sustainTime. The object is activated and animated once
 * inside that window and unregistered outside it. Once exist is false, later calls change nothing.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class CrocodileGroupBehavior : MonoBehaviour
  {
    private PoolView pv;
    public TargetObject crocodileGroup { get; private set; }

    private bool swimCondition;

    private bool exist;
    public void SpawnCrocodile(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
      exist = true;
      crocodileGroup = targetGroup;
      pv = poolView;
      CrocodileBehavior crocodile = GetComponentInChildren<CrocodileBehavior>();
      crocodile.InitCrocodile(crocodileGroup.targetInfo[0], this, pv, crocodileGroup.groupId);
      // Reading exist again catches RemoveCrocodile having run during InitCrocodile, which
      // received this group and can clear the flag.
      if (!exist)
      {
        return;
      }
      pv.AddCrocodile(crocodileGroup.targetInfo[0].targetId, crocodile);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.SetType(crocodileGroup.targetInfo[0].targetId,
        crocodileGroup.targetInfo[0].targetType, crocodile);

      UpdateCrocodileGroupPosition(curGameTime);
    }//~

    internal void RemoveCrocodile(CrocodileBehavior crocodileBehavior)
    {
      pv.RemoveCrocodileGroup(this);
      var fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.RemoveType(crocodileBehavior.fish.targetId);
      exist = false;
    }

    private void UpdateCrocodileGroupPosition(double currentTime)
    {
      if (exist)
      {
        // Example: with spawnTime 20 and sustainTime 8, times 20 through 28 inclusive show the
        // crocodile. Times 19.9 or 28.1 disable it permanently, because exist becomes false.
        if (currentTime >= crocodileGroup.spawnTime &&
          (currentTime <= (crocodileGroup.spawnTime + crocodileGroup.sustainTime)))
        {
          // swimCondition makes activation and ShowAnimation happen only on the first in-window
          // update.
          if (!swimCondition)
          {
            EnableGameObject();
            GetComponentInChildren<CrocodileBehavior>().ShowAnimation();
            swimCondition = true;
          }
        }
        else
        {
          DisableCrocodile();
        }
      }
    }//~

    public void SpeedUpGroupPosition()
    {
      DisableCrocodile();
      CrocodileBehavior crocodile = GetComponentInChildren<CrocodileBehavior>();
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.RemoveType(crocodile.fish.targetId);
    }//~

    private void DisableCrocodile()
    {
      pv.RemoveCrocodileGroup(this);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      CrocodileBehavior bulbFish = GetComponentInChildren<CrocodileBehavior>();
      fishArea.RemoveType(bulbFish.fish.targetId);
      if (swimCondition)
      {
        swimCondition = false;
        GetComponentInChildren<CrocodileBehavior>().HideAnimation();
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
      // Clearing the flag here means a later in-window update activates and animates again,
      // provided exist is still true.
      swimCondition = false;
    }//~

    public void SwimGroup(double curGameTime)
    {
      UpdateCrocodileGroupPosition(curGameTime);
    }//~
  }
}
