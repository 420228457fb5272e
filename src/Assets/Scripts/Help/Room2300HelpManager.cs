/*
 * Fills a room's help and paytable screen with localized text and title sprites, and slides the
 * screen in or out. HelpContent reads one LanguageData, writes its strings into the
 * EasyFontTextMesh component of each assigned title and description object, then swaps the
 * tk2dSprite title images between the CN and EN sprite name tables by locale. Some targets are
 * declared here and others are inherited from HelpManagerV1. Every single object is null-checked
 * before use, so an unassigned slot is skipped rather than throwing. Show is separate and only
 * tweens the screen's position.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2300HelpManager : HelpManagerV1
    {
        /// <summary>
        /// Scene objects whose EasyFontTextMesh text HelpContent replaces; any left unassigned is
        /// skipped.
        /// </summary>
        public GameObject titleGamingTerm;
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;

        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
        //For Bonus Game
        public GameObject bonusGame;
        public GameObject bonusGameDesc;
        public GameObject bonusDesc;

        /// <summary>
        /// Objects whose tk2dSprite is swapped to a language-specific title image instead of
        /// receiving text.
        /// </summary>
        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleBonusImg;
        public GameObject titleFreeSpinTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;

        /// <summary>
        /// Receives the retrigger rule text in HelpContent; skipped when unassigned.
        /// </summary>
        public GameObject retriggerDescription;

        /// <summary>
        /// Writes every localized string first and then picks sprite titles by locale, touching
        /// only objects that are assigned. An assigned object that lacks the expected component
        /// would make GetComponent return null and the following assignment throw.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            #region assign game description
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }

            if (titleGamingTerm != null)
            {
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;

            }
            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            }
            if (titleExpandable != null)
            {
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            }
            if (descriptionExpandable != null)
            {
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room900PTExpandableWildDesc;
            }

            // Each non-null entry of the inherited titleFreeSpins array gets the same string; null
            // entries are skipped without stopping the loop.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {

                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
                }
            }
            if (titlePaytableFreeSpins != null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room2300FreeSpinDesc;
            }
            if (retriggerDescription != null)
            {
                retriggerDescription.GetComponent<EasyFontTextMesh>().Text = data.room2300RetriDesc;
            }
            if (bonusGameDesc != null)
            {
                bonusGameDesc.GetComponent<EasyFontTextMesh>().Text = data.room2100BonusGameDesc;
            }
            if (bonusDesc != null)
            {
                bonusDesc.GetComponent<EasyFontTextMesh>().Text = data.room2100BonusDesc;
            }
            if (titleJackpot != null)
            {
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }
            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room2300PTJackpotDesc;
            }

            if (titleJackpotGame != null)
            {
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            }
            if (titleJackpotGameDescription != null)
            {
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room2300JackpotGameDesc;
            }

            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }


            if (titlePaytableJackpotTitle != null)
            {
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
            }
            if (titlePaytableJackpotDescription != null)
            {
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
            }
            if (titlePaytableTotalBet != null)
            {
                titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
            }
            if (titlePaytableGrand != null)
            {
                titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
            }
            if (titlePaytableMajor != null)
            {
                titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
            }
            if (titlePaytableMinor != null)
            {
                titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
            }
            if (titlePaytableMini != null)
            {
                titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;
            }

            // paytableAmountTxtObjectBanana is indexed in step with paytableAmountTxtObject, so it
            // must hold at least as many entries or the loop throws IndexOutOfRangeException.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {

                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }

            // The loop runs over miniPayOutRateObject's length but also indexes the grand, major
            // and minor arrays and paytableRateofJackpot, so all of them must be at least that
            // long. Each tier's row i gets the same rate string, e.g. with three entries, rows 0
            // to 2 of all four tiers show paytableRateofJackpot[0] to [2].
            for (int i = 0; i < miniPayOutRateObject.Length; i++)
            {
                if (grandPayOutRateObject[i] != null)
                {
                    grandPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }


                if (majorPayOutRateObject[i] != null)
                {
                    majorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }


                if (minorPayOutRateObject[i] != null)
                {
                    minorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }


                if (miniPayOutRateObject[i] != null)
                {
                    miniPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                }
            }
            #endregion

            #region assign techs font
            // Only LocaleCode.CN selects the Chinese sprites; every other locale falls through to
            // the English table.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                {

                    // Indices 0 to 7 follow the order of paytableTitlesLangCN, so reordering that
                    // array changes which title each image shows.
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);

                }
                if (titleBonusImg != null)
                {

                    titleBonusImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);

                }
                if (titleFreeSpinTextImg != null)
                {

                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);

                }
                if (titleScatterTextImg != null)
                {

                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);

                }
                if (titleJackpotTextImg != null)
                {

                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);

                }
                if (titleJackpotGameTextImg != null)
                {

                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);

                }
                if (titleGamingTermsTextImg != null)
                {

                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);

                }
                if (titleProgresiveTextImg != null)
                {

                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);

                }
                if (bonusGame != null)
                {

                    // bonusGame reuses index 1, the same sprite as titleBonusImg.
                    bonusGame.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);

                }
            }
            else
            {

                // Mirrors the CN branch index for index, using paytableTitlesLangEN.
                if (titleWildTextImg != null)
                {

                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);

                }
                if (titleBonusImg != null)
                {

                    titleBonusImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);

                }
                if (titleFreeSpinTextImg != null)
                {

                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);

                }
                if (titleScatterTextImg != null)
                {

                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);

                }
                if (titleJackpotTextImg != null)
                {

                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);

                }
                if (titleJackpotGameTextImg != null)
                {

                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[5]);

                }
                if (titleGamingTermsTextImg != null)
                {

                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[6]);

                }
                if (titleProgresiveTextImg != null)
                {

                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[7]);

                }
                if (bonusGame != null)
                {

                    // As in the CN branch, bonusGame shares index 1 with titleBonusImg.
                    bonusGame.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);

                }
            }

            #endregion
        }

        /// <summary>
        /// Tweens the whole object to x 0, z -3 and y -0.1 when shown or y 3.5 when hidden, over
        /// 0.25 seconds. The easeOutBack curve overshoots slightly before settling.
        /// </summary>
        public override void Show(bool isShow = true)
        {
            LeanTween.move(gameObject, new Vector3(0, isShow ? -0.1f : 3.5f, -3f), 0.25f).setEase(LeanTweenType.easeOutBack);
        }

        #region Localization

        [Header("Font")]
        private string[] paytableTitlesLangCN = new string[] { "WILD_CN", "BONUS_CN", "FREE_SPIN_CN", "SCATTER_CN", "JACKPOT_CN", "JACKPOT_GAME_CN", "GAMING_TERMS_CN", "PROGRESSIVE_CN", "GAME_CN" };
        private string[] paytableTitlesLangEN = new string[] { "WILD", "BONUS", "FREE_SPIN", "SCATTER", "JACKPOT", "JACKPOT_GAME", "GAMING_TERMS", "PROGRESSIVE", "GAME" };
        #endregion
    }
}
