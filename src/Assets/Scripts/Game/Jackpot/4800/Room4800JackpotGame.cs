/*
 * Runs a spin-the-wheel jackpot round. A spin plays a sound, locks the spin button, asks
 * jackpotHandler to pick a collectable and tweens Wheel toward that item's angle. When the tween
 * ends, the shine is shown. After progressionUpdateDelayTime the stars animate and the win check
 * runs, which unlocks the button again unless the round is won. The base gem, particle and
 * bar-icon steps are replaced by no-ops or a plain "Show" animation, and a reset returns the
 * shine, the stars and the bar icons to idle.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.Game.JackpotGameManagerV2;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4800JackpotGame : WheelOfFortune
    {
        #region Input
        [Header("4800")]
        public GameObject[] jackpotGameBG;

        public AudioClip spinSound;
        public GameObject stars;
        public GameObject shine;
        #endregion

        protected override void PrepareJackpotGame(int jackpotType, int size = JackpotGameManagerV2.SELECTION_SIZE, int clickNeeded = 3)
        {
            // Replaces the caller's value, so the base is always prepared with clickNeeded of 1.
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(HelpManagerV3.Type.GetOne, true);
        }

        protected override void ResetGame()
        {
            shine.SetActive(false);
            stars.GetComponent<Animator>().Play("Idle");

            base.ResetGame();
        }

        protected override void ResetProgressionBar()
        {
            // Each of the four loops plays Idle only on animators that are active and enabled, one
            // loop per jackpot tier.
            for (int i = 0; i < progressionBar.grandProgressObject.Length; i++)
                if (progressionBar.grandProgressObject[i].GetComponent<Animator>().isActiveAndEnabled)
                    progressionBar.grandProgressObject[i].GetComponent<Animator>().Play("Idle");

            for (int i = 0; i < progressionBar.majorProgressObject.Length; i++)
                if (progressionBar.majorProgressObject[i].GetComponent<Animator>().isActiveAndEnabled)
                    progressionBar.majorProgressObject[i].GetComponent<Animator>().Play("Idle");

            for (int i = 0; i < progressionBar.minorProgressObject.Length; i++)
                if (progressionBar.minorProgressObject[i].GetComponent<Animator>().isActiveAndEnabled)
                    progressionBar.minorProgressObject[i].GetComponent<Animator>().Play("Idle");

            for (int i = 0; i < progressionBar.miniProgressObject.Length; i++)
                if (progressionBar.miniProgressObject[i].GetComponent<Animator>().isActiveAndEnabled)
                    progressionBar.miniProgressObject[i].GetComponent<Animator>().Play("Idle");
        }

        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);

            SpinButton.GetComponent<Button>().interactable = false;

            // The item is picked before the tween starts, so the angle the wheel stops at matches
            // the result.
            CollectableType pickedItem = (CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetSpin = TargetAngleSpin(pickedItem);

            // Example: if TargetAngleSpin gives 90, the wheel tweens to 90 - 1800 = -1710 degrees.
            // That is five extra turns over 7 seconds, slowed near the end by easeOutCirc.
            LeanTween.rotateZ(Wheel, targetSpin + (-360f * 5f), 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
            {
                shine.SetActive(true);

                UpdateProgressionBar(pickedItem);
            });
        }

        protected override void UpdateProgressionBar(CollectableType newEntryType)
        {
            // No bar icon or progression index changes here. After the delay, only the stars play
            // and the win check runs.
            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                stars.GetComponent<Animator>().Play("Play");
                CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin()
        {
            // The button is made interactable again only while the round is not yet won. On a win
            // it stays locked.
            if (!jackpotHandler.isWin())            
                SpinButton.GetComponent<Button>().interactable = true;            

            base.CheckJackpotWin();
        }

        #region Helpers
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.GetComponent<Animator>().Play("Show");
        }

        /// <summary>
        /// Empty override, so no particle effect plays for this room.
        /// </summary>
        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
        }

        /// <summary>
        /// Reports a zero-length gem animation and does nothing else.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0f;
        }
        #endregion
    }
}
