/*
 * Restyles the tier tabs so that every tab uses the same "button-click"/"button-ori" sprites, and
 * moves the maximize button to the left side with negative X positions that depend on the rounded
 * aspect ratio.
 */
using UnityEngine;

using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

public class SM_JackpotUIManagerV4 : SM_JackpotUIManagerV3 {
    /// <summary>
    /// Highlights only the chosen tier's background and resets the other three. Unlike V2, an
    /// unknown type highlights grand instead of mini.
    /// </summary>
    protected override void JackpotTypeButtonOnClick(string jackpotType)
    {

        switch (jackpotType)
        {
            case "grand":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                break;
            case "major":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                break;
            case "minor":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                break;
            case "mini":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                break;
            default:
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                break;
        }
    }

    protected override void JackpotScale()
    {
        float rawAspect = Camera.main.aspect;
        float currentAspect = RoundUpRatio(rawAspect);

        // The first threshold is the literal 1.77 and is not rounded. A 16:9 screen rounds to 1.78
        // and lands here, and so does any ratio that rounds to 1.77.
        if (currentAspect >= 1.77f)
        {
            maximizeButton.transform.localPosition = new Vector3(-1.55f, 1.035f, -3f); 
        }
        else if (currentAspect >= RoundUpRatio(1.6f))
        {
            maximizeButton.transform.localPosition = new Vector3(-1.45f, 1.035f, -3f); 
        }
        else if (currentAspect >= RoundUpRatio(1.5f))
        {
            maximizeButton.transform.localPosition = new Vector3(-1.33f, 1.035f, -3f);
        }
        else if (currentAspect >= RoundUpRatio(1.33333f))
        {
            // There is no else branch, so narrower ratios such as 5:4 (1.25) leave the button
            // where it already is.
            maximizeButton.transform.localPosition = new Vector3(-1.20f, 1.035f, -3f);
        }
    }

    
}
