/*
 * Adapts the base wheel-of-fortune jackpot game with visuals for this room. A spin plays the
 * indicator and tyre-smoke animations, takes its result from jackpotHandler first, then rotates
 * the wheel to that result. When the tween ends, the result goes onto the progression bar after a
 * delay and that type's progression index advances. A win check then re-enables the spin button
 * only when the game is not won. The particle and gem steps inherited from the base are overridden
 * to do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4600JackpotGame : WheelOfFortune
    {
        [Header("4600")] public GameObject[] jackpotGameBG;
        public AudioClip spinSound;
        public GameObject indicator;
        public GameObject tyreSmoke;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            
            // After the base setup, the help manager is asked to show its entry 6.
            HelpManagerV3.GetInstance().Show(6);
        }

        protected override void ResetGame()
        {
            // Returns the indicator and the smoke to idle before the base reset runs.
            indicator.GetComponent<Animator>().Play("Idle");
            ShowTyreSmoke("Idle");
            base.ResetGame();
        }
        
        /// <summary>
        /// Does not call the base. Every slot on all four bars goes back to its Idle Animator
        /// state, undoing the Show state played by ShowCollectableAtProgressionBar.
        /// </summary>
        protected override void ResetProgressionBar()
        {
            foreach (var item in progressionBar.grandProgressObject)
            {
                item.GetComponent<Animator>().Play("Idle");
            }

            foreach (var item in progressionBar.majorProgressObject)
            {
                item.GetComponent<Animator>().Play("Idle");
            }

            foreach (var item in progressionBar.minorProgressObject)
            {
                item.GetComponent<Animator>().Play("Idle");
            }

            foreach (var item in progressionBar.miniProgressObject)
            {
                item.GetComponent<Animator>().Play("Idle");
            }
        }

        protected override void WheelSpinAnimation()
        {
             indicator.GetComponent<Animator>().Play("Move");
             ShowTyreSmoke("Play");
             GameAudioManager.instance.PlaySfx(spinSound);
             // Disabled here and re-enabled only in CheckJackpotWin when the game is not won, so a
             // second spin can't start before the progression index advances.
             SpinButton.GetComponent<Button>().interactable = false;
             // The result is chosen before the wheel moves, so the rotation only presents it.
             var currentJackpotType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
        
             int targetAngle = TargetAngleSpin(currentJackpotType);
             // Subtracting 1800 degrees adds five full turns (1800 / 360) before the wheel stops
             // at the target. With targetAngle 90 the tween ends at -1710, the same wheel
             // position. The 7-second easeOutCirc slows the wheel toward the end.
             LeanTween.rotateZ(Wheel, targetAngle + -1800, 7).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
             {
                 ShowTyreSmoke("Stop");
                 UpdateProgressionBar(currentJackpotType);
                 indicator.GetComponent<Animator>().Play("Idle");
             });
        }

        private void ShowTyreSmoke(string state)
        {
            tyreSmoke.GetComponent<Animator>().Play(state);
        }
        
        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            // progressionIndex holds the next free slot for each jackpot type, indexed by the enum
            // value. The slot is read now and advanced only after the delay.
            int index = progressionIndex[(int)newEntryType];
            GameObject progressionGO = null;
            GameObject effectGO = null;
            GameObject particleEffect = null;
            Sprite shineEffect = null;

            switch (newEntryType)
            {
                case JackpotGameManagerV2.CollectableType.Grand:
                    progressionGO = progressionBar.grandProgressObject[index];
                    effectGO = progressionBar.grandEffect;
                    particleEffect = collectableSprite.grandEffect;
                    shineEffect = collectableSprite.shineGrandSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Major:
                    progressionGO = progressionBar.majorProgressObject[index];
                    effectGO = progressionBar.majorEffect;
                    particleEffect = collectableSprite.majorEffect;
                    shineEffect = collectableSprite.shineMajorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Minor:
                    progressionGO = progressionBar.minorProgressObject[index];
                    effectGO = progressionBar.minorEffect;
                    particleEffect = collectableSprite.minorEffect;
                    shineEffect = collectableSprite.shineMinorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:
                    progressionGO = progressionBar.miniProgressObject[index];
                    effectGO = progressionBar.miniEffect;
                    particleEffect = collectableSprite.miniEffect;
                    shineEffect = collectableSprite.shineMiniSprite;
                    break;
            }
            PlayParticleEffect(particleEffect, targetObject);
            GemAppearAnimation(targetObject, shineEffect);
            
            // After progressionUpdateDelayTime, shows the item in its slot, advances the index,
            // then checks for a win. For example, a Minor result with index 1 fills
            // minorProgressObject[1] and leaves the index at 2.
            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                ShowCollectableAtProgressionBar(progressionGO);
                if (progressionGO != null)
                {
                    ShowEffectAtProgressionBar(effectGO, progressionGO);
                }
            
                progressionIndex[(int)newEntryType]++;
                
                CheckJackpotWin();
            });
        }
        
        protected override void CheckJackpotWin()
        {
            // Re-enables spinning only when jackpotHandler reports no win, then runs the base
            // check.
            if (!jackpotHandler.isWin())
            {
                SpinButton.GetComponent<Button>().interactable = true;
            }

            base.CheckJackpotWin();
        }
        
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Plays the Show state that ResetProgressionBar reverses with Idle.
            collectable.GetComponent<Animator>().Play("Show");
        }

        /// <summary>
        /// Empty body, so the particle step in UpdateProgressionBar does nothing in this room.
        /// </summary>
        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
        }
        
        /// <summary>
        /// Returns 0 without animating the gem.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            return 0;
        }
    }
}
