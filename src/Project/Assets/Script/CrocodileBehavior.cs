/*
 * Runs one crocodile target. Awake sorts the child sprites into body and shadow sets, and
 * InitCrocodile binds the crocodile to its group and pool view. ShowAnimation, HideAnimation and
 * Death then switch it between alive and dead, and each of the last two tells the group to drop
 * this crocodile. On death the sprites fade and the screen shakes. The kill then either goes to
 * the shooter's gun as a bomb effect or spawns coins and a payout text that counts up, with the
 * seat credited after 0.8 s. HitFishEffect flashes the sprites on hits, and Update hides the lock
 * icon shortly after EnableLockIcon shows it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
	public class CrocodileBehavior : MonoBehaviour
	{
		public TargetObject.TargetInfo fish;

        private Animator[] crocodileAnimator;
		private Animator[] crocodileChildAnimator;
		private SpriteRenderer[] crocodileImage;
		private SpriteRenderer[] crocodileShadow;

        private CrocodileGroupBehavior gb;
		private PoolView pv;
		private Vector3 startPosition;
		private Vector3 endPosition;
		private AnimationCurve hitCurve;
		/// <summary>
		/// Id of the running hit-tint tween, kept so that a later hit, hide or death can cancel it.
		/// </summary>
		private int tweenId = -1;
		private int childTweenId = -1;
		/// <summary>
		/// Starts true, so the crocodile counts as dead until ShowAnimation runs.
		/// </summary>
		private bool _isDeath = true;

		public GameObject dimBg;
		public CapsuleCollider2D bossCollider;
		public GameObject[] coinBlast;
		public FishSfxController sfx;

		public GameObject lockIcon;
		private float lockTimer = 0;

        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }

        private void Awake()
        {
            var images = GetComponentsInChildren<SpriteRenderer>();

            crocodileAnimator = GetComponents<Animator>();
			crocodileChildAnimator = GetComponentsInChildren<Animator>();
			hitCurve = new AnimationCurve();
			hitCurve.AddKey(new Keyframe(0f,0.3f,0,0));
			hitCurve.AddKey(new Keyframe(0.6f,0.3f,0,0));
			hitCurve.AddKey(new Keyframe(1f,1f,0,0));

			var imageList = new List<SpriteRenderer>();
			var shadowList = new List<SpriteRenderer>();
			foreach(var img in images)
			{
				// Sprites tagged "Shadow" fade as black in Death. All other sprites are body
				// sprites, tinted by hits and fades.
				if(img.tag == "Shadow") shadowList.Add(img);
				else imageList.Add(img);
			}
			crocodileImage = imageList.ToArray();
			crocodileShadow = shadowList.ToArray();
        }

        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A crocodile given no life points is removed from its group at once.
            if (fish.lifePoint <= 0)
                gb.RemoveCrocodile(this);

			for(int i=0;i<coinBlast.Length;i++) coinBlast[i].SetActive(false);
        }

        public void ShowAnimation()
        {
			_isDeath = false;

			if(dimBg!=null) dimBg.SetActive(false);

			LeanTween.cancel(tweenId);
			// Clears any tint or fade left from a hit or an earlier death back to opaque white.
			foreach(var img in crocodileImage) img.color = new Color(1f,1f,1f,1f);
			if(bossCollider != null) bossCollider.enabled = true;
			for(int i=0;i<coinBlast.Length;i++) coinBlast[i].SetActive(false);

			if(sfx != null) sfx.PlayBoss3();
		}
		public void HideAnimation()
		{
			_isDeath = true;

			LeanTween.cancel(tweenId);
			LeanTween.cancel(childTweenId);
			gb.RemoveCrocodile(this);

			if(bossCollider != null) bossCollider.enabled = false;
			foreach(var img in crocodileImage) img.color = new Color(1f,1f,1f,1f);
			// After one second, each animator returns to normal speed and plays "null", and the
			// group object is disabled once per animator.
			LeanTween.value(gameObject, 0,1f,1f).setOnComplete(()=>{
				foreach(var anim in crocodileAnimator)
				{
					anim.speed = 1f;
					anim.Play("null");
					gb.DisableGameObject();
				}
			});
			for(int i=0;i<coinBlast.Length;i++) coinBlast[i].SetActive(false);
			sfx.StopBoss3();
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
			_isDeath = true;

			LeanTween.cancel(tweenId);
			LeanTween.cancel(childTweenId);

			sfx.StopBoss3();
			if(bossCollider != null) bossCollider.enabled = false;
			foreach(var img in crocodileImage) img.color = Color.white;
			// Freezes the animation so the body holds its pose while it fades.
			foreach(var anim in crocodileAnimator) anim.speed = 0;				

			// The value runs from 1 to 0 over one second and is used as alpha, so body sprites
			// fade from white and shadows fade from black.
			LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((t)=>{
				foreach(var img in crocodileImage) img.color = new Color(1f,1f,1f,t);
				foreach(var img in crocodileShadow) img.color = new Color(0f,0f,0f,t);
			}).setOnComplete(()=>{
				foreach(var anim in crocodileAnimator)
				{
					anim.speed = 1f;
					anim.Play("null");
					gb.DisableGameObject();
				}
			});

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seat ids in playerDict start at 1, and the subtraction gives the index into gunList
            // and userList.
            int seatId = pv.playerDict[playerId].seatId - 1;

			if(deathInfo.targetType > 300) // 폭탄 
			{
				// This path leaves the payout to the gun's bomb effect, and no coin burst or
				// payout text is made here.
				pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 104 ); 
			}
			else
			{
				GameObject goCoin = GameObject.Instantiate(pv.coinExplosive);
				goCoin.transform.position = gameObject.transform.position;
		        Object.Destroy(goCoin, 2f);

				GameObject textPrefab = GameObject.Instantiate(pv.ReturnPayoutText(playerId));
				textPrefab.transform.position = gameObject.transform.position;
                textPrefab.transform.localRotation = Quaternion.identity;
                textPrefab.transform.localScale = Vector3.one;
                Text textComponent = textPrefab.GetComponentInChildren<Text>();
				LeanTween.value(gameObject, 0f, 1f, 1f).setOnUpdate((float t) => {

					// Counts the payout up with t. For example, a payout of 5000 at t = 0.5 shows
					// "2,500". The trailing 0 in the format makes a zero payout show "0".
					textComponent.text = (deathInfo.payout * t).ToString("###,###,###,##0");
				}).setOnComplete(()=>{
					textComponent.text = deathInfo.payout.ToString("###,###,###,##0");
				});

				// Type 0 marks the local player's own kill and 1 marks another player's kill for
				// PlayAddCoinEffect.
				int type = 1;
                if (isMySelf)
                    type = 0;

				LeanTween.delayedCall(gameObject, 0.8f,()=>{
					pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type);
				});
				if (textPrefab != null)
					Destroy(textPrefab, 5f);
			}
			gb.RemoveCrocodile(this);

			for(int i=0;i<coinBlast.Length;i++) coinBlast[i].SetActive(true);
        }

        public void HitFishEffect()
        {
			LeanTween.cancel(tweenId);
			// Green and blue rise from 0 to 1 over 0.7 s, so the sprites flash red and return to
			// white.
			tweenId = LeanTween.value(gameObject, 0f, 1f,0.7f).setOnUpdate((float t)=>{
				foreach(var img in crocodileImage) img.color = new Color(1f, t,t,1f);
			}).id;
		}

		public void EnableLockIcon()
		{
			lockTimer = 0;
			lockIcon.SetActive(true);
		}
		void Update()
		{
			if(lockIcon != null && lockIcon.activeInHierarchy) {
				lockTimer += Time.deltaTime;
				// Hides the icon about 0.35 s after EnableLockIcon resets the timer.
				if(lockTimer > 0.35f) {
					lockIcon.SetActive(false);
				}
			}

		}		
	}

}
