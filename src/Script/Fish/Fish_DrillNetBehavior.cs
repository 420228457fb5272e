/*
 * Collects the target ids of fish-tagged objects this trigger touches and reports them to the gun
 * view in batches, only for the local player's gun. OnTriggerEnter2D plays the hit effect, and for
 * the own gun queues the id. Update sends the queued ids through one HitUnit call at most every
 * 0.1 seconds, then clears the queue. The queue is created in Start, so it is null before then.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.BranoNex{
	public class Fish_DrillNetBehavior : MonoBehaviour {
		public double betAmount;
		public int thisGunType;
		public GunView gv;
		public long bulletId = -1;

		private List<int> hitFishList;
		/// <summary>
		/// Countdown to the next batch; the first report comes no earlier than 0.1 s after the net
		/// appears.
		/// </summary>
		private float timer = 0.1f;
		void Start () {
			hitFishList = new List<int> ();
		}

		void Update () {
			timer -= Time.deltaTime;
			// The timer keeps running below zero while nothing is queued, so after a quiet spell
			// the next hit goes out on the following frame. For example, ids 5 and 9 gathered
			// since the last batch are sent as one array, and then the timer resets to 0.1.
			if (timer <= 0 && hitFishList.Count > 0 && gv.myOwnGun) {
				gv.HitUnit (1, thisGunType, hitFishList.ToArray(), bulletId);
				hitFishList.Clear ();
				timer = 0.1f;
			}
		}

		void OnTriggerEnter2D(Collider2D other) {
			if (other.tag == "Fish") {
				FishBehavior fb = other.GetComponentInParent<FishBehavior> ();
				// This duplicate check only holds back repeats for the own gun, since other guns
				// never add ids, so their effects replay on every entry. The queue is cleared
				// after each batch, so the same fish can appear again in a later batch.
				if (fb != null && !hitFishList.Contains (fb.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (fb.fish.targetId);
					}
					fb.HitFishEffect ();
				}

				TacoBehavior tb = other.GetComponentInParent<TacoBehavior> ();
				if (tb != null && !hitFishList.Contains (tb.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (tb.fish.targetId);
					}
					tb.HitFishEffect ();
				}

				DragonBehavior db = other.GetComponentInParent<DragonBehavior> ();
				if (db != null && !hitFishList.Contains (db.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (db.fish.targetId);
					}
					db.HitFishEffect ();
				}

				CrabBehavior cb = other.GetComponentInParent<CrabBehavior> ();
				if (cb != null && !hitFishList.Contains (cb.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (cb.fish.targetId);
					}
					cb.HitFishEffect ();
				}

				BulbFishBehavior bb = other.GetComponentInParent<BulbFishBehavior> ();
				if (bb != null && !hitFishList.Contains (bb.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (bb.fish.targetId);
					}
					bb.HitFishEffect ();
				}

				CrocodileBehavior crb = other.GetComponentInParent<CrocodileBehavior> ();
				if (crb != null && !hitFishList.Contains (crb.fish.targetId)) {
					if (gv.myOwnGun) {
						hitFishList.Add (crb.fish.targetId);
					}
					crb.HitFishEffect ();
				}
			}
		}
	}
}
