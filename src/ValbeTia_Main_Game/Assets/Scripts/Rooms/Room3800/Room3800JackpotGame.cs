/*
 * Runs a single-spin jackpot wheel on top of WheelOfFortune: preparing the game forces one click
 * and shows a help page, and each spin picks a collectable from jackpotHandler and turns the wheel
 * to match it. When the tween ends, the highlight sprite is set for the picked tier, and
 * CheckJackpotWin runs after progressionUpdateDelayTime. The spin button stays disabled from the
 * start of a spin until a check finds no win. ResetGame puts the shine, glow, target and highlight
 * objects back to their idle state.
 */
using I2.Loc;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.Game  {
    public class Room3800JackpotGame : WheelOfFortune
    {
        [Header("3800")]

        public GameObject wheelGlow;

        public GameObject shineObject;

        public AudioClip spinSound;

        /// <summary>
        /// Whatever clickNeeded the caller passes is ignored; the base preparation always receives
        /// 1.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            //Tutorial
            HelpManagerV3.GetInstance().Show(7);

        }
     

        protected override void ResetGame()
        {
            shineObject.SetActive(true);
            wheelGlow.SetActive(false);
            targetObject.SetActive(false);
            highlightObject.SetActive(false);
            base.ResetGame();
        }

        /// <summary>
        /// The result is picked before the wheel moves, and the wheel is tweened to it. For
        /// example, an angle of 90 tweens Z to 90 - 1800 = -1710, which is five extra full turns
        /// over 7 seconds, easing out.
        /// </summary>
        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);

           
            // Blocking the button here stops a second spin from starting while this one is
            // animating or being checked.
            SpinButton.GetComponent<Button>().interactable = false;
            shineObject.SetActive(false);
            wheelGlow.SetActive(true);
            highlightObject.SetActive(false);

            //Pick Collactable
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            //Angle to spin
            int angle = TargetAngleSpin(collectableType);

            //Wheel Spin
            LeanTween.rotateZ(Wheel, angle - 1800, 7).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
            {
                wheelGlow.SetActive(false);
                highlightObject.SetActive(true);

                // Runs only after the tween completes, so the highlight appears once the wheel has
                // stopped.
                UpdateProgressionBar(collectableType);

            });
        }

        protected override void ResetProgressionBar()
        {
            
        }
        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {

            switch (newEntryType)
            {
                case JackpotGameManagerV2.CollectableType.Grand:

                    highlightObject.GetComponent<Image>().sprite = collectableSprite.shineGrandSprite;

                    break;
                case JackpotGameManagerV2.CollectableType.Major:

                    highlightObject.GetComponent<Image>().sprite = collectableSprite.shineMajorSprite;

                    break;
                case JackpotGameManagerV2.CollectableType.Minor:

                    highlightObject.GetComponent<Image>().sprite = collectableSprite.shineMinorSprite;
                
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:

                    highlightObject.GetComponent<Image>().sprite = collectableSprite.shineMiniSprite;

                    break;
            }

            // The win check is delayed so the highlighted tier stays visible first.
            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () => {

                CheckJackpotWin();

            });

            
        }


        protected override void CheckJackpotWin()
        {
            // Only a losing result gives control back; on a win the button stays disabled and the
            // base class handles the outcome.
            if (!jackpotHandler.isWin())
            {
                SpinButton.GetComponent<Button>().interactable = true;
                shineObject.SetActive(true);
            }

            base.CheckJackpotWin();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.GetComponent<Animator>().Play("Show");
        }

        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            // Turning the object off and then on again restarts it; the passed objects are not
            // used.
            targetObject.SetActive(false);
            targetObject.SetActive(true);
        }
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0;
        }
    }
}
