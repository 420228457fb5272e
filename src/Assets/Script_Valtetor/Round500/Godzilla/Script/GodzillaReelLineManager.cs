/*
 * Shows each winning line's payout as text on the reels and highlights the winning icons, on top
 * of the base line manager. AdditionalLineAnimation picks one textPayout entry from the winning
 * line's reference and passes the coin amount to ShowCoinsWinPayout. DisableAllLines hides those
 * texts along with the line objects. AdditionalIconAnimation pulls each winning icon forward and
 * tints its iconFrame child, and StopAllAdditionalIconAnimation undoes both. The wild-lightning
 * sound flag is set on the first icon with value 1 and cleared only by ResetLineChecking, so the
 * sound plays at most once per line-checking cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;

public class GodzillaReelLineManager : ReelsLineManager
{
    //added for round 500, textbox for payout on reels
    [Header("Payout Texts")]
    public GameObject[] textPayout;

    /// <summary>
    /// Index into each line's reference array; the value stored there picks which textPayout entry
    /// shows that line's payout.
    /// </summary>
    public int payoutDisplayColumn;

    /// <summary>
    /// Set once the wild-lightning sound has played; cleared by ResetLineChecking.
    /// </summary>
    bool hasPlayWildLightingSfx;

    protected override void DisableAllLines()
    {
        for (int i = 0; i < reelsLine.Length; i++)
        {
            if (reelsLine[i] != null)
            { 
                reelsLine[i].SetActive(false);
            }
        } 
        //added for round 500, hide text for payout on reels
        for (int i = 0; i < textPayout.Length; i++)
        {
            textPayout[i].SetActive(false);
        }
    }

    protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
        int coinsWin = (int)winningLine.CoinWon;
        int line = winningLine.Line;
        // Example: with payoutDisplayColumn 2 and lineReference[line] = {1, 0, 2, 1, 0},
        // whichColumn is 2 and textPayout[2] shows the amount, so textPayout needs an entry for
        // every value the reference can hold.
        int whichColumn = lineReference[line][payoutDisplayColumn];
        ShowCoinsWinPayout(coinsWin, textPayout[whichColumn]);
    }

    protected override void StopAllAdditionalIconAnimation()
    {
        // Resets every SlotIconManager found in the scene, not only the ones
        // AdditionalIconAnimation moved.
        SlotIconManager[] objs = FindObjectsOfType<SlotIconManager>();
        foreach(SlotIconManager slot in objs) {
            slot.transform.localPosition = slot.OriginalPosition;
            Transform t = slot.transform.Find("iconFrame");
            if (t != null) {
                t.gameObject.SetActive(false);
            }
        }
    }

    protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
        foreach (SlotIconManager slot in iconList) {
            // Icon value 1 triggers the lightning sound, and the flag limits it to one play until
            // ResetLineChecking runs.
            if(slot.Icon == 1 && !hasPlayWildLightingSfx) {
                hasPlayWildLightingSfx = true;
                ((SlotRoom500UltimateZeus)currentSlotMachine).PlayWildLightningSfx();
            }
            float height = -1.0f;
            // Moves the icon one unit along negative z from its original position;
            // StopAllAdditionalIconAnimation puts it back at OriginalPosition.
            slot.transform.localPosition = slot.OriginalPosition + Vector3.forward * height;
            Transform t = slot.transform.Find("iconFrame");
            if (t != null) {
                t.gameObject.SetActive(true);
                Color iconLineColor;
                // When all lines are shown together one shared colour is used; otherwise the
                // colour comes from lineColor indexed by the line number.
                if (isDisplayingAll) {
                    ColorUtility.TryParseHtmlString(((SlotMachineGodzilla)currentSlotMachine).colorLinesForAll, out iconLineColor);
                }
                else {
                    ColorUtility.TryParseHtmlString(((SlotMachineGodzilla)currentSlotMachine).lineColor[line], out iconLineColor);
                }
                t.GetComponent<tk2dSprite>().color = iconLineColor;
            }
        }
    }

    protected override void SetAllWinLineStatus(int line)
    {
        // The Length check keeps an empty reelsLine array from throwing; only the given line's
        // object is hidden.
        if (reelsLine.Length != 0 && reelsLine[line] != null)
        {
            reelsLine[line].SetActive(false);
        }
    }

    //added for round 500, calculate the payout from the reels
    public void ShowCoinsWinPayout(int amountWin, GameObject textPayoutObject) {
        textPayoutObject.SetActive(true);
        // Amounts above one million are shown in whole thousands using integer division, so
        // 1,234,567 becomes 1,234 and then "1,234K". Exactly one million does not pass the check
        // and shows as "1,000,000".
        if (amountWin > 1000000) {
            long thousands = amountWin / 1000;
            textPayoutObject.GetComponent<EasyFontTextMesh>().Text = thousands.ToString("###,###,###,##0") + "K";
        }
        else {
            textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWin.ToString("###,###,###,##0");
        }
    }

    public override void ResetLineChecking()
    {
        // Clearing the flag before the base reset lets the next checking cycle play the lightning
        // sound again.
        hasPlayWildLightingSfx = false;
        base.ResetLineChecking();
    }
}
