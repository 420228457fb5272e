/*
 * Fills this room's help and paytable screen for the given language. Each assigned text object
 * gets a string from LanguageData through its EasyFontTextMesh. Several of those strings are
 * entries named for other rooms or for "Frozen". The tk2d title images then swap to the Chinese
 * sprite-name list when the locale is CN, and to the English list otherwise. Every field is
 * checked for null before use except the first free-spin title. This lets a scene leave any
 * optional object unassigned, and a repeated call fully rewrites the screen for a new language.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2700HelpManager : HelpManagerV2
    {
        [Header("Font")]
        string[] paytableTitlesLangCN = new string[]
        {
            "WILD_CN", "MYSTERY_CN", "FREE_SPIN_CN", "SCATTER_CN", "JACKPOT_CN",
            "JACKPOT_GAME_CN", "GAMING_TERMS_CN", "PROGRESSIVE_CN", "COLOSSAL_CN",
            "BONUSGAME_CN","BOTHWAY_CN","EXPANDING_WILD_CN", "BONUS_CN","continue_CN"
        };

        /// <summary>
        /// Must stay in the same order as paytableTitlesLangCN. Both branches of HelpContent use
        /// the same index for the same image: index 5 goes to titleJackpotGameTextImg as
        /// "JACKPOT_GAME" or "JACKPOT_GAME_CN". Index 13 goes to the close button.
        /// </summary>
        string[] paytableTitlesLangEN = new string[]
        {
            "WILD", "MYSTERY", "FREE_SPIN", "SCATTER", "JACKPOT", "JACKPOT_GAME",
            "GAMING_TERMS", "PROGRESSIVE", "COLOSSAL", "BONUSGAME","BOTHWAY","EXPANDING_WILD","BONUS","continue"
        };

        /// <summary>
        /// Text targets added by this subclass. Each one is optional, because HelpContent skips it
        /// when unassigned.
        /// </summary>
        public GameObject titleGamingTerm;
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;

        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;

        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;


        public GameObject titleBonusGameDescription;

        [Header("Title Text Images")]
        public GameObject titleWildTextImg;
        public GameObject titleMysteryImg;
        public GameObject titleFreeSpinTextImg;
        public GameObject titleScatterTextImg;
        public GameObject titleJackpotTextImg;
        public GameObject titleJackpotGameTextImg;
        public GameObject titleGamingTermsTextImg;
        public GameObject titleProgresiveTextImg;
        public GameObject titleColossalTextImg;
        public GameObject titleBonusGameTextImg;
        public GameObject titleBonusTextImg;
        public GameObject titleBothWayImg;
        public GameObject titleExpandingWildImg;


        /// <summary>
        /// Runs top to bottom with no early exit. Localized text is written first, then fixed
        /// paytable values, then the title sprites for the locale. Every assigned target is
        /// overwritten on each call.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }
            //paytable description game

            if (titleGamingTerm != null)
            {
                // This game-terms text and the terms-and-conditions text further down both receive
                // room2700TermsDesc.
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.room2700TermsDesc;
            }

            //paytable description wild
            if (titlePaytableWild != null)
            {
                // The wild and expandable-wild titles use room600 entries, while the
                // expandable-wild description uses a room2700 entry.
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            }

            //paytable description expandable wild
            if (titleExpandable != null)
            {
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            }
            if (descriptionExpandable != null)
            {
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room2700PTExpandableWildDesc;
            }
            //paytable bonus
            if (titleBonusSpinDescription != null)
            {
                titleBonusSpinDescription.GetComponent<EasyFontTextMesh>().Text = data.room2700BonusDesc;
            }

            //paytable bonus game
            if (titleBonusGameDescription != null)
            {
                titleBonusGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room2700BonusGameDesc;
            }


            //paytable winline way
            if (titleWinline != null)
            {
                // The winline title uses a room1500 entry and its description a room2700 entry.
                titleWinline.GetComponent<EasyFontTextMesh>().Text = data.room1500PaylineTCDescription;

            }
            if (titleWinlineDescription != null)
            {
                titleWinlineDescription.GetComponent<EasyFontTextMesh>().Text = data.room2700WinlineDescription;
            }

            //paytable free spin
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                // Element 0 holds the scatter title and every later element the free-spins title.
                // Element 0 is written without a null check, so it must be assigned whenever the
                // array is non-empty.
                if (i == 0)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen;
                }
                else if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }
            if (titlePaytableFreeSpins != null)
            {
                // Free-spin description text comes from a room2400 entry.
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room2400FreeSpinDesc;
            }

            //paytable jackpot
            if (titleJackpot != null)
            {
                // Jackpot titles use the "Frozen" entries, while the jackpot descriptions come
                // from room2700 entries.
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }
            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room2700PTJackpotDesc;
            }

            //paytable jackpot game
            if (titleJackpotGame != null)
            {
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            }
            if (titleJackpotGameDescription != null)
            {
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room2700PTJackpotGameDesc;
            }


            //paytable term and condition
            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.room2700TermsDesc;
            }

            //paytable jackpot title
            if (titlePaytableJackpotTitle != null)
            {
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
            }

            //paytable jackpot description
            if (titlePaytableJackpotDescription != null)
            {
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
            }

            //paytable total Bet
            if (titlePaytableTotalBet != null)
            {
                // Total-bet and tier labels (grand, major, minor, mini) are plain titles from
                // LanguageData, each written only when its object is assigned.
                titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
            }

            //paytable grand
            if (titlePaytableGrand != null)
            {
                titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
            }

            //paytable major
            if (titlePaytableMajor != null)
            {
                titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
            }

            //paytable minor
            if (titlePaytableMinor != null)
            {
                titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
            }

            //paytable mini
            if (titlePaytableMini != null)
            {
                titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;
            }

            //paytable amount
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }

            //paytable pay out rate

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

            // Only CN chooses the Chinese sprite names. Every other locale falls through to the
            // English list.
            if (data.localeCode == LocaleCode.CN)
            {
                if (titleWildTextImg != null)
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[0]);
                if (titleMysteryImg != null)
                    titleMysteryImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[1]);
                if (titleFreeSpinTextImg != null)
                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[2]);
                if (titleScatterTextImg != null)
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[3]);
                if (titleJackpotTextImg != null)
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[4]);
                if (titleJackpotGameTextImg != null)
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[5]);
                if (titleGamingTermsTextImg != null)
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[6]);
                if (titleProgresiveTextImg != null)
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[7]);
                if (titleColossalTextImg != null)
                    titleColossalTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[8]);
                if (titleBonusGameTextImg != null)
                    titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[9]);
                if (titleBothWayImg != null)
                    titleBothWayImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[10]);
                if (titleExpandingWildImg != null)
                    titleExpandingWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[11]);
                if (titleBonusTextImg != null)
                    titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[12]);
                // The close button takes entry 13 of the list, "continue_CN" here and "continue"
                // below.
                if (closeButton != null)
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangCN[13]);
            }
            else
            {
                if (titleWildTextImg != null)
                    titleWildTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[0]);
                if (titleMysteryImg != null)
                    titleMysteryImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[1]);
                if (titleFreeSpinTextImg != null)
                    titleFreeSpinTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[2]);
                if (titleScatterTextImg != null)
                    titleScatterTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[3]);
                if (titleJackpotTextImg != null)
                    titleJackpotTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[4]);
                if (titleJackpotGameTextImg != null)
                    titleJackpotGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[5]);
                if (titleGamingTermsTextImg != null)
                    titleGamingTermsTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[6]);
                if (titleProgresiveTextImg != null)
                    titleProgresiveTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[7]);
                if (titleColossalTextImg != null)
                    titleColossalTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[8]);
                if (titleBonusGameTextImg != null)
                    titleBonusGameTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[9]);
                if (titleBothWayImg != null)
                    titleBothWayImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[10]);
                if (titleExpandingWildImg != null)
                    titleExpandingWildImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[11]);
                if (titleBonusTextImg != null)
                    titleBonusTextImg.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[12]);
                if (closeButton != null)
                    closeButton.GetComponent<tk2dSprite>().SetSprite(paytableTitlesLangEN[13]);
            }
        }
    }
}
