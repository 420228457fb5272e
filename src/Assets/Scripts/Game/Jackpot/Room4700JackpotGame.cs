/*
 * Runs a pick-one jackpot round in which the player clicks a single tile. The click marks the
 * tile, strips its listeners, blocks further clicks, hides its clickable and shows its effect. One
 * second later it enables the Chinese and English category objects for the current jackpotType. It
 * then starts the reveal coroutine, which here only waits, and runs the win check. A reset
 * restores every tile and hides all category objects, and a language change swaps the collectable
 * sprite set and toggles paired English and Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4700JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Indexed by jackpotType 0 to 3. Reset walks enCategories' length, so cnCategories needs
        /// at least as many entries.
        /// </summary>
        public GameObject[] cnCategories;
        public GameObject[] enCategories;
        #region Input

        protected override void PrepareJackpotGame(int jackpotType, int size = JackpotGameManagerV2.SELECTION_SIZE, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(HelpManagerV3.Type.JackpotV2, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // disableClick is set below, before any effects run, so only the first click is
            // handled.
            if (disableClick)
                return;

            selection[index].hasClicked = true;
            // Removing the listeners stops this tile's button from firing the response again.
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;
            selection[index].clickable.SetActive(false);

            // clickable effect
            ClickableRespond(selection[index].clickable);

            // random effects
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);
            // collectable
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            // The handle is kept in revealOtherResultCo. The coroutine here only waits, so no
            // other tiles are revealed.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            // win condition
            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            // Waits unselectRevealInterval seconds and reveals nothing.
            yield return new WaitForSeconds(unselectRevealInterval);
        }

        #endregion

        #region Helper Methods
        protected override void ResetSelectionObject()
        {
            // Each tile gets its clickable shown and white, its collectable and effect hidden and
            // hasClicked cleared. The white tint undoes the gray from ClickableRespond_UnSelect.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);

                selection[i].hasClicked = false;
                Debug.Log("Do we have image component? " + (selection[i].clickable.GetComponent<Image>() != null));
                // Every clickable needs an Image component; the log above reports whether one is
                // present.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }

            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }
        #endregion

        #region Helpers
        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The categories appear after a one-second delay, and a jackpotType outside 0 to 3
            // shows none. Example: jackpotType 2 enables cnCategories[2] and enCategories[2].
            CommonFunction.DelayCall(this, 1, () =>
            {

                if (jackpotType == 0)
                {
                    cnCategories[0].SetActive(true);
                    enCategories[0].SetActive(true);
                }
                else if (jackpotType == 1)
                {
                    cnCategories[1].SetActive(true);
                    enCategories[1].SetActive(true);
                }
                else if (jackpotType == 2)
                {
                    cnCategories[2].SetActive(true);
                    enCategories[2].SetActive(true);
                }
                else if (jackpotType == 3)
                {
                    cnCategories[3].SetActive(true);
                    enCategories[3].SetActive(true);
                }
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Dims the unpicked clickable from white to gray over one second.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        /// <summary>
        /// Starts the unpicked collectable half-gray with zero alpha, then fades the alpha from 0
        /// to 1 over one second, so it appears dimmed.
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image CollectableImage = collectable.GetComponent<Image>();
            CollectableImage.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            CommonFunction.TweenAlpha(CollectableImage, 0, 1f, 1f);
        }

        /// <summary>
        /// Only EN and CN are handled, and any other locale leaves the sprites and objects
        /// unchanged. In each pair, the object to hide is switched off before the other is switched
        /// on.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            if (languageGameObject != null)
            {
                foreach (LanguageGameObject lgo in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            lgo.chineseGO.SetActive(false);
                            lgo.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            lgo.englishGO.SetActive(false);
                            lgo.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
