/*
 * Spawns a drill bullet at the drill's position and rotation and starts it along the gun's up
 * axis, or the reverse when rotate is set. The bullet then moves, bounces and reports hits on its
 * own. CancelWeapon only hides this effect object.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_DrillEffect : MonoBehaviour
    {
        public GameObject drillObject;
        public GameObject launcher;
        public GunView gv;

        public GameObject BulletPrefab;

        public void FireWeapon(GunShoot gunShoot, bool myOwnGun, long shootId, bool rotate)
        {
            Debug.Log("Fire Weapon");

            Fish_DrillBulletBehavior drillBulletFired = GameObject.Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation).GetComponent<Fish_DrillBulletBehavior>();

            if (!rotate)
            {
                // The bet comes from the shot data, and ownership decides whether the bullet
                // reports hits.
                drillBulletFired.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
            else
            {
                drillBulletFired.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }

        }

        public void CancelWeapon()
        {
            this.gameObject.SetActive(false);
        }
    }
}
