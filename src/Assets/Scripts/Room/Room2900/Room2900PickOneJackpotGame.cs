/*
 * Adapts the pick-one jackpot game for this room by overriding how slots are reset and how each
 * one is revealed. Picking a slot hides its cover, then fades and scales in the collectable after
 * a delay. RevealOtherCollectable then walks the unpicked slots, draws a collectable type per
 * slot, sets its sprite, dims the cover and fades in a smaller grey collectable.
 * ResetSelectionObject puts back the active states, scale and colour that these tweens change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2900PickOneJackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Runs the base preparation first with the same defaults (12 slots, 3 clicks), then calls
        /// HelpManagerV1's Show with 7 and true.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV1.GetInstance().Show(7, true);
        }
        /// <summary>
        /// Scale goes back to one because the unselected reveal shrinks collectables to 0.7 and the
        /// picked reveal tweens them.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++) {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;
                if (selection[i].clickable.GetComponent<Image>() != null) {
                    Color color = selection[i].clickable.GetComponent<Image>().color;
                    color.a = selection[i].defaultClickableAlpha;
                    selection[i].clickable.GetComponent<Image>().color = color;
                }
                selection[i].collectable.transform.localScale = Vector3.one;
                // The cover ends as opaque white, which undoes the grey tint left by
                // ClickableRespond_UnSelect.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }
        }
        /// <summary>
        /// Clicked slots are skipped with no wait, so the total time is unselectRevealDelay plus
        /// one unselectRevealInterval per unpicked slot.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);
            if(unselectRevealSfx != null)
                audioManager.PlaySfx(unselectRevealSfx);
            for (int i = 0; i < selection.Length; i++) {
                if (!selection[i].hasClicked) {
                    // One draw is made per unpicked slot, in slot order, and the result is cast to
                    // the collectable enum to choose the sprite.
                    JackpotGameManagerV2.CollectableType collect = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                    if(selection[i].collectable != null)
                        selection[i].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collect);
                    ClickableRespond_UnSelect(selection[i].clickable);
                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect(selection[i].collectable);
                    if (selection[i].effect != null)
                        EffectRespond_UnSelect(selection[i].effect);
                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }
        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }
        /// <summary>
        /// The collectable starts fully transparent at native sprite size. After 1.5 seconds it
        /// fades in over 0.5 seconds while its scale grows from zero to its current scale, with an
        /// easeOutBack overshoot.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().SetNativeSize();
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            LeanTween.delayedCall(gameObject, 1.5f, () => //extra time to wait for the other reveal
            {
                CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0f, 1f, 0.5f);
                // This is read inside the delayed call, so the target is whatever scale the
                // transform holds when the 1.5 seconds end.
                Vector3 defaultScale = collectable.transform.localScale;
                LeanTween.value(this.gameObject, 0, 1, 1).setOnUpdate((float value) =>
                {
                    collectable.transform.localScale = value * defaultScale;
                }).setEase(LeanTweenType.easeOutBack);
            });
        }

        /// <summary>
        /// Over one second the RGB goes from 1 to 0.5 and alpha from 1 to about 0.67. For example,
        /// at value 0.6 the colour is (0.7, 0.7, 0.7, 0.8).
        /// </summary>
        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            Image image = clickable.GetComponent<Image>();
            LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float value) =>
            {
                image.color = new Color(1 - value / 2, 1 - value / 2, 1 - value / 2, 1 - value / 3);
            });
        }
        /// <summary>
        /// The collectable is shown at 0.7 scale in half grey, and its alpha rises from 0 to 1 over
        /// one second.
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.transform.localScale = Vector3.one * 0.7f;
            collectable.GetComponent<Image>().SetNativeSize();
            collectable.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0);
            LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float value) =>
            {
                collectable.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, value);
            });
        }
    }
}
