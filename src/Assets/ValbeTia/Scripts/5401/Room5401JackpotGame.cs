/*
 * Runs a single-pick jackpot game that reveals every other tile, and it follows the same click,
 * reveal and reset flow as the 5400 room. A click hides the tile, plays the Clicked effect, and
 * CollectableRespond at once draws a type and shows that collectable. RevealOtherCollectable then
 * visits each unclicked tile in order, drawing a type for each, greying it and fading its
 * collectable in. Awake resets the entrance transition animator, and the help page comes from
 * Room5401_HelpManager; there are no category labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

// room5401 is same as Room5400, in view of the future design, i seperted this two rooms. 
namespace ValbeTia.SlotMachine.Game
{
    public class Room5401JackpotGame : PickOneJackpotGame
    {
        public GameObject jpEnterTransition;
        protected override void Awake()
        {
            // The Idle reset runs only when the animator is active and enabled, and before
            // base.Awake.
            if (jpEnterTransition.GetComponent<Animator>().isActiveAndEnabled)
                jpEnterTransition.GetComponent<Animator>().Play("Idle");

            base.Awake();
        }

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // The help page is shown after the base prepares the board.
            Room5401_HelpManager.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // A single pick: the first click sets disableClick, so later clicks return here.
            if (disableClick)
                return;

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            selection[index].clickable.SetActive(false);

            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            // CollectableRespond makes the first draw for the picked tile, and
            // RevealOtherCollectable makes the remaining draws in tile order.
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);


            // The reveal coroutine is started before CheckJackpotWin runs.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());

            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            // The reveal waits unselectRevealDelay before the first tile.
            yield return new WaitForSeconds(unselectRevealDelay);

            for (int i = 0; i < selection.Length; i++)
            {
                // Only unclicked tiles get a draw, a greyed look and a pause of
                // unselectRevealInterval.
                if (!selection[i].hasClicked)
                {
                    JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                    if (selection[i].collectable != null)
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

                    ClickableRespond_UnSelect(selection[i].clickable);

                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect(selection[i].collectable);

                    if (selection[i].effect != null)
                        EffectRespond_UnSelect(selection[i].effect);

                    if (unselectRevealSfx != null)
                        audioManager.PlaySfx(unselectRevealSfx);
                    yield return new WaitForSeconds(unselectRevealInterval);
                }
            }
        }

        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null) selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);

                    if (selection[i].effect.GetComponent<Animator>().isActiveAndEnabled)
                        selection[i].effect.GetComponent<Animator>().Play("Idle");
                }

                // Colors return to white to undo the greying applied by the unselect reveal.
                selection[i].hasClicked = false;

                //for room5400 add color
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                if (selection[i].collectable != null)
                {
                    selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                    selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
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

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The draw happens at click time, and the sprite goes on the CollectableText child
            // rather than the collectable's own image.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            collectable.SetActive(true);
            collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Unpicked tiles are tinted from white to gray.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image collectableImage = collectable.GetComponent<Image>();

            // The base image starts grey at alpha 0 so that TweenAlpha can bring it in, while the
            // text and glow are set grey and fully opaque at once.
            collectableImage.color = new Color(0.5f, 0.5f, 0.5f, 0);
            collectable.transform.Find("CollectableText").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);//change for r5401
            collectable.transform.Find("text_glow").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);//change for r5401

            CommonFunction.TweenAlpha(collectableImage, 0, 1, 1);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Locales other than EN and CN keep the current sprite set and leave the language
            // objects unchanged.
            switch (data.localeCode)
            {
                case LocaleCode.EN: collectableSprite = englishCollectableSprite; break;
                case LocaleCode.CN: collectableSprite = chineseCollectableSprite; break;
            }

            if (languageGameObject != null)
            {
                // For EN or CN each pair is toggled so only the matching language object stays
                // active.
                foreach (JackpotGameManagerV2.LanguageGameObject languageGO in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            {
                                languageGO.chineseGO.SetActive(false);
                                languageGO.englishGO.SetActive(true);
                                break;
                            }
                        case LocaleCode.CN:
                            {

                                languageGO.englishGO.SetActive(false);
                                languageGO.chineseGO.SetActive(true);
                                break;
                            }
                    }
                }
            }
        }
    }
}
