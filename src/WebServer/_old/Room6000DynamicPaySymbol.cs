/*
 * Chooses which of a pay symbol's win indicators to light, based on how many indicators it has and
 * how many symbols matched.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room6000DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int index = 0;
            Debug.LogWarning("i:" + i);
            // With 5 indicators the index is i minus 1, so 5 symbols light index 4. With 4
            // indicators it is i minus 2, with 3 it is i minus 3, and with 2 it is i minus 4, so i
            // of 5 lights index 1. With a single indicator, index 0 is used whatever i is.
            switch (winIndicator.Length)
            {
                case 1:
                    index = 0;
                    break;
                case 2:
                    index = i - 4;
                    break;
                case 3:
                    index = i - 3;
                    break;
                case 4:
                    index = i - 2;
                    break;
                case 5:
                    index = i + 4 - 5;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    index = 0;
                    break;

            }

            if (winIndicator[index] != null) winIndicator[index].SetActive(enable);
        }
    }
}
