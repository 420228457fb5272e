/*
 * Adapts the shared wheel jackpot game for this room. The wheel spins to a collectable type picked
 * by the jackpot handler, the landed gem fades in on targetObject, and then the base win check
 * runs. Awake does its own setup without calling base.Awake: it hides the jackpot objects, looks
 * up managers, registers with LanguageManager and resets. A spin disables the spin button, and
 * CheckJackpotWin turns it back on only while the handler reports no win. Preparing a game passes
 * clickNeeded 1 to the base and opens the spin-the-wheel help popup.
 */
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room6100JackpotGame : WheelOfFortune
    {
        [Header("6100")]
        public GameObject[] jackpotGameBG;
        public AudioClip spinSound;
        public GameObject shine;

        private Room6100AudioManager room6100AudioManager;

        /// <summary>
        /// ResetGame runs inside Awake, so targetObject and shine must be assigned before the
        /// object first wakes. Alpha 0 on targetObject keeps the gem invisible until
        /// GemAppearAnimation fades it in.
        /// </summary>
        protected override void Awake()
        {
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            if (jackpotAnimation != null)
            {
                jackpotAnimation.SetActive(false);
            }
            if (jackpotGame != null)
            {
                jackpotGame.SetActive(false);
            }
            if(disableIceBlockObject != null)
            {
                disableIceBlockObject.SetActive(false);
            }
            audioManager = FindObjectOfType<GameAudioManager>();
            room6100AudioManager = FindObjectOfType<Room6100AudioManager>();
            spinManager = FindObjectOfType<SpinManager>();
            LanguageManager.Register(this);

            ResetGame();
            targetObject.GetComponent<Image>().color = new Color(
                    1f,
                    1f,
                    1f,
                    0f);
        }
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Overrides clickNeeded.
            clickNeeded = 1;
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            // Calls for HELP popup for Room 6100 only.
            HelpManagerV3.GetInstance().Show((int)HelpIndices.SPIN_THE_WHEEL, true);
        }
        /// <summary>
        /// Hides the landed gem and its shine before the base reset runs.
        /// </summary>
        protected override void ResetGame()
        {
            targetObject.SetActive(false);
            shine.SetActive(false);
            base.ResetGame();
        }
        /// <summary>
        /// Sets every active progression animator of the grand, major, minor and mini tiers back to
        /// "Idle". Inactive objects and objects without an Animator are skipped.
        /// </summary>
        protected override void ResetProgressionBar()
        {
            // grand bar
            foreach (GameObject grandButtonProgress in progressionBar.grandProgressObject)
            {
                if (grandButtonProgress.activeInHierarchy && grandButtonProgress.GetComponent<Animator>() != null)
                {
                    grandButtonProgress.GetComponent<Animator>().Play("Idle");
                }
            }
            // major bar
            foreach (GameObject majorButtonProgress in progressionBar.majorProgressObject)
            {
                if (majorButtonProgress.activeInHierarchy && majorButtonProgress.GetComponent<Animator>() != null)
                {
                    majorButtonProgress.GetComponent<Animator>().Play("Idle");
                }
            }

            foreach (GameObject minorButtonProgress in progressionBar.minorProgressObject)
            {
                if (minorButtonProgress.activeInHierarchy && minorButtonProgress.GetComponent<Animator>() != null)
                {
                    minorButtonProgress.GetComponent<Animator>().Play("Idle");
                }
            }

            foreach (GameObject miniButtonProgress in progressionBar.miniProgressObject)
            {
                if (miniButtonProgress.activeInHierarchy && miniButtonProgress.GetComponent<Animator>() != null)
                {
                    miniButtonProgress.GetComponent<Animator>().Play("Idle");
                }
            }

        }
        protected override void WheelSpinAnimation()
        {
            GameAudioManager.instance.PlaySfx(spinSound);
            SpinButton.GetComponent<Button>().interactable = false;
            // The outcome is picked before the animation starts, so the landing angle is known
            // when the tween begins.
            JackpotGameManagerV2.CollectableType type = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetAngle = TargetAngleSpin(type);
            // Adding −1800 degrees (five full turns) keeps the wheel's final orientation at
            // targetAngle and gives a long 7-second spin that slows with easeOutCirc. For example,
            // a targetAngle of 90 ends at −1710, which looks the same as 90.
            LeanTween.rotateZ(Wheel, targetAngle + (-1080 * 1 - 720), 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete(
            () =>
            {
                shine.SetActive(true);
                UpdateProgressionBar(type);
            });
        }
        /// <summary>
        /// Sets the gem sprite and shine sprite for the landed tier and shows the gem. After
        /// progressionUpdateDelayTime the win check runs. A type outside the four cases leaves the
        /// sprite unchanged and passes a null shine.
        /// </summary>
        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType)
        {
            int targetIndex = progressionIndex[(int)newEntryType];
            GameObject particleEffect = null;

            Sprite shineObj = null;
            switch (newEntryType)
            {
                case JackpotGameManagerV2.CollectableType.Grand:
                    particleEffect = collectableSprite.grandEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.grandSprite;
                    shineObj = collectableSprite.shineGrandSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Major:
                    particleEffect = collectableSprite.majorEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.majorSprite;
                    shineObj = collectableSprite.shineMajorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Minor:
                    particleEffect = collectableSprite.minorEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.minorSprite;
                    shineObj = collectableSprite.shineMinorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:
                    particleEffect = collectableSprite.miniEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.miniSprite;
                    shineObj = collectableSprite.shineMiniSprite;
                    break;
                default:
                    break;
            }
            PlayParticleEffect(particleEffect, targetObject);
            GemAppearAnimation(targetObject, shineObj);
            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                CheckJackpotWin();
            });
        }
        protected override void CheckJackpotWin()
        {
            // Display result.
            if (jackpotHandler.isWin() == false)
            {
                // Re-enabling the button here is what allows another spin after a non-winning
                // result.
                SpinButton.GetComponent<Button>().interactable = true;  
            }
            base.CheckJackpotWin();
        }
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.GetComponent<Animator>().Play("Show");
        }
        /// <summary>
        /// This override ignores the particle object and only activates the parent, which is
        /// targetObject here.
        /// </summary>
        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            parentGameObject.SetActive(true);
        }
        /// <summary>
        /// The voice line follows the jackpotType field (0 grand, 1 major, 2 minor, 3 mini), not
        /// the type just landed. With skipAnimation the gem shows at full alpha and 0 is returned.
        /// Otherwise alpha pulses between 0 and 1 over 1 s in ping-pong loops, the sprite is
        /// replaced at once by the shine sprite, and 1.5 s is returned as the wait time.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            switch (jackpotType)
            {
                case 0:
                    room6100AudioManager.PlaySfx(room6100AudioManager.grandVO);
                    break;
                case 1:
                    room6100AudioManager.PlaySfx(room6100AudioManager.majorVO);
                    break;
                case 2:
                    room6100AudioManager.PlaySfx(room6100AudioManager.minorVO);
                    break;
                case 3:
                    room6100AudioManager.PlaySfx(room6100AudioManager.miniVO);
                    break;
                default:
                    break;
            }
            float waitTime = 0f;
            if (skipAnimation)
            {
                gem.GetComponent<Image>().color = new Color(
                        1f,
                        1f,
                        1f,
                        1f);
                return waitTime;
            }
            if (gem.transform.childCount < 0)
            {
                waitTime = 1.5f;
                return waitTime;
            }
            LeanTween.value(gem, 0f, 1f, 1f).setOnUpdate((float f) =>
            {
                gem.GetComponent<Image>().color = new Color(
                        1f,
                        1f,
                        1f,
                        f);
            }).setLoopPingPong(3);
            gem.transform.GetComponent<Image>().sprite = shine;

            waitTime = 1.5f;
            return waitTime;
        }
        /// <summary>
        /// Sets the alpha of targetObject's Image, keeping the tint white.
        /// </summary>
        protected virtual void TargetObjectAlhpa(float value)
        {
            targetObject.GetComponent<Image>().color = new Color(
                1f,
                1f,
                1f,
                value);
        }
    }
}
