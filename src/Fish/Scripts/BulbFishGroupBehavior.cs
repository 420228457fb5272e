/*
 * Runs one bulb fish group against the game clock. SpawnBulbFish stores the group and pool view,
 * sets up the child fish from the group's first target entry, and registers it with the pool view
 * and game area. SwimGroup shows the fish once it is inside the group's time window and disables
 * it once the window has passed. SpawnBulbFish must run first, because every other path uses the
 * pool view and group it stores.
 */
using MinoDex.Fish;
using UnityEngine;

namespace MinoDex.Fish
{
public class BulbFishGroupBehavior : MonoBehaviour
{
    private PoolView pv;
    private bool swimCondition = false;
    private bool exist = false;
    public TargetObject bulbFishGroup
    {
        get;
        private set;
    }

    public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
        exist = true;
        bulbFishGroup = targetGroup;
        pv = poolView;

        BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
        bulbFishBehavior.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
        // The fish is given this group during InitBulbFish and can call RemoveBulbFish, which
        // clears exist, so registration is skipped in that case.
        if (!exist)
        {
            return;
        }
        pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, bulbFishBehavior);

        FindObjectOfType<Fish_GameAreaBehavior>().SetType(bulbFishGroup.targetInfo[0].targetId, bulbFishGroup.targetInfo[0].targetType, bulbFishBehavior);

        UpdateBulbFishGroupPosition(curGameTime);
    }

    internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
    {
        pv.RemoveBulbFishGroup(this);
        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(bulbFishBehavior.fish.targetId);
        exist = false;
    }

    private void UpdateBulbFishGroupPosition(double currentTime)
    {
        if (exist)
        {
            // The window includes both ends: with spawnTime 10 and sustainTime 5, times 10 through
            // 15 keep the fish shown, 15.1 disables it, and times before 10 do nothing.
            if (currentTime >= bulbFishGroup.spawnTime && currentTime <= bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
            {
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
    }

    public void SpeedUpGroupPosition()
    {
        DisableBulbFish();
        BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(bulbFishBehavior.fish.targetId);
    }

    private void DisableBulbFish()
    {
        pv.RemoveBulbFishGroup(this);
        Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
        gameArea.RemoveType(bulbFishBehavior.fish.targetId);
        // A group whose window was skipped entirely was never shown, so there is no animation to
        // hide.
        if (swimCondition)
        {
            swimCondition = false;
            bulbFishBehavior.HideAnimation();
        }

        exist = false;
    }

    public void EnableGameObject()
    {
        gameObject.SetActive(true);
    }

    public void DisableGameObject()
    {
        gameObject.SetActive(false);
        // Clearing the flag lets the next in-window update show the fish again while exist is
        // still true.
        swimCondition = false;
    }

    public void SwimGroup(double curGameTime)
    {
        UpdateBulbFishGroupPosition(curGameTime);
    }
}
}
