/*
 * Runs a pick-style jackpot game whose tiles each hold a clickable cover, a collectable prize
 * image and an effect object, layered over the base game's selection and click handling.
 * SetupSelection builds the selection array and then caches the default collectable scale and each
 * collectable's first child, which ResetSelectionObject and the reveal paths rely on. Picked tiles
 * play the unicorn animation, fade in at full scale and light their child after one second.
 * Unpicked tiles are shown grayed at 70% scale. ChangeLanguage swaps each collectable's sprite for
 * the matching tier in the locale's sprite set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3300JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Played with the "Animate" state each time a cover is clicked.
        /// </summary>
        public Animator unicornAnimator;
        /// <summary>
        /// Taken from the first tile only, so every collectable is assumed to share this scale; the
        /// picked and unpicked reveals both scale from it.
        /// </summary>
        private Vector3 collectableDefaultScale;

        /// <summary>
        /// First child of each tile's collectable, indexed like selection; ResetSelectionObject
        /// hides these, so it depends on SetupSelection having filled the array.
        /// </summary>
        private GameObject[] collectableEffect;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Base preparation runs first, then the help manager singleton is asked to show its
            // panel.
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV1
                .GetInstance()
                .Show(5, true);
        }

        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            base.SetupSelection(clickableIndex, collectableIndex, effectIndex);
            // Read after base setup because selection is filled by the base call.
            collectableDefaultScale = selection[0].collectable.transform.localScale;
            collectableEffect = new GameObject[selection.Length];
            for (int i = 0; i < collectableEffect.Length; i++)
            {
                collectableEffect[i] = selection[i].collectable.transform.GetChild(0).gameObject;
            }
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;
                collectableEffect[i].SetActive(false);
                // Restores the cover's first child to white, undoing the white-to-gray tint that
                // ClickableRespond_UnSelect leaves on covers from the last round.
                selection[i].clickable.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Passes child positions 0, 2 and 1 for the clickable, collectable and effect of each
            // tile.
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            unicornAnimator.Play("Animate");
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The prize starts as fully transparent white at the default scale, then fades in;
            // this resets any gray tint or 0.7 scale left by an unpicked reveal.
            Image targetImage = collectable.GetComponent<Image>();
            targetImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            collectable.SetActive(true);
            collectable.transform.localScale = collectableDefaultScale;
            CommonFunction.TweenAlpha(targetImage, 0.0f, 1.0f, 1.0f, 1.0f);

            // The glow child (the one cached in collectableEffect) is turned on one second later,
            // after the fade-in has had time to run.
            CommonFunction.DelayCall(this, 1.0f, delegate
            {
                collectable.transform.GetChild(0).gameObject.SetActive(true);
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            clickable.SetActive(true);

            // Unpicked covers stay visible and are tinted from white to gray.
            CommonFunction.TweenColor(clickable.transform.GetChild(0).GetComponent<Image>(), Color.white, Color.gray, 1.0f, 0.0f);

        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            Image targetImage = collectable.GetComponent<Image>();
            // Starts gray and transparent, then fades to visible gray at 70% size; for example, a
            // default scale of (1, 1, 1) becomes (0.7, 0.7, 0.7).
            targetImage.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
            collectable.SetActive(true);
            collectable.transform.localScale = collectableDefaultScale * 0.7f;
            CommonFunction.TweenAlpha(targetImage, 0.0f, 1.0f, 1.0f, 0.0f);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Locales other than EN and CN leave the current sprite set in place, and the loop
            // below reapplies it.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            for (int i = 0; i < selection.Length; i++)
            {
                // Stops at the first tile without a collectable, so later tiles are not updated.
                if (selection[i].collectable == null)
                    break;

                Image image = selection[i].collectable.GetComponentInChildren<Image>();

                // The tier is found from the current sprite's name, so each replacement sprite
                // must keep its tier word in its name, or later language switches will not match
                // it.
                if (image.sprite.name.Contains("grand"))
                {
                    image.sprite = collectableSprite.grandSprite;
                }
                else if (image.sprite.name.Contains("major"))
                {
                    image.sprite = collectableSprite.majorSprite;
                }
                else if (image.sprite.name.Contains("minor"))
                {
                    image.sprite = collectableSprite.minorSprite;
                }
                else if (image.sprite.name.Contains("mini"))
                {
                    image.sprite = collectableSprite.miniSprite;
                }
                // Resizes the image to the new sprite, since sprites for different locales may
                // differ in size.
                image.SetNativeSize();
            }
        }

    }
} 
