/*
 * Launches a drill projectile from the drill object's position and rotation. It travels along the
 * gun's up axis, or its reverse when rotate is set, carrying the shot's bet, its id and whether it
 * belongs to the local player; CancelWeapon simply hides this object.
 */
using UnityEngine;

namespace MinoDex.Fish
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
            GameObject projectile = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            Fish_DrillBulletBehavior b = projectile.GetComponent<Fish_DrillBulletBehavior>();
            if (!rotate)
            {
                b.Init(gv, drillObject.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
            else
            {
                b.Init(gv, drillObject.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, myOwnGun);
            }
        }

        public void CancelWeapon() {
            gameObject.SetActive(false);
        }
    }
}
