/*
 * Laser super weapon. EquipWeapon shows it with the aiming indicator and plays the move animation.
 * FireWeapon hides the indicator, plays the shot animation and spawns a bullet. FireEnd tells the
 * gun view the super weapon finished, then hides itself. CancelWeapon hides it without that
 * notice.
 */
using UnityEngine;

namespace MinoDex.BranoNex{ 
	public class Fish_LaserEffect : MonoBehaviour {

		public GameObject laserBase;
		public GameObject launcher;
		public GameObject indicator;
		public GameObject gunShootObj;
		public GameObject bulletPerfab;
		public GameObject netBase;
		public GunView gv;
		
		public void EquipWeapon (){
			gameObject.SetActive (true);
			indicator.SetActive (true);
			GetComponent<Animator> ().Play ("move");
		}

		public void FireWeapon (GunShoot gunShoot, long shootId, bool ownGun, bool rotate)
		{
			indicator.SetActive (false);
			GetComponent<Animator> ().Play ("shot");
			GameObject bullet = Instantiate (bulletPerfab, gunShootObj.transform.position, gunShootObj.transform.rotation);
			Fish_LaserBulletBehavior bulletBehavior = bullet.GetComponent<Fish_LaserBulletBehavior>();
			// When rotate is true the bullet travels along the gun view's negated up vector.
			if (!rotate) {
				bulletBehavior.Init(gv, gunShootObj.transform.rotation, gv.transform.up, gunShoot._betValue, shootId, ownGun);
			} else {
				bulletBehavior.Init(gv, gunShootObj.transform.rotation, -gv.transform.up, gunShoot._betValue, shootId, ownGun);
			}
		}

		public void FireEnd(){
			gv.SuperWeaponFinish ();
			gameObject.SetActive (false);
		}

		public void CancelWeapon(){
			gameObject.SetActive (false);
		}
	
	}
}
