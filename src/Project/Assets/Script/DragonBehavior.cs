/*
 * Drives the visuals and hit state of one dragon target owned by a DragonGroupBehavior. The group
 * calls InitDragon, then ShowAnimation when its window opens. HideAnimation runs when the window
 * closes, and Death runs when the dragon is killed. Both disable colliders, unregister through the
 * group, and later deactivate the group object from a tween callback. HitFishEffect tints the
 * images on each hit and EnableLockIcon shows a lock marker briefly. tweenId is shared, so a new
 * hit, hide or death cancels a running tint.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
	public class DragonBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;
		public Image[] dragonImage;

		private Animator[] dragonAnimator;

		private DragonGroupBehavior gb;
		private PoolView pv;
		private Vector3 startPosition;
		private Vector3 endPosition;
		private AnimationCurve hitCurve;
		private int tweenId = -1;
		private bool _isDeath = true;

		public GameObject dimBg;
		public GameObject lockIcon;

		float lockTimer = 0;

        public bool isDeath
        {
            get
            {
				return _isDeath;
            }
        }

        void Awake()
        {
           	var images =  GetComponentsInChildren<SpriteRenderer>();
			dragonAnimator = GetComponentsInChildren<Animator>();

			// Tint curve for HitFishEffect: green and blue stay at 0.3, a red tint, for the first
			// 60% of the flash, then rise to 1 so the dragon returns to white.
			hitCurve = new AnimationCurve();
			hitCurve.AddKey(new Keyframe(0f,0.3f,0,0));
			hitCurve.AddKey(new Keyframe(0.6f,0.3f,0,0));
			hitCurve.AddKey(new Keyframe(1f,1f,0,0));
		}

        public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // RemoveDragon clears the group's exist flag, so SpawnDragon stops before registering
            // a dragon with no life left.
            if (fish.lifePoint <= 0)
                gb.RemoveDragon(this);
        }

        public void ShowAnimation()
        {
			if(dimBg!=null) dimBg.SetActive(false);
			_isDeath = false;
			foreach(var ani in dragonAnimator)
			{
				ani.speed = 1f;
				ani.Play("appear");
			}

			foreach(var img in dragonImage) img.color = new Color(1f,1f,1f,1f);
			var colliders = gameObject.GetComponentsInChildren<Collider2D>();
			foreach(var collider in colliders) collider.enabled = true;
        }

		public void HideAnimation()
		{
			_isDeath = true;
			LeanTween.cancel(tweenId);
			var colliders = gameObject.GetComponentsInChildren<Collider2D>();
			foreach(var collider in colliders) collider.enabled = false;

			foreach(var ani in dragonAnimator)
			{
				ani.speed = 1f;
			}

			// After one second the animators move to the "null" state and the group GameObject is
			// deactivated, which also clears its swimCondition.
			LeanTween.value(gameObject, 0,1f,1f).setOnComplete(()=>{
				foreach(var ani in dragonAnimator)
				{
					ani.Play("null");
				}

				gb.DisableGameObject();
			});

            gb.RemoveDragon(this);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
			_isDeath = true;

			LeanTween.cancel(tweenId);
			var colliders = gameObject.GetComponentsInChildren<Collider2D>();
			foreach(var collider in colliders) collider.enabled = false;
			foreach(var img in dragonImage) img.color = Color.white;
			foreach(var ani in dragonAnimator)
			{
				// Speed 0 holds each animator on the death state instead of playing it through.
				ani.speed = 0;
				ani.Play("death");
			}

			GameObject goExplosive = gameObject;
			Transform tr = gameObject.transform;
			// One coin explosion is attached to every grandchild under each active child. tr ends
			// on the last coin created, or stays this transform if none is made, and marks where
			// the payout text appears.
			foreach (Transform child in goExplosive.transform)
			{
				if( child.gameObject.activeInHierarchy ) {
					foreach (Transform subchild in child)
					{
						GameObject goCoin = GameObject.Instantiate(pv.coinExplosive);
						goCoin.transform.parent = subchild;
						goCoin.transform.localPosition = new Vector3(0f,0f,0f);
						tr = goCoin.transform;
						Object.Destroy(goCoin, 2f);
					}
				}
				
			}
			LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t)=>{
				foreach(var img in dragonImage) img.color = new Color(1f,1f,1f,t);
			});

            pv.ShakeEffect();
            Handheld.Vibrate();

            // seatId minus one is the index into gunList and userList.
            int seatId = pv.playerDict[playerId].seatId - 1;

			if(deathInfo.targetType > 300) // 폭탄 
			{
				pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 102 ); 
			}
			else{
				GameObject textPrefab = GameObject.Instantiate(pv.ReturnPayoutText(playerId));
				textPrefab.transform.position = tr.position;
                textPrefab.transform.localRotation = Quaternion.identity;
                textPrefab.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                Text textComponent = textPrefab.GetComponentInChildren<Text>();
				// Counts the shown payout up from 0 over one second: payout 1500 at t = 0.5 shows
				// "750". The format adds thousands separators, the trailing 0 keeps a zero payout
				// visible, and the completion handler writes the exact value.
				LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((float t) => {
					textComponent.text = (deathInfo.payout * t).ToString("###,###,###,##0");
				}).setOnComplete(()=>{
					textComponent.text = deathInfo.payout.ToString("###,###,###,##0");
				});

				int type = 1;
                // 0 marks the local player's kill and 1 another player's, for the coin effect.
                if (isMySelf)
                    type = 0;

				LeanTween.delayedCall(gameObject, 0.8f,()=>{
					pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type);
				});
				if (textPrefab != null)
					Destroy(textPrefab, 5f);
			}

			// After two seconds, everything parented under the grandchildren is removed, including
			// the coin explosions, then the group is deactivated.
			LeanTween.value(gameObject, 0f, 1f, 2.0f ).setOnComplete(()=>{
				foreach (Transform child in goExplosive.transform)
				{
					if( child.gameObject.activeInHierarchy ) {
						foreach (Transform subchild in child)
						{
							foreach (Transform subsubchild1 in subchild)
							{
								Destroy(subsubchild1.gameObject);
							}
						}
					}
				}
				gb.DisableGameObject();
			});
			
            // Unregistering happens right away, before the delayed effects finish.
            gb.RemoveDragon(this);
        }

        public void HitFishEffect()
        {
			LeanTween.cancel(tweenId);
			tweenId = LeanTween.value(gameObject, 0f, 1f,0.7f).setOnUpdate((float t)=>{
				var tint = hitCurve.Evaluate(t);
				foreach(var img in dragonImage) img.color = new Color(1f, tint,tint,1f);
			}).id;
		}

		public Transform ActiveGragonPart()
		{
			// Transform.Find with a plain name searches only direct children and returns null when
			// no child is named HitTarget.
			return gameObject.transform.Find("HitTarget");
		}

		public void EnableLockIcon()
		{
			lockTimer = 0;
			lockIcon.SetActive(true);
		}
		/// <summary>
		/// Hides the lock icon once it has been visible for more than 0.35 seconds; EnableLockIcon
		/// restarts the count.
		/// </summary>
		void Update()
		{
			if(lockIcon != null && lockIcon.activeInHierarchy) {
				lockTimer += Time.deltaTime;
				if(lockTimer > 0.35f) {
					lockIcon.SetActive(false);
				}
			}

		}		
	}

}
