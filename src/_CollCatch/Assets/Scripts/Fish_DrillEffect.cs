/*
 * Spawns a drill bullet at drillObject's position and rotation and initialises it with the gun
 * view, the bet value from gunShoot, the shot id and the ownership flag. The bullet travels along
 * the gun view's up vector, or along its reverse when rotate is true. CancelWeapon only
 * deactivates this object.
 */
using UnityEngine;

namespace MinoDex.Fish5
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
            GameObject go = Instantiate(BulletPrefab, drillObject.transform.position, drillObject.transform.rotation);
            Fish_DrillBulletBehavior bee = go.GetComponent<Fish_DrillBulletBehavior>();

            if (!rotate)
            {

                bee.Init(
                  gv,
                  drillObject.transform.rotation,
                  gv.transform.up,
                  gunShoot._betValue,
                  shootId,
                  myOwnGun


                  );
            }
            else
            {
                // The negated up vector sends the bullet the opposite way from the unrotated case.
                bee.Init(
                  gv,
                  drillObject.transform.rotation,
                -gv.transform.up,
                  gunShoot._betValue,
                  shootId,
                  myOwnGun


                  );

            }
        }

        public void CancelWeapon()
        {
            this.gameObject.SetActive(false);
        }

    }
}
