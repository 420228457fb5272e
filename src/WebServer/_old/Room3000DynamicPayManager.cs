/*
 * After the base handling runs, maps a winning line's icon code to a fixed position in the
 * inherited pay symbol array. It then lights that symbol's win indicator for the number of
 * matching symbols on the line.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room3000DynamicPayManager : DynamicPayManager
    {

        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);

            var numberOfSymbol = line.NumberOfSymbol;

            int index = 0;

            // Codes 201 to 205 map to indexes 0 to 4 and codes 101 to 106 map to indexes 5 to 10.
            // Codes 801301 and 1 share index 11. An unknown code logs a warning and lights index
            // 0.
            switch (iconCode)
            {
                case 201:
                    index = 0;
                    break;
                case 202:
                    index = 1;
                    break;
                case 203:
                    index = 2;
                    break;
                case 204:
                    index = 3;
                    break;
                case 205:
                    index = 4;
                    break;
                case 101:
                    index = 5;
                    break;
                case 102:
                    index = 6;
                    break;
                case 103:
                    index = 7;
                    break;
                case 104:
                    index = 8;
                    break;
                case 105:
                    index = 9;
                    break;
                case 106:
                    index = 10;
                    break;
                case 801301:
                case 1:
                    index = 11;
                    break;

                default:
                    Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject");
                    index = 0;
                    break;
            }

            // For code 801301 or 1, the pay symbol array needs at least 12 entries so that index
            // 11 exists.
            paySymbolArray[index].EnableWinIndicator(numberOfSymbol);


        }
    }
}
