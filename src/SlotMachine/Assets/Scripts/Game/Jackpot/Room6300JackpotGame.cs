/*
 * Runs a single-pick jackpot round with timed transitions and audio. A slash-themed entry
 * transition runs before play, and PlayJackpotEnterCondition hides the selection holders that
 * CompleteJackpotEnterCondition shows again. A click in OnClickSelectionRespond blocks further
 * clicks and starts JackpotClickAnimationSequence. That sequence reveals the picked tier, then
 * starts RevealOtherCollectable, which fills every unclicked slot with its own random tier in a
 * dimmed style, and then checks for a win. ResetSelectionObject undoes the colours, child objects
 * and animator states these steps leave behind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room6300JackpotGame : PickOneJackpotGame
    {
        public GameObject enterJackpotObj;
        public GameObject jackpotClickObj;

        public GameObject jackpotBGShake;

        private Room6300AudioManager room6300AudioManager;

        protected override void Awake()
        {
            base.Awake();

            // Looked up after base.Awake and used by PrepareJackpotGame and the click and entry
            // sequences for room-specific voice and transition clips.
            room6300AudioManager = GameObject.FindObjectOfType<Room6300AudioManager>();
        }

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);

            // Shows help page 1 each time a jackpot round is prepared, after the base setup.
            HelpManagerV3.GetInstance().Show(1);

            room6300AudioManager.PlaySfxJackpotIntroVO();
           
        }

        /// <summary>
        /// Coroutine for the entry transition, to be followed by CompleteJackpotEnterCondition. It
        /// plays every slash clip in order, 0.8 s apart. With three clips it runs 0.5 + 3 × 0.8 =
        /// 2.9 s.
        /// </summary>
        public IEnumerator PlayJackpotEnterCondition() {

            for (int i = 0; i < selectionHolder.Length; i++)
            {
                selectionHolder[i].transform.gameObject.SetActive(false);
            }

            jackpotClickObj.SetActive(false);

            yield return new WaitForSeconds(0.5f);

            enterJackpotObj.SetActive(true);

            for (int i = 0; i < room6300AudioManager.jackpot_Trans_Slash.Length; i++)
            {
                room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_Trans_Slash[i]);
                yield return new WaitForSeconds(0.8f);
            }

        
        }

        /// <summary>
        /// Makes every selection holder visible again and hides both overlays.
        /// </summary>
        public void CompleteJackpotEnterCondition() {

            for (int i = 0; i < selectionHolder.Length; i++)
            {
                selectionHolder[i].transform.gameObject.SetActive(true);
            }
            enterJackpotObj.SetActive(false);
            jackpotClickObj.SetActive(false);
        }

        /// <summary>
        /// Shows the click overlay with its rose-pop sound. JackpotClickAnimationSequence hides it
        /// again 2 s later.
        /// </summary>
        public void PlayJackpotClickCondition() {
            enterJackpotObj.SetActive(false);
            jackpotClickObj.SetActive(true);
           
                room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_Trans_RosePop);
            
        }

        public void CompleteJackpotClickCondition() {
            enterJackpotObj.SetActive(false);
            jackpotClickObj.SetActive(false);
        }


        /// <summary>
        /// Drives the reveal of one picked slot. Without the random pick it takes 1 + 2 + 0.05 +
        /// 0.3 + 1 = 4.35 s. The effect object must have a child named "sword_slash", and the
        /// collectable one named "CollectableText".
        /// </summary>
        private IEnumerator JackpotClickAnimationSequence(int index)
        {

            selection[index].clickable.SetActive(false);
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            yield return new WaitForSeconds(1f);
            PlayJackpotClickCondition();
            yield return new WaitForSeconds(2f);
            CompleteJackpotClickCondition();
            // The slash mark appears only after the overlay closes, so it is not hidden behind it.
            selection[index].effect.transform.Find("sword_slash").gameObject.SetActive(true);




            if (onClickClickableSfx != null)
                audioManager.PlaySfx(onClickClickableSfx);


            // The voice clip is chosen by jackpotType and played on multi-source 5.
            room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_CategoryVO[this.jackpotType], room6300AudioManager.asMultiSource[5]);

 
            jackpotBGShake.GetComponent<Animator>().Play("Shake");
            yield return new WaitForSeconds(0.05f);


            // The tier shown comes from the jackpot handler, not from the slot that was clicked.
            JackpotGameManagerV2.CollectableType newEntryType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            if (selection[index].collectable != null)
                selection[index].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(newEntryType);

            // This override hides the clickable, which the first step of this sequence has already
            // done.
            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            yield return new WaitForSeconds(0.3f);
            jackpotBGShake.GetComponent<Animator>().Play("Idle");

            yield return new WaitForSeconds( 1f);

            selection[index].effect.SetActive(false);

            // The coroutine is kept in revealOtherResultCo. CheckJackpotWin runs right after
            // starting it and does not wait for the other slots to be revealed.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
         
            CheckJackpotWin();


        }
        /// <summary>
        /// Unlike the base version, this allows only one pick per round: disableClick is set as
        /// soon as the first valid click is handled.
        /// </summary>
        protected override void OnClickSelectionRespond(int index)
        {
            if (disableClick)
                return;


            //code to interact with selection group (clickable, collectable, effect)


            StartCoroutine(JackpotClickAnimationSequence(index));


            // StartCoroutine runs the sequence only up to its first wait here. hasClicked is
            // therefore set long before RevealOtherCollectable runs, which keeps the picked slot
            // out of it.
            selection[index].hasClicked = true;

            selection[index].buttonComponent.onClick.RemoveAllListeners();



            disableClick = true;
            // The rose burst shows at once. RevealOtherCollectable turns it off for the slots that
            // were not picked.
            selection[index].collectable.transform.Find("RoseBurst").gameObject.SetActive(true);


        }


        /// <summary>
        /// After unselectRevealDelay, each slot not clicked gets its own random tier and the dimmed
        /// reveal. This shows the player what the other slots would have held.
        /// </summary>
        public override IEnumerator RevealOtherCollectable()
        {


            yield return new WaitForSeconds(unselectRevealDelay);

            if (unselectRevealSfx != null)
                audioManager.PlaySfx(unselectRevealSfx);


            //just quick code to alpha all the unselected collectable.
            for (int i = 0; i < selection.Length; i++)
            {
                if (!selection[i].hasClicked)
                {
                    CollectableType collectableType = (CollectableType)jackpotHandler.PickOneFromTheGame();

                    if (selection[i].collectable != null)
                        selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

                    ClickableRespond_UnSelect(selection[i].clickable);

                    if (selection[i].collectable != null)
                        CollectableRespond_UnSelect(selection[i].collectable);

                    if (selection[i].effect != null)
                        EffectRespond_UnSelect(selection[i].effect);

                    selection[i].effect.transform.Find("sword_slash").gameObject.SetActive(false);

                }
            }
        }

        /// <summary>
        /// Restores each slot for a new round. The colours reset to white undo the grey tint and
        /// dimming from the unselect responses.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            //traverse thru all selection, hide all the unnecessary stuff, restore clickability.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);

                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);

                if (selection[i].effect != null)
                {
                    // The effect is put back in its Idle state before it is hidden.
                    selection[i].effect.GetComponent<Animator>().Play("Idle");
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;
                selection[i].clickable.GetComponent<Image>().color = Color.white;

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.transform.Find("CollectableText").GetComponent<Image>().color = Color.white;
                    selection[i].collectable.transform.Find("RoseBurst").gameObject.SetActive(false);
                }

                selection[i].effect.transform.Find("sword_slash").gameObject.SetActive(false);

            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Child 0 is the clickable, child 2 the collectable and child 1 the effect, the
            // reverse of the base order for two of them.
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // The clickable covers the prize, so it is hidden rather than shown.
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Clicked");
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            //code to respond to the collectable portion
            collectable.SetActive(true);
            collectable.GetComponent<Animator>().Play("Active");
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // The gray tint for slots not picked takes 1 s. ResetSelectionObject sets the colour
            // back to white.
            clickable.GetComponent<Image>().TweenColor(Color.white, Color.gray, 1f);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Unclicked");
        }

        /// <summary>
        /// The frame starts grey and fully transparent, then fades to opaque over 1 s. The tier
        /// image turns grey at once but stays opaque.
        /// </summary>
        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);

            //get the collectable frame straight away
            Image collectableImage = collectable.GetComponent<Image>();
            //reset the frame alpha to 0;
            collectableImage.color = new Color(0.5f, 0.5f, 0.5f, 0);
            //dim the collectable text, keeping it opaque
            collectable.transform.Find("CollectableText").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);

            collectable.transform.Find("RoseBurst").gameObject.SetActive(false);
            //play the collectable frame alpha animation (to allow transition effect)
            collectableImage.TweenAlpha(0, 1, 1f);
        }

        /// <summary>
        /// Only EN and CN change anything; other locale codes leave the sprite set and language
        /// objects as they are. A sprite swap affects only later GetSprite calls, not images
        /// already shown.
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
                foreach (var item in languageGameObject)
                {
                    switch (data.localeCode)
                    {
                        case LocaleCode.EN:
                            item.chineseGO.SetActive(false);
                            item.englishGO.SetActive(true);
                            break;

                        case LocaleCode.CN:
                            item.englishGO.SetActive(false);
                            item.chineseGO.SetActive(true);
                            break;
                    }
                }
            }
        }
    }
}
