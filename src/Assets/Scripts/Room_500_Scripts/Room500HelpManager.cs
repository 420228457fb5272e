/*
 * Fills the Room 500 help and paytable screens with localized text. HelpContent copies
 * LanguageData strings into the EasyFontTextMesh of each assigned label, using the Room500 keys
 * for the wild, Zeus, scatter, retrigger, jackpot and Zeus respin sections. It then fills the
 * shared total-bet, tier-name, amount and jackpot-rate labels in the same way as the Room 400
 * manager. The amounts come from paytableAmountTxtObjectBanana.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Adds the Zeus, gaming-term, jackpot and respin label objects to the fields inherited from
    /// HelpManagerV1.
    /// </summary>
    public class Room500HelpManager : HelpManagerV1
    {
        public GameObject titleZeus;
        public GameObject titleGamingTerm;
        /// <summary>
        /// Like the inherited titleFreeSpins array, these labels receive data.titleFreeSpins. The
        /// array is read for Length without a null check, so it must be assigned.
        /// </summary>
        public GameObject[] titleFreeSpinFrozen;
        public GameObject titleJackpot;
        public GameObject titleJackpotDescription;
        public GameObject titleZeusRespin;
        public GameObject titleRetriggerDescription;
        /// <summary>
        /// The four respin description labels map one-to-one onto the Description1Room500 to
        /// Description4Room500 keys.
        /// </summary>
        public GameObject titleZeusRespinDescription1;
        public GameObject titleZeusRespinDescription2;
        public GameObject titleZeusRespinDescription3;
        public GameObject titleZeusRespinDescription4;


        /// <summary>
        /// Each block writes only when its reference is assigned, so a label missing from the scene
        /// keeps whatever text it had. Every assigned object must carry an EasyFontTextMesh.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }
            if (titleGamingTerm != null)
            {
                // The gaming-term label takes termAndConditionTitle, a separate key from the
                // titleTermAndCondition used further down for the inherited label.
                titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
            }
            if (titleRetriggerDescription != null)
            {
                titleRetriggerDescription.GetComponent<EasyFontTextMesh>().Text = data.titleRetriggerFreeSpinRoom500;
            }
            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableWildRoom500;
            }
            if (titleZeus != null)
            {
                titleZeus.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRoom500;
            }
            // Both free-spin arrays get the same string here, unlike Room 400, where the inherited
            // array takes the scatter text.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins; ;
                }
            }
            for (int i = 0; i < titleFreeSpinFrozen.Length; i++)
            {
                if (titleFreeSpinFrozen[i] != null)
                {
                    titleFreeSpinFrozen[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
                }
            }
            if (titlePaytableFreeSpins != null)
            {
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterRoom500; ;
            }
            // The jackpot title reuses the Frozen title key, while its description has a Room500
            // key of its own.
            if (titleJackpot != null)
            {
                titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }
            if (titleJackpotDescription != null)
            {
                titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotRoom500;
            }
            if (titleZeusRespin != null)
            {
                titleZeusRespin.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinRoom500;
            }
            if (titleZeusRespinDescription1 != null)
            {
                titleZeusRespinDescription1.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription1Room500;
            }
            if (titleZeusRespinDescription2 != null)
            {
                titleZeusRespinDescription2.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription2Room500;
            }
            if (titleZeusRespinDescription3 != null)
            {
                titleZeusRespinDescription3.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription3Room500;
            }
            if (titleZeusRespinDescription4 != null)
            {
                titleZeusRespinDescription4.GetComponent<EasyFontTextMesh>().Text = data.titleZeusRespinDescription4Room500;
            }

            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            // The progressive jackpot texts use the same Frozen keys as Room 400.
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

            // Amounts are read from paytableAmountTxtObjectBanana by matching index, so that array
            // needs at least as many entries as paytableAmountTxtObject.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectBanana[i];
                }
            }

            // The bound is miniPayOutRateObject.Length, and the other tier arrays and
            // paytableRateofJackpot are indexed with the same i. Each tier at index i shows the
            // same rate string.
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
        }
    }
}
