/*
 * Drives one taco target in a TacoGroupBehavior. It tints red on hits and plays appear and hide
 * animations. On death it fades out, reports the payout to PoolView and leaves the group. Both
 * HideAnimation and Death set the death flag, cancel any running hit tint and disable all child
 * colliders, so the taco cannot be hit again.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class TacoBehavior : MonoBehaviour
	{
        public TargetObject.TargetInfo fish;
        private SpriteRenderer tacoImage;
		private Animator[] tacoAnimator;

		private TacoGroupBehavior gb;
        private PoolView pv;

		private Vector3 startPosition;
		private Vector3 endPosition;

		/// <summary>
		/// Id of the running hit tint tween, kept so a new hit, hide or death can cancel it. It is
		/// -1 until the first hit.
		/// </summary>
		private int tweenId = -1;
		private AnimationCurve hitCurve;

		private bool _isDeath;

        public GameObject dimBg;

        public bool isDeath { get { return _isDeath; } }

        void Awake()
		{
			tacoImage = transform.Find("TacoTarget").GetComponentInChildren<SpriteRenderer>();
			tacoAnimator = GetComponentsInChildren<Animator>();
			hitCurve = new AnimationCurve();
			// Green and blue hold at 0.3 until 60% of the tint, then rise to 1, so the sprite
			// flashes red and eases back to white.
			hitCurve.AddKey(new Keyframe(0f, 0.3f));
			hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
			hitCurve.AddKey(new Keyframe(1f, 1f));
		}

		public Transform GetTarget()
		{
			return tacoImage.transform;
		}

		public void InitTaco(TargetObject.TargetInfo fishInfo, TacoGroupBehavior gb, PoolView pv, int fishId)
		{
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;
			// A target that arrives with no life points left is removed from the group at once.
			if (fish.lifePoint <= 0)
			{
				gb.RemoveTaco(this);
			}
		}

		public void ShowAnimation()
		{
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
			_isDeath = false;
			tacoImage.color = new Color(1f, 1f, 1f, 1f);
			foreach (Animator ani in tacoAnimator)
			{
				ani.speed = 1f;
				ani.Play("appear");
			}
		}

		public void HideAnimation()
		{
			_isDeath = true;
			LeanTween.cancel(tweenId);
			Collider2D[] colliders = this.gameObject.GetComponentsInChildren<Collider2D>();
			foreach (Collider2D c in colliders)
			{
				c.enabled = false;
			}
			tacoImage.color = new Color(1f, 1f, 1f, 1f);
			foreach (Animator ani in tacoAnimator)
			{
				ani.speed = 1f;
				ani.Play("hide");
			}

			// The tween serves only as a one-second timer before the animators are cleared and the
			// group is disabled.
			LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
				{
					foreach (Animator ani in tacoAnimator)
					{
						ani.Play("null");
						gb.RemoveTaco(this);
					}
					gb.DisableGameObject();
				});
		}

		public void Death(int playerId, TargetObject.TargetInfo deathInfo)
		{
			_isDeath = true;
			LeanTween.cancel(tweenId);
			Collider2D[] colliders = this.gameObject.GetComponentsInChildren<Collider2D>();
			foreach (Collider2D c in colliders)
			{
				c.enabled = false;
			}
			tacoImage.color = Color.white;
			foreach (Animator ani in tacoAnimator)
			{
				ani.speed = 0f;
			}
			// Fades alpha from 1 to 0 over one second, while the payout report and group removal
			// below happen immediately.
			LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float t) =>
				{
					tacoImage.color = new Color(1f, 1f, 1f, t);
				});

			foreach (Animator ani in tacoAnimator)
			{
				ani.speed = 1f;
				ani.Play("null");
			}
			pv.ShowTacoPayout(deathInfo.payout, playerId);
			gb.RemoveTaco(this);
			gb.DisableGameObject();
		}

		public void HitFishEffect()
		{
			LeanTween.cancel(tweenId);
			// Cancelling first keeps a single tint tween running, so rapid hits restart the 0.7s
			// flash.
			tweenId = LeanTween.value(gameObject, 0, 1, .7f).setOnUpdate((float t) => 
				{
					float value = hitCurve.Evaluate(t);
					tacoImage.color = new Color(1f, value, value, 1f);
				}).id;
		}
	}
}
