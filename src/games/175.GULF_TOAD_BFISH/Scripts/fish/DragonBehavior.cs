/*
 * Runs the visual life of one dragon target. Awake splits child sprites into body and shadow sets
 * by the "Shadow" tag and builds a hit-flash curve. ShowAnimation resets and re-enables the
 * dragon, and hits tint it red. HideAnimation or Death then turn off its colliders, finish it on
 * timed tweens and remove it from the group at once. InitDragon must run before either ending,
 * since both call the group and Death also uses the pool view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.BranoNex
{
	public class DragonBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;
		SpriteRenderer[] dragonImage;
		SpriteRenderer[] dragonShadow;
		Animator[] dragonAnimator;

		DragonGroupBehavior gb;
		PoolView pv;
		Vector3 startPosition;
		Vector3 endPosition;

		AnimationCurve hitCurve;

		/// <summary>
		/// Holds only the hit-flash tween, so a new flash or either ending cancels the running
		/// flash but not the ending tweens.
		/// </summary>
		int tweenId = -1;

		bool _isDeath = false;

		public bool isDeath { get { return _isDeath; } }

		public GameObject dimBg;

		void Awake()
		{
			SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
			dragonAnimator = GetComponentsInChildren<Animator>();

			hitCurve = new AnimationCurve();
			// Green and blue stay at 0.3 for the first 60% of the flash, then climb to 1. Over 0.7
			// seconds that gives about 0.42 seconds of red tint before the dragon returns to
			// white.
			hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
			hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
			hitCurve.AddKey(new Keyframe(1f, 1f, 0, 0));

			List<SpriteRenderer> sprites1 = new List<SpriteRenderer>();
			List<SpriteRenderer> sprites2 = new List<SpriteRenderer>();
			foreach (SpriteRenderer sprite in sprites)
			{
				if (sprite.tag == "Shadow")
				{
					sprites2.Add(sprite);
				}
				else
				{
					sprites1.Add(sprite);
				}
			}
			dragonImage = sprites1.ToArray();
			dragonShadow = sprites2.ToArray();
		}

		public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
		{
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;
			// A target that arrives with no life left leaves the group at once.
			if (fish.lifePoint <= 0)
			{
				gb.RemoveDragon(this);
			}
		}

		public void ShowAnimation()
		{
			if (dimBg != null)
				dimBg.SetActive(false);

			_isDeath = false;

			for (int i = 0; i < dragonAnimator.Length; i++)
			{
				dragonAnimator[i].speed = 1;
				dragonAnimator[i].Play("appear");
			}

			for (int j = 0; j < dragonImage.Length; j++)
			{
				// Restores full alpha, which a previous Death fade left at zero.
				dragonImage[j].color = new Color(1, 1, 1, 1);
			}

			Collider2D[] colls = gameObject.GetComponentsInChildren<Collider2D>();
			for (int k = 0; k < colls.Length; k++)
			{
				colls[k].enabled = true;
			}
		}

		public void HideAnimation()
		{
			_isDeath = true;
			LeanTween.cancel(tweenId);

			Collider2D[] colls = gameObject.GetComponentsInChildren<Collider2D>();
			for (int i = 0; i < colls.Length; i++)
			{
				colls[i].enabled = false;
			}

			for (int i = 0; i < dragonAnimator.Length; i++)
			{
				dragonAnimator[i].speed = 1;
			}

			// The group is disabled only after a one-second wait, while removal from the group
			// happens straight away below.
			LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnComplete(() =>
			{
				for (int i = 0; i < dragonAnimator.Length; i++)
				{
					dragonAnimator[i].Play("null");
				}
				gb.DisableGameObject();
			});

			gb.RemoveDragon(this);
		}

		public void Death(int playerId, TargetObject.TargetInfo deathInfo)
		{
			_isDeath = true;
			LeanTween.cancel(tweenId);

			Collider2D[] colls = gameObject.GetComponentsInChildren<Collider2D>();
			for (int i = 0; i < colls.Length; i++)
			{
				colls[i].enabled = false;
			}

			for (int i = 0; i < dragonImage.Length; i++)
			{
				dragonImage[i].color = Color.white;
			}

			for (int i = 0; i < dragonAnimator.Length; i++)
			{
				// Speed 0 freezes each animator on the frame where the dragon died.
				dragonAnimator[i].speed = 0;
			}

			GameObject go = gameObject;
			// Each grandchild under an active direct child gets a coin explosion placed at its own
			// origin.
			foreach (Transform t in go.transform)
			{
				if (t.gameObject.activeInHierarchy)
				{
					foreach (Transform tp in t)
					{
						GameObject a = Instantiate(pv.coinExplosive);
						a.transform.parent = tp;
						a.transform.localPosition = new Vector3(0, 0, 0);
					}
				}
			}

			// Body and shadow alpha fall from 1 to 0 over one second. Shadows keep their black
			// colour while they fade.
			LeanTween.value(this.gameObject, 1f, 0f, 1f).setOnUpdate((t) =>
			{
				for (int i = 0; i < dragonImage.Length; i++)
				{
					dragonImage[i].color = new Color(1, 1, 1, t);
				}
				for (int i = 0; i < dragonShadow.Length; i++)
				{
					dragonShadow[i].color = new Color(0, 0, 0, t);
				}
			});

			pv.ShowDragonPayout(deathInfo.payout, playerId);

			// After two seconds, every child of those grandchildren is destroyed, explosions
			// included, and then the group is disabled.
			LeanTween.value(this.gameObject, 0f, 1f, 2).setOnComplete(() =>
			{
				foreach (Transform t in go.transform)
				{
					if (t.gameObject.activeInHierarchy)
					{
						foreach (Transform tp in t)
						{
							foreach (Transform ct in tp)
							{
								Destroy(ct.gameObject);
							}
						}
					}
				}
				gb.DisableGameObject();
			});
			gb.RemoveDragon(this);
		}

		public void HitFishEffect()
		{
			LeanTween.cancel(tweenId);
			tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f)
					 .setOnUpdate((float t) =>
					 {
						 float value = hitCurve.Evaluate(t);
						 for (int i = 0; i < dragonImage.Length; i++)
						 {
							 dragonImage[i].color = new Color(1, value, value, 1);
						 }
					 }).id;
		}

		public Transform ActiveGragonPart()
		{
			// Transform.Find returns null when there is no child with this name.
			return gameObject.transform.Find("HitTarget");
		}
	}
}
