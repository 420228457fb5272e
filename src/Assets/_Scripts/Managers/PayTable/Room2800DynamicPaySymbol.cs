/*
 * Lights one win indicator on a paytable symbol, after deactivating the others, and picks which
 * one by shifting the index i by an offset that depends on how many indicator objects the symbol
 * has.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2800DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            DeactiveWinIndicator();
           
            int indicatorIndex = 0;
            // The offset depends on the array length: with 3 indicators, i = 3 gives index 2; with
            // 2 indicators, i = 5 gives index 1; with 5, i is used as is.
            switch (winIndicator.Length)
            {
                case 1:
                    indicatorIndex = 0;
                    break;
                case 2:
                    indicatorIndex = i - 4;
                    break;
                case 3:
                    indicatorIndex = i - 1;
                    break;
                case 4:
                    indicatorIndex = i - 2;
                    break;
                case 5:
                    indicatorIndex = i;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    indicatorIndex = 0;
                    break;
            }
            winIndicator[indicatorIndex].SetActive(enable);
            
        }
    }
}
