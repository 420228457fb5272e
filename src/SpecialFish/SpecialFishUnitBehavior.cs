/*
 * One unit of the chain. It tweens toward a target, can draw a laser stretched to that target, and
 * reports a trigger contact to its SpecialFishBehavior so that the next unit spawns.
 * isEnableEffect gates every effect: the Move2 overloads clear it, and Move(GameObject) sets it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  MinoDex.Fish4 {
    public class SpecialFishUnitBehavior : MonoBehaviour 
    {
        public SpecialFishBehavior parent;

        public GameObject[] effect;

        public RectTransform laserEffect;
        private bool isEnableEffect = true;

        public Transform targetTransform;

        public Text numberTxt;

        public Animator fishAnimation;

        public Text payoutTxt;
        public bool isMoving;
        public GameObject coin;

        public Vector3 coinPos;

        public bool isDeath;

        void Start(){
            payoutTxt.gameObject.SetActive(false);
        }

        void Update () {
            if (isMoving) {
              // The laser's angle is Atan2 minus 90 degrees, which lines the sprite's local y axis
              // up with the target. Its height is distance divided by localScale.y, times 70. For
              // dir (3, 4) at scale 1 this gives -36.87 degrees and a height of 350.
              if (isEnableEffect) {
                  if (numberTxt != null) {
                    numberTxt.transform.parent.gameObject.SetActive(true);
                  }
                  laserEffect.gameObject.SetActive(true);
                  Vector2 dir  = targetTransform.position - laserEffect.transform.position;
                  laserEffect.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f);
                  laserEffect.sizeDelta = new Vector2 (laserEffect.sizeDelta.x, (dir.magnitude / laserEffect.transform.localScale.y) * 70);
              } else {
                  if (numberTxt != null) {
                      numberTxt.transform.parent.gameObject.SetActive(false);
                  }
                  
                  laserEffect.gameObject.SetActive(false);
              }
            } else {
                if (numberTxt != null) {
                    numberTxt.transform.parent.gameObject.SetActive(false);
                }

                if (laserEffect != null) {
                    laserEffect.gameObject.SetActive(false);
                }
            }

            if (!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }

        }

        public void SetParent (SpecialFishBehavior fish) {
            parent = fish;
        }

        /// <summary>
        /// This tween takes 2 seconds, against 1 second for the Vector3 overloads. isMoving stays
        /// true until a trigger hit clears it.
        /// </summary>
        public void Move (GameObject obj) {
            targetTransform = obj.transform;
            isMoving = true;
            LeanTween.move(this.gameObject, obj.transform.position, 2f);
            EnableEffect(1);
            isEnableEffect = true;
            parent.playSfx();
        }

        public void Move2 (GameObject obj) {
            targetTransform = obj.transform;
            isMoving = true;
            LeanTween.move(this.gameObject, obj.transform.position, 2f);
            EnableEffect(0);
            isEnableEffect = false;
            parent.playSfx();
        }

        /// <summary>
        /// isMoving and targetTransform stay unset here, so Update shows no laser or number for the
        /// lead unit.
        /// </summary>
        public void Move (Vector3 pos) {
            LeanTween.move(this.gameObject, pos, 1f);
        }

        public void Move2 (Vector3 pos) {
            isEnableEffect = false;
            LeanTween.move(this.gameObject, pos, 1f);
        }
        
        void OnTriggerEnter2D (Collider2D other) {
            // Only contact with another unit counts. Colliders tagged Fish or Wall, or named
            // GameArea, are ignored.
            if (other.tag != "Fish" && other.tag != "Wall" 
                && other.gameObject.name != "GameArea" && other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null) {
                LeanTween.cancel(gameObject);
                EnableEffect(2);
                // Only the unit that is still moving advances the chain. parent.isMoving is
                // cleared first because AnimateFish returns early while it is true.
                if (parent != null && isMoving) {
                    parent.isMoving = false;
                    parent.AnimateFish();
                    isMoving = false;
                }
            }   
        }

        /// <summary>
        /// effect needs at least two entries. A value of 1 shows effect[0], 2 shows effect[1], and
        /// any other value hides both. A cleared isEnableEffect hides both whatever i is.
        /// </summary>
        public void EnableEffect (int i) {
            
            if(!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
                return;
            }
            
            if (i == 1) {
                effect[0].SetActive(true);
                effect[1].SetActive(false);
            }
            else if (i == 2) {
                effect[0].SetActive(false);
                effect[1].SetActive(true);
            } else {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetNumber (int num) {
            numberTxt.text = num.ToString();
        }

        public void PlayDeathAnimation (int payOut) {
            if (isDeath) {
                return;
            }
            isDeath = true;
            if (fishAnimation != null) { 
                fishAnimation.Play("death");
            }
            payoutTxt.text = payOut.ToString();
            payoutTxt.gameObject.SetActive(true);
            // Five coins start 0.1 seconds apart, rise 1 unit in 0.3 seconds, then fly to coinPos.
            // Each coin is destroyed 1 second after its rise, so the last one is gone 1.7 seconds
            // after this call.
            for (var i = 0 ; i < 5 ; i++) {
                GameObject tempCoin = GameObject.Instantiate(coin);
                // This is set while the coin still has no parent, so localPosition is the world
                // position. Assigning the parent afterwards keeps that world position.
                tempCoin.transform.localPosition = this.gameObject.transform.position;
                tempCoin.transform.parent = this.gameObject.transform;
                float delay = i * 0.1f;
                LeanTween.delayedCall (this.gameObject, delay, () => {
                    LeanTween.moveY(tempCoin, this.gameObject.transform.position.y + 1f, 0.3f)
                    .setOnComplete(() => {
                        LeanTween.move(tempCoin, coinPos, 0.3f);
                        GameObject.Destroy(tempCoin, 1f);
                    });
                });
            }
        }
    }
}
