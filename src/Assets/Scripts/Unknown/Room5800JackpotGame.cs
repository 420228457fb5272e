/*
 * Runs a pick-one jackpot round where the player picks one tile and every other tile is then
 * revealed in turn with dimmed visuals. A click blocks further clicks and draws a result from
 * jackpotHandler. It then shows the matching sprite, plays the clicked effect and sound, starts
 * the reveal coroutine and checks for a win. The reveal draws one more result from the same
 * handler for each unpicked tile. ResetSelectionObject puts every tile back to its starting look
 * before a round, and ChangeLanguage swaps the sprite set that later picks and reveals use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{

    public class Room5800JackpotGame : PickOneJackpotGame
    {
        public GameObject[] cnCategories;
        public GameObject[] enCategories;

        /// <summary>
        /// Keeps the base preparation and its defaults, then shows the help manager's entry 1.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            HelpManagerV3.GetInstance().Show(1, true);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // disableClick is set true further down on the first accepted pick, so any later click
            // on another tile returns here without drawing a result.
            if (disableClick)
            {
                return;
            }


            // hasClicked makes RevealOtherCollectable skip this tile, and removing the listeners
            // stops this button from firing again.
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();


            disableClick = true;

            selection[index].clickable.SetActive(false);
            // The handler's return value is cast straight to CollectableType, so its numbering
            // must match that enum.
            JackpotGameManagerV2.CollectableType result = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[index].collectable != null)
            { 
                selection[index].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite
                    = collectableSprite.GetSprite(result);
            }

            ClickableRespond(selection[index].clickable);

            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }

            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }

            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            // The coroutine waits unselectRevealDelay before it reveals anything, so
            // CheckJackpotWin runs at once, before any other tile is shown.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

        public override IEnumerator RevealOtherCollectable()
        {
            // Timing example: with 12 tiles and one picked, 11 tiles are revealed, so the sequence
            // lasts unselectRevealDelay plus 11 times unselectRevealInterval.
            yield return new WaitForSeconds(unselectRevealDelay);
            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].hasClicked == false)
                {
                    JackpotGameManagerV2.CollectableType result = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

                    if (selection[i].collectable != null)
                    {
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite
                            = collectableSprite.GetSprite(result);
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

                    if (unselectRevealSfx != null)
                    {
                        audioManager.PlaySfx(unselectRevealSfx);
                    }    

                    // Hides the glow on each revealed tile's effect; ResetSelectionObject turns it
                    // back on for the next round.
                    selection[i].effect.transform.Find("text_glow").gameObject.SetActive(false);
                    yield return new WaitForSeconds(unselectRevealInterval);

                }
            }
        }

        #region Respond function Step

        #region Jackpot Specific
        /// <summary>
        /// Undoes everything the pick and reveal steps change, so a new round starts with white,
        /// clickable tiles and hidden results.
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
                    selection[i].effect.SetActive(false);
                    // Setting the Animator back to Idle means the next Clicked or Unclicked
                    // animation starts from a known state.
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                }

                selection[i].hasClicked = false;
                // Puts back the white colours that the grey tween and the dimmed reveal replaced.
                selection[i].clickable.GetComponent<Image>().color = Color.white;
                if (selection[i].collectable != null)
                {
                    selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                    selection[i].collectable.transform.Find("text_glow").GetComponent<Image>().color = Color.white;
                }
                selection[i].effect.transform.Find("text_glow").gameObject.SetActive(true);
            }

            // The loop runs over enCategories.Length but also indexes cnCategories, so
            // cnCategories needs at least as many entries.
            for (int i = 0; i < enCategories.Length; i++)
            {
                cnCategories[i].SetActive(false);
                enCategories[i].SetActive(false);
            }
        }
        #endregion
        #region variables using in each step

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }
        #endregion
        #region Child Predefine 

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }
        	    	          

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
        }  
        	
        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Tweens the unpicked tile's cover from white to grey so it reads as not chosen.
            CommonFunction.TweenColor(clickable.GetComponent<Image>(), Color.white, Color.gray,
            1, 0);
        }
            
      
        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }   	 
        
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);

            // The background starts fully transparent at half grey and fades to opaque. The text
            // and glow are set half grey and opaque at once, so unpicked results look dimmer than
            // the picked one, which keeps the white set by ResetSelectionObject.
            Image ColorImage = collectable.GetComponent<Image>();
            ColorImage.color = new Color(0.5f, 0.5f, 0.5f, 0);//set image alpha to 0;
            Image collectableTextColor = collectable.transform.Find("CollectableText").GetComponent<Image>();
            collectableTextColor.color = new Color(0.5f, 0.5f, 0.5f, 1);
            Image collectableTextGlowColor = collectable.transform.Find("text_glow").GetComponent<Image>();
            collectableTextGlowColor.color = new Color(0.5f, 0.5f, 0.5f, 1);
            CommonFunction.TweenAlpha(ColorImage, 0, 1, 1, 0);//set image alpha to 1
        }
        #endregion
        #endregion

        /// <summary>
        /// Only sprites assigned after this call use the new set, so tiles already revealed keep
        /// their old sprites. A locale other than EN or CN leaves collectableSprite and every
        /// language object unchanged.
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

            if(languageGameObject != null)
            {
                foreach (var lang in languageGameObject)
                {
                    // Each pair first hides one language object and then shows the other, so only
                    // the object for the current locale stays visible.
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN: lang.chineseGO.SetActive(false); lang.englishGO.SetActive(true); break;
                        case LocaleCode.CN: lang.englishGO.SetActive(false); lang.chineseGO.SetActive(true); break;
                    }
                }
            }
        }
    }
}
