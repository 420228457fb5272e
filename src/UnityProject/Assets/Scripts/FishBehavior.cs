using System;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    // One fish of a group: it carries the server's target info, plays its swim animation, and on the
    // server's death status stops, plays its death and leaves its group; those that wait on it are told.
    public class FishBehavior : MonoBehaviour
    {
        [SerializeField]
        private int fishType;
        [SerializeField]
        private Animator fishAnimator;
        [SerializeField]
        private float deathTime = 1f;

        public TargetObject.TargetInfo fish;
        public Action<FishBehavior> onRemovedCallback;

        private GroupBehavior gb;
        private PoolView pv;

        public int FishType { get { return fishType; } }

        public bool IsDeath { get; private set; }

        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior groupBehavior, PoolView poolView, Fish_GameAreaBehavior gameAreaBehavior)
        {
            fish = fishInfo;
            gb = groupBehavior;
            pv = poolView;
            IsDeath = false;
        }

        public void SpeedUpAnimation()
        {
            if (fishAnimator != null)
            {
                fishAnimator.speed = 3;
            }
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            if (IsDeath)
            {
                return;
            }
            IsDeath = true;
            fish = deathInfo;
            // a weapon fish hands the gun that killed it its super weapon's bullets (the server's 2/9 then equips it)
            if (deathInfo.targetType > 200 && deathInfo.targetType < 300 && pv != null && pv.GetGunView(playerId) != null)
            {
                pv.GetGunView(playerId).EquipSuperWeapon(deathInfo);
            }
            if (fishAnimator != null)
            {
                fishAnimator.SetTrigger("Death");
            }
            NotifyFishRemoved();
            StartCoroutine(RemoveAfterDeath());
        }

        public void NotifyFishRemoved()
        {
            if (onRemovedCallback != null)
            {
                onRemovedCallback(this);
            }
        }

        private IEnumerator RemoveAfterDeath()
        {
            yield return new WaitForSeconds(deathTime);
            gameObject.SetActive(false);
            if (gb != null)
            {
                gb.RemoveFish(this);
            }
        }
    }
}
