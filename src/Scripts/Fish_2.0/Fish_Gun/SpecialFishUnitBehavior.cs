/*
 * Controls one unit of a special fish: it tweens toward a target, switches two effect objects,
 * reacts when it touches another unit, and plays a one-time death sequence with payout text and
 * coins. SetParent must be called before Move or a collision, because both call back into the
 * parent.
 */
using UnityEngine;


namespace MinoDex.Fish5 {
    public class SpecialFishUnitBehavior : MonoBehaviour {

        public SpecialFishBehavior parent;
        public GameObject[] effect;
        public Transform targetTransform;
        public Animator fishAnimation;
        /// <summary>
        /// While false, Update and EnableEffect force both effect objects off every frame; Move
        /// sets it true and Move2 sets it false.
        /// </summary>
        private bool isEnableEffect = true;
        public UnityEngine.UI.Text payoutTxt;
        public bool isMoving;
        public GameObject coin;
        public Vector3 coinPos;
        public bool isDeath;

        // Start is called before the first frame update
        void Start() {
            payoutTxt.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update() {
            if (!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetParent(SpecialFishBehavior fish) {
            parent = fish;
        }

        public void Move(GameObject obj) {
            targetTransform = obj.transform;
            isMoving = true;
            LeanTween.move(this.gameObject, obj.transform.position, 2);
            // EnableEffect reads the flag before the next line sets it, so right after a Move2
            // this call hides both effects instead of showing effect[0].
            EnableEffect(1);
            isEnableEffect = true;
            parent.playSfx();
        }

        public void Move2(GameObject obj) {
            targetTransform = obj.transform;
            isMoving = true;
            LeanTween.move(this.gameObject, obj.transform.position, 2);
            EnableEffect(0);
            isEnableEffect = false;
            parent.playSfx();
        }

        public void Move(Vector3 pos) {
            LeanTween.move(this.gameObject, pos, 1);
        }
        public void Move2(Vector3 pos) {
            isEnableEffect = false;
            LeanTween.move(this.gameObject, pos, 1);
        }

        private void OnTriggerEnter2D(Collider2D other) {

            if (other.tag != "Fish" && other.tag != "Wall" && other.gameObject.name != "GameArea" && other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null) {
                // Cancelling every tween on this object stops the move, and also drops any pending
                // coin calls that PlayDeathAnimation started on this object.
                LeanTween.cancel(gameObject);
                parent.isMoving = false;
                EnableEffect(2);

                // isMoving is cleared after the first hit, so repeated contacts during one move
                // animate the parent only once.
                if (parent != null && isMoving) {
                    parent.AnimateFish();
                    isMoving = false;
                }

            }
        }

        public void EnableEffect(int i) {
            if (!isEnableEffect) {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
                return;
            }

            if (i == 1) {
                effect[0].SetActive(true);
                effect[1].SetActive(false);
            } else if (i == 2) {
                effect[0].SetActive(false);
                effect[1].SetActive(true);
            } else {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetNumber(int num) {
        }

        public void PlayDeathAnimation(int payOut) {

            if (isDeath) {
                return;
            }

            isDeath = true;

            if (fishAnimation != null) {
                fishAnimation.Play("death");
            }
            payoutTxt.text = payOut.ToString();
            payoutTxt.gameObject.SetActive(true);
            for (int i = 0; i < 5; i++) {
                GameObject tempCoin = Instantiate(coin);
                // Position is set before parenting, while localPosition still equals world
                // position, so each coin starts at this unit's world position.
                tempCoin.transform.localPosition = this.gameObject.transform.position;
                tempCoin.transform.parent = this.gameObject.transform;
                // Coins start 0.1 s apart: the fifth starts at 0.4 s, rises 1 unit until 0.7 s,
                // reaches coinPos at 1.0 s and is destroyed at 1.7 s.
                float time = i * 0.1f;
                LeanTween.delayedCall(gameObject, time, () => {
                    LeanTween.moveY(tempCoin, gameObject.transform.position.y + 1, 0.3f).setOnComplete(() => {
                        LeanTween.move(tempCoin, coinPos, 0.3f);
                        Destroy(tempCoin, 1);
                    });
                });
            }
        }
    }
}
