/*
 * Points a laser beam along its firing direction and, for the local player's shot only, spawns a
 * net at the beam's position and rotation. The net carries the gun view, the current bet, gun type
 * 3 and the shot id. FireEnd removes both the net and the beam.
 */
using UnityEngine;

namespace MinoDex.BranoNex{
	public class Fish_LaserBulletBehavior : MonoBehaviour {
		public GameObject netPerfab;
		private GunView gv;
		private long shootId;
		private bool ownGun;

		private GameObject net;
		// Use this for initialization
		public void Init (GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
		{
			gv = gunView;
			ownGun = ownBullet;
			shootId = bulletId;
			this.transform.localEulerAngles = new Vector3 (0, 0, this.transform.localEulerAngles.z);
			var angle = Vector2.Angle(movingDirection, Vector2.up);
			this.transform.rotation = Quaternion.Euler(0f, 0f, ((movingDirection.x < 0) ? 1 : -1) * angle);
		}

		public void CreateNet()
		{
			if (!ownGun) {
				return;
			}

			net = Instantiate(netPerfab);
			net.transform.position = transform.position;
			net.transform.rotation = transform.rotation;
			NetBehavior netBh = net.GetComponent<NetBehavior> ();
			netBh.gv = this.gv;
			// Reads the gun view's bet at the moment the net is made, not the bet passed to Init.
			netBh.betAmount = gv.BetValue;
			netBh.thisGunType = 3;
			netBh.bulletId = this.shootId;
			net.SetActive (true);
		}

		public void FireEnd()
		{
			Destroy (net);
			Destroy (gameObject);
		}
	}
}
