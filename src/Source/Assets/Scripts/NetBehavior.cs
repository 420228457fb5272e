/*
 * Marks a net's hit area and reports the fish it catches in one batch. OnTriggerEnter2D looks for
 * eight creature behaviours on colliders tagged Fish. It plays each creature's hit effect and
 * records its targetId, but only when gv.myOwnGun. Update waits out a short timer. Then, if any
 * ids were recorded and isSendHit is false, it sends them through gv.HitUnit and destroys the net.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4 {
public class NetBehavior : MonoBehaviour {
	public double betAmount;
	public int thisGunType;
	public GunView gv;
	private List<int> hitFishList;
	public bool isSendHit;
	public long bulletId = -1;

	// Use this for initialization
	void Start () {
		this.hitFishList = new List<int>();
	}

	/// <summary>
	/// Counts down from 0.1 s, which gives the net that long to gather overlapping fish before it
	/// reports.
	/// </summary>
	private float timer = 0.1f;
	
	// Update is called once per frame
	void Update () {
		this.timer -= Time.deltaTime;

		if (this.timer <= 0 && this.hitFishList.Count > 0 && !this.isSendHit) {
			// When bulletId is still -1 the hits are not sent, yet the net is destroyed all the
			// same.
			if (this.bulletId != -1) {
				gv.HitUnit(1, this.thisGunType, this.hitFishList.ToArray(), bulletId);
			}
			Destroy(this.gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Fish") {
			FishBehavior fb = other.GetComponentInParent<FishBehavior>();
			if (fb != null) {
				// Skipping known ids stops a creature from being recorded or re-flashed twice. For
				// a gun the player does not own, no ids are ever added, so this check never
				// filters anything.
				if (!this.hitFishList.Contains(fb.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(fb.fish.targetId);
					fb.HitFishEffect();
				}

			}

			// The creature checks run one after another, so one collider can set off every
			// behaviour type found on its parents.
			TacoBehavior tb = other.GetComponentInParent<TacoBehavior>();
			if (tb != null) {
				if (!this.hitFishList.Contains(tb.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(tb.fish.targetId);
					tb.HitFishEffect();
				}

			}

			DragonBehavior td = other.GetComponentInParent<DragonBehavior>();
			if (td != null) {
				if (!this.hitFishList.Contains(td.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(td.fish.targetId);
					td.HitFishEffect();
				}

			}

			CrabBehavior cb = other.GetComponentInParent<CrabBehavior>();
			if (cb != null) {
				if (!this.hitFishList.Contains(cb.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(cb.fish.targetId);
					cb.HitFishEffect();
				}

			}

			BulbFishBehavior bf = other.GetComponentInParent<BulbFishBehavior>();
			if (bf != null) {
				if (!this.hitFishList.Contains(bf.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(bf.fish.targetId);
					bf.HitFishEffect();
				}

			}

			CrocodileBehavior cd = other.GetComponentInParent<CrocodileBehavior>();
			if (cd != null) {
				if (!this.hitFishList.Contains(cd.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(cd.fish.targetId);
					cd.HitFishEffect();
				}

			}

			Dragon2Behavior bd = other.GetComponentInParent<Dragon2Behavior>();
			if (bd != null) {
				if (!this.hitFishList.Contains(bd.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(bd.fish.targetId);
					bd.HitFishEffect();
				}

			}

			// The turtle check follows the same pattern as the seven checks above it.
			TurtleBehavior tt = other.GetComponentInParent<TurtleBehavior>();
			if (tt != null) {
				
				if (!this.hitFishList.Contains(tt.fish.targetId)) {
					if(this.gv.myOwnGun) this.hitFishList.Add(tt.fish.targetId);
					tt.HitFishEffect();
				}

			}
		}
	}
}
}
