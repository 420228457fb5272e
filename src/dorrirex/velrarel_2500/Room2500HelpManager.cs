/*
 * Localizes and positions this room's paytable help panel. HelpContent writes localized strings
 * into each assigned text object. It then picks the CN or EN array of sprite names and applies
 * entries by fixed index to the title images, with any locale other than CN getting the EN names.
 * Show replaces the base behaviour with a 0.25 s slide of the whole panel.
 */
using UnityEngine;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine.Game
{   
    public class Room2500HelpManager : HelpManagerV1
    {
        [Header("Font")]
        private string[] paytableTitlesLangCN = new string[] { "WILD_WIN_CN", "SCATTER_CN", "BONUS_GAME_CN", "BET_VALUE_CN","GAMING_TERMS_CN" };
        private string[] paytableTitlesLangEN = new string[] { "WILD_WIN", "SCATTER", "BONUS_GAME", "BET_VALUE","GAMING_TERMS" };

        public GameObject titleGamingTerm;
        public GameObject titleAny;
        public GameObject bonusGameTitle;
        public GameObject bonusGameDesc;
        public GameObject bonusDesc;
        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleBonusImg;
        public GameObject titleBonusGameImg;
        public GameObject[] titleBetValueImg;
        public GameObject titleGamingTermsTextImg;
        public override void HelpContent(LanguageData data)
        {
            // Each text object is null-checked, so unassigned fields are skipped, but any assigned
            // one must carry an EasyFontTextMesh.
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
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room2500PTWildDesc1;
            }
            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }
            if (bonusGameDesc != null)
            {
                bonusGameDesc.GetComponent<EasyFontTextMesh>().Text = data.room2500PTBonusGameDesc;
            }
            if (bonusGameTitle != null)
            {
                bonusGameTitle.GetComponent<EasyFontTextMesh>().Text = data.room2500PTBonusGame;
            }
            if (bonusDesc != null)
            {
                bonusDesc.GetComponent<EasyFontTextMesh>().Text = data.room2500PTBonusDesc;
            }

            // For example, with CN the bonus title image gets paytableTitlesLangCN[1]. The else
            // branch repeats the same index order with the EN array, so a new title needs an entry
            // at the same position in both.
            if(data.localeCode == LocaleCode.CN)
            {   if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }
                if (titleBonusImg != null)
                {
                    titleBonusImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                }
                if (titleBonusGameImg != null)
                {
                    titleBonusGameImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                }
                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                }
                // All bet value images share one sprite name, and null elements are skipped.
                foreach(GameObject txt in titleBetValueImg)
                {
                    if (txt != null)
                    {
                        txt.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                    }
                }
            }
            else
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }
                if (titleBonusImg != null)
                {
                    titleBonusImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                }
                if (titleBonusGameImg != null)
                {
                    titleBonusGameImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                }
                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                }
                foreach(GameObject txt in titleBetValueImg)
                {
                    if (txt != null)
                    {
                        txt.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the panel's world position to y = -0.1 when showing or y = 3.5 when hiding, always
        /// with x = 0 and z = -3. easeOutBack makes it overshoot slightly before stopping, and the
        /// base Show is not called.
        /// </summary>
        public override void Show (bool isShow = true)
        {
            LeanTween.move (gameObject, new Vector3 (0f, isShow ? -0.1f : 3.5f, -3f), 0.25f).setEase (LeanTweenType.easeOutBack);
        }
    }
}
