/*
 * Drives the two bonus reels shown once the timer runs out. A timer tick with a negative time
 * starts both reels looping endlessly with LeanTween. StopBonusSpin then writes the landed icons
 * into the left and right result images and brings the reels to rest one after the other. The loop
 * tween ids stored by SpinBonus are the state StopBonusSpin cancels, so a spin must have been
 * started before it is stopped.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingBonusController : MonoBehaviour
    {
        public GameObject[]     bonusReels;
        public GameObject       spinHolder;
        [FormerlySerializedAs("rightSprites")]
        public Sprite[]         reelSprites;
        public GameObject       leftResult;
        public GameObject       rightResult;

        private GameObject              reel1Object;
        private GameObject              reel2Object;
        /// <summary>
        /// The reels use different pass durations (0.1 s and 0.15 s) down to reelEndsPositionY, so
        /// they scroll at different rates.
        /// </summary>
        private float                   reelSpeed = 0.1f;
        private float                   reelSpeed2 = 0.15f;
        private float                   reelEndsPositionY = -126f;
        /// <summary>
        /// These hold the ids of the endless loops on reel 1 and reel 2; StopBonusSpin cancels by
        /// these ids, so they must come from the latest SpinBonus call.
        /// </summary>
        private int                     loopLT;
        private int                     loopLT1;
        private MonkeyKingGameController gameController;

        private void OnEnable()
        {
            // Awake runs before OnEnable on the same object, so gameController is already found
            // when this subscription is made.
            gameController.onTimerTick += SpinBonus;
        }

        private void OnDisable()
        {
            gameController.onTimerTick -= SpinBonus;
        }

        private void Awake()
        {
            gameController = FindObjectOfType<MonkeyKingGameController>();
            leftResult.SetActive(false);
            rightResult.SetActive(false);
        }

        private void Start()
        {
            Resize();
        }

        private void Resize()
        {
            float aspect = Camera.main.aspect;

            // Every aspect of 1.95 or more (19.5:9 is about 2.17) moves the holder to (42, -25);
            // narrower screens keep the position set in the editor.
            if(aspect >= (float)2.16)
            {
                if(spinHolder != null)
                {
                    spinHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(42f, -25f, 0);
                }
            }
            else if(aspect >= (float)2.05)
            {
                if(spinHolder != null)
                {
                    spinHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(42f, -25f, 0);
                }
            }
            else if(aspect >= (float)1.95)
            {
                if(spinHolder != null)
                {
                    spinHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(42f, -25f, 0);
                }
            }
        }

        /*CallBack
         Starts the endless spinning of both bonus reels once the timer has run out (time below 0)
         and hides the result images while spinning.*/
        public void SpinBonus(int time)
        {
            // Ticks with zero or more seconds left do nothing; only a negative time starts the
            // spin. If another negative tick arrives, the cancels below clear the running loops
            // before new ones start.
            if (time >= 0)
            {
                return;
            }

            float stopReelsPosition = reelEndsPositionY;

            reel1Object = bonusReels[0];
            reel2Object = bonusReels[1];

            //Hide results
            leftResult.SetActive(false);
            rightResult.SetActive(false);

            //Always sanity check for any existing Lean Tweens and kill it. May not have succesfully killed even when cancelled transition.
            LeanTween.cancel(reel1Object, true);
            LeanTween.cancel(reel2Object, true);

            // setRepeat(-1) repeats the move to y = -126 without end, so the reel keeps scrolling
            // until StopBonusSpin cancels it by this id.
            loopLT  = LeanTween.moveLocalY(reel1Object, stopReelsPosition, reelSpeed).setRepeat(-1).id;
            loopLT1 = LeanTween.moveLocalY(reel2Object, stopReelsPosition, reelSpeed2).setRepeat(-1).id;
        }


        /*This is called by the Game controller
         The landed bonus icons (101 - 104) are passed and shown on the left and right reels,
         then the reels are stopped one after the other.*/
        public void StopBonusSpin(int[] bonusIcon)
        {
            //Assign image to left reel results
            switch(bonusIcon[0])
            {
                // Codes 101 to 104 map to reelSprites 0 to 3, so 103 selects reelSprites[2]. Any
                // other code leaves the previous sprite in place.
                case 101: leftResult.GetComponent<Image>().sprite = reelSprites[0]; break;
                case 102: leftResult.GetComponent<Image>().sprite = reelSprites[1]; break;
                case 103: leftResult.GetComponent<Image>().sprite = reelSprites[2]; break;
                case 104: leftResult.GetComponent<Image>().sprite = reelSprites[3]; break;
            }

            //Assign image to right reel results
            switch (bonusIcon[1])
            {
                case 101: rightResult.GetComponent<Image>().sprite = reelSprites[0]; break;
                case 102: rightResult.GetComponent<Image>().sprite = reelSprites[1]; break;
                case 103: rightResult.GetComponent<Image>().sprite = reelSprites[2]; break;
                case 104: rightResult.GetComponent<Image>().sprite = reelSprites[3]; break;
            }

            leftResult.SetActive(true);
            rightResult.SetActive(true);

            reel1Object = bonusReels[0];
            reel2Object = bonusReels[1];

            float stopReelsPosition = 0f;

            //cancel the transition done automatically
            LeanTween.cancel(loopLT);

            // Snapping the reel to y = -20 right after cancelling gives the final easeInBack tween
            // a fixed start, so it always travels 20 units up to rest at 0 in 0.15 s.
            reel1Object.transform.localPosition = new Vector3(reel1Object.transform.localPosition.x, -20, reel1Object.transform.localPosition.z);
            LeanTween.moveLocalY(reel1Object, stopReelsPosition, 0.15f).setEase(LeanTweenType.easeInBack);

            // The second reel stops 0.1 s after the first, through a delayed call tied to this
            // object.
            LeanTween.delayedCall(base.gameObject, 0.1f, () =>
            {
                //cancel the transition done automatically
                LeanTween.cancel(loopLT1);

                reel2Object.transform.localPosition = new Vector3(reel2Object.transform.localPosition.x, -20, reel2Object.transform.localPosition.z);
                LeanTween.moveLocalY(reel2Object, stopReelsPosition, 0.15f).setEase(LeanTweenType.easeInBack);
            });
        }
    }
}
