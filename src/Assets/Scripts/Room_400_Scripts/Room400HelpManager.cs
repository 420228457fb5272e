/*
 * Fills the Room 400 help and paytable screens with localized text. HelpContent takes a
 * LanguageData and copies its strings into the EasyFontTextMesh on each assigned GameObject, using
 * this room's keys for the wild, scatter, bonus, bonanza, extra wild, multiplier and jackpot
 * sections. Single references left unassigned are skipped, and arrays are walked element by
 * element. The per-slot paytable amounts and jackpot rates come from string arrays on the
 * HelpManagerV1 base, not from the language data. Calling it again with another LanguageData
 * overwrites the texts it reaches.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Adds the label objects for this room's extra help sections on top of the label fields
    /// inherited from HelpManagerV1.
    /// </summary>
    public class Room400HelpManager : HelpManagerV1
    {
        public GameObject titleScatterBonus;
        public GameObject ScatterBonusDescription;
        /// <summary>
        /// Label objects that receive data.titleFreeSpins, while the inherited titleFreeSpins array
        /// receives this room's scatter text. Null elements are skipped, but the array itself is
        /// read for Length, so it must be assigned, even if empty.
        /// </summary>
        public GameObject[] titleFreeSpinFrozen;
        public GameObject titleYetiBonanza;
        public GameObject descriptionYetiBonanza;
        public GameObject titleExtraWild;
        public GameObject descriptionExtraWild;
        public GameObject titleMultiplierFrozen;
        public GameObject descriptionMultiplierFrozen;
        /// <summary>
        /// These four labels for the jackpot bonus game map one-to-one onto LanguageData fields of
        /// the same names.
        /// </summary>
        public GameObject titleJackpotBonusGameTitleFrozen;
        public GameObject titleJackpotBonusGameDescriptionFrozen;
        public GameObject titleJackpotBonusGameDescriptionFrozen1;
        public GameObject titleJackpotBonusGameDescriptionFrozen2;

        /// <summary>
        /// Every write goes through GetComponent&lt;EasyFontTextMesh&gt;(), so each assigned object
        /// must carry that component. The order of the blocks does not matter because each one
        /// writes a different object.
        /// </summary>
        public override void HelpContent(LanguageData data)
        {
            if (titleWild != null)
            {
                titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
            }
            if (titlePaytableWild != null)
            {
                titlePaytableWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableFrozenWild;
            }
            // Every free-spin title gets the same scatter string. A null slot keeps its current
            // text.
            for (int i = 0; i < titleFreeSpins.Length; i++)
            {
                if (titleFreeSpins[i] != null)
                {
                    titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleScatterForFrozen; ;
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
                titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterForFrozen; ;
            }
            if (titleScatterBonus != null)
            {
                titleScatterBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterBonusTitleFrozen;
            }
            if (ScatterBonusDescription != null)
            {
                ScatterBonusDescription.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableScatterBonusFrozen;
            }
            // The inherited bonus title and its paytable text are filled from the jackpot keys for
            // this room.
            if (titleBonus != null)
            {
                titleBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
            }
            if (titlePaytableBonus != null)
            {
                titlePaytableBonus.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotForFrozen;
            }

            if (titleYetiBonanza != null)
            {
                titleYetiBonanza.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableBonanzaFeatureFrozenTitle;
            }
            if (descriptionYetiBonanza != null)
            {
                descriptionYetiBonanza.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableBonanzaFeatureFrozenDescription;
            }
            if (titleExtraWild != null)
            {
                titleExtraWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableExtraWildTitle;
            }
            if (descriptionExtraWild != null)
            {
                descriptionExtraWild.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableExtraWildDescription;
            }
            if (titleMultiplierFrozen != null)
            {
                titleMultiplierFrozen.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableMultiplierFrozenTitle;
            }
            if (descriptionMultiplierFrozen != null)
            {
                descriptionMultiplierFrozen.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableMultiplierFrozenDescription;
            }
            if (titleJackpotBonusGameTitleFrozen != null)
            {
                titleJackpotBonusGameTitleFrozen.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameTitleFrozen;
            }
            if (titleJackpotBonusGameDescriptionFrozen != null)
            {
                titleJackpotBonusGameDescriptionFrozen.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameDescriptionFrozen;
            }
            if (titleJackpotBonusGameDescriptionFrozen1 != null)
            {
                titleJackpotBonusGameDescriptionFrozen1.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameDescriptionFrozen1;
            }
            if (titleJackpotBonusGameDescriptionFrozen2 != null)
            {
                titleJackpotBonusGameDescriptionFrozen2.GetComponent<EasyFontTextMesh>().Text = data.titleJackpotBonusGameDescriptionFrozen2;
            }

            if (titleTermAndCondition != null)
            {
                titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.titleTermAndCondition;
            }

            // The progressive jackpot heading and description use the Frozen keys.
            // Room500HelpManager uses the same two keys.
            if (titlePaytableJackpotTitle != null)
            {
                titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
            }
            if (titlePaytableJackpotDescription != null)
            {
                titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotDescriptionFrozen;
            }

            // The total-bet heading and the four tier names are plain shared strings, without
            // room-specific variants.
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

            // Amount texts are taken from paytableAmountTxtObjectFrozen by matching index, so that
            // array needs at least as many entries as paytableAmountTxtObject. For example, with 3
            // label objects, entries 0 to 2 are read.
            for (int i = 0; i < paytableAmountTxtObject.Length; i++)
            {
                if (paytableAmountTxtObject[i] != null)
                {
                    paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectFrozen[i];
                }
            }

            // The loop runs to the length of miniPayOutRateObject. It uses the same index for the
            // grand, major and minor arrays and for paytableRateofJackpot, so all of these need at
            // least that many entries. Each tier's label at index i gets the same rate string. For
            // example, index 1 writes paytableRateofJackpot[1] into all four tiers.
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
