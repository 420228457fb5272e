/*
 * Adds this room's sounds, screen-ratio layout and win presentation to the WheelOfFortune jackpot
 * game. Most overrides call the base behaviour first and then add a sound or animation, often
 * after a delay. A jackpot win is handed to a Room1600JackpotWinAnimation, whose exit callback
 * returns the machine from jackpot mode to normal mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System;
using ValbeTia.SlotMachine.Controller;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1600JackpotGame : WheelOfFortune
    {
        public GameObject characters;

        [Header("SoundSFX")]
        public AudioClip wheelSpinSFx;
        public AudioClip wheelResultSFx;
        public AudioClip collectSFx;

        /// <summary>
        /// Both aspect ratios are rounded to two decimals before they are compared. A 4:3 screen
        /// (1.3333 becomes 1.33) is not wider than the 4:3 limit of 1.33, so the characters are
        /// hidden. A 16:9 screen (1.78) keeps them. The game is then placed at z = -280.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            if (RoundUpRatio(Camera.main.aspect) <= RoundUpRatio((float)(4f / 3f)))
            {
                characters.SetActive(false);
            }

            transform.localPosition = new Vector3(0f, 0f, -2.8f * 100f);
        }

        /// <summary>
        /// Rounds to hundredths, e.g. 1.7777 × 100 = 177.77, which rounds to 178 and gives 1.78.
        /// </summary>
        float RoundUpRatio(float ratio)
        {
            return Mathf.Round(ratio * 100f) / 100f;
        }

        protected override void WheelSpinAnimation()
        {
            base.WheelSpinAnimation();

            if (wheelSpinSFx != null)
            {
                audioManager.PlaySfx(wheelSpinSFx, null, false);
            }
        }

        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            base.PlayParticleEffect(particleObjInstantiate, parentGameObject);

            // The result sound plays 0.5 s after the particle effect. The delay is bound to this
            // gameObject.
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                if (wheelResultSFx)
                {
                    audioManager.PlaySfx(wheelResultSFx, null, false);
                }
            });
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before the animation starts, so it is already in
            // place when the win animation ends. It hides the jackpot objects, restores the
            // default audio, adds the win to the total-win display and switches the mode from
            // JACKPOT to NORMAL.
            jackpotAnimation.GetComponent<Room1600JackpotWinAnimation>().SetCallBackOnExit(delegate
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });

            jackpotAnimation.GetComponent<Room1600JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The collectable must have a parent, because the opening animation plays on the
            // parent's Animator.
            var anim = collectable.transform.parent.gameObject.GetComponent<Animator>();
            
            if (anim != null)
            {
                anim.Play("progressopening");
            }
            
            if (collectSFx != null)
            {
                audioManager.PlaySfx(collectSFx, null, false);
            }

            // The opening animation and the sound start at once. The base handling and the
            // progresseffect animation run only after ProgressBarAnimation's 0.5 s wait.
            StartCoroutine(ProgressBarAnimation(collectable,
                () =>
                {
                    base.ShowCollectableAtProgressionBar(collectable);
                    collectable.GetComponent<Animator>().Play("progresseffect");
                }));
        }

        /// <summary>
        /// Waits 0.5 s and then runs the callback. Because it is virtual, a subclass can change the
        /// wait.
        /// </summary>
        protected virtual IEnumerator ProgressBarAnimation(GameObject obj, Action oncomplete)
        {
            yield return new WaitForSeconds(0.5f);
            oncomplete();
        }


        protected override float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            // A gem with fewer than two children is left unchanged, but the method still reports
            // the same 1.5 s duration.
            if (gem.transform.childCount < 2)
            { 
                return 1.5f; 
            }

            gem.SetActive(true);
            gem.GetComponent<Animator>().Play("progresseffect");
            // Child 1 copies the gem's own sprite and child 0 shows the shine sprite. The gem is
            // hidden 2.8 s later, which is after the 1.5 s the method returns.
            gem.transform.GetChild(1).GetComponent<Image>().sprite = gem.transform.GetComponent<Image>().sprite;
            gem.transform.GetChild(0).GetComponent<Image>().sprite = shine;

            LeanTween.delayedCall(gameObject, 2.8f, () =>
            {
                gem.SetActive(false);
            });

            return 1.5f;
        }


    }
}
