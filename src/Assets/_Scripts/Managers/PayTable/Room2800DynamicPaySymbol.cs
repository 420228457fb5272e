using UnityEngine;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2800DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            DeactiveWinIndicator();
           
            int temp = 0;
            switch (winIndicator.Length)
            {
                case 1:
                    temp = 0;
                    break;
                case 2:
                    temp = i - 4;
                    break;
                case 3:
                    temp = i - 1;
                    break;
                case 4:
                    temp = i - 2;
                    break;
                case 5:
                    temp = i;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    temp = 0;
                    break;
            }
            winIndicator[temp].SetActive(enable);
            
        }
    }
}
