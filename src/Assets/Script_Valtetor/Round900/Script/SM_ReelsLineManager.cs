/*
 * Shows each winning line's coin payout in one of three fixed text objects, chosen by the line's
 * reference value at index 2. It hides all three before the base class disables its line objects.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;

public class SM_ReelsLineManager : ReelsLineManager
{
    //added for round 900, textbox for payout on reels
    [Header("Payout Texts")]
    public GameObject textPayoutOne;
    public GameObject textPayoutTwo;
    public GameObject textPayoutThree;

    protected override void DisableAllLines()
    {
        textPayoutOne.SetActive(false);
        textPayoutTwo.SetActive(false);
        textPayoutThree.SetActive(false);

        base.DisableAllLines();
    }

    protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
        int coinsWin = (int)winningLine.CoinWon;
        int line = winningLine.Line;
        // Value 0 uses textPayoutOne and 1 uses textPayoutTwo. Any other value, including a
        // negative one, falls to textPayoutThree.
        if(lineReference[line][2] == 0) {
            ShowCoinsWinPayout(coinsWin, textPayoutOne);
        }
        else if (lineReference[line][2] == 1) {
            ShowCoinsWinPayout(coinsWin, textPayoutTwo);
        }
        else {
            ShowCoinsWinPayout(coinsWin, textPayoutThree);
        }
    }

    public void ShowCoinsWinPayout(int amountWin, GameObject textPayoutObject)
    {
        textPayoutObject.SetActive(true);
        // Above one million the amount is shown in thousands: 5,000,500 becomes 5,000 and displays
        // as "5,000K".
        if (amountWin > 1000000)
        {
            long thousands = amountWin / 1000;
            textPayoutObject.GetComponent<EasyFontTextMesh>().Text = thousands.ToString("###,###,###,##0") + "K";
        }
        else
        {
            textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWin.ToString("###,###,###,##0");
        }
    }
}
