/*
 * Runs the laser super weapon on a gun. EquipWeapon shows the launcher with its indicator and
 * plays "move". FireWeapon plays "shot", spawns a Fish_LaserBulletBehavior at the muzzle and tells
 * the GunView to fire. FireEnd reports completion to the GunView and hides the effect, while
 * CancelWeapon only hides it. Sounds play only when isOwnGun is set.
 */
using UnityEngine;

namespace MinoDex.Fish4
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

		public bool isOwnGun;
        public void EquipWeapon()
        {
            gameObject.SetActive(true);
            indicator.SetActive(true);

            GetComponent<Animator>().Play("move");
            PlayGetSfx();
        }

        public void FireWeapon(GunShoot gunShoot,long shootId, bool ownGun, bool rotate)
        {
            indicator.SetActive(false);
            GetComponent<Animator>().Play("shot");

            Fish_LaserBulletBehavior laserBullet = Instantiate(bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation).GetComponent<Fish_LaserBulletBehavior>();
            // With rotate set, the bullet is given the gun's down vector instead of its up vector,
            // which turns its heading from Init by 180 degrees.
            if (!rotate)
            {
                laserBullet.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
            else
            {
               
                laserBullet.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
            }
			// isOwnGun is assigned only here, after the bullet spawns, so the sound check in
			// EquipWeapon reads the value stored by the previous FireWeapon call, which is false
			// before any shot.
			isOwnGun = ownGun;
            PlayFireSfx();

            if (gv != null)
            {
                gv.FireLaser();
            }

        }

        public void PlayGetSfx()
        {
            if (isOwnGun)
            {
                FishSfxController sfx = FindObjectOfType<FishSfxController>();
                if (sfx != null)
                {
                    sfx.PlayLaserSP(0);
                }
            }
        }
        
        public void PlayFireSfx()
        {
            if (isOwnGun)
            {
                FishSfxController sfx = FindObjectOfType<FishSfxController>();
                if (sfx != null)
                {
                    sfx.PlayLaserSP(1);
                }
            }
        }

        public void FireEnd()
        {
            gv.SuperWeaponFinish();
            gameObject.SetActive(false);
        }

        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
