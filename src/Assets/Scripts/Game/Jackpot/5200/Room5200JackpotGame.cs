/*
 * Runs a wheel jackpot round that fills a four-tier progression bar. A spin plays a sound, locks
 * the button, hides the highlight, picks an item through jackpotHandler and tweens the wheel to
 * that item's angle. When the tween ends, the highlight returns and UpdateProgressionBar chooses
 * the tier's next bar slot. After progressionUpdateDelayTime it shows that slot, advances the
 * tier's index and runs the win check, which unlocks the button unless the round is won. A reset
 * hides the highlight and idles every active bar icon.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.Game.JackpotGameManagerV2;

namespace ValbeTia.SlotMachine.Game
{
    public class Room5200JackpotGame : WheelOfFortune
    {
        #region Input
        [Header("5200")]
        public GameObject[] jackpotGameBG;

        public AudioClip spinSound;
        #endregion

        protected override void PrepareJackpotGame(int jackpotType, int size = JackpotGameManagerV2.SELECTION_SIZE, int clickNeeded = 3)
        {
            // clickNeeded is passed on to the base as given.
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(HelpManagerV3.Type.GetOne, true);
        }

        protected override void ResetGame()
        {            
            highlightObject.SetActive(false);
            base.ResetGame();
        }

        protected override void ResetProgressionBar()
        {
            // Only bar objects active in the hierarchy are set to Idle. Inside these loops the
            // local gameObject hides the component's own gameObject property.
            foreach (GameObject gameObject in progressionBar.grandProgressObject)
            {
                if (gameObject.activeInHierarchy)
                    gameObject.GetComponent<Animator>().Play("Idle");
            }

            foreach (GameObject gameObject in progressionBar.majorProgressObject)
            {
                if (gameObject.activeInHierarchy)
                    gameObject.GetComponent<Animator>().Play("Idle");
            }

            foreach (GameObject gameObject in progressionBar.minorProgressObject)
            {
                if (gameObject.activeInHierarchy)
                    gameObject.GetComponent<Animator>().Play("Idle");
            }

            foreach (GameObject gameObject in progressionBar.miniProgressObject)
            {
                if (gameObject.activeInHierarchy)
                    gameObject.GetComponent<Animator>().Play("Idle");
            }
        }

        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);

            SpinButton.GetComponent<Button>().interactable = false;
            // The highlight stays hidden while the wheel turns and is shown again once the tween
            // completes.
            highlightObject.SetActive(false);

            CollectableType pickedItem = (CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetSpin = TargetAngleSpin(pickedItem);

            // Example: a target angle of 90 gives 90 - 1800 = -1710 degrees, five extra turns over
            // 7 seconds with easeOutCirc easing.
            LeanTween.rotateZ(Wheel, targetSpin + (-360f * 5f), 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
            {
                highlightObject.SetActive(true);
                UpdateProgressionBar(pickedItem);
            });
        }

        /// <summary>
        /// Reads the tier's current count from progressionIndex to choose a bar slot, and also
        /// takes that tier's effect, particle and shine sprite. Example: if the Minor entry holds
        /// 1, minorProgressObject[1] is shown after the delay and the entry becomes 2. The count
        /// must stay below the tier array's length.
        /// </summary>
        protected override void UpdateProgressionBar(CollectableType newEntryType)
        {
            int instanceCount = progressionIndex[(int)newEntryType];
            GameObject progressionGO = null;
            GameObject effectGO = null;
            GameObject particleEffect = null;
            Sprite shineSprite = null;

            switch (newEntryType)
            {
                case CollectableType.Grand:
                    progressionGO = progressionBar.grandProgressObject[instanceCount];
                    effectGO = progressionBar.grandEffect;
                    particleEffect = collectableSprite.grandEffect;
                    shineSprite = collectableSprite.shineGrandSprite;
                    break;
                case CollectableType.Major:
                    progressionGO = progressionBar.majorProgressObject[instanceCount];
                    effectGO = progressionBar.majorEffect;
                    particleEffect = collectableSprite.majorEffect;
                    shineSprite = collectableSprite.shineMajorSprite;
                    break;
                case CollectableType.Minor:
                    progressionGO = progressionBar.minorProgressObject[instanceCount];
                    effectGO = progressionBar.minorEffect;
                    particleEffect = collectableSprite.minorEffect;
                    shineSprite = collectableSprite.shineMinorSprite;
                    break;
                case CollectableType.Mini:
                    progressionGO = progressionBar.miniProgressObject[instanceCount];
                    effectGO = progressionBar.miniEffect;
                    particleEffect = collectableSprite.miniEffect;
                    shineSprite = collectableSprite.shineMiniSprite;
                    break;
            }

            // Both calls are empty overrides in this class, so they have no visible effect here.
            PlayParticleEffect(particleEffect, targetObject);
            GemAppearAnimation(targetObject, shineSprite);

            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                ShowCollectableAtProgressionBar(progressionGO);
                if (progressionGO != null)
                    ShowEffectAtProgressionBar(effectGO, progressionGO);

                // Advancing the index makes the next pick of this tier fill the following slot.
                progressionIndex[(int)newEntryType]++;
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

        /// <summary>
        /// Reports a zero-length gem animation and does nothing else.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0;
        }
        #endregion
    }
}
