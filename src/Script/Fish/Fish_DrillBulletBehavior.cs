/*
 * Drives a drill projectile that flies in a straight line, bounces off walls and reports the fish
 * it passes through. Init sets the heading, bet and shot id, and Start creates the hit lists and
 * sets the speed. Each frame, Update sends newly hit fish to the gun view and moves the drill.
 * When the run time ends, Update slows the drill to a stop, spawns a net and ends the super
 * weapon. OnTriggerEnter2D fills fishHitList for Update, while fishAllHitList stops a target being
 * counted twice before the next wall bounce.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.BranoNex{
	public class Fish_DrillBulletBehavior : MonoBehaviour {
		[SerializeField]
		private float speed = 20f;
		private GunView gv;
		private int _bulletType = 3;
		public int bulletType {
			get{
				return _bulletType;
			}
		}
		/// <summary>
		/// Seconds of full-speed travel. Fish are registered only while this is above zero, so the
		/// slowing phase hits nothing.
		/// </summary>
		private float duration = 6f;
		public GameObject netPrefab;
		public AudioClip[] bounceSfx;

		//flag to check whether drag can move or not
		bool moving = false;
		Vector3 direction;

		private float currentSpeed;
		private double betAmount;
		private int bounceSoundIndex = 0;
		/// <summary>
		/// Targets hit since the last frame; Update emptying it after sending them.
		/// </summary>
		private List<int> fishHitList;
		/// <summary>
		/// Targets hit since the last wall bounce; this keeps one fish from being hit twice on a
		/// single pass.
		/// </summary>
		private List<int> fishAllHitList;
		private long bulletShotId = 0;
		private bool ownBullet = false;
		// Use this for initialization
		void Start () {
			fishHitList = new List<int> ();
			fishAllHitList = new List<int> ();
			currentSpeed = speed;
			GetComponent<Animator> ().Play ("start");
		}
		public void Init (GunView gunView, Quaternion drillRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet){
			gv = gunView;
			direction = movingDirection;
			this.moving = true;
			this.transform.localEulerAngles = new Vector3 (0,0,this.transform.localEulerAngles.z);
			this.betAmount = betAmount;
			bulletShotId = bulletId;
			this.ownBullet = ownBullet;
			// Vector2.Angle is unsigned (0 to 180), so the sign comes from x. A heading of (1,1)
			// gives 45 and a z rotation of -45, which tilts the drill clockwise toward the right.
			var angle = Vector2.Angle(direction, Vector2.up);
			this.transform.rotation = Quaternion.Euler(0f, 0f, ((direction.x < 0) ? 1 : -1) * angle);

		}

		// Update is called once per frame
		void Update () {
			// Only the owner's drill fills fishHitList, so other players' drills send nothing. Ids
			// go out in one batch per frame.
			if (fishHitList.Count > 0 && ownBullet) {
				gv.HitUnit (1, 4, fishHitList.ToArray(), bulletShotId);
				fishHitList.Clear ();
			}
			if (moving) {
				if (duration > 0) {
					duration -= Time.deltaTime;
					//drag move forward
					this.transform.position += direction * currentSpeed * Time.deltaTime;
				} else {
					// With speed 20, currentSpeed falls by 5 per second, so the drill coasts for
					// about 4 seconds after its 6 at full speed.
					if (currentSpeed > 0) {
						GetComponent<Animator> ().Play ("timeout");
						currentSpeed -= Time.deltaTime * speed / 4;
						//drag move forward
						this.transform.position += direction * currentSpeed * Time.deltaTime;
					} else {
						// Runs once, because the drill is destroyed in this same frame and Update
						// does not run again.
						GameObject net = Instantiate (netPrefab);
						net.transform.localScale = new Vector3 (3, 3, 3);
						net.transform.position = gameObject.transform.position;
						Fish_DrillNetBehavior netBh = net.GetComponentInChildren<Fish_DrillNetBehavior>();
						netBh.gv = this.gv;
						netBh.betAmount = betAmount;
						netBh.thisGunType = 4;
						netBh.bulletId = bulletShotId;
						// Destroy the drag!
						Destroy (gameObject);
						Destroy (net, 2f);
						gv.SuperWeaponFinish();
					}
				}
			}
		}
		void OnTriggerEnter2D(Collider2D other) {
			if (other.tag == "Wall") {
				// Clearing lets the drill hit the same fish again on the way back.
				fishAllHitList.Clear ();
				//update the direction after it colliding the wall
				if (other.name.Contains("Left") || other.name.Contains("Right")) {
					direction = new Vector3 (-direction.x, direction.y, direction.z);
					// Moves the drill's x onto that of the wall's first child and keeps its y; the
					// else branch does the same for y.
					transform.position = transform.position + new Vector3 (other.transform.GetChild (0).position.x - transform.position.x, 0, 0);
				} else {
					direction = new Vector3 (direction.x, -direction.y, direction.z);
					transform.position = transform.position + new Vector3 (0, other.transform.GetChild(0).position.y - transform.position.y,0);
				}
				var angle = Vector2.Angle(direction, Vector2.up);
				this.transform.rotation = Quaternion.Euler(0f, 0f, ((direction.x < 0) ? 1 : -1) * angle);

				if (bounceSoundIndex >= bounceSfx.Length) {
					bounceSoundIndex = 0;
				}
			}
			else if (other.tag == "Fish") {
				// Fish contact counts only during full-speed travel.
				if (duration > 0) {
					FishBehavior fb = other.GetComponentInParent<FishBehavior> ();
					// The same check runs for each of six behaviour types. The null checks on the
					// lists cover a trigger that arrives before Start creates them. The hit effect
					// plays even for another player's drill.
					if (fb != null && fishAllHitList != null &&
						fishHitList != null &&
						!fishAllHitList.Contains (fb.fish.targetId) &&
						!fishHitList.Contains (fb.fish.targetId)) {

						if (ownBullet)
						{
							fishHitList.Add (fb.fish.targetId);
							fishAllHitList.Add (fb.fish.targetId);
						}
						fb.HitFishEffect ();
					}


					DragonBehavior db = other.GetComponentInParent<DragonBehavior> ();
					if (db != null && fishAllHitList != null &&
						fishHitList != null &&
						!fishAllHitList.Contains (db.fish.targetId) &&
						!fishHitList.Contains (db.fish.targetId)) {
						if (ownBullet)
						{
							fishHitList.Add (db.fish.targetId);
							fishAllHitList.Add (db.fish.targetId);
						}
						db.HitFishEffect ();
					}

					TacoBehavior tb = other.GetComponentInParent<TacoBehavior> ();
					if (tb != null && fishAllHitList != null &&
						fishHitList != null &&
						!fishAllHitList.Contains (tb.fish.targetId) &&
						!fishHitList.Contains (tb.fish.targetId)) {
						if (ownBullet)
						{
							fishHitList.Add (tb.fish.targetId);
							fishAllHitList.Add (tb.fish.targetId);
						}
						tb.HitFishEffect ();
					}

					// These three search from the hierarchy root, so they find the component only
					// on the root object.
					CrabBehavior cb = other.transform.root.GetComponentInParent<CrabBehavior> ();
					if (cb != null && fishAllHitList != null &&
						fishHitList != null &&
						!fishAllHitList.Contains (cb.fish.targetId) &&
						!fishHitList.Contains (cb.fish.targetId)) {
						if (ownBullet)
						{
							fishHitList.Add (cb.fish.targetId);
							fishAllHitList.Add (cb.fish.targetId);
						}
						cb.HitFishEffect ();
					}

					BulbFishBehavior bb = other.transform.root.GetComponentInParent<BulbFishBehavior> ();
					if (bb != null && fishAllHitList != null &&
						fishHitList != null &&
						!fishAllHitList.Contains (bb.fish.targetId) &&
						!fishHitList.Contains (bb.fish.targetId)) {
						if (ownBullet)
						{
							fishHitList.Add (bb.fish.targetId);
							fishAllHitList.Add (bb.fish.targetId);
						}
						bb.HitFishEffect ();
					}

					CrocodileBehavior crb = other.transform.root.GetComponentInParent<CrocodileBehavior> ();
					if (crb != null && fishAllHitList != null &&
						fishHitList != null &&
						!fishAllHitList.Contains (crb.fish.targetId) &&
						!fishHitList.Contains (crb.fish.targetId)) {
						if (ownBullet)
						{
							fishHitList.Add (crb.fish.targetId);
							fishAllHitList.Add (crb.fish.targetId);
						}
						crb.HitFishEffect ();
					}
				}
			}
		}
	}
}
