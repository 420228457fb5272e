/*
 * The laser weapon on a gun: EquipWeapon shows it with its aim indicator and plays "move",
 * FireWeapon hides the indicator, plays "shot" and spawns a laser bullet at gunShootObj, and
 * FireEnd or CancelWeapon hide it again.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_LaserEffect : MonoBehaviour
    {
        public GameObject laserBase;
        public GameObject launcher;
        public GameObject indicator;
        public GameObject gunShootObj;
        public GameObject bulletPerfab;
        public GameObject netBase;
        public GunView gv;
        public void EquipWeapon()
        {
            this.gameObject.SetActive(true);
            indicator.SetActive(true);
            this.GetComponent<Animator>().Play("move");
        }

        public void FireWeapon(GunShoot gunShoot, long shootId, bool ownGun, bool rotate)
        {
            indicator.SetActive(false);
            this.GetComponent<Animator>().Play("shot");
            // Both branches spawn the same bullet; rotate only reverses its direction,
            // gv.transform.up or its negative.
            if (!rotate)
            {
                Fish_LaserBulletBehavior fp_lb = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation).GetComponent<Fish_LaserBulletBehavior>();
                fp_lb.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
            else
            {
                Fish_LaserBulletBehavior fp_lb = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation).GetComponent<Fish_LaserBulletBehavior>();
                fp_lb.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
        }

        public void FireEnd()
        {
            // Only FireEnd tells the gun view the super weapon has finished; CancelWeapon just
            // hides the object.
            gv.SuperWeaponFinish();
            this.gameObject.SetActive(false);
        }
        public void CancelWeapon()
        {
            this.gameObject.SetActive(false);
        }
    }
} 
