/*
 * Adds sound effects and animator timing to the jackpot wheel flow of the WheelOfFortune base. A
 * spin starts the spin sound and a coroutine that lowers wheel speed and then sets the Counterloop
 * flag. CheckJackpotWin later clears that flag and restores normal speed for the next spin.
 * Collected items get a sound and a pop-in scale animation that ends in ShineEffect. A jackpot win
 * is handed to JackpotWinAnimationRoom1400, whose exit callback closes the jackpot screens.
 */
using System.Collections;
using ValbeTia.SlotMachine.Component;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1400JackpotGame : WheelOfFortune
    {
        public Animator WheelAnimator;

        [Header("SoundSFX")]
        public AudioClip wheelSpinSFx;

        public AudioClip wheelResultSFx;

        public AudioClip collectSFx;

        protected override void WheelSpinAnimation()
        {
            base.WheelSpinAnimation();
            // The coroutine runs alongside the base spin logic and does not wait for it to finish.
            StartCoroutine(ControlWheelAnimation());

            if (wheelSpinSFx != null)
            {
                audioManager.PlaySfx(wheelSpinSFx);
            }
        }

        protected override void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            base.PlayParticleEffect(particleObjInstantiate, parentGameObject);
            // The result sound plays 0.5 s after the particles start, and the delayed call is tied
            // to this gameObject.
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                if (wheelResultSFx)
                {
                    audioManager.PlaySfx(wheelResultSFx);
                }
            });
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before the animation is activated. On exit it hides
            // the jackpot game and its background, returns audio to its default state and passes
            // the jackpot amount to the total win text.
            jackpotAnimation.GetComponent<JackpotWinAnimationRoom1400>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            });
            jackpotAnimation.GetComponent<JackpotWinAnimationRoom1400>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        protected virtual IEnumerator ControlWheelAnimation()
        {
            if (WheelAnimator != null)
            {
                WheelAnimator.Play("WheelMoving");
                // The wheel runs at normal speed for 5 s, then at half speed for 1 s, so
                // Counterloop is set about 6 s after the spin starts.
                yield return new WaitForSeconds(5f);
                WheelAnimator.speed = 0.5f;
                yield return new WaitForSeconds(1f);
                WheelAnimator.SetBool("Counterloop", true);
            }
        }

        protected override void CheckJackpotWin()
        {
            base.CheckJackpotWin();
            // Undoes the speed and flag set by ControlWheelAnimation, so the next spin starts at
            // speed 1 without Counterloop.
            WheelAnimator.SetBool("Counterloop", false);
            WheelAnimator.speed = 1f;
        }
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            base.ShowCollectableAtProgressionBar(collectable);

            if (collectSFx != null)
            {
                audioManager.PlaySfx(collectSFx);
            }

            StartCoroutine(ProgressBarAnimation(collectable));
        }

        protected virtual IEnumerator ProgressBarAnimation(GameObject obj)
        {
            // The object grows from zero to 1.3 over 1 s and then settles to 1.1 over 0.5 s. Each
            // wait matches its tween's duration, so the steps run one after another.
            obj.transform.localScale = new Vector3(0f, 0f, 0f);

            if (obj.transform.childCount > 0)
            {
                obj.transform.GetChild(0).GetComponent<Image>().color = new Color(255f, 255f, 255f, 1f);
            }

            LeanTween.scale(obj, new Vector3(1.3f, 1.3f, 1f), 1f);
            yield return new WaitForSeconds(1f);

            LeanTween.scale(obj, new Vector3(1.1f, 1.1f, 1f), 0.5f);
            yield return new WaitForSeconds(0.5f);

            // The first child's image is shown only during the pop and is made transparent once
            // the scaling ends.
            if (obj.transform.childCount > 0)
            {
                obj.transform.GetChild(0).GetComponent<Image>().color = new Color(255f, 255f, 255f, 0f);
            }

            // The shine starts only after the full 1.5 s scale sequence.
            ShineEffect(obj);
        }
    }
}
