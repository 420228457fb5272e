/*
 * Fills the room's help and paytable screen with localized content each time HelpContent receives
 * a LanguageData. Text labels are written through their EasyFontTextMesh component, and title
 * images are switched by tk2dSprite name. Each target is null-checked, so an unassigned object is
 * skipped rather than causing a failure. The paytable amount and jackpot rate labels are filled by
 * index from arrays held by the base class. Awake only sets a vertical show position before
 * handing over to the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ValbeTia.Utils;
using DG.Tweening;
using System;
using I2.Loc;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Inherits from HelpManagerV2 the shared title and paytable objects, the closeButton, and the
    /// amount and rate arrays read in HelpContent. This class adds the room-specific description
    /// and title image fields.
    /// </summary>
    public class Room3400HelpManager : HelpManagerV2
    {
        public GameObject titleGamingTerm;
        public GameObject wildDescription1;
        public GameObject wildDescription2;
        public GameObject freespinDescription;
        public GameObject jackpotDescription;
        public GameObject jackpotGameDescription;
        public GameObject bonusDescription;
        public GameObject bonusGameDescription;
        public GameObject mysteriousDescription;

        /// <summary>
        /// Sprite names for the Chinese title images. HelpContent reads them by fixed position: 0
        /// wild, 1 scatter, 2 mysterious, 3 jackpot, 4 jackpot game, 5 bonus, 6 bonus game, 7
        /// gaming terms, 8 progressive, 9 expanding wild and 10 close button. The order is
        /// therefore the mapping, and inserting an entry shifts every later title.
        /// </summary>
        [Header("Font")]
        private string[] paytableTitlesLangCN = new string[] { "WILD_CN", "FREESPIN_CN", "MYSTERIOUS_CN", "JACKPOT_CN", "JACKPOTGAME_CN", "BONUS_CN", "BONUSGAME_CN", "GAMINGTERMS_CN", "PROGRESSIVEJACKPOT_CN", "GAME_CN", "continue_CN" };
        /// <summary>
        /// English counterpart, in the same order, and also used for every locale other than CN.
        /// Both arrays need at least 11 entries, because index 10 is read whenever closeButton is
        /// assigned.
        /// </summary>
        private string[] paytableTitlesLangEN = new string[] { "WILD", "FREESPIN", "MYSTERIOUS", "JACKPOT", "JACKPOTGAME", "BONUS", "BONUSGAME", "GAMINGTERMS", "PROGRESSIVEJACKPOT", "GAME", "continue" };

        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleMysteriousTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleBonusTextImg;
        public GameObject titleBonusGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;

        public GameObject retriggerDescription;
        public GameObject titleExpandingWildTextImg;

        // Total Bet Text Object
        public GameObject[] totalbet;


        /// <summary>
        /// Pushes one language's strings and title sprites into the screen in three steps: plain
        /// description texts, then paytable labels and arrays, then the locale-dependent title
        /// sprites. Several labels read LanguageData fields whose names carry other room numbers,
        /// so this screen shows whatever those fields hold.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }

            if (titleGamingTerm != null)
            {
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            }

            if (freespinDescription != null)
            {
                freespinDescription.GetComponent<EasyFontTextMesh>().Text = data.room3400FreeSpinDesc;
            }

            if (jackpotDescription != null)
            {
                jackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room900PTJackpotDesc;
            }

            if (jackpotGameDescription != null)
            {
                jackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room3400JackpotGameDesc;
            }

            if (bonusDescription != null)
            {
                bonusDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200BonusDesc;
            }

            if (bonusGameDescription != null)
            {
                bonusGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room3200BonusGameDesc;
            }

            if (wildDescription1 != null)
            {
                wildDescription1.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            }

            // wildDescription2 receives the retrigger free-spin text, so its content does not
            // follow its field name.
            if (wildDescription2 != null)
            {
                wildDescription2.GetComponent<EasyFontTextMesh>().Text = data.titleRetriggerFreeSpinRoom500;
            }

            if (mysteriousDescription != null)
            {
                mysteriousDescription.GetComponent<EasyFontTextMesh>().Text = data.room3400MysteryScatter;
            }

            // PAYTABLE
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

            // Every entry in totalbet gets the same total-bet caption. Null slots are skipped, but
            // the array itself must be assigned, or reading Length throws.
            for (int i = 0; i < totalbet.Length; i++)
            {
                if (totalbet[i] != null)
                {
                    totalbet[i].GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
                }
            }

            // Copies the frozen amount strings position by position, so
            // paytableAmountTxtObjectFrozen needs at least as many entries as
            // paytableAmountTxtObject. A null label keeps its previous text.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectFrozen[i];
                }
            }

            // The loop bound comes from the mini array alone, but the grand, major and minor
            // arrays and paytableRateofJackpot are read with the same index, so each must be at
            // least as long. Position i of all four tiers receives paytableRateofJackpot[i]. For
            // example, with three mini objects, rates 0, 1 and 2 appear at positions 0, 1 and 2 of
            // every tier.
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

            // Only CN selects the Chinese sprite names. Every other locale code, EN included, uses
            // the English names.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }

                if (titleScatterTextImg != null)
                {
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                }

                if (titleMysteriousTextImg != null)
                {
                    titleMysteriousTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                }

                if (titleJackpotTextImg != null)
                {
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                }

                if (titleJackpotGameTextImg != null)
                {
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                }

                if (titleBonusTextImg != null)
                {
                    titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);
                }

                if (titleBonusGameTextImg != null)
                {
                    titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);
                }

                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);
                }

                if (titleProgresiveTextImg != null)
                {
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[8]);
                }

                if (titleExpandingWildTextImg != null)
                {
                    titleExpandingWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[9]);
                }

                // The close button is a tk2dSprite too, so it is relabelled from entry 10 along
                // with the titles.
                if (closeButton != null)
                {
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[10]);
                }
            }
            else
            {
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }

                if (titleScatterTextImg != null)
                {
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                }

                if (titleMysteriousTextImg != null)
                {
                    titleMysteriousTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                }

                if (titleJackpotTextImg != null)
                {
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                }

                if (titleJackpotGameTextImg != null)
                {
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                }

                if (titleBonusTextImg != null)
                {
                    titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[5]);
                }

                if (titleBonusGameTextImg != null)
                {
                    titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[6]);
                }

                if (titleGamingTermsTextImg != null)
                {
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[7]);
                }

                if (titleProgresiveTextImg != null)
                {
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[8]);
                }

                if (titleExpandingWildTextImg != null)
                {
                    titleExpandingWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[9]);
                }

                if (closeButton != null)
                {
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[10]);
                }
            }
        }

        /// <summary>
        /// Sets showPositionY before calling base.Awake(), so the value is already in place for
        /// anything the base Awake does with it.
        /// </summary>
        protected override void Awake()
        {
            showPositionY = -0.1f;
            base.Awake();
        }
    }
}
