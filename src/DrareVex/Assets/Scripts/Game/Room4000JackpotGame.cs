/*
 * Runs a pick-one jackpot round whose selections each hold a clickable, an effect and a
 * collectable child. Clicking a pick makes the machine animator play the state for jackpotType and
 * sets the result image to the matching tier sprite. The chosen collectable then fades in fully
 * coloured and shows its first child after a delay, while unchosen picks fade in grey with greyed
 * clickables. Reset restores every pick to clickable and white. A language change swaps the sprite
 * set and re-picks the result sprite by matching tier words in its current name.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4000JackpotGame : PickOneJackpotGame
    {
        public Animator machineAnimator;
        public GameObject collectableEffect;
        public GameObject jpResultText;

        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            HelpManagerV3.GetInstance().Show(5);

        }

        /// <summary>
        /// Passes all three indices straight to the base.
        /// </summary>
        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            base.SetupSelection(clickableIndex, collectableIndex, effectIndex);
        }

        protected override void ResetSelectionObject()
        {
            // Undoes both click paths for every selection: it shows the clickable, hides the
            // collectable and effect where they exist, clears the click flag and tints the
            // clickable's first child white again after the grey tween.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                if (selection[i].collectable != null)
                    selection[i].collectable.SetActive(false);
                if (selection[i].effect != null)
                    selection[i].effect.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].clickable.transform.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            collectableEffect.GetComponent<Animator>().Play("Init");
        }

        protected override void SetSelectionChildrenIndex()
        {
            
            // Argument order is clickable, collectable, effect, so the clickable is child 0, the
            // collectable is child 2 and the effect is child 1.
            SetupSelection(0, 2, 1);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            // Types 0 to 3 map to Grand, Major, Minor and Mini. Any other value plays Idle and,
            // below, leaves the result sprite as it was.
            if (jackpotType == 0)
            {
                machineAnimator.Play("Grand");
            }
            else if (jackpotType == 1)
            {
                machineAnimator.Play("Major");
            }
            else if (jackpotType == 2)
            {
                machineAnimator.Play("Minor");
            }
            else if (jackpotType == 3)
            {
                machineAnimator.Play("Mini");
            }
            else
            {
                machineAnimator.Play("Idle");
            }
            Image res = jpResultText.GetComponentInChildren<Image>();
            if (jackpotType == 0)
            {
                res.sprite = collectableSprite.grandSprite;
            }
            else if (jackpotType == 1)
            {
                res.sprite = collectableSprite.majorSprite;
            }
            else if (jackpotType == 2)
            {
                res.sprite = collectableSprite.minorSprite;
            }
            else if (jackpotType == 3)
            {
                res.sprite = collectableSprite.miniSprite;
            }
            // Resizes the image to the new sprite's own pixel size, since the tier sprites can
            // differ in size.
            res.SetNativeSize();

            clickable.SetActive(false);
        }


        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
            effect.GetComponent<Animator>().Play("Animate");
        }


        protected override void CollectableRespond(GameObject collectable)
        {
            Image im = collectable.GetComponent<Image>();

            // Starts fully transparent so the alpha tween can fade it from 0 to 1; its first child
            // is switched on only after the delay of 1.
            im.color = new Color( 1,1,1, 0);
            collectable.SetActive(true);
            CommonFunction.TweenAlpha(im, 0, 1,1,1, null);
            CommonFunction.DelayCall(this, 1 ,()=> {
                collectable.transform.GetChild(0).gameObject.SetActive(true);
            });

        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            clickable.SetActive(true);
            CommonFunction.TweenColor(clickable.transform.GetChild(0).GetComponent<Image>(), Color.white, Color.gray , 1,0, null);
        }

        protected override void EffectRespond_UnSelect(GameObject effect)
        {
            effect.SetActive(false);
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            Image im = collectable.GetComponent<Image>();


            // Grey at 0.5 means unchosen collectables fade in dimmer than the chosen one, which
            // fades in white.
            im.color = new Color(0.5f,0.5f,0.5f, 0);
            collectable.SetActive(true);
            CommonFunction.TweenAlpha(im, 0, 1, 1, 0, null);
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Only EN and CN change the sprite set; any other locale keeps the current one, though
            // the result sprite below is still remapped.
            switch(data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }

            Image res = jpResultText.GetComponentInChildren<Image>();
            // The tier is read back from the sprite's name, so sprites in both sets must carry the
            // tier word. For example, a name containing "Major" maps to majorSprite. "Minor" does
            // not contain "Mini", so those two checks don't collide, and a name matching no tier
            // keeps its sprite.
            if(res.sprite.name.Contains("Grand"))
            {
                res.sprite = collectableSprite.grandSprite;
            }
            else if(res.sprite.name.Contains("Major"))
            {
                res.sprite = collectableSprite.majorSprite;
            }
            else if(res.sprite.name.Contains("Minor"))
            {
                res.sprite = collectableSprite.minorSprite;
            }
            else if(res.sprite.name.Contains("Mini"))
            {
                res.sprite = collectableSprite.miniSprite;
            }
            res.SetNativeSize();
        }
    }
}
