/*
 * Runs a bomb that explodes repeatedly, like the boss bomb, with a few differences. The explosion
 * effect spawns at the scene root, not under the hierarchy. The net always gets gun type 6, not
 * the thisGunType field. The explosion sound is the plain boom one. Destroy removes the object
 * with no sound. Each boom raises boomCount and shows only the matching counter object. Camera
 * shake goes through a ShakeCamera found once and cached.
 */
using UnityEngine;


namespace MinoDex.Fish4
{
    public class BoomEffectBehavior : MonoBehaviour
    {
        private ShakeCamera shake;
        public double betAmount;
        public int thisGunType;
        public GunView gv;
        public int boomCount;
        public GameObject boomExpEffect;
        public bool isOwnGun;
        public long bulletId = -1;
        public GameObject[] countObj;


        // Use this for initialization
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void UpdateText()
        {
            for (int i = 0; i < countObj.Length; i++)
            {
                countObj[i].SetActive(false);
            }
            // When boomCount is past the last counter index, all counters stay hidden.
            if (boomCount <= countObj.Length-1)
            {
                countObj[boomCount].SetActive(true);
            }
        }

        public void Boom()
        {
            boomCount++;

            UpdateText();

            // With no parent given, the effect sits at the scene root, so it survives this
            // object's destruction.
            var boomEffect = Instantiate(boomExpEffect);
            boomEffect.transform.position = transform.position;
            var netEffect = boomEffect.GetComponentInChildren<NetBehavior>();
            netEffect.gv = gv;
            // The gun type is fixed here, and thisGunType is not read.
            netEffect.thisGunType = 6;
            netEffect.bulletId = bulletId;
            netEffect.isSendHit = !isOwnGun;

            PlayExpSfx();

            // The effect is removed 2.5 s after spawning.
            Destroy(boomEffect,2.5f);
        }

        public void PlayBoomSfx()
        {
            if (isOwnGun)
            {
                FishSfxController sfx = FindObjectOfType<FishSfxController>();
                if(sfx!=null)
                    sfx.PlayBoom(boomCount);
            }
        }

        public void PlayExpSfx()
        {
            if (isOwnGun)
            {
                FishSfxController sfx = FindObjectOfType<FishSfxController>();
                if (sfx != null)
                    sfx.PlayBoomExp(boomCount);
            }
        }

        public void Destroy()
        {
            // Unlike the boss bomb, no destroy sound plays here.
            Destroy(gameObject);
        }

        public void ShakeEffect()
        {
            if (shake == null)
                shake = FindObjectOfType<ShakeCamera>();
            if (shake != null)
                shake.ShakeLoop();
        }

        public void StopShake()
        {
            if (shake == null)
                shake = FindObjectOfType<ShakeCamera>();
            if (shake != null)
                shake.StopLoop();
                
        }

    }

}
