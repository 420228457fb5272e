/*
 * Drives a bomb-style target's explosion and its side effects. Boom spawns an explosion effect,
 * gives the net inside it this target's gun view and bullet id, and plays a boom sound. Other
 * methods play individual boom sounds, shake or stop the camera, or destroy the object. Sounds
 * play only when isOwnGun is set. Each sound call searches the scene for a FishSfxController and
 * does nothing if none exists.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class BombCrabBehavior : MonoBehaviour
    {
        #region Public Fields

        public double betAmount;
        public long bulletId = -1;
        public int thisGunType;
        public GunView gv;
        public int boomCount = 0;
        public GameObject boomExpEffect;

        public bool isOwnGun;

        #endregion

        #region PrivateField
        private GameObject shakeObj;
        #endregion


        #region Unity

        private void Start() 
        {
        }

        private void Update() 
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 播放爆炸特效
        /// </summary>
        public void Boom()
        {
            boomCount++;
            // The effect is parented two levels up rather than to this object, then moved to this
            // object's world position. It is destroyed after 2.5 s.
            var boomObj = Instantiate(boomExpEffect, gameObject.transform.parent.parent);
            boomObj.transform.position = transform.position;

            NetBehavior nb = boomObj.GetComponentInChildren<NetBehavior>();
            nb.gv = this.gv;
            nb.thisGunType = 6;
            nb.bulletId = bulletId;
            // The net is told to send hits only when the gun is not owned here.
            nb.isSendHit = !isOwnGun;
            //播放爆炸音效
            PlayBoom4Sfx();

            Destroy(boomObj, 2.5f);

        }

        /// <summary>
        /// Uses the running boom count as the sound index: the first Boom makes it 1, the second 2,
        /// and so on.
        /// </summary>
        public void PlayBoomSfx()
        {
            if (isOwnGun)
            {
                FishSfxController audioController = FindObjectOfType<FishSfxController>();
                if (audioController != null)
                {
                    audioController.PlayBoom(boomCount);
                }
            }
        }

        public void PlayExpSfx()
        {
        }

        public void PlayBoom1Sfx()
        {
            if (isOwnGun)
            {
                FishSfxController audioController = FindObjectOfType<FishSfxController>();
                if (audioController != null)
                {
                    audioController.PlayBoom(0);
                }
            }
        }

        public void PlayBoom2Sfx()
        {
            if (isOwnGun)
            {
                FishSfxController audioController = FindObjectOfType<FishSfxController>();
                if (audioController != null)
                {
                    audioController.PlayBoom(1);
                }
            }
        }

        public void PlayBoom3Sfx()
        {
            if (isOwnGun)
            {
                FishSfxController audioController = FindObjectOfType<FishSfxController>();
                if (audioController != null)
                {
                    audioController.PlayBoom(2);
                }
            }
        }

        public void PlayBoom4Sfx()
        {
            if (isOwnGun)
            {
                FishSfxController audioController = FindObjectOfType<FishSfxController>();
                if (audioController != null)
                {
                    audioController.PlayBoom(3);
                }
            }
        }

        /// <summary>
        /// A one-argument Destroy call resolves to the engine's static Object.Destroy, not to this
        /// parameterless method, so there is no recursion.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }

        public void ShakeCamera()
        {
            // Once the object named ShakeCamera is found, it is cached. Until it exists, every
            // call searches by name again.
            if(shakeObj == null)
            {
                shakeObj = GameObject.Find("ShakeCamera");
            }
            if (shakeObj != null)
            {
                shakeObj.GetComponent<ShakeCamera>().ShakeLoop();
            }
        }

        public void StopShake3()
        {
            // Does nothing until ShakeCamera has found and cached the object.
            if (shakeObj != null)
            {
                shakeObj.GetComponent<ShakeCamera>().StopLoop();
            }
        }
        #endregion
    }
}
