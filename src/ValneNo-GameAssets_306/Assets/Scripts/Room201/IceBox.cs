/*
 * Shows the prize hidden in an ice box. DisplayFish plays the "catch" trigger and hides the
 * question mark. It picks a fish sprite by comparing the win with tenths of the total bonus, then
 * counts the amount up while floating it up and back down. When that motion ends, onComplete is
 * invoked. Reset returns the box to its hidden state: "reset" trigger, unknown sprite, zero text
 * and amount hidden. Start caches the casing's Animator, which both methods use, so Start has to
 * run before either of them.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.Room201LuckyAngler
{
    public class IceBox : MonoBehaviour
    {
        public float animationTime = 5f;
        public float animationMoveUp = 0.2f;
        public GameObject casing;
        public GameObject amount;
        public GameObject fishType;
        public GameObject questionMark;
        public Action onComplete;
        public FishType possibleFishes = new FishType();

        private Animator animator;

        void Start()
        {
            this.animator = casing.GetComponent<Animator>();
            Debug.Log("set the amount display to false");
            this.DisplayAmount(false);
        }

        public float GetAnimationTime()
        {
            return animationTime;
        }

        public IceBox DisplayFish(long winningAmount = 0, long totalBonus = 0)
        {   // setup animation
            animator.SetTrigger("catch");
            questionMark.SetActive(false);

            // param: 
            // winningAmount - the amount that was revealed
            // totalBonus    - the total bonus won from the slot
            Sprite selectedFish = null;
            // Thresholds are multiples of a floored tenth of the bonus. With totalBonus 1000 the
            // tenth is 100: a win of 80 gives colourFish, 120 gives tinyFish, 250 gives blueFish
            // and 450 gives redFish. A win of 0 gives the boot. When totalBonus is below 10 the
            // tenth is 0, so any positive win gives redFish.
            float portion10pc = Mathf.Floor(totalBonus * 0.1f);

            if (winningAmount == 0) selectedFish = possibleFishes.boot;
            else if (winningAmount <= (portion10pc * 1)) selectedFish = possibleFishes.colourFish;
            else if (winningAmount <= (portion10pc * 1.5)) selectedFish = possibleFishes.tinyFish;
            else if (winningAmount <= (portion10pc * 2)) selectedFish = possibleFishes.crab;
            else if (winningAmount <= (portion10pc * 3)) selectedFish = possibleFishes.blueFish;
            else if (winningAmount <= (portion10pc * 4)) selectedFish = possibleFishes.yellowFish;
            else selectedFish = possibleFishes.redFish;

            fishType.GetComponent<SpriteRenderer>().sprite = selectedFish;

            UpdateAmount(winningAmount);

            // Returns the same box so callers can chain further calls.
            return this;
        }

        public void Reset()
        {
            animator.SetTrigger("reset");
            //show question mark
            questionMark.SetActive(true);
            //show unknown fish
            fishType.GetComponent<SpriteRenderer>().sprite = possibleFishes.unknown;
            //set amount back to 0
            amount.GetComponent<EasyFontTextMesh>().Text = 0.ToString("###,###,###,##0");
            //hide amount
            this.DisplayAmount(false);

            Debug.Log("Reset icebox animator");
        }

        private void DisplayAmount(bool display = true)
        {
            amount.GetComponent<MeshRenderer>().enabled = display;
        }

        private void UpdateAmount(long value)
        {
            this.DisplayAmount(true);
            // Tweens a float from 0 up to the win over animationTime. The format string groups
            // digits with commas and keeps at least one digit, so zero shows as "0".
            LeanTween.value(amount, 0, value, animationTime).setOnUpdate((float val) => {
                amount.GetComponent<EasyFontTextMesh>().Text = val.ToString("###,###,###,##0");
            });

            // The starting height is saved before the rise so the second tween can return the text
            // to it. The rise goes to the absolute local Y animationMoveUp, not to an offset from
            // the start. The total motion takes four thirds of animationTime, about 6.7 seconds
            // with the default of 5.
            float originalY = amount.transform.localPosition.y;
            //up first
            LeanTween.moveLocalY(amount, animationMoveUp, animationTime).setOnComplete(() =>
            {
                //down next
                LeanTween.moveLocalY(amount, originalY, animationTime / 3).setOnComplete(() =>
                {
                    Debug.LogWarning("UpdateAmountUpdateAmountUpdateAmount");
                    // onComplete must be assigned before DisplayFish is called, because invoking a
                    // null delegate throws NullReferenceException.
                    this.onComplete.Invoke();
                });
            });
        }

        /// <summary>
        /// Holds one sprite per reveal outcome, plus unknown, which Reset shows before a reveal.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public Sprite unknown;
            public Sprite tinyFish;
            public Sprite colourFish;
            public Sprite crab;
            public Sprite blueFish;
            public Sprite yellowFish;
            public Sprite redFish;
            public Sprite boot;
        }
    }


}
