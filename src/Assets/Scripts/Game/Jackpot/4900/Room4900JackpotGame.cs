/*
 * Runs a wheel jackpot round with a door transition and fire effects. Preparing hides a multiplier
 * object, closes the door, turns the fire particles on and fades the fire images out. A spin first
 * plays the button's fire-breathing animation. One second later it lights the fiery circle, smoke,
 * fire and sound, picks an item and tweens the wheel to it. When the wheel stops, the smoke stops,
 * the highlight returns and UpdateProgressionBar fills the next bar slot for that tier before the
 * win check. A win opens the door and restores the multiplier object, and a reset turns the
 * effects back off.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using static ValbeTia.SlotMachine.Game.JackpotGameManagerV2;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4900JackpotGame : WheelOfFortune
    {
        #region Input
        [Header("4900")]
        [SerializeField] GameObject multiplierTargetToDisable;

        /// <summary>
        /// Its Animator plays "DoorTransition-Close" on prepare and "DoorTransition" on a win and
        /// on reset.
        /// </summary>
        public GameObject doorTransition;

        public AudioClip spinSound;

        public GameObject tyreSmoke;

        /// <summary>
        /// Enabled on prepare and disabled on reset.
        /// </summary>
        public GameObject[] fireParticles;

        /// <summary>
        /// Faded by ShowFire. Only those active in the hierarchy are tweened.
        /// </summary>
        public Image[] fireEffects;
        public Image fieryCircle;
        #endregion

        protected override void PrepareJackpotGame(int jackpotType, int size = JackpotGameManagerV2.SELECTION_SIZE, int clickNeeded = 3)
        {
            multiplierTargetToDisable.SetActive(false);
            Debug.Log("preparing jackpotgame - 4900");

            // Replaces the caller's value, so the base is always prepared with clickNeeded of 1.
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            doorTransition.GetComponent<Animator>().Play("DoorTransition-Close");
            for (int i = 0; i < fireParticles.Length; i++)
                fireParticles[i].SetActive(true);
            // The fire images start faded out and fade in only once a spin begins.
            ShowFire(false);
        }

        protected override void DoJackpotWinHandler()
        {
            // The door animation starts before the base win handling, and the multiplier object is
            // re-enabled only after that handling returns.
            doorTransition.GetComponent<Animator>().Play("DoorTransition");
            base.DoJackpotWinHandler();
            multiplierTargetToDisable.SetActive(true);
        }

        void RunTheFieryCircle(bool isFireOn)
        {
            // Fades in over one second, while fading out uses a duration of 0, so the circle
            // vanishes at once. The third argument makes both fades ignore the time scale.
            if (isFireOn)
            {
                fieryCircle.CrossFadeAlpha(1, 1, true);
            }
            else
            {
                fieryCircle.CrossFadeAlpha(0, 0, true);
            }
        }

        protected override void ResetGame()
        {
            RunTheFieryCircle(false);
            doorTransition.GetComponent<Animator>().Play("DoorTransition");
            ShowFire(false);
            ShowTyreSmoke("Idle");
            for (int i = 0; i < fireParticles.Length; i++)
                fireParticles[i].SetActive(false);

            // disable things
            highlightObject.SetActive(false);
            base.ResetGame();
        }

        protected override void ResetProgressionBar()
        {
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
            Debug.Log("SpinButton being triggered");
            // Everything else in the spin waits one second after this button animation starts.
            SpinButton.GetComponent<Animator>().Play("SpinBtn_BugFireBreathing");
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                RunTheFieryCircle(true);
                ShowTyreSmoke("Play");
                ShowFire(true);
                GameAudioManager.instance.PlaySfx(spinSound);

                // The button is locked inside the delayed call, so it is locked one second after
                // the press.
                SpinButton.GetComponent<Button>().interactable = false;

                // disable things
                highlightObject.SetActive(false);
                // The item is picked before the tween starts, so the wheel's final angle matches
                // the result.
                CollectableType pickedItem = (CollectableType)jackpotHandler.PickOneFromTheGame();
                int targetSpin = TargetAngleSpin(pickedItem);

                // Example: a target angle of 90 gives 90 - 1800 = -1710 degrees, five extra turns
                // over 7 seconds with easeOutCirc easing.
                LeanTween.rotateZ(Wheel, targetSpin + (-360f * 5f), 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
                {
                    ShowTyreSmoke("Stop");
                    highlightObject.SetActive(true);

                    UpdateProgressionBar(pickedItem);
                });
            });
        }

        /// <summary>
        /// Tweens the alpha of each active fire image over 0.3 seconds, from 0 to 1 when showing
        /// and from 1 to 0 when hiding. Example: ShowFire(false) swaps the two colors, so the tween
        /// runs from opaque white to transparent white.
        /// </summary>
        private void ShowFire(bool isShow = true)
        {
            Color nValue = new Color(1f, 1f, 1f, 0);
            Color hValue = new Color(1f, 1f, 1f, 1);
            if (!isShow)
            {
                nValue = new Color(1f, 1f, 1f, 1);
                hValue = new Color(1f, 1f, 1f, 0);
            }

            for (int i = 0; i < fireEffects.Length; i++)
            {
                if (fireEffects[i].gameObject.activeInHierarchy)
                    CommonFunction.TweenColor(fireEffects[i], nValue, hValue, 0.3f);
            }
        }

        private void ShowTyreSmoke(string state)
        {
            // Plays the named state only when the smoke Animator is active and enabled.
            if (tyreSmoke.GetComponent<Animator>().isActiveAndEnabled)
                tyreSmoke.GetComponent<Animator>().Play(state);
        }

        /// <summary>
        /// Uses progressionIndex to choose the next bar slot for the tier, along with that tier's
        /// effect, particle and shine sprite. Example: if the Major entry holds 2,
        /// majorProgressObject[2] is revealed after progressionUpdateDelayTime and the entry
        /// becomes 3. The reveal, the increment and the win check all happen inside that delayed
        /// call.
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
