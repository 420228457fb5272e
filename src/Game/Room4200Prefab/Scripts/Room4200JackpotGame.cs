/*
 * Runs one room's pick-one jackpot mini-game on top of PickOneJackpotGame. A click on a tile
 * blocks further clicks, hides the tile's cover, plays the avatar animation and the rainbow, and a
 * second later shows the category banners for the current jackpotType in both languages. It then
 * starts a coroutine that reveals every unclicked tile one at a time, greyed, with a type drawn
 * from jackpotHandler. ResetSelectionObject puts the tiles, banners, avatar and rainbow back to
 * their start state. ChangeLanguage swaps the collectable sprite set and the language-specific
 * objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4200JackpotGame : PickOneJackpotGame
    {
        /// <summary>
        /// Shown by EffectRespond and hidden again in ResetSelectionObject.
        /// </summary>
        public GameObject rainbow;
        public GameObject avatar;
        /// <summary>
        /// Indexed by jackpot type 0 to 3 in CollectableRespond. The reset loop walks
        /// enCategories.Length and uses the same index on cnCategories, so cnCategories needs at
        /// least as many entries.
        /// </summary>
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // After the base setup, opens help entry 7 through HelpManagerV3.
            HelpManagerV3.GetInstance().Show(7, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Only the first click gets through, because this method sets disableClick below.
            if (disableClick)
            {
                return;
            }

            //clear listener
            selection[index].hasClicked = true;
            // Removing the listeners keeps this button from firing again even after disableClick
            // is cleared.
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;
            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }

            //click clickable sfx
            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            // StartCoroutine runs only up to the first WaitForSeconds, so CheckJackpotWin runs
            // before any other tile is revealed.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            yield return new WaitForSeconds(unselectRevealDelay);
            {
                for (var i = 0; i < selection.Length; i++)
                {
                    if (selection[i].hasClicked == false)
                    {
                        // A type is drawn for each unclicked tile, even one with no collectable
                        // whose sprite is never set.
                        var availableCollectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
                        if (selection[i].collectable != null)
                        {
                            selection[i].collectable.GetComponent<Image>().sprite =
                                collectableSprite.GetSprite(availableCollectableType);
                        }

                        ClickableRespond_UnSelect(selection[i].clickable);

                        if (selection[i].collectable != null)
                        {
                            CollectableRespond_UnSelect(selection[i].collectable);
                        }

                        if (selection[i].effect != null)
                        {
                            EffectRespond_UnSelect(selection[i].effect);
                        }

                        //play flip sound
                        if (unselectRevealSfx != null)
                        {
                            audioManager.PlaySfx(unselectRevealSfx);
                        }

                        // The wait follows only revealed tiles. With 12 tiles and one clicked, the
                        // total is unselectRevealDelay plus 11 intervals.
                        yield return new WaitForSeconds(unselectRevealInterval);
                    }
                }
            }
        }


        protected override void ResetSelectionObject()
        {
            for (var i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }

                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;
                // Child 0 is the cover that ClickableRespond and ClickableRespond_UnSelect hide.
                // The colour reset undoes the grey tween.
                selection[i].clickable.transform.GetChild(0).gameObject.SetActive(true);
                selection[i].clickable.GetComponent<Image>().color = Color.white;
            }


            // Hides every banner that CollectableRespond may have turned on.
            for (var i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }

            // Puts the avatar back in Idle after the "AnimateAvatar" state started by
            // ClickableRespond.
            avatar.GetComponent<Animator>().Play("Idle");
            rainbow.SetActive(false);
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 1, 2);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            avatar.GetComponent<Animator>().Play("AnimateAvatar");
            clickable.transform.GetChild(0).gameObject.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            rainbow.SetActive(true);
            effect.SetActive(true);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // jackpotType is read when the delayed callback runs, not at the click. Any value
            // outside 0 to 3 shows no banner. For example, type 2 turns on cnCategories[2] and
            // enCategories[2].
            CommonFunction.DelayCall(this, 1f, () =>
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
            clickable.SetActive(true);
            clickable.transform.GetChild(0).gameObject.SetActive(false);
            // Greys an unpicked tile from white, so it stands apart from the clicked one.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray, 1f, 0f, null, null);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            var image = collectable.GetComponent<Image>();
            // Starts the item grey and fully transparent, then fades its alpha to 1, so unpicked
            // results show dimmed.
            image.color = new Color(0.5f, 0.5f, 0.5f, 0);
            CommonFunction.TweenAlpha(image, 0f, 1f, 1f, 0f, null, null);
        }


        public override void ChangeLanguage(LanguageData data)
        {
            // Any locale other than EN or CN leaves collectableSprite unchanged. Since
            // RevealOtherCollectable reads collectableSprite, a change made during a reveal
            // applies to the tiles that follow.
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
                // For each pair, the other language's object is turned off before the chosen one
                // is turned on.
                foreach (var v in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            v.chineseGO.SetActive(false);
                            v.englishGO.SetActive(true);
                            break;
                        case LocaleCode.CN:
                            v.englishGO.SetActive(false);
                            v.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
