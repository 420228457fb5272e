/*
 * Keeps a four-entry pay table label in step with the total bet. Recalculate is subscribed to the
 * bet-change event only while enabled, and each call scales the bet by four multipliers and writes
 * the results as lines of text.
 */
using UnityEngine.UI;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

public class Room5300PayTable : MonoBehaviour
{
    public Text bonusPay;
    public float[] multiplier;

    [SerializeField]
    double[] totalWinAmount;
    [SerializeField]
    string[] amountTxt;

    private void OnEnable()
    {
        SlotMachineEvent.OnTotalBetChange += Recalculate;
    }

    private void OnDisable()
    {
        SlotMachineEvent.OnTotalBetChange -= Recalculate;
    }

    public void Recalculate(double totalBet)
    {
        totalWinAmount = new double[4] {0,0,0,0 };
        amountTxt = new string[4] { "", "", "", "" };
        // multiplier needs at least four values. Example: bet 500 with multiplier 40 gives 20000,
        // shown as "20k"; 2500000 shows as "2.5M"; anything under 10000, negatives included, is
        // shown unchanged.
        for (int iconIndex = 0; iconIndex < 4; iconIndex++)
        {
            //---- Generate Total WIn Amount
            totalWinAmount[iconIndex] = totalBet * multiplier[iconIndex];
            //----- Generate WIn Amount Text - convert decimal to unit
            if (totalWinAmount[iconIndex] < 10000)
            {
                amountTxt[iconIndex] = totalWinAmount[iconIndex].ToString();
            }
            else if (totalWinAmount[iconIndex] >= 10000 && totalWinAmount[iconIndex] < 1000000)
            {
                double result = totalWinAmount[iconIndex] / 1000;
                amountTxt[iconIndex] = result.ToString() + "k";
            }
            else
            {
                double result = totalWinAmount[iconIndex] / 1000000;
                amountTxt[iconIndex] = result.ToString() + "M";
            }
            //---- Generate Pay Table
            bonusPay.text = amountTxt[0] + "\n" + amountTxt[1] + "\n" + amountTxt[2] + "\n" + amountTxt[3];
        }
        
    }
}
