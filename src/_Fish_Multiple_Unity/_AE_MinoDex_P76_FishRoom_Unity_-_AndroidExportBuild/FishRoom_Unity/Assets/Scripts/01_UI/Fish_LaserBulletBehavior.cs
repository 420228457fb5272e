/*
 * Represents one fired laser bullet: Init stores the gun, bet and bullet id and turns the bullet
 * toward its moving direction, CreateNet spawns a net that carries those values, and FireEnd
 * destroys the net and the bullet together.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
    public class Fish_LaserBulletBehavior : MonoBehaviour {

        public GameObject netPerfab;

        private GunView gv;

        private long shootId;
        private bool ownGun;

		private GameObject net;
        public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
        {
            gv = gunView;
            ownGun = ownBullet;
			shootId = bulletId;
			transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);

            float angle = Vector2.Angle(movingDirection, Vector2.up);
            // Vector2.Angle has no sign, so the sign comes from x: a direction of (-1,1) gives +45
            // degrees, while (1,1) gives -45.
            transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * angle);
        }

        public void CreateNet()
        {
            // A bullet fired for another player spawns no net, so its net stays null.
            if (!ownGun) return;
            net = Instantiate(netPerfab);
            net.transform.position = transform.position;
            net.transform.rotation = transform.rotation;

            NetBehavior nb = net.GetComponent<NetBehavior>();
            nb.gv = gv;
            nb.betAmount = gv.BetValue;
            nb.thisGunType = 3;
            nb.bulletId = shootId;

            net.SetActive(true);
        }

        public void FireEnd()
        {
            Destroy(net);
            Destroy(gameObject);
        }
    }
}
