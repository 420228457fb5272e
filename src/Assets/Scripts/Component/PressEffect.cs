/*
 * Gives a button a brief press feedback: its scale shrinks by 0.1 on each axis and a LeanTween
 * delayed call restores the scale captured at Start 0.01 s later. BlockClick also plays the
 * start-spin sound through GameAudioManager when one exists.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Component {
    public class PressEffect : MonoBehaviour
    {

        Vector3 defaultSize;
        int tweenScale;
        GameAudioManager audioManager;

        void Start () {
            // Captured once at Start; every press returns the object to this scale.
            defaultSize = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        public void OnClickEffect () {
            ResetDefault ();
            transform.localScale = new Vector3 (transform.localScale.x - 0.1f, transform.localScale.y - 0.1f, transform.localScale.z - 0.1f);
            tweenScale = LeanTween.delayedCall(gameObject, 0.01f, ()=> {
                transform.localScale = defaultSize;
            }).id;
        }

        public void BlockClick () {
            ResetDefault();
            if( audioManager != null)
                audioManager.UIButtonSfx(audioManager.clip.startSpinSfx);

            transform.localScale = new Vector3 (transform.localScale.x - 0.1f, transform.localScale.y - 0.1f, transform.localScale.z - 0.1f);
            tweenScale = LeanTween.delayedCall(gameObject, 0.01f, ()=> {
                transform.localScale = defaultSize;
            }).id;
        }

        private void ResetDefault () {
            // Cancels any pending restore and resets the scale before shrinking, so rapid presses
            // don't compound: a scale of 1 stays at 0.9 instead of reaching 0.8.
            LeanTween.cancel (tweenScale);
            transform.localScale = defaultSize;
        }
         
    }
}
