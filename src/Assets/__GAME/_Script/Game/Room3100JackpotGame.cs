/*
 * Runs a wheel jackpot mini-game. Each spin asks jackpotHandler for a collectable type, rotates
 * the wheel to that type's angle with five extra turns, then adds a gem to that type's row on the
 * progression bar. progressionIndex holds, per type, how many slots are already filled; it picks
 * the next slot and is incremented after the slot's Show animation plays. The win check then
 * either re-enables spinning or passes to the base class. Particle and gem animations are reduced
 * to re-toggling the target object.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game {
    public class Room3100JackpotGame : WheelOfFortune {
        [Header("3100")]
        public GameObject wheelGlow;
        public GameObject shineObject;
        public AudioClip spinSound;
        
        /// <summary>
        /// After the base set-up, help page 5 is shown as the game's instructions.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3) {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            //set instruction visible
            HelpManagerV1.GetInstance().Show(5);

        }

        /// <summary>
        /// Restores the idle look (shine on, glow, target and highlight off) before the base reset
        /// runs.
        /// </summary>
        protected override void ResetGame() {
            shineObject.SetActive(true);
            wheelGlow.SetActive(false);
            targetObject.SetActive(false);
            highlightObject.SetActive(false);
            base.ResetGame();
        }

        /// <summary>
        /// Every slot in all four rows must carry an Animator; each one is sent back to its "Idle"
        /// state.
        /// </summary>
        protected override void ResetProgressionBar() {
            for (int i = 0; i < progressionBar.grandProgressObject.Length; i++) {
                progressionBar.grandProgressObject[i].GetComponent<Animator>().Play("Idle");
            }
            for (int i = 0; i < progressionBar.majorProgressObject.Length; i++) {
                progressionBar.majorProgressObject[i].GetComponent<Animator>().Play("Idle");
            }
            for (int i = 0; i < progressionBar.minorProgressObject.Length; i++) {
                progressionBar.minorProgressObject[i].GetComponent<Animator>().Play("Idle");
            }
            for (int i = 0; i < progressionBar.miniProgressObject.Length; i++) {
                progressionBar.miniProgressObject[i].GetComponent<Animator>().Play("Idle");
            }
        }

        protected override void WheelSpinAnimation() {
            GameAudioManager.instance.PlaySfx(spinSound);
            // The spin button stays disabled until CheckJackpotWin finds no win.
            SpinButton.GetComponent<Button>().interactable = false;
            shineObject.SetActive(false);
            wheelGlow.SetActive(true);
            highlightObject.SetActive(false);

            // The handler returns an int that is cast to the collectable enum; it also decides the
            // wheel angle below.
            JackpotGameManagerV2.CollectableType jackpotType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            int rotYAngle = TargetAngleSpin(jackpotType); //Target angle

            // 1800 degrees is five full turns, so the wheel ends facing the target angle: a target
            // of 90 tweens to -1710, the same orientation as 90. easeOutCirc slows it down over
            // the 7 seconds.
            LeanTween.rotateZ(Wheel, rotYAngle - 1800, 7f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
            {
                wheelGlow.SetActive(false);
                highlightObject.SetActive(true);
                UpdateProgressionBar(jackpotType);
            });
        }

        protected override void UpdateProgressionBar(JackpotGameManagerV2.CollectableType newEntryType) {
            // The per-type count is the index of the next empty slot: with two Major gems already
            // collected, the third Major slot is used. The count must stay below that row's
            // length.
            int index = progressionIndex[(int)newEntryType];
            GameObject progressionGO = null;
            GameObject effectGO = null;
            GameObject targetParticle = null;
            Sprite tgtShinePic = null;

            switch (newEntryType) {
                case JackpotGameManagerV2.CollectableType.Grand:
                    progressionGO = progressionBar.grandProgressObject[index];
                    effectGO = progressionBar.grandEffect;
                    targetParticle = collectableSprite.grandEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.grandSprite;
                    tgtShinePic = collectableSprite.shineGrandSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Major:
                    progressionGO = progressionBar.majorProgressObject[index];
                    effectGO = progressionBar.majorEffect;
                    targetParticle = collectableSprite.majorEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.majorSprite;
                    tgtShinePic = collectableSprite.shineMajorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Minor:
                    progressionGO = progressionBar.minorProgressObject[index];
                    effectGO = progressionBar.minorEffect;
                    targetParticle = collectableSprite.minorEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.minorSprite;
                    tgtShinePic = collectableSprite.shineMinorSprite;
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:
                    progressionGO = progressionBar.miniProgressObject[index];
                    effectGO = progressionBar.miniEffect;
                    targetParticle = collectableSprite.miniEffect;
                    targetObject.GetComponent<Image>().sprite = collectableSprite.miniSprite;
                    tgtShinePic = collectableSprite.shineMiniSprite;
                    break;
            }
            // Play particle first before update the progression bar
            PlayParticleEffect(targetParticle, targetObject);
            GemAppearAnimation(targetObject, tgtShinePic);

            // The bar update waits progressionUpdateDelayTime, so the gem appears on the wheel
            // before it appears in the row.
            LeanTween.delayedCall(progressionUpdateDelayTime, () =>
            {
                ShowCollectableAtProgressionBar(progressionGO);

                // The effect is skipped when no slot was found for the type.
                if (progressionGO != null) {
                    ShowEffectAtProgressionBar(effectGO, progressionGO);
                }

                // The index is advanced only after the slot is shown, so the next gem of the same
                // type goes to the following slot; the win check comes last.
                progressionIndex[(int)newEntryType]++;
                CheckJackpotWin();
            });
        }

        /// <summary>
        /// Without a win, spinning and the shine are restored before the base check runs, which
        /// happens in both cases.
        /// </summary>
        protected override void CheckJackpotWin() {
            if (jackpotHandler.isWin() == false) {
                SpinButton.GetComponent<Button>().interactable = true;
                shineObject.SetActive(true);
            }

            base.CheckJackpotWin();
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable) {
            collectable.GetComponent<Animator>().Play("Show");
        }

        /// <summary>
        /// Both parameters are ignored. Turning the target off and on makes Unity run its
        /// components' OnDisable and OnEnable again, which replays whatever they start on enable.
        /// </summary>
        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject) {
            targetObject.SetActive(false);
            targetObject.SetActive(true);
        }

        /// <summary>
        /// Returns no duration and does nothing else, so callers get no extra wait for a gem
        /// animation.
        /// </summary>
        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false) {
            return 0f;
        }
    }
}
