/*
 * Fills this room's help and paytable pages with localized text and title images, and slides the
 * help panel in or out. HelpContent copies strings from a LanguageData into the EasyFontTextMesh
 * of each referenced object, mixing fields declared here with ones inherited from HelpManagerV1.
 * It then calls SetFontType so the title sprites switch to the same locale. Every write is guarded
 * by a null check, so a scene may leave any of these objects unassigned. Show does not depend on
 * language and only tweens the panel's position.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1700HelpManager : HelpManagerV1
    {

        //Left Help
        public GameObject titleGamingTerm;

        //Right Help
        public GameObject titleExpandable;
        /// <summary>
        /// HelpContent fills this from a room1000 description string, while titleExpandable gets a
        /// room600 title string.
        /// </summary>
        public GameObject descriptionExpandable;
        /// <summary>
        /// Both door texts take the room600 mysterious-fortune strings.
        /// </summary>
        public GameObject doorTitle, doorDescription;

        //Right Help 600 Term
        public GameObject titleJackpot;
        /// <summary>
        /// The jackpot title takes the frozen jackpot title string; this description takes
        /// room1700PTJackpotDesc.
        /// </summary>
        public GameObject titleJackpotDescription;
        public GameObject scatterWildDesc;
        public GameObject scatterExtraDesc;
        public GameObject titleScatter;
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
        /// <summary>
        /// Receives data.way243 in HelpContent.
        /// </summary>
        public GameObject way243Txt;

        //Right Help 1000 Term
        public GameObject stickyWildTitle;
        /// <summary>
        /// Sticky wild title and description reuse the room1000 wild-reel strings.
        /// </summary>
        public GameObject stickyWildDescription;

        //Right Help Scatter1300 
        [Header("Scatter Multiplier Desc")]
        public GameObject scatter2;
        /// <summary>
        /// scatter2 to scatter5 each receive their own room1300 scatter string.
        /// </summary>
        public GameObject scatter3;
        public GameObject scatter4;
        public GameObject scatter5;

        //Right Help 1500
        [Header("Terms and conditions")]
        public GameObject paylineTCDescription;

        //Right Help 1700
        public GameObject wild2xDescription;
        /// <summary>
        /// These wild multiplier texts take this room's room1700 strings.
        /// </summary>
        public GameObject wild2xReelDesc;
        public GameObject wildNoteDesc, titleWildMultiplier;

        //Font
        [Header("Font")]
        public Font[] fonts;

        //Language Textmesh to Image
        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        /// <summary>
        /// Title images whose tk2dSprite is switched by SetFontType; each one matches a fixed index
        /// in the two name arrays below.
        /// </summary>
        public GameObject titleWildWinMultiplierTextImg;
        public GameObject titleFreeSpinTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;
        /// <summary>
        /// Sprite names for the CN locale, in the same order as the eight title image fields, from
        /// index 0 for titleWildTextImg to 7 for titleProgresiveTextImg. SetFontType reads them by
        /// fixed index, so inserting or reordering entries changes which image each title shows.
        /// </summary>
        string[] paytableTitlesLangCN = { "WILD_CN", "WILD_WIN_MULTIPLIER_CN", "FREE_SPIN_CN", "SCATTER_CN", "JACKPOT_CN", "JACKPOT_GAME_CN", "GAMING_TERMS_CN", "PROGRESSIVE_CN" };
        /// <summary>
        /// Sprite names for every locale other than CN, indexed exactly like the CN array.
        /// </summary>
        string[] paytableTitlesLangEN = { "WILD", "WILD_WIN_MULTIPLIER", "FREE_SPIN", "SCATTER", "JACKPOT", "JACKPOT_GAME", "GAMING_TERMS", "PROGRESSIVE" };

        /// <summary>
        /// Called with the current language's data. Each text is written only when its object is
        /// assigned, and SetFontType runs last so the title images follow the same locale.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
            {
                // titleWild and the other fields not declared in this class come from
                // HelpManagerV1.
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }
            if (way243Txt != null)
            {
                way243Txt.GetComponent<EasyFontTextMesh>().Text = data.way243;
            }

            //Title for gaming term
            if (titleGamingTerm != null)
            {
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            }

            //ScatterWildDesc
            if (scatterWildDesc != null)
            {
                // Both scatter descriptions reuse LanguageData fields named for room 600.
                scatterWildDesc.GetComponent<EasyFontTextMesh>().Text = data.room600PTScatterWildDesc;
            }
            //ScatterExtra
            if (scatterExtraDesc != null)
            {
                scatterExtraDesc.GetComponent<EasyFontTextMesh>().Text = data.room600PTPlusScatterDesc;
            }

            //Title for title paytable
            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            }

            //Expandable Paytable
            if (titleExpandable != null)
            {
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            }
            if (descriptionExpandable != null)
            {
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room1000PTExpandableWildDesc;
            }

            //Door Paytable
            if (doorTitle != null)
            {
                doorTitle.GetComponent<EasyFontTextMesh>().Text = data.room600PTMysteriousFortune;
            }
            if (doorDescription != null)
            {
                doorDescription.GetComponent<EasyFontTextMesh>().Text = data.room600PTMysteriousFortuneDesc;
            }

            //Title Scatter
            if (titleScatter != null)
            {
                // The scatter title takes titleScatterForFrozen, and the four multiplier lines
                // below each take their own string.
                titleScatter.GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen;
            }
            if (scatter2 != null)
            {
                scatter2.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter2;
            }
            if (scatter3 != null)
            {
                scatter3.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter3;
            }
            if (scatter4 != null)
            {
                scatter4.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter4;
            }
            if (scatter5 != null)
            {
                scatter5.GetComponent<EasyFontTextMesh>().Text = data.room1300Scatter5;
            }

            //Title for title paytable free spin
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                // Every assigned free-spin title gets the same titleFreeSpins string; null entries
                // in the array are skipped.
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }
            if (titlePaytableFreeSpins != null)
            {
                // The free-spin paytable text uses this room's room1700FreeSpinDesc.
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room1700FreeSpinDesc;
            }

            //Title Jackpot
            if (titleJackpot != null)
            {
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }

            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room1700PTJackpotDesc;
            }

            //Title Jackpot Game
            if (titleJackpotGame != null)
            {
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            }
            if (titleJackpotGameDescription != null)
            {
                // The jackpot game title reuses a room600 string, while its description is the
                // room1700 one.
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room1700PTJackpotGameDesc;
            }

            //Title for terms and conditions
            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            //jackpot title paytable
            if (titlePaytableJackpotTitle != null)
            {
                // The progressive jackpot title and description also use the Frozen variants of
                // their fields.
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
            }

            if (titlePaytableJackpotDescription != null)
            {
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
            }

            //text multiple title paytable
            if (titlePaytableTotalBet != null)
            {
                // Labels for the total-bet column and the four jackpot tiers.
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
            // Amount texts come from paytableAmountTxtObjectBanana at the same index, not from
            // data, so they stay the same across languages. Both arrays are walked in parallel, so
            // the second needs at least as many entries as the first.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }
            // The loop is bounded by the mini array's length, so the grand, major and minor arrays
            // and paytableRateofJackpot must be at least that long. All four tiers on row i show
            // the same string, paytableRateofJackpot[i]; for example, row 0 of every tier shows
            // entry 0.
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

            //Winline
            if (titleWinline != null)
            {
                // Winline title and description come straight from the matching LanguageData
                // fields.
                titleWinline.GetComponent<EasyFontTextMesh>().Text = data.titleWinline;
            }
            if (titleWinlineDescription != null)
            {
                titleWinlineDescription.GetComponent<EasyFontTextMesh>().Text = data.titleWinlineDescription;
            }

            //Sticky Wild
            if (stickyWildTitle != null)
            {
                stickyWildTitle.GetComponent<EasyFontTextMesh>().Text = data.room1000WildReelTitle;
            }
            if (stickyWildDescription != null)
            {
                stickyWildDescription.GetComponent<EasyFontTextMesh>().Text = data.room1000WildReelDescription;
            }

            //Payline
            if (paylineTCDescription != null)
            {
                // The payline terms text reuses the room1500 string.
                paylineTCDescription.GetComponent<EasyFontTextMesh>().Text = data.room1500PaylineTCDescription;
            }

            //Wild 2x
            if (wild2xDescription != null)
            {
                wild2xDescription.GetComponent<EasyFontTextMesh>().Text = data.room1700WildMultiplierDesc;
            }
            if (wild2xReelDesc != null)
            {
                wild2xReelDesc.GetComponent<EasyFontTextMesh>().Text = data.room1700Wild2xReelDesc;
            }
            if (wildNoteDesc != null)
            {
                wildNoteDesc.GetComponent<EasyFontTextMesh>().Text = data.room1700WildMultiplierNote;
            }
            if (titleWildMultiplier != null)
            {
                titleWildMultiplier.GetComponent<EasyFontTextMesh>().Text = data.room1700WildMultiplierTitle;
            }
            // Runs after all text is written, so the title images switch to the same locale as the
            // text.
            SetFontType(data);
        }

        /// <summary>
        /// Picks each title image's sprite from the CN array when localeCode is CN, and from the EN
        /// array for every other locale. Unassigned image objects are skipped.
        /// </summary>
        void SetFontType(LanguageData data)
        {
            //Set Font type
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                {
                    // Indexes 0 to 7 follow the order of the image fields; for example, index 4 is
                    // the jackpot title image.
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                }
                if (titleWildWinMultiplierTextImg != null)
                {
                    titleWildWinMultiplierTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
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
            }
            else
            {
                // Any locale other than CN gets the EN sprite names.
                if (titleWildTextImg != null)
                {
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                }
                if (titleWildWinMultiplierTextImg != null)
                {
                    titleWildWinMultiplierTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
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
            }
        }

        /// <summary>
        /// Tweens the panel's world position with LeanTween.move to y 0 when shown or y 3.5 when
        /// hidden, keeping x at 0 and z at -3.2. The tween lasts 0.25 s with easeOutBack, which
        /// overshoots the target slightly before settling; for example, Show(false) targets (0,
        /// 3.5, -3.2).
        /// </summary>
        public override void Show(bool isShow = true)
        {
            var isShowValue = 0f;
            if (isShow == false)
            {
                isShowValue = 3.5f;
            }
            LeanTween.move(gameObject, new Vector3(0, isShowValue, -3.2f), 0.25f).setEase(LeanTweenType.easeOutBack);
        }
    }
}
