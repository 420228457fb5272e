/*
 * Represents a bomb crab that counts its explosions and shows a count marker for the current
 * total. Each Boom spawns an explosion effect whose NetBehavior gets this bomb's gun view and
 * bullet id, with gun type 6. Sound comes from a FishSfxController and camera shake from a
 * ShakeCamera, both looked up in the scene. Sounds play only when isOwnGun is set. Boom increments
 * boomCount before updating the marker and choosing the sound, so both use the new count.
 */
using System;
using UnityEngine;

namespace MinoDex.Fish9
{
    public class BombCrabBehavior : MonoBehaviour
    {
        public long bulletId = -1;
        public double betAmount = 0;
        public int thisGunType = 0;
        public GunView gv;

        public int boomCount = 0;
        public GameObject boomExpEffect = null;

        public bool isOwnGun = false;
        public GameObject[] countObj;

        ShakeCamera shake;


        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void UpdateText()
        {
            // Hides every marker first so that at most one is visible afterwards.
            for (int i = 0; i < countObj.Length; i++)
            {
                countObj[i].SetActive(false);

            }
            // When boomCount is past the last marker index, no marker is shown.
            if (boomCount <= countObj.Length - 1)
            {
                countObj[boomCount].SetActive(true);
            } 
        }

        public void Boom()
        {
            this.boomCount += 1;
            this.UpdateText();

            // The effect is parented under this object's parent's parent, and its world position
            // is then copied from this crab.
            GameObject spawnBoomExp = GameObject.Instantiate<GameObject>(boomExpEffect, base.gameObject.transform.parent.parent);
            spawnBoomExp.transform.position = this.transform.position;
            NetBehavior spawnBoomExpNet = spawnBoomExp.GetComponentInChildren<NetBehavior>();
            spawnBoomExpNet.gv = this.gv;
            spawnBoomExpNet.thisGunType = 6;
            spawnBoomExpNet.bulletId = this.bulletId;
            // Hit sending is enabled on the explosion only when isOwnGun is false.
            spawnBoomExpNet.isSendHit = !this.isOwnGun;

            this.PlayExpSfx();

            // The spawned effect is destroyed after 2.5 seconds.
            UnityEngine.Object.Destroy(spawnBoomExp, 2.5f);
        }

        public void PlayBoomSfx()
        {
            if (this.isOwnGun)
            {
                FishSfxController fsc = GameObject.FindObjectOfType<FishSfxController>();
                if (fsc != null)
                {
                    fsc.PlayBoom(boomCount);
                }
            }
        }

        public void PlayExpSfx()
        {
            if (this.isOwnGun)
            {
                FishSfxController fsc = GameObject.FindObjectOfType<FishSfxController>();
                if (fsc != null)
                {
                    fsc.PlayBoomExp(boomCount);
                }
            }
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }

        public void ShakeEffect()
        {
            // The ShakeCamera found here is cached. If none exists, the call does nothing and the
            // lookup is retried on the next call.
            if (this.shake == null)
            {
                this.shake = GameObject.FindObjectOfType<ShakeCamera>();
            }

            if (this.shake != null)
            {
                this.shake.ShakeLoop();
            }
        }

        public void StopShake()
        {
            if (this.shake == null)
            {
                this.shake = GameObject.FindObjectOfType<ShakeCamera>();
            }

            if (this.shake != null)
            {
                this.shake.StopLoop();
            }
        }
    }
}
