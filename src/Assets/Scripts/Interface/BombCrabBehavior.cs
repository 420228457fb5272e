/*
 * Runs a crab bomb object. Each Boom call advances a visible counter and spawns an explosion
 * effect at its position, copying the bullet data into the NetBehavior inside that effect. The
 * sounds play only when isOwnGun is set and are chosen by the current boomCount. The shake methods
 * look up a ShakeCamera once and keep it in shake.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class BombCrabBehavior : MonoBehaviour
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

        void Start()
        {

        }

        void Update()
        {

        }
        
        /// <summary>
        /// Shows only the counter object at index boomCount. With 3 objects, boomCount 3 or more
        /// hides every counter.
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
            boomCount++;
            UpdateText();

            // Parenting the effect two levels up keeps it out of this bomb's hierarchy, so the
            // effect outlives the bomb. Destroy(boom, 2.5f) removes it after 2.5 s.
            GameObject boom = Instantiate(boomExpEffect, gameObject.transform.parent.parent);
            boom.transform.position = transform.position;

            var nb = boom.GetComponentInChildren<NetBehavior>();
            nb.gv = gv;
            // The gun type is set to 6 here whatever thisGunType holds.
            nb.thisGunType = 6;
            nb.bulletId = bulletId;
            nb.isSendHit = !isOwnGun;

            // play sfx
            PlayExpSfx();
            Destroy(boom, 2.5f);
        }

        /// <summary>
        /// The sound depends on boomCount, so after Boom it uses the count that was already raised.
        /// </summary>
        public void PlayBoomSfx()
        {
            if (isOwnGun)
            {
                FishSfxController fishSfxController = GameObject.FindObjectOfType<FishSfxController>();
                if (fishSfxController != null)
                {
                    fishSfxController.PlayBoom(boomCount);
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
                    fishSfxController.PlayBoomExp(boomCount);
                }
            }
        }

        /// <summary>
        /// The call with gameObject resolves to Object.Destroy, not to this parameterless method.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Caches the ShakeCamera once it is found. Without one in the scene, each call searches
        /// again and does nothing.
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
