/*
 * Drives one unit of a special fish. It tweens toward a target with LeanTween, switches between
 * two effect objects, stops and hands control back to its SpecialFishBehavior parent when it
 * touches another unit, and on death shows a payout and flies coins away. SetParent must be called
 * before Move or Move2, because both call the parent's playSfx. The isEnableEffect flag is shared
 * by Move, Move2, Update and EnableEffect, and while it is false both effects stay hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class SpecialFishUnitBehavior : MonoBehaviour
    {
        public SpecialFishBehavior parent;
        bool isEnableEffect = true;
        public GameObject[] effect;
        public Transform targetTransform;
        public Animator fishAnimation;
        public Text payoutTxt;

        public bool isMoving = false;

        public GameObject coin;
        public Vector3 coinPos;

        public bool isDeath = false;
        // Use this for initialization
        void Start()
        {
            payoutTxt.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
            // This check is re-applied every frame, so once Move2 clears the flag no effect can
            // show until Move sets it again.
            if (isEnableEffect == false)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }

        public void SetParent(SpecialFishBehavior fish)
        {
            parent = fish;
        }

        #region Move&Detect

        public void Move(GameObject obj)
        {
            targetTransform = obj.transform;
            // Only the GameObject overloads set isMoving, so only these moves end in
            // parent.AnimateFish on contact.
            isMoving = true;
            LeanTween.move(this.gameObject, (obj.transform.position), 2f);
            EnableEffect(1);
            isEnableEffect = true;
            parent.playSfx();
        }
        public void Move2(GameObject obj)
        {
            targetTransform = obj.transform;
            isMoving = true;
            LeanTween.move(this.gameObject, (obj.transform.position), 2f);
            EnableEffect(0);
            isEnableEffect = false;
            parent.playSfx();
        }

        public void Move(Vector3 pos)
        {
 
            LeanTween.move(this.gameObject, (pos), 1f);
        }
        public void Move2(Vector3 pos)
        {
            isEnableEffect = false;
            LeanTween.move(this.gameObject, (pos), 1f);
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Reacts only to another unit that is not tagged Fish or Wall and not named GameArea.
            // isMoving is cleared after the parent is told, so each move triggers AnimateFish at
            // most once.
            if (other.tag != "Fish" && other.tag != "Wall" && other.gameObject.name != "GameArea" && other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null)
            {
                    LeanTween.cancel(gameObject);
                    parent.isMoving = false;
                    EnableEffect(2);
                if (parent != null && isMoving == true)
                {
                    parent.AnimateFish();
                    isMoving = false;
                }

            }
        }
        #endregion

        /// <summary>
        /// Index 1 shows effect[0], index 2 shows effect[1], and any other value hides both. The
        /// effect array needs at least two entries.
        /// </summary>
        public void EnableEffect(int i)
        {
            if(isEnableEffect == false)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
                return;
            }
            if (i == 1)
            {
                effect[0].SetActive(true);
                effect[1].SetActive(false);
            }
            else if (i == 2)
            {
                effect[0].SetActive(false);
                effect[1].SetActive(true);
            }
            else
            {
                effect[0].SetActive(false);
                effect[1].SetActive(false);
            }
        }


        public void SetNumber(int num)
        {
        }

        public void PlayDeathAnimation(int payOut)
        {

            // This guard makes repeated hits play the death animation, payout text and coins only
            // once.
            if (isDeath == true)
            {
                return;
            }
            isDeath = true;

            if (fishAnimation != null)
            {
                fishAnimation.Play("death");
            }

            payoutTxt.text = payOut.ToString();
            payoutTxt.gameObject.SetActive(true);


            // Five coins start 0.1 s apart, at 0 to 0.4 s. Each rises to 1 unit above the fish's y
            // at that moment over 0.3 s, then flies to coinPos over 0.3 s, and is destroyed 1 s
            // after that flight starts.
            for (int i = 0; i < 5; i++)
            {

                GameObject tempCoin = Instantiate(coin);
                // The position is set while the new coin has no parent, so it matches the fish's
                // world position, and assigning the parent afterwards keeps that world position.
                tempCoin.transform.localPosition = gameObject.transform.position;
                tempCoin.transform.parent = gameObject.transform;

                float delay = i * 0.1f;

                LeanTween.delayedCall(gameObject, delay, () =>
                {
                    LeanTween.moveY(tempCoin, (this.gameObject.transform.position.y+ 1f), 0.3f).setOnComplete(()=>
                    {
                        LeanTween.move(tempCoin, coinPos, 0.3f);
                        Destroy(tempCoin, 1f);
                    });
                });
            }

        }
    }
}
