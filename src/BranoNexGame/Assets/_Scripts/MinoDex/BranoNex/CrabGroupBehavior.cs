/*
 * Controls when one crab group is visible and registered. SpawnCrab must run first: it sets pv and
 * crabGroup, initializes the child CrabBehavior from the group's first target entry, registers it
 * with PoolView and Fish_GameAreaBehavior, then checks the time window. SwimGroup is then called
 * with the game time. The exist flag stops all updates once the group is removed, and
 * swimCondition records whether the show animation is playing.
 */
using UnityEngine;

namespace MinoDex.BranoNex
{
  public class CrabGroupBehavior : MonoBehaviour
  {
    private PoolView pv;
    public TargetObject crabGroup { get; private set; }

    private bool swimCondition;

    private bool exist;

    public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
      // Set before InitCrab so the recheck below can tell whether RemoveCrab cleared it while the
      // crab was being initialized.
      exist = true;
      crabGroup = targetGroup;
      pv = poolView;
      CrabBehavior crab = GetComponentInChildren<CrabBehavior>();
      crab.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
      // If the group was removed during InitCrab, registration and the first position update are
      // skipped.
      if (!exist)
      {
        return;
      }
      pv.AddCrab(crabGroup.targetInfo[0].targetId, crab);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.SetType(crabGroup.targetInfo[0].targetId,
        crabGroup.targetInfo[0].targetType, crab);

      UpdateCrabGroupPosition(curGameTime);
    }//~

    internal void RemoveCrab(CrabBehavior crabBehavior)
    {
      pv.RemoveCrabGroup(this);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.RemoveType(crabBehavior.fish.targetId);
      exist = false;
    }

    private void UpdateCrabGroupPosition(double currentTime)
    {
      if (exist)
      {
        // The window is inclusive at both ends. With spawnTime 10 and sustainTime 5, times 10
        // through 15 keep the crab alive; both 9 and 15.1 fall to DisableCrab, so a time before
        // spawn also ends the group.
        if (currentTime >= crabGroup.spawnTime &&
          (currentTime <= (crabGroup.spawnTime + crabGroup.sustainTime)))
        {
          if (!swimCondition)
          {
            EnableGameObject();
            GetComponentInChildren<CrabBehavior>().ShowAnimation();
            swimCondition = true;
          }
        }
        else
        {
          DisableCrab();
        }
      }
    }//~

    public void SpeedUpGroupPosition()
    {
      DisableCrab();
      CrabBehavior crab = GetComponentInChildren<CrabBehavior>();
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      fishArea.RemoveType(crab.fish.targetId);
    }//~

    private void DisableCrab()
    {
      pv.RemoveCrabGroup(this);
      Fish_GameAreaBehavior fishArea = FindObjectOfType<Fish_GameAreaBehavior>();
      CrabBehavior crab = GetComponentInChildren<CrabBehavior>();
      fishArea.RemoveType(crab.fish.targetId);
      // HideAnimation runs only if ShowAnimation ran, so a group disabled before its window never
      // hides.
      if (swimCondition)
      {
        swimCondition = false;
        GetComponentInChildren<CrabBehavior>().HideAnimation();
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
      swimCondition = false;
    }//~

    public void SwimGroup(double curGameTime)
    {
      UpdateCrabGroupPosition(curGameTime);
    }//~
  }
}
