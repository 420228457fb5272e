/*
 * Runs a single-pick jackpot round in which the tapped tile draws its own collectable type from
 * the jackpot handler and shows it immediately with an Active animation. The first tap locks the
 * board, and a coroutine then draws and reveals each untouched tile greyed out, also hiding the
 * glow child under that tile's effect. ResetSelectionObject restores tiles, effects, glow children
 * and banner objects for the next round. ChangeLanguage sets which sprite set later draws are
 * shown with.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room6000JackpotGame : PickOneJackpotGame
    {
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Once one tile is picked, every later tap returns here, so each round takes exactly
            // one pick.
            if (disableClick)
                return;

            selection[index].hasClicked = true;

            selection[index].buttonComponent.onClick.RemoveAllListeners();

            disableClick = true;
            selection[index].clickable.SetActive(false);

            // The tapped tile makes the first draw of the round, before CheckJackpotWin; the other
            // tiles draw only after the coroutine's first wait.
            int pickedType = jackpotHandler.PickOneFromTheGame();
            var type = (JackpotGameManagerV2.CollectableType)pickedType;

            if (selection[index].collectable != null)
                selection[index].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(type);

            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);

            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        /// <summary>
        /// Picked tiles are skipped without a pause; each unpicked tile gets its own draw in index
        /// order and a pause afterwards. With 12 tiles and one picked, 11 tiles are revealed over
        /// unselectRevealDelay plus 11 times unselectRevealInterval.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);

            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    int pickedType = jackpotHandler.PickOneFromTheGame();
                    var type = (JackpotGameManagerV2.CollectableType)pickedType;

                    if (selection[i].collectable != null)
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(type);

                    ClickableRespond_UnSelect(selection[i].clickable);

                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect(selection[i].collectable);
                    if (selection[i].effect != null)
                        EffectRespond_UnSelect(selection[i].effect);

                    if (unselectRevealSfx != null)
                        audioManager.PlaySfx(unselectRevealSfx);

                    // Each unpicked tile must have an effect with a text_glow child for this step;
                    // ResetSelectionObject switches that child back on.
                    selection[i].effect.transform.Find("text_glow").gameObject.SetActive(false);

                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        /// <summary>
        /// Returns every tile to its unpicked state, replacing the grey left by the unselect
        /// responses with white; clearing hasClicked lets the reveal loop treat all tiles as
        /// unpicked again.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }

                if (selection[i].effect != null)
                {
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;

                // reset color
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                if (selection[i].collectable != null)
                {
                    selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                    selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
                }

                // Turns back on the glow child that the reveal coroutine hid, so every tile here
                // needs an effect with a text_glow child.
                selection[i].effect.transform.Find("text_glow").gameObject.SetActive(true);
            }

            // The loop is bounded by enCategories.Length but also indexes cnCategories, so
            // cnCategories must hold at least as many entries.
            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);// index for clickable, collectable and effect game object.
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }

        /// <summary>
        /// The sprite for this collectable is already set in OnClickSelectionRespond, so it is
        /// shown at once and its animator plays Active.
        /// </summary>
        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Animator>().Play("Active");
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1f, 0f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        /// <summary>
        /// Text and glow appear at once at half brightness (0.5 per channel, fully opaque), while
        /// the background starts at the same grey with alpha 0 and is tweened from 0 to 1.
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image image = collectable.GetComponent<Image>();
            image.color = new Color(0.5f, 0.5f, 0.5f, 0f);
            collectable.transform.Find("CollectableText").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            collectable.transform.Find("text_glow").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);

            CommonFunction.TweenAlpha(image, 0f, 1f, 1f, 0f);
        }

        /// <summary>
        /// Only EN and CN change anything; any other locale keeps the current sprite set and leaves
        /// the language objects as they are.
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
                foreach (var lgo in languageGameObject)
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
    }
}
