/*
 * Fills a slot room's help panel with text from a LanguageData and swaps its tk2d title sprites
 * between a Chinese and an English set, and slides the panel on or off screen. HelpContent writes
 * each string into the EasyFontTextMesh of its target object. It picks sprite names by index from
 * one of two parallel name arrays, so both arrays must keep the same order. Show only moves the
 * panel and changes no text, so the labels are refreshed only when HelpContent runs.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2800HelpManager : HelpManagerV1
    {
        /// <summary>
        /// Every target is null-checked, so a prefab can leave any of them unassigned, but an
        /// assigned object without an EasyFontTextMesh or tk2dSprite would throw. titleWild,
        /// titlePaytableWild and titleTermAndCondition are not declared here and are inherited from
        /// HelpManagerV1.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.room1700WildMultiplierTitle;
            }
            if (titleAny != null)
            {
                titleAny.GetComponent<EasyFontTextMesh>().Text = data.room2500PTSymbol;
            }
            if (titleGamingTerm != null)
            {
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            }
            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room2800PTWild;
            }
            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;

            }
            if (wildDesc != null)
            {
                wildDesc.GetComponent<EasyFontTextMesh>().Text = data.room2800PTWildDesc1;
            }
            if (scatterDesc != null)
            {
                scatterDesc.GetComponent<EasyFontTextMesh>().Text = data.room2800FreeSpinDesc;
            }
            // Only LocaleCode.CN selects the _CN sprite names; every other locale takes the
            // English branch below.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }
                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }
                if (titleScatterImg != null)
                {
                    titleScatterImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                }
                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                }
                // titleWildImg was already given index 0 a few lines up; this second call replaces
                // it, so the object ends up showing index 1.
                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                }
                // The array itself is not null-checked, so titleBetValueImg must be assigned, even
                // if it is empty. Each non-null element gets the same bet-value sprite, index 3.
                for (int i = 0; i < titleBetValueImg.Length; i++)
                {
                    if (titleBetValueImg[i] != null)
                    {
                        titleBetValueImg[i].GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                    }
                }

            }
            else
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }
                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }
                if (titleScatterImg != null)
                {
                    titleScatterImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                }
                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                }
                // As in the CN branch, this overrides the index 0 sprite set above, so
                // titleWildImg ends on index 1.
                if (titleWildImg != null)
                {
                    titleWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                }
                for (int i = 0; i < titleBetValueImg.Length; i++)
                {
                    if (titleBetValueImg[i] != null)
                    {
                        titleBetValueImg[i].GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                    }
                }
            }
        }
        /// <summary>
        /// The x position is always 0 and z is always -3. Only y changes: -0.1 when shown and 3.5
        /// when hidden, over 0.25 seconds. easeOutBack slightly overshoots the target before
        /// settling.
        /// </summary>
        public override void Show(bool isShow = true)
        {
            LeanTween.move(gameObject, new Vector3(0f, isShow ? -0.1f : 3.5f, -3f), 0.25f).setEase(LeanTweenType.easeOutBack);
        }
        public GameObject titleGamingTerm;
        public GameObject titleAny;
        public GameObject wildDesc;
        public GameObject scatterDesc;
        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleWildImg;
        public GameObject titleScatterImg;
        public GameObject[] titleBetValueImg;
        public GameObject titleGamingTermsTextImg;

        [Header("Font")]
        private string[] paytableTitlesLangCN = new string[]{"WILD_CN","WILD_WIN_CN", "SCATTER_CN", "BET_VALUE_CN", "GAMING_TERMS_CN"};
        private string[] paytableTitlesLangEN = new string[]{"WILD","WILD_WIN", "SCATTER", "BET_VALUE", "GAMING_TERMS"};
    }

}
