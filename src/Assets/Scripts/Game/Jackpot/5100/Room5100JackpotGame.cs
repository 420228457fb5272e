/*
 * Runs a wheel jackpot round with no visible progression bar. A spin plays a sound, locks the
 * button, has jackpotHandler pick an item and tweens the wheel to that item's angle over 7
 * seconds. When the wheel stops, the shine appears. After progressionUpdateDelayTime the win check
 * runs and unlocks the button unless the round is won, and a reset hides the shine again.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.Game.JackpotGameManagerV2;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5100JackpotGame : WheelOfFortune
    {
        #region Input
        [Header("5100")]
        public AudioClip spinSound;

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
            base.ResetGame();
        }

        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);

            SpinButton.GetComponent<Button>().interactable = false;

            CollectableType pickedItem = (CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetSpin = TargetAngleSpin(pickedItem);

            // Example: a target angle of 90 gives 90 - 1800 = -1710 degrees, five extra turns
            // before stopping.
            LeanTween.rotateZ(Wheel, targetSpin + (-360f * 5f), 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
            {
                shine.SetActive(true);
                UpdateProgressionBar(pickedItem);
            });
        }

        /// <summary>
        /// The picked type is not used, and no bar icon or index changes. Only the delayed win
        /// check runs.
        /// </summary>
        protected override void UpdateProgressionBar(CollectableType newEntryType)
        {
            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                CheckJackpotWin();
            });
        }

        protected override void CheckJackpotWin()
        {
            // The button is made interactable again only while the round is not yet won.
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
        /// Empty override, so no particle effect plays.
        /// </summary>
        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
        }

        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0f;
        }
        #endregion
    }
}
