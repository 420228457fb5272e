/*
 * Controls one fish on screen, from set-up through hits to death. Awake splits child sprites into
 * body sprites and "Shadow"-tagged sprites for fading, and builds the hit-flash curve. InitFish
 * then binds the fish data, group, pool view and game area, which every later call uses. Hits
 * flash via HitFishEffect, lock markers show briefly, and stun freezes the animators. Death either
 * equips a gun item and destroys the fish, or plays the death animation, payout text and coins
 * flying to the shooter's seat, fades out and destroys after 5 s. StoreDeathInfo keeps the killer
 * and target so SpecialDie can run Death later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
	public class FishBehavior : MonoBehaviour
	{
		/// <summary>
		/// Type thresholds used in Death: types 100 and up show the boss payout, 17 to 99 the crab
		/// payout, and 205 turns on the stun effect.
		/// </summary>
		private const int ThunderFishType = 205;
		private const int CrabFishType = 17;
		private const int BossFishType = 100;

		[SerializeField]
		private int fishType;
		/// <summary>
		/// Stays -1 until HitFishEffect starts a flash; Death and SpeedUpAnimation cancel whatever
		/// flash this id names.
		/// </summary>
		private int tweenId = -1;

		public TargetObject.TargetInfo fish;
		SpriteRenderer[] fishImage;
		SpriteRenderer[] fishShadow;
		Animator[] fishAnimator;

		GroupBehavior gb;
		PoolView pv;
		Vector3 startPosition;
		Vector3 endPosition;

		AnimationCurve hitCurve;

		bool _isDeath = false;

		public Fish_GameAreaBehavior gameArea;
		public Animator moveAnimator;
		public PathPatternMove ppm;
		public GameObject marker;
		public GameObject[] markers;
		public GameObject[] fishGroup;
		public int fishId;

		public Circular circularSC;
		public GameObject stunEffect;
		public GameObject[] specialEffectObj;

		int _playerId;
		TargetObject.TargetInfo _deathFish;

		public bool getSpecialPath;

		public int FishType { get { return fishType; } }
		public bool isDeath { get { return _isDeath; } }

		/// <summary>
		/// 0 means no pending marker-hide call, so EnableLockIcon skips cancelling it.
		/// </summary>
		private int lockTween;

		void Awake()
		{
			circularSC = gameObject.GetComponent<Circular>();

			SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
			fishAnimator = GetComponentsInChildren<Animator>();

			hitCurve = new AnimationCurve();
			// The curve holds 0.3 until 60% of the flash, then rises to 1; e.g. t=0.3 gives colour
			// (1,0.3,0.3), and t=1 returns to white.
			hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
			hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
			hitCurve.AddKey(new Keyframe(1f, 1f, 0, 0));
			// LeanTween.init sets how many tweens may run at once; each death starts several per
			// fish.
			LeanTween.init(5000);

			List<SpriteRenderer> sprites1 = new List<SpriteRenderer>();
			List<SpriteRenderer> sprites2 = new List<SpriteRenderer>();
			foreach (SpriteRenderer sprite in sprites)
			{
				// Shadow sprites fade as black with falling alpha, and body sprites as white, so
				// the two lists are kept apart.
				if (sprite.tag == "Shadow")
				{
					sprites2.Add(sprite);
				}
				else
				{
					sprites1.Add(sprite);
				}
			}
			fishImage = sprites1.ToArray();
			fishShadow = sprites2.ToArray();

			//special
			for (int i = 0; i < specialEffectObj.Length; i++)
			{
				specialEffectObj[i].SetActive(false);
			}

			if (marker != null)
				marker.SetActive(false);

			for (int i = 0; i < markers.Length; i++)
			{
				if (markers[i] != null)
					markers[i].SetActive(false);
			}
		}

		public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv, Fish_GameAreaBehavior _gameArea)
		{
			fish = fishInfo;
			fishId = fishInfo.targetId;
			this.gb = gb;
			this.pv = pv;
			gameArea = _gameArea;
			// A fish with no life left is removed from its group at once, but the rest of InitFish
			// still runs.
			if (fish.lifePoint <= 0)
			{
				gb.RemoveFish(this);
			}

			//special
			if (fish.specialType >= 10 && specialEffectObj.Length > 0)
			{
				if (specialEffectObj[fish.specialType - 10] != null)
					specialEffectObj[fish.specialType - 10].SetActive(true);
			}
		}

		public void SpeedUpAnimation()
		{
			// Marked dead first so EnableLockIcon no longer shows markers on this fish.
			_isDeath = true;
			if (gameObject == null)
			{
				return;
			}
			foreach (var v in fishAnimator)
			{
				if (v != null)
					v.speed = 3;
			}

			LeanTween.cancel(tweenId);

			foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
			{
				if (gameObject != null)
				{
					c.enabled = false;
				}
			}

			// Fades alpha from 1 to 0 over 0.5 s, then removes the fish from its group.
			LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setOnUpdate((value) =>
			{
				for (int i = 0; i < fishImage.Length; i++)
				{
					fishImage[i].color = new Color(1, 1, 1, value);
				}

				for (int i = 0; i < fishShadow.Length; i++)
				{
					fishShadow[i].color = new Color(0, 0, 0, value);
				}
			}).setOnComplete(() =>
			{
				gb.RemoveFish(this);
			});
		}

		public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish)
		{
			// Unregisters the fish now and stores the killer and target for SpecialDie; the death
			// visuals wait until then.
			gameArea.RemoveType(deathFish.targetId);
			gb.RemoveSpecialFish(this);
			_isDeath = true;
			_playerId = playerId;
			_deathFish = deathFish;
			// playerDict seats are 1-based and gunList is 0-based, so seat 3 gives index 2; -1
			// means the player is not in the dictionary.
			int seatId = pv.playerDict.ContainsKey(playerId) ? pv.playerDict[playerId].seatId - 1 : -1;

			//special
			if (fish.specialType >= 6 && specialEffectObj.Length > 0)
			{
				if (seatId >= 0)
					pv.gunList[seatId].SendSpecialFish(fish.specialType);
				for (int i = 0; i < specialEffectObj.Length; i++)
				{
					specialEffectObj[i].SetActive(false);
				}
			}

			if (transform != null && pv.fishHolder != null)
			{
				// Passing true keeps the fish's world position while it moves under fishHolder.
				transform.SetParent(pv.fishHolder.transform, true);
			}
		}

		public void SpecialDie()
		{
			Death(_playerId, _deathFish);
		}

		public void OnEnable()
		{
			// When re-enabled, a special-path fish plays the path state id that its group returns.
			if (getSpecialPath && gb != null)
			{
				string id = gb.GetSpecialPathId();
				moveAnimator.Play(id);
			}
		}

		/// <summary>
		/// Stun freezes every animator at speed 0, and DisableStunEffect sets them back to 1.
		/// </summary>
		public void EnableStunEffect()
		{
			for (int i = 0; i < fishAnimator.Length; i++)
			{
				if (fishAnimator[i] != null)
					fishAnimator[i].speed = 0;
			}
		}

		public void DisableStunEffect()
		{
			for (int i = 0; i < fishAnimator.Length; i++)
			{
				if (fishAnimator[i] != null)
					fishAnimator[i].speed = 1;
			}
		}

		public void Death(int playerId, TargetObject.TargetInfo deathFish)
		{
			if (marker != null)
				marker.SetActive(false);

			for (int i = 0; i < markers.Length; i++)
			{
				if (markers[i] != null)
					markers[i].SetActive(false);
			}

			gameArea.RemoveType(deathFish.targetId);

			_isDeath = true;
			LeanTween.cancel(tweenId);

			if (gameObject == null)
			{
				return;
			}

			foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
			{
				c.enabled = false;
			}
			for (int i = 0; i < fishImage.Length; i++)
			{
				fishImage[i].color = Color.white;
			}

			// With an unknown killer the fish is unregistered and loses its colliders, but no
			// reward is shown and the object is not destroyed here.
			if (!pv.playerDict.ContainsKey(playerId))
				return;

			int seatId = pv.playerDict[playerId].seatId - 1;

			// Item targets equip the shooter's gun and destroy the fish at once; the bomb also
			// passes its position and specialParam[2] as an int.
			if (deathFish.targetType == (uint)TargetItem.DRILL_ITEM)
			{
				pv.gunList[seatId].EquipDrill();
				if (gameObject != null)
				{
					Destroy(gameObject);
				}
			}
			else if (deathFish.targetType == (uint)TargetItem.LASER_ITEM)
			{
				pv.gunList[seatId].EquipLaserGun();

				if (gameObject != null)
				{
					Destroy(gameObject);
				}
			}
			else if (deathFish.targetType == (uint)TargetItem.BOMB_ITEM)
			{
				pv.gunList[seatId].PreBombExplose(this.transform.position, deathFish.specialParam[2].AsInt);
				if (gameObject != null)
				{
					Destroy(gameObject);
				}
			}
			else
			{
				// Position and rotation are saved before rebinding and reparenting, then restored
				// below.
				Vector3 fishPos = this.transform.position;
				Quaternion fishRot = this.transform.rotation;

				gameObject.name += "_die";

				if (moveAnimator != null)
				{
					// Rebind resets the animator, so the current state and normalized time are
					// read first and replayed to keep the fish moving from where it was.
					float fishMoveTime = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
					int fishHashCode = moveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
					moveAnimator.Rebind();
					moveAnimator.Play(fishHashCode, 0, fishMoveTime);
				}

				if (ppm != null)
				{
					ppm.isDeath = true;
				}

				transform.SetParent(pv.fishHolder.transform, true);

				for (int i = 0; i < fishAnimator.Length; i++)
				{
					fishAnimator[i].Play("death");
				}

				//specialEffect
				if (fishType == ThunderFishType && stunEffect != null)
				{
					stunEffect.SetActive(true);
				}

				gameObject.transform.position = fishPos;
				gameObject.transform.rotation = fishRot;


				// A fish made of several parts splits the payout evenly, e.g. 300 over 3 parts is
				// 100 each. Each part gets its own counting text and 2 coins.
				if (fishGroup.Length > 0)
				{
					double sharePayout = deathFish.payout / fishGroup.Length;
					for (int i = 0; i < fishGroup.Length; i++)
					{
						GameObject t = Instantiate(pv.ReturnPayoutText(seatId));
						t.transform.position = fishGroup[i].transform.position;
						t.transform.localRotation = Quaternion.identity;
						t.transform.localScale = Vector3.one;
						Text tx = t.GetComponentInChildren<Text>();
						LeanTween.value(this.gameObject, 0, 1f, 1f)
								.setOnUpdate((float z) =>
								{
									// The text counts up over 1 s with thousands separators and no
									// decimals, e.g. 12345 shows as "12,345".
									tx.text = (sharePayout * z).ToString("###,###,###,##0");
								}).setOnComplete(() =>
								{
									tx.text = sharePayout.ToString("###,###,###,##0");
								});

						if (t != null)
						{
							Destroy(t, 5);
						}
						// Coins start 0.1 s apart, rise 1 unit in 0.3 s, then fly to the seat's
						// coinFly in 0.3 s. The coin with j=1 starts at 0.1 s, arrives at 0.7 s
						// and is destroyed at 1.1 s.
						for (int j = 0; j < 2; j++)
						{
							GameObject tempCoin = Instantiate(pv.coin);
							tempCoin.transform.localPosition = fishPos;

							float timeD = j * 0.1f;

							LeanTween.delayedCall(this.gameObject, timeD, () =>
							{
								LeanTween.moveY(tempCoin, fishPos.y + 1, 0.3f).setOnComplete(() =>
								{
									LeanTween.move(tempCoin, pv.userList[seatId].coinFly.position, 0.3f).setOnComplete(() =>
									{

									});
								});
							});

							Destroy(tempCoin, timeD + 1);
						}
						// This is inside the part loop, so the add-coin effect runs once per part,
						// each time with the whole payout.
						LeanTween.delayedCall(this.gameObject, 0.6f, () =>
						{
							pv.userList[seatId].PlayAddCoinEffect(deathFish.payout, fishType);
						});
					}
				}
				else
				{
					GameObject t = Instantiate(pv.ReturnPayoutText(seatId));
					t.transform.position = this.gameObject.transform.position;
					t.transform.localRotation = Quaternion.identity;
					t.transform.localScale = Vector3.one;
					Text tx = t.GetComponentInChildren<Text>();
					LeanTween.value(this.gameObject, 0, 1f, 1f)
							.setOnUpdate((float z) =>
							{
								tx.text = (deathFish.payout * z).ToString("###,###,###,##0");
							}).setOnComplete(() =>
							{
								tx.text = deathFish.payout.ToString("###,###,###,##0");
							});

					if (t != null)
					{
						Destroy(t, 5);
					}
					// A single-body fish sends five coins with starts spread up to 0.4 s, and the
					// add-coin effect plays at 0.8 s.
					for (int i = 0; i < 5; i++)
					{
						GameObject tempCoin = Instantiate(pv.coin);
						tempCoin.transform.localPosition = fishPos;

						float timeD = i * 0.1f;

						LeanTween.delayedCall(this.gameObject, timeD, () =>
						{
							LeanTween.moveY(tempCoin, fishPos.y + 1, 0.3f).setOnComplete(() =>
							{
								LeanTween.move(tempCoin, pv.userList[seatId].coinFly.position, 0.3f).setOnComplete(() =>
								{

								});
							});
						});

						Destroy(tempCoin, timeD + 1);
					}
					LeanTween.delayedCall(this.gameObject, 0.8f, () =>
					{
						pv.userList[seatId].PlayAddCoinEffect(deathFish.payout, fishType);
					});
				}

				// The fade starts after 1 s, runs for 0.5 s and ends well before the 5 s destroy
				// below.
				LeanTween.delayedCall(this.gameObject, 1f, () =>
				{
					LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setOnUpdate((value) =>
					{
						for (int i = 0; i < fishImage.Length; i++)
						{
							fishImage[i].color = new Color(1, 1, 1, value);
						}

						for (int i = 0; i < fishShadow.Length; i++)
						{
							fishShadow[i].color = new Color(0, 0, 0, value);
						}
					});
				});

				// The fish leaves its group now, while its death visuals keep playing on their
				// own.
				gb.RemoveFish(this);

				if (gameObject != null)
				{
					Destroy(gameObject, 5);
				}

				// The boss check comes first, so types of 100 and above never reach the crab
				// branch.
				if (fishType >= BossFishType)
				{
					//show boss payout while die
					pv.ShowBulbFishPayout(deathFish.payout, playerId);
				}
				else if (fishType >= CrabFishType && fishType < BossFishType)
				{//show kingCrab payout while die
					pv.ShowCrabPayout(deathFish.payout, playerId);
				}
			}
		}

		public void HitFishEffect()
		{
			// Each new hit cancels the running flash and starts the curve again from t=0.
			LeanTween.cancel(tweenId);
			tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f)
					 .setOnUpdate((float t) =>
					 {
						 float value = hitCurve.Evaluate(t);
						 for (int i = 0; i < fishImage.Length; i++)
						 {
							 fishImage[i].color = new Color(1, value, value, 1);
						 }
					 }).id;
		}

		public void EnableLockIcon(Sprite sprt)
		{
			// Cancelling the earlier hide call means each new call keeps the markers visible for a
			// further 0.35 s.
			if (lockTween != 0)
				LeanTween.cancel(lockTween);

			if (!_isDeath)
			{
				if (marker != null)
				{
					marker.SetActive(true);
					marker.GetComponent<SpriteRenderer>().sprite = sprt;
				}

				for (int i = 0; i < markers.Length; i++)
				{
					if (markers[i] != null)
					{
						markers[i].SetActive(true);
						markers[i].GetComponent<SpriteRenderer>().sprite = sprt;
					}
				}
			}
			lockTween = LeanTween.delayedCall(this.gameObject, 0.35f, () =>
			{
				if (marker != null)
					marker.SetActive(false);

				for (int i = 0; i < markers.Length; i++)
				{
					if (markers[i] != null)
						markers[i].SetActive(false);
				}
			}).id;
		}
	}
}
