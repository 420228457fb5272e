/*
 * A laser shot's bullet: Init points it along the gun's direction and keeps the gun view, shot id
 * and ownership; CreateNet spawns a net carrying that data, and FireEnd removes the net and the
 * bullet together.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_LaserBulletBehavior : MonoBehaviour
    {
        public GameObject netPerfab;
        GunView gv;
        long shootId;

        bool ownGun=false;
        GameObject net;
        public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount,long bulletId, bool ownBullet)
        {
            gv = gunView;
            ownGun = ownBullet;
            shootId = bulletId;
            this.transform.localEulerAngles = new Vector3(0, 0, this.transform.localEulerAngles.z);


            // Vector2.Angle is unsigned (0 to 180), so the sign comes from x: direction (-1, 0)
            // gives +90, turning the up axis to the left, and (1, 0) gives -90.
            float angle = Vector2.Angle(movingDirection, Vector2.up);
            this.transform.rotation = Quaternion.Euler(0, 0, ((movingDirection.x < 0) ? 1 : -1) * angle);
        }

        public void CreateNet()
        {
            // Only a bullet from the player's own gun makes a net.
            if (!ownGun) { return; }
            net = Instantiate(netPerfab);
            net.transform.position = this.transform.position;
            net.transform.rotation = this.transform.rotation;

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
            Destroy(this.gameObject);
        }
    }
} 
