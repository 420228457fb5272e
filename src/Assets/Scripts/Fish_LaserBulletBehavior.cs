/*
 * Handles one laser shot that runs as a child of the gun's shoot point. Init records ownership and
 * the shot id. The sound, net and end methods do their work only through the public calls that
 * reach them. Only the owner's laser shows the background, plays sounds and creates the damage
 * net.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_LaserBulletBehavior : MonoBehaviour
    {
        public GameObject netPerfab;
        private GunView gv;
        private long shootId;
        private bool ownGun;
        public GameObject background;
        private GameObject net;

        public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            ownGun = ownBullet;
            shootId = bulletId;

            // The laser sits at zero local rotation, so it follows the parent's orientation.
            this.transform.localEulerAngles = new Vector3(0, 0, 0);

            if (ownGun)
            {
                background.SetActive(true);
            }
        }

        public void PlayLaserSfx1()
        {
            if (ownGun)
            {
                // The sound controller is looked up on every call, and the sound is skipped if
                // none is found.
                FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
                if (fishSfx != null)
                {
                    fishSfx.PlayLaserSW(0);
                }
            }
        }

        public void PlayLaserSfx2()
        {
            if (ownGun)
            {
                FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
                if (fishSfx != null)
                {
                    fishSfx.PlayLaserSW(1);
                }
            }
        }

        public void CreateNet()
        {
            if (!ownGun)
                return;
            net = GameObject.Instantiate(netPerfab);
            net.transform.position = this.transform.position;
            net.transform.rotation = this.transform.rotation;
            NetBehavior netBh = net.GetComponent<NetBehavior>();
            netBh.gv = this.gv;
            // The bet is read from gv.BetValue at this moment; the betAmount passed to Init is not
            // used.
            netBh.betAmount = gv.BetValue;
            netBh.thisGunType = 3;
            netBh.bulletId = shootId;
            // The net takes the laser's position and rotation, and the gun type and shot id
            // identify where its hits came from.
            net.SetActive(true);
        }

        public void FireEnd()
        {
            // Destroys the net together with the laser.
            Destroy(net);
            Destroy(this.gameObject);
        }
    }
}
