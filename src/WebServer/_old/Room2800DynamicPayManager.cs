/*
 * After the base handling runs, maps a winning line's icon code to a fixed position in the
 * inherited pay symbol array. It then lights that symbol's win indicator for the number of symbols
 * on the line.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2800DynamicPayManager : DynamicPayManager
    {

        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);

            var numberOfSymbol = line.NumberOfSymbol;

            int index = 0;

            // Seven known codes map to indexes 0 to 6. Any other code logs a warning and falls
            // back to index 0, which lights the first pay symbol.
            switch (iconCode)
            {
                case 201:
                    index = 0;
                    break;
                case 202:
                    index = 1;
                    break;
                case 70101:
                    index = 2;
                    break;
                case 70102:
                    index = 3;
                    break;
                case 70103:
                    index = 4;
                    break;
                case 70000:
                    index = 5;
                    break;
                case 8201:
                    index = 6;
                    break;
                default:
                    Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject");
                    index = 0;
                    break;
            }

            paySymbolArray[index].EnableWinIndicator(numberOfSymbol);


        }
    }
}
