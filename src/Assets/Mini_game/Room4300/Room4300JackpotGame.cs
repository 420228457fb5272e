/*
 * Implements a single-pick jackpot screen on top of PickOneJackpotGame. The first tap locks input,
 * hides that tile's cover and shows its effect; one second later it lights the Chinese and English
 * labels that match the current jackpot type. The same tap starts a coroutine that fills every
 * unpicked tile with a collectable type drawn from jackpotHandler and fades it in, and then asks
 * the base class to check the win. ResetSelectionObject undoes these visual changes, and
 * ChangeLanguage swaps the collectable sprite set and the localized objects.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4300JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Paired label objects indexed by jackpot level: 0 mini, 1 minor, 2 major, 3 grand. Both
        /// arrays need four entries for CollectableRespond, and cnCategories needs at least as many
        /// entries as enCategories for the reset loop.
        /// </summary>
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        /// <summary>
        /// Runs the base preparation with the given size and click count, then shows the jackpot
        /// page of the help manager.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show((int)HelpMenuType.JACKPOT, true);
        }

        /// <summary>
        /// A single pick ends input: disableClick is set before any visuals, so a second tap is
        /// dropped. The reveal coroutine is kept in revealOtherResultCo, and the effect and
        /// collectable steps are skipped for tiles that lack those objects.
        /// </summary>
        protected override void OnClickSelectionRespond(int index)
        {
            if (disableClick) { return; }
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            disableClick = true;

            ClickableRespond(selection[index].clickable);
            if (selection[index].effect != null) EffectRespond(selection[index].effect);
            if (selection[index].collectable != null) CollectableRespond(selection[index].collectable);
            if (onClickClickableSfx != null) audioManager.PlaySfx(onClickClickableSfx);

            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            CheckJackpotWin();
        }

        /// <summary>
        /// After unselectRevealDelay, each unpicked tile draws a collectable type from
        /// jackpotHandler.PickOneFromTheGame and gets the matching sprite. Its cover is then grayed
        /// and its collectable faded in, followed by a wait of unselectRevealInterval; picked tiles
        /// add no wait.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);
            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                    if (selection[i].collectable != null) selection[i].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

                    ClickableRespond_UnSelect(selection[i].clickable);
                    if (selection[i].collectable != null) CollectableRespond_UnSelect(selection[i].collectable);
                    if (selection[i].effect != null) EffectRespond_UnSelect(selection[i].effect);
                    if (unselectRevealSfx != null) audioManager.PlaySfx(unselectRevealSfx);
                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        /// <summary>
        /// Restores every tile to its covered, white, unpicked state with collectable and effect
        /// hidden, and hides all category labels.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null) selection[i].collectable.SetActive(false);
                if (selection[i].effect != null) selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }

            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }

        /// <summary>
        /// Passes child indices 1, 3 and 2 to the base SetupSelection, so tiles in this room must
        /// follow that child layout.
        /// </summary>
        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 3, 2);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        /// <summary>
        /// Delays the label reveal by 1 s through CommonFunction.DelayCall; jackpot types other
        /// than the four listed show no label.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            CommonFunction.DelayCall(this, 1.0f, () =>
            {
                if (jackpotType == JackpotType.MINI_JACKPOT)
                {
                    cnCategories[0].SetActive(true);
                    enCategories[0].SetActive(true);
                }
                else if (jackpotType == JackpotType.MINOR_JACKPOT)
                {
                    cnCategories[1].SetActive(true);
                    enCategories[1].SetActive(true);
                }
                else if (jackpotType == JackpotType.MAJOR_JACKPOT)
                {
                    cnCategories[2].SetActive(true);
                    enCategories[2].SetActive(true);
                }
                else if (jackpotType == JackpotType.GRAND_JACKPOT)
                {
                    cnCategories[3].SetActive(true);
                    enCategories[3].SetActive(true);
                }
            });
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Tweens the unpicked cover from white to gray over 1 s rather than hiding it.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1.0f, 0.0f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        /// <summary>
        /// Starts the collectable half-gray and fully transparent, then has
        /// CommonFunction.TweenAlpha take its alpha from 0 to 1 over 1 s.
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image img = collectable.GetComponent<Image>();
            img.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            CommonFunction.TweenAlpha(img, 0, 1, 1.0f, 0.0f);
        }

        /// <summary>
        /// Only EN and CN are handled; any other locale code leaves the current sprite set and
        /// object states unchanged. For each LanguageGameObject, the other language's object is
        /// hidden before the chosen one is shown.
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
                foreach (JackpotGameManagerV2.LanguageGameObject obj in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            obj.chineseGO.SetActive(false);
                            obj.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            obj.englishGO.SetActive(false);
                            obj.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
