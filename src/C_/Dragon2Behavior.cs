/*
 * Drives one dragon target through appearing, taking hits, being hidden and dying, by changing its
 * animators, sprite colours and colliders and by timing steps with LeanTween. InitDragon stores
 * the owning Dragon2GroupBehavior and PoolView that HideAnimation and Death later use, so it must
 * come first. Death also spawns a coin explosion, fades the sprites over one second, shows a
 * payout or hands off to a gun, and disables the group after two seconds. ShowAnimation undoes the
 * death state so a pooled instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4
{
	public class Dragon2Behavior : MonoBehaviour {
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// Sprites without the "Shadow" tag; these get the hit tint and fade to transparent white
        /// in Death.
        /// </summary>
        private SpriteRenderer[] dragonImage;
        /// <summary>
        /// Sprites tagged "Shadow"; only the Death fade touches them, keeping them black.
        /// </summary>
        private SpriteRenderer[] dragonShadow;
        private Animator[] dragonAnimator;

        private Dragon2GroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;
        /// <summary>
        /// Id of the running hit-tint tween, cancelled by a new hit, HideAnimation and Death.
        /// </summary>
        private int tweenId = -1;

        private bool _isDeath = false;        
        public bool isDeath { get { return _isDeath; } }
        public GameObject dimBg; 
        private void Awake()
        {
            SpriteRenderer[] childImages = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();

            // The curve holds 0.3 from time 0 to 0.6, then climbs to 1 at time 1, shaping the hit
            // tint in HitFishEffect.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1f, 1f));

            List<SpriteRenderer> tempDragonImage = new List<SpriteRenderer>();
            List<SpriteRenderer> tempDragonShadow = new List<SpriteRenderer>();

            foreach (SpriteRenderer s in childImages)
            {
                if (s.tag == "Shadow")
                {
                    tempDragonShadow.Add(s);
                }
                else
                {
                    tempDragonImage.Add(s);
                }
            }

            dragonImage = tempDragonImage.ToArray();
            dragonShadow = tempDragonShadow.ToArray();
        }


        public void InitDragon(TargetObject.TargetInfo fishInfo, Dragon2GroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target with no life points is removed from the group at once, though its fields
            // are still stored.
            if (fish.lifePoint <= 0) {
                gb.RemoveDragon(this);
            }
        }

        public void ShowAnimation(){
            _isDeath = false;
            
            if (dimBg != null){
                dimBg.SetActive(false);
            }
            
           
            foreach (Animator x in dragonAnimator){
                x.speed = 1;
                x.Play("appear");
            }

            foreach (SpriteRenderer x in dragonImage){
                x.color = new Color(1,1,1,1);
            }

            // Colliders are switched back on because HideAnimation and Death turn them off.
            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach(Collider2D x in c){
                x.enabled = true;
            }
        }

        public void HideAnimation(){
            _isDeath = true;

            LeanTween.cancel(tweenId);

            foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>()){
                c.enabled = false;
            }
        
            // Speed goes back to 1 in case Death froze the animators earlier.
            foreach (Animator x in dragonAnimator){
                x.speed = 1;                
            }

            // One second after hiding, the animators are sent to the "null" state and the group is
            // disabled.
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnComplete(() => {
                foreach (Animator x in dragonAnimator){
                    x.Play("null");
                }
                gb.DisableGameObject();        
            });
            gb.RemoveDragon(this);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            
            LeanTween.cancel(tweenId);

            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach(Collider2D x in c){
                x.enabled = false;
            }

            foreach (SpriteRenderer x in dragonImage){
                x.color = Color.white;
            }
            
            // Speed 0 freezes the pose while the sprites fade out.
            foreach (Animator x in dragonAnimator){
                x.speed = 0;
            }

            
            // The coin effect is parented at the dragon's origin with unit local scale and
            // destroyed after 2 seconds, the same delay as the group disable below.
            GameObject coinDeath = Instantiate(pv.coinExplosive);
            coinDeath.transform.parent =  transform;
            coinDeath.transform.localPosition =  new Vector3(0f, 0f, 0f);
            coinDeath.transform.localScale =  new Vector3(1f, 1f, 1f);
            Destroy(coinDeath, 2f);

            // Body and shadow alpha falls from 1 to 0 over one second; no completion step is
            // attached here.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate
            (
                (float t)=>{
                    foreach (SpriteRenderer x in dragonImage){
                        x.color = new Color(1,1,1,t);
                    }
                    foreach (SpriteRenderer x in dragonShadow){
                        x.color = new Color(0,0,0,t);
                    }
                }
            );
            
            // The seat number is shifted down by one to index gunList, so seat 1 uses gunList[0].
            int seatId = pv.playerDict[playerId].seatId-1;
            // Target types above BOSS_TARGET hand off to the gun's PreBossBombExplose with
            // specialParam[2]; all others show the Dragon2 payout.
            if (deathInfo.targetType > P8Code.TARGET_TYPE.BOSS_TARGET){   
                pv.gunList[seatId].PreBossBombExplose(this.transform.position, deathInfo.specialParam[2].AsInt, P8Code.TARGET_TYPE.DRAGON_2);
            }else{
                pv.ShowDragon2Payout(deathInfo.payout, playerId);    
            }

            // A two-second timer disables the group after the fade and coin effect have finished.
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() => {
                gb.DisableGameObject();        
            });
            gb.RemoveDragon(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(this.gameObject, 0f, 1f, 0.7f).setOnUpdate
            ((float t) =>{
                // Through the curve, green and blue stay at 0.3 for the first 60% of the 0.7
                // seconds, then rise to 1, so the dragon holds a red tint before returning to
                // white.
                float value = hitCurve.Evaluate(t);
                foreach (SpriteRenderer x in dragonImage){
                    x.color = new Color(1,value,value,1);
                }
            }).id;
        }

        /// <summary>
        /// Transform.Find returns null when there is no child named "HitTarget".
        /// </summary>
        public Transform ActiveGragonPart(){
            return gameObject.transform.Find("HitTarget");
        }
    

	}
}
