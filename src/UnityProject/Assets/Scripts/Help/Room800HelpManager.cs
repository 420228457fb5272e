/*
 * Fills a help and paytable panel with localized strings and locale-specific fonts, and slides the
 * panel in or out. HelpContent takes a LanguageData and writes its strings into the
 * EasyFontTextMesh component of GameObjects assigned in the inspector, covering both the fields
 * declared here and those inherited from HelpManagerV1 such as titleWild and the jackpot rate
 * arrays. It then calls SetFontType with the same data, so titles are re-fonted after their text
 * is set. Single objects are null-checked, so an unassigned field is skipped without stopping the
 * pass. Show animates the panel's own GameObject.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
/// <summary>
/// Overrides the base text mapping and show animation with this room's labels, which mix room600
/// and room800 keys from LanguageData.
/// </summary>
public class Room800HelpManager : HelpManagerV1 {

    public GameObject titleGamingTerm;
    /// <summary>
    /// Every non-null entry gets the same free spin title string.
    /// </summary>
    public GameObject[] titleFreeSpinFrozen;
    public GameObject titleExpandable;
    public GameObject descriptionExpandable;
    public GameObject doorTitle;
    public GameObject doorDescription;

    public GameObject titleJackpot;
    public GameObject titleJackpotDescription;

    public GameObject scatterWildDesc;
    public GameObject scatterExtraDesc;

    public GameObject titleJackpotGame;
    public GameObject titleJackpotGameDescription;

    public GameObject way243Txt;
    [Header("Font")]
    public Font[] fonts;


    /// <summary>
    /// Only the elements of the arrays are null-checked, not the arrays themselves, so each array
    /// field must be assigned, even if only as an empty array.
    /// </summary>
    public override void HelpContent(LanguageData data)
    {
        if (titleWild != null)
        {
            titleWild.GetComponent<EasyFontTextMesh>().Text = data.titleWild;
        }

        if(way243Txt != null)
        {
            way243Txt.GetComponent<EasyFontTextMesh>().Text = data.way243;
        }

        if (titleGamingTerm != null)
        {
            titleGamingTerm.GetComponent<EasyFontTextMesh>().Text = data.termAndConditionTitle;
        }

        if(scatterWildDesc!=null)
        {
            scatterWildDesc.GetComponent<EasyFontTextMesh>().Text = data.room600PTScatterWildDesc;
        }

        if (scatterExtraDesc != null)
        {
            scatterExtraDesc.GetComponent<EasyFontTextMesh>().Text = data.room600PTPlusScatterDesc;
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
            descriptionExpandable.GetComponent<EasyFontTextMesh>().Text = data.room800PTExpandableWildDesc;
        }

        if (doorTitle != null)
        {
            doorTitle.GetComponent<EasyFontTextMesh>().Text = data.room600PTMysteriousFortune;
        }

        if (doorDescription != null)
        {
            doorDescription.GetComponent<EasyFontTextMesh>().Text = data.room600PTMysteriousFortuneDesc;
        }

        // An empty array skips this loop, but a null array would throw before any later text is
        // set.
        for (int i = 0; i < titleFreeSpins.Length; i++)
        {
            if (titleFreeSpins[i] != null)
            {
                titleFreeSpins[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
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
            // This slot shows a scatter description string rather than a title.
            titlePaytableFreeSpins.GetComponent<EasyFontTextMesh>().Text = data.room800PTScatterDesc;
        }

        if(titleJackpot != null)
        {
            titleJackpot.GetComponent<EasyFontTextMesh>().Text = data.titlePaytableJackpotTitleFrozen;
        }
        if(titleJackpotDescription != null)
        {
            titleJackpotDescription.GetComponent<EasyFontTextMesh>().Text = data.room800PTJackpotDesc;
        }

        if(titleJackpotGame != null)
        {
            titleJackpotGame.GetComponent<EasyFontTextMesh>().Text = data.room600PTJackpotGame;
        }
        if(titleJackpotGameDescription != null)
        {
            titleJackpotGameDescription.GetComponent<EasyFontTextMesh>().Text = data.room800PTJackpotGameDesc;
        }

        if (titleTermAndCondition != null)
        {
            titleTermAndCondition.GetComponent<EasyFontTextMesh>().Text = data.bothWayTermAndCondition;
        }

        if (titlePaytableJackpotTitle != null)
        {
           // The progressive jackpot title and description take the Frozen variants of the shared
           // strings.
           titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().Text = data.titleProgressiveJackpotTitleFrozen;
        }
        if (titlePaytableJackpotDescription != null)
        {
            titlePaytableJackpotDescription.GetComponent<EasyFontTextMesh>().Text =  data.titleProgressiveJackpotDescriptionFrozen;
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

        // paytableAmountTxtObjectFrozen is read at the same index, so it must be at least as long
        // as paytableAmountTxtObject.
        for (int i = 0; i < paytableAmountTxtObject.Length; i++)
        {
            if (paytableAmountTxtObject[i] != null)
            {
                paytableAmountTxtObject[i].GetComponent<EasyFontTextMesh>().Text = paytableAmountTxtObjectFrozen[i];
            }
        }

        // The bound comes from miniPayOutRateObject only, while the grand, major and minor arrays
        // and paytableRateofJackpot use the same index, so each needs at least that many entries.
        // Each tier shows the same rate at one position: with i = 2, paytableRateofJackpot[2] goes
        // into the third object of all four tiers.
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

        if (titleWinline != null)
        {
            titleWinline.GetComponent<EasyFontTextMesh>().Text = data.titleWinline;

        }

        if (titleWinlineDescription != null)
        {
            titleWinlineDescription.GetComponent<EasyFontTextMesh>().Text = data.titleWinlineDescription;
        }

        for (int i = 0; i < titleFreeSpinFrozen.Length; i++)
        {
            if (titleFreeSpinFrozen[i] != null)
            {
                titleFreeSpinFrozen[i].GetComponent<EasyFontTextMesh>().Text = data.titleFreeSpins;
            }
        }

        // This runs last so the fonts are applied to text already set for the same locale.
        SetFontType(data);
    }

    /// <summary>
    /// Sets the font only on title objects, and description objects keep the font they already
    /// have. The font is chosen by data.localeCode.
    /// </summary>
    void SetFontType(LanguageData data)
    {
        Font font = new Font();
        // For EN or CN the font is replaced by the matching entry in fonts, so both indexes must
        // be filled in the inspector.
        if (data.localeCode == LocaleCode.EN)
        {
            font = fonts[0];
        }
        else if (data.localeCode == LocaleCode.CN)
        {
            font = fonts[1];
        }

        if (titleWild != null)
        {
            titleWild.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if(titleExpandable != null)
        {
            titleExpandable.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if (titleGamingTerm != null)
        {
            titleGamingTerm.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if (titlePaytableJackpotTitle != null)
        {
            titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if (titleJackpotGame != null)
        {
            titleJackpotGame.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if (titlePaytableJackpotTitle != null)
        {
            titlePaytableJackpotTitle.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        // Only the first free spin title gets the locale font, and indexing [0] directly means
        // titleFreeSpins must hold at least one element.
        if (titleFreeSpins[0] != null)
        {
            titleFreeSpins[0].GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if (titleWinline != null)
        {
            titleWinline.GetComponent<EasyFontTextMesh>().FontType = font;
        }

        if (titleJackpot != null)
        {
            titleJackpot.GetComponent<EasyFontTextMesh>().FontType = font;
        }
    }

    /// <summary>
    /// The panel tweens over 0.25 seconds to y = 0 when shown or y = 3.5 when hidden, with x fixed
    /// at 0 and z at -3. easeOutBack overshoots the target slightly before settling. Calling this
    /// again while a tween runs starts another move toward the new target.
    /// </summary>
    public override void Show(bool isShow = true)
    {
        LeanTween.move(this.gameObject, new Vector3(0, (isShow) ? 0f : 3.5f, -3f), .25f)
            .setEase(LeanTweenType.easeOutBack);
    }
}
}
