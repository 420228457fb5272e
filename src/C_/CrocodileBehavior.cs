/*
 * Drives one crocodile target through appearing, taking hits, being hidden and dying, by changing
 * its animators, sprite colours and colliders and by timing steps with LeanTween. The owning
 * CrocodileGroupBehavior and PoolView arrive through InitCrocodile, and Hide, Death and the Death
 * payout all use them, so InitCrocodile must run before those. HideAnimation and Death both remove
 * the crocodile from its group and end, once their tween finishes, by calling the group's
 * DisableGameObject. ShowAnimation resets the death flag, colours and colliders so a pooled
 * instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4 
{
	public class CrocodileBehavior : MonoBehaviour {
        public TargetObject.TargetInfo fish;
        private Animator[] crocodileAnimator;
        private Animator[] crocodileChildAnimator;

        /// <summary>
        /// Sprites without the "Shadow" tag; these get the hit tint, are reset to white, and fade
        /// to transparent white in Death.
        /// </summary>
        private SpriteRenderer[] crocodileImage;
        /// <summary>
        /// Sprites tagged "Shadow"; only the Death fade touches them, drawing them black with
        /// falling alpha.
        /// </summary>
        private SpriteRenderer[] crocodileShadow;
        private CrocodileGroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        /// <summary>
        /// Id of the running hit-tint tween, kept so a new hit, a show, a hide or a death can
        /// cancel it.
        /// </summary>
        private int tweenId = -1;
        /// <summary>
        /// Id of the delayed "bite" call from ShowAnimation, kept so HideAnimation and Death can
        /// stop it before it fires.
        /// </summary>
        private int childTweenId = -1;

        private bool _isDeath = false;        
        /// <summary>
        /// Set true by HideAnimation and Death, and false again only by ShowAnimation.
        /// </summary>
        public bool isDeath { get { return _isDeath; } }
        public GameObject dimBg; 

         private void Awake()
        {
            SpriteRenderer[] childImages = GetComponentsInChildren<SpriteRenderer>();
            crocodileAnimator = GetComponents<Animator>();
            // GetComponentsInChildren also returns components on this object itself, so the
            // delayed "bite" reaches the root animators as well as the child ones.
            crocodileChildAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1f, 1f));

            List<SpriteRenderer> tempCrocodileImage = new List<SpriteRenderer>();
            List<SpriteRenderer> tempCrocodileShadow = new List<SpriteRenderer>();

            foreach (SpriteRenderer s in childImages)
            {
                // Sorting by tag here decides which sprites the hit tint and the Death fade treat
                // as body and which as shadow.
                if (s.tag == "Shadow")
                {
                    tempCrocodileShadow.Add(s);
                }
                else
                {
                    tempCrocodileImage.Add(s);
                }
            }

            crocodileImage = tempCrocodileImage.ToArray();
            crocodileShadow = tempCrocodileShadow.ToArray();
        }


        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target that arrives with no life points is dropped from the group at once, though
            // its fields are still stored.
            if (fish.lifePoint <= 0) {
                gb.RemoveCrocodile(this);
            }
        }

        public void ShowAnimation(){
            _isDeath = false;
            
            if (dimBg != null){
                dimBg.SetActive(false);
            }       

            // Stops a running hit tint so it cannot overwrite the white reset below.
            LeanTween.cancel(tweenId);
        
            foreach (Animator x in crocodileAnimator){
                x.speed = 1;
                x.Play("appear");
            }

            // "bite" starts 3 seconds after "appear" unless HideAnimation or Death cancels it
            // first.
            int delayId = LeanTween.delayedCall(this.gameObject, 3f, () => {
                foreach (Animator x in crocodileChildAnimator){
                    x.speed = 1;
                    x.Play("bite");
                }
            }).id;

            childTweenId = delayId;

            foreach (SpriteRenderer x in crocodileImage){
                x.color = new Color(1,1,1,1);
            }

            // Each direct child is searched with its own descendants, so this reaches every
            // descendant collider but not one on this object itself.
            foreach (Transform x in gameObject.transform){
                Collider2D[] c = x.GetComponentsInChildren<Collider2D>();
                foreach( Collider2D y in c){
                    y.enabled = true;
                }
            }
        }

        public void HideAnimation(){
            _isDeath = true;

            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);
            gb.RemoveCrocodile(this);

            // Colliders are switched off first so the crocodile takes no more hits while it
            // leaves.
            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach(Collider2D x in c){
                x.enabled = false;
            }

            foreach (SpriteRenderer x in crocodileImage){
                x.color = new Color(1,1,1,1);
            }

            // An empty 0 to 1 tween serves as a one-second timer before the animators move to the
            // "null" state.
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnComplete(() => {
                foreach (Animator x in crocodileAnimator){
                    x.speed = 1;                
                    x.Play("null");
                    gb.DisableGameObject();
                }    
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach(Collider2D x in c){
                x.enabled = false;
            }

            foreach (SpriteRenderer x in crocodileImage){
                x.color = Color.white;
            }
            
            // Speed 0 freezes the current pose while the sprites fade out.
            foreach (Animator x in crocodileAnimator){
                x.speed = 0;
            }

            // t runs from 1 down to 0 over one second; halfway through, body sprites are
            // (1,1,1,0.5) and shadows (0,0,0,0.5).
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate
            (
                (float t)=>{
                    foreach (SpriteRenderer x in crocodileImage){
                        x.color = new Color(1,1,1,t);
                    }
                    foreach (SpriteRenderer x in crocodileShadow){
                        x.color = new Color(0,0,0,t);
                    }
                }
            ).setOnComplete(() => {
                foreach (Animator x in crocodileAnimator){
                    x.speed = 1;                
                    x.Play("null");
                    gb.DisableGameObject();
                }
            });
            // The seat number is shifted down by one to index gunList, so seat 1 uses gunList[0].
            int seatId = pv.playerDict[playerId].seatId-1;
            // Target types above BOSS_TARGET hand off to the gun's PreBossBombExplose with
            // specialParam[2]; all others show the crocodile payout.
            if (deathInfo.targetType > P8Code.TARGET_TYPE.BOSS_TARGET){   
                pv.gunList[seatId].PreBossBombExplose(this.transform.position, deathInfo.specialParam[2].AsInt, P8Code.TARGET_TYPE.CROCODILE);
            }else{
                pv.ShowCrocodilePayout(deathInfo.payout, playerId);    
            }
            
            gb.RemoveCrocodile(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 seconds, so the sprites flash pure red and
            // return to white; a new hit restarts the flash.
            tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f).setOnUpdate
            ((float t) =>{
                foreach (SpriteRenderer x in crocodileImage){
                    x.color = new Color(1,t,t,1);
                }
            }).id;
        }
	}
}
