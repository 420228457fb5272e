/*
 * Runs a boss bomb object. Each Boom call advances a visible counter and spawns an explosion
 * effect at its position, copying the bullet and gun data into the NetBehavior inside that effect.
 * The sound methods play only when isOwnGun is set. The shake methods look up a ShakeCamera once
 * and keep it in shake. Destroy plays a destroy sound for bossType before removing the object.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class BombBossBehavior : MonoBehaviour
    {
        public long bulletId = -1;
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        public int boomCount = 0;
        public GameObject boomExpEffect;
        public bool isOwnGun;
        public GameObject[] countObj;
        private ShakeCamera shake;
        public int bossType;

        void Start()
        {
        }

        void Update()
        {
        }
        
        /// <summary>
        /// Shows only the counter object at index boomCount. Once boomCount is past the last index,
        /// every counter stays hidden: with 3 objects, boomCount 2 shows the third and boomCount 3
        /// hides all.
        /// </summary>
        public void UpdateText()
        {
            for(int i = 0; i < countObj.Length; i++)
            {
                countObj[i].SetActive(false);
            }
            if(boomCount <= countObj.Length - 1)
            {
                countObj[boomCount].SetActive(true);
            }
        }

        public void Boom()
        {
            // The count is raised before UpdateText, so the first Boom shows counter index 1.
            boomCount++;
            UpdateText();

            // Parenting the effect two levels up keeps it out of this object's hierarchy, so
            // destroying the bomb does not remove it early. This needs a grandparent transform to
            // exist.
            GameObject boom = Instantiate(boomExpEffect, gameObject.transform.parent.parent);
            boom.transform.position = transform.position;

            var nb = boom.GetComponentInChildren<NetBehavior>();
            nb.gv = gv;
            nb.thisGunType = thisGunType;
            nb.bulletId = bulletId;
            nb.isSendHit = !isOwnGun;

            // play sfx
            PlayExpSfx();
            // The explosion effect is removed one second after it is spawned.
            Destroy(boom, 1f);
        }

        /// <summary>
        /// Chooses the boom sound by bossType and does nothing when no FishSfxController is found.
        /// </summary>
        public void PlayBoomSfx()
        {
            if (isOwnGun)
            {
                FishSfxController fishSfxController = GameObject.FindObjectOfType<FishSfxController>();
                if (fishSfxController != null)
                {
                    fishSfxController.PlayBoomBoss(bossType);
                }
            }
        }

        public void PlayExpSfx()
        {
            if (isOwnGun)
            {
                FishSfxController fishSfxController = GameObject.FindObjectOfType<FishSfxController>();
                if (fishSfxController != null)
                {
                    fishSfxController.PlayBoomBossExp(bossType);
                }
            }
        }

        /// <summary>
        /// Shares the name Destroy with the Unity method. The call with gameObject resolves to
        /// Object.Destroy because of its argument, not back to this method.
        /// </summary>
        public void Destroy()
        {
            if (isOwnGun)
            {
                FishSfxController fishSfxController = GameObject.FindObjectOfType<FishSfxController>();
                if (fishSfxController != null)
                {
                    fishSfxController.PlayBoomBossDestroy(bossType);
                }
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// The ShakeCamera search runs only until one is found. If none exists, it repeats on every
        /// call and nothing shakes.
        /// </summary>
        public void ShakeEffect()
        {
            if(shake == null)
            {
                shake = GameObject.FindObjectOfType<ShakeCamera>();
            }

            if(shake != null)
            {
                shake.ShakeLoop();
            }
        }

        /// <summary>
        /// Uses the same cached lookup as ShakeEffect, so either method can run first.
        /// </summary>
        public void StopShake()
        {
            if(shake == null)
            {
                shake = GameObject.FindObjectOfType<ShakeCamera>();
            }

            if(shake != null)
            {
                shake.StopLoop();
            }
        }
    }
}
