/*
 * Shows one crab from a target group during its time window. SpawnCrab sets up the child
 * CrabBehavior and registers it with the pool view and the game area. SwimGroup then checks the
 * current game time. Inside spawnTime to spawnTime + sustainTime the crab is shown once. Outside
 * that window it is unregistered and hidden. Once exist is cleared, later updates do nothing.
 */
using MinoDex.Fish;
using UnityEngine;

namespace MinoDex.Fish
{
public class CrabGroupBehavior : MonoBehaviour
{
    private PoolView pv;
    private bool swimCondition = false;
    private bool exist = false;
    public TargetObject crabGroup
    {
        get;
        private set;
    }

    public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
        exist = true;
        crabGroup = targetGroup;
        pv = poolView;

        CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
        crabBehavior.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
        // exist was set just above, so this check fails only if InitCrab cleared it, as RemoveCrab
        // does. In that case the crab is never registered.
        if (!exist)
        {
            return;
        }
        pv.AddCrab(crabGroup.targetInfo[0].targetId, crabBehavior);

        FindObjectOfType<Fish_GameAreaBehavior>().SetType(crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, crabBehavior);

        UpdateCrabGroupPosition(curGameTime);
    }

    /// <summary>
    /// This unregisters the crab without hiding its animation or resetting swimCondition.
    /// </summary>
    internal void RemoveCrab(CrabBehavior crabBehavior)
    {
        pv.RemoveCrabGroup(this);
        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crabBehavior.fish.targetId);
        exist = false;
    }

    private void UpdateCrabGroupPosition(double currentTime)
    {
        if (exist)
        {
            // The bounds are inclusive. With spawnTime 10 and sustainTime 5, times 10 to 15 show
            // the crab. Any earlier or later time disables it for good.
            if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
            {
                // swimCondition stops ShowAnimation from replaying on every update.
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
    }

    public void SpeedUpGroupPosition()
    {
        DisableCrab();
        CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
        FindObjectOfType<Fish_GameAreaBehavior>().RemoveType(crabBehavior.fish.targetId);
    }

    private void DisableCrab()
    {
        pv.RemoveCrabGroup(this);
        Fish_GameAreaBehavior gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
        gameArea.RemoveType(crabBehavior.fish.targetId);
        // The crab is hidden only if it was shown.
        if (swimCondition)
        {
            swimCondition = false;
            crabBehavior.HideAnimation();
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
        // Resetting the flag lets a later update in the window play ShowAnimation again.
        swimCondition = false;
    }

    public void SwimGroup(double curGameTime)
    {
        UpdateCrabGroupPosition(curGameTime);
    }
}
}
