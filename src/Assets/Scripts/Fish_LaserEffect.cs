/*
 * Shows the laser super weapon and fires it. FireWeapon creates a laser bullet under gunShootObj
 * and initialises it. FireEnd reports the finish to the GunView before hiding. CancelWeapon hides
 * without reporting.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_LaserEffect : MonoBehaviour
    {
        public GameObject laserBase;
        public GameObject launcher;
        public GameObject indicator;
        public GameObject gunShootObj;
        public GunView gv;

        public GameObject bulletPerfab;
        public GameObject netBase;

        public void EquipWeapon()
        {
            this.gameObject.SetActive(true);
            indicator.SetActive(true);
        }

        public void FireWeapon(GunShoot gunShoot, long shootId, bool ownGun, bool rotate)
        {
            // The bullet is parented to gunShootObj, so it moves and rotates with the gun.
            Fish_LaserBulletBehavior laserBulletFired = GameObject.Instantiate(bulletPerfab, gunShootObj.transform).GetComponent<Fish_LaserBulletBehavior>();
            Debug.Log("Fire Weapon : " + ownGun + " / " + rotate);
            // The sign of the direction is the opposite of the drill's for the same rotate value.
            // The laser bullet's Init does not use the direction.
            if (!rotate)
            {
                laserBulletFired.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
            else
            {
                laserBulletFired.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
        }

        public void FireEnd()
        {
            // Tells the GunView first, then hides the effect.
            gv.SuperWeaponFinish();
            this.gameObject.SetActive(false);
        }

        public void CancelWeapon()
        {
            this.gameObject.SetActive(false);
        }
    }
}
