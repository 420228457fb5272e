/*
 * Fills the room 1100 help and paytable screen with localized text, building on HelpManagerV1.
 * HelpContent copies strings from LanguageData onto EasyFontTextMesh components and skips any
 * single object left unassigned. Several labels reuse the room 600 and "Frozen" strings. The
 * amount and rate labels take their text from base-class lists rather than from the language data.
 * Show slides the panel in or out.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1100HelpManager : HelpManagerV1
    {
        public GameObject titleGamingTerm;
        public GameObject[] titleFreeSpinFrozen;
        public GameObject titleExpandable;
        public GameObject descriptionExpandable;
        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        public GameObject titleJackpotGame;
        public GameObject titleJackpotGameDescription;
        public GameObject bonusGame,bonusGameDesc;

        /// <summary>
        /// Only elements are null-checked, so every array field must itself be assigned. Both
        /// free-spin title arrays get the same titleFreeSpins text.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            if (titleGamingTerm != null)
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            if (titlePaytableWild != null)
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.room600PTWild;
            if (titleExpandable != null)
                titleExpandable.GetComponent<EasyFontTextMesh>().Text = data.room600PTExpandableWild;
            if (descriptionExpandable != null)
                descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room1100PTExpandableWildDesc;

            for (int i = 0; i < this.titleFreeSpins.Length; ++i)
            {
                if (titleFreeSpins[i] != null)
                    this.titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
            }

            for (int i = 0; i < titleFreeSpinFrozen.Length; i++)
            {
                if (this.titleFreeSpinFrozen[i] != null)
                    this.titleFreeSpinFrozen[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
            }

            if (titlePaytableFreeSpins != null)
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room1100FreeSpinsDesc;

            if (titleJackpot != null)
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            if (titleJackpotDescription != null)
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room1100PTJackpotDesc;
            if (titleJackpotGame != null)
                titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
            if (titleJackpotGameDescription != null)
                titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room1100PTJackpotGameDesc;

            if (titleTermAndCondition != null)
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            if (titlePaytableJackpotTitle != null)
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
            if (titlePaytableJackpotDescription != null)
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
            if (titlePaytableTotalBet != null)
                titlePaytableTotalBet.GetComponent<EasyFontTextMesh>().Text = data.titleTotalBet;
            if (titlePaytableGrand != null)
                titlePaytableGrand.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
            if (titlePaytableMajor != null)
                titlePaytableMajor.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
            if (titlePaytableMinor != null)
                titlePaytableMinor.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
            if (titlePaytableMini != null)
                titlePaytableMini.GetComponent<EasyFontTextMesh>().Text = data.titleMini;

            // Each amount label takes the entry with the same index from
            // paytableAmountTxtObjectBanana. That list must be at least as long as
            // paytableAmountTxtObject.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
            }

            // The loop length comes from miniPayOutRateObject alone. The grand, major and minor
            // arrays and paytableRateofJackpot must therefore be at least that long. All four
            // tiers show the same rate text for a given index.
            for (int i = 0; i < miniPayOutRateObject.Length; i++)
            {
                if (grandPayOutRateObject[i] != null)
                    grandPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                if(majorPayOutRateObject[i] != null)
                    majorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                if (minorPayOutRateObject[i] != null)
                    minorPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
                if (miniPayOutRateObject[i] != null)
                    miniPayOutRateObject[i].GetComponent<EasyFontTextMesh>().Text = paytableRateofJackpot[i];
            }
        }

        /// <summary>
        /// Tweens the panel to y 0 when shown and y 3.5 when hidden, with z fixed at -3. Easing out
        /// with overshoot over 0.25 s gives a slight bounce.
        /// </summary>
        public override void Show(bool isShow = true)
        {
            LeanTween.move(this.gameObject, new Vector3(0f, ((isShow) ? 0f : 3.5f) , -3f), 0.25f).setEase(LeanTweenType.easeOutBack);
        }
    }
}
