/*
 * Customizes the presentation of a pick-one jackpot board. Preparing the game also calls Show(5,
 * true) on the help manager instance. A picked tile waits 1.1 s, then its clickable fades out over
 * 0.5 s while its collectable fades and scales in. Unpicked tiles skip the delay: they fade out
 * over 2 s while their collectables appear in dark grey. ResetSelectionObject undoes these tweens
 * so the board can be reused.
 */
using UnityEngine;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine.Game
{
    public class Room2400PickOneJackpotGame : PickOneJackpotGame
    {
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV1.GetInstance().Show(5,true);
        }
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
			{
				// Alpha is restored from defaultClickableAlpha because both respond methods tween
				// the CanvasGroup alpha down to 0. Every clickable must therefore carry a
				// CanvasGroup.
				selection[i].clickable.SetActive (true);
				if (selection[i].collectable != null)
					selection[i].collectable.SetActive (false);
				if (selection[i].effect != null)
					selection[i].effect.SetActive (false);
				selection [i].hasClicked = false;
				selection[i].clickable.GetComponent<CanvasGroup> ().alpha = selection [i].defaultClickableAlpha;
			}
        }
        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1,0,2);
        }
        protected override void ClickableRespond(GameObject clickable)
        {
            LeanTween.delayedCall(gameObject,1.1f,()=>{
                LeanTween.value(gameObject,1f,0f,0.5f).setOnUpdate((float value)=>{
                    clickable.GetComponent<CanvasGroup>().alpha = value;
                });
            });
        }
        protected override void CollectableRespond(GameObject collectable)
        {
            // The same 1.1 s delay as ClickableRespond makes the reveal start just as the picked
            // tile begins fading.
            LeanTween.delayedCall(gameObject,1.1f,()=>{
                // Scale is read when the delayed call runs, and the tween multiplies it by a value
                // going from 0 to 1. With easeOutBack it briefly overshoots defaultScale before
                // settling.
                Vector3 defaultScale = collectable.transform.localScale;
                collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(1,1,1,0);
                collectable.SetActive(true);
                collectable.GetComponent<UnityEngine.UI.Image>().TweenAlpha(0,1,0.5f);
                LeanTween.value(gameObject,0,1,1).setOnUpdate((float value)=>{
                    collectable.transform.localScale = value * defaultScale;
                }).setEase(LeanTweenType.easeOutBack);
            });
        }
        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            LeanTween.value(gameObject,1f,0f,2f).setOnUpdate((float value)=>{
                clickable.GetComponent<CanvasGroup>().alpha = value;
            });
        }
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(0.3f,0.3f,0.3f,0);
            LeanTween.value(gameObject,0,1,2).setOnUpdate((float value)=>{
                collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(0.3f,0.3f,0.3f,value);
            });
        }
    }
}
