/*
 * Runs a wheel-of-fortune jackpot round that needs one click: a spin plays a sound and locks the
 * spin button, and a 7-unit tween lands the wheel on the picked type's angle. When the tween
 * completes, the shine is shown, and after progressionUpdateDelayTime the background and
 * decoration play their animation and the win check runs. The spin button is unlocked again only
 * when there is no win. ResetGame returns these visuals to Idle before the base reset, and the
 * particle and gem-appear hooks are left empty.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3901JackpotGame : WheelOfFortune
    {
        [Header("5800")]
        public AudioClip spinSound;
        public GameObject BG;
        public GameObject DecoObject;
        public GameObject shine;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // The caller's value is discarded, so this wheel always needs exactly one click
            // whatever is passed in.
            clickNeeded = 1;

            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(1);
        }

        protected override void ResetGame()
        {
            shine.SetActive(false);
    
            DecoObject.GetComponent<Animator>().Play("Idle");
            BG.GetComponent<Animator>().Play("Idle");

            base.ResetGame();
        }


        protected override void ResetProgressionBar()
        {
            // Puts every object in all four tiers back to the Idle state, undoing the Show
            // animation played on collected items.
            foreach (GameObject grand in progressionBar.grandProgressObject)
            {
                grand.GetComponent<Animator>().Play("Idle");
            }
            foreach (GameObject major in progressionBar.majorProgressObject)
            {
                major.GetComponent<Animator>().Play("Idle");
            }
            foreach (GameObject minor in progressionBar.minorProgressObject)
            {
                minor.GetComponent<Animator>().Play("Idle");
            }
            foreach (GameObject mini in progressionBar.miniProgressObject)
            {
                mini.GetComponent<Animator>().Play("Idle");
            }
        }


        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);
            SpinButton.GetComponent<Button>().interactable = false;
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetAngle = TargetAngleSpin(collectableType);

            // Ends 1800 degrees (five full turns) below the target, so the wheel spins five extra
            // times before landing, e.g. target 90 tweens to -1710; easeOutCirc slows it toward
            // the end.
            LeanTween.rotateZ(Wheel, (targetAngle - 360 * 5),7).setEase(LeanTweenType.easeOutCirc).setOnComplete(()=>{
                shine.SetActive(true);
                UpdateProgressionBar(collectableType);
            });
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {

            // The delay is bound to this gameObject, so the animations and win check fire
            // progressionUpdateDelayTime after the wheel has landed.
            LeanTween.delayedCall(this.gameObject, progressionUpdateDelayTime, () => {
                DecoObject.GetComponent<Animator>().Play("Play");
                BG.GetComponent<Animator>().Play("Play");
                CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin()
        {
            // On a win the button stays disabled, so no further spin can start.
            if(!jackpotHandler.isWin())
                SpinButton.GetComponent<Button>().interactable = true;

            base.CheckJackpotWin();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            
            collectable.GetComponent<Animator>().Play("Show");
            
        }

        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
        }

        /// <summary>
        /// Shows nothing and returns 0.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0f;
        }

    }
}
