/*
 * Finds the winning icon code in a configurable code list and lights the win indicator of the pay
 * symbol at the same position.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5401DynamicPayManager : DynamicPayManager
    {
        /// <summary>
        /// Declared with new, which hides an inherited member of the same name. This class's array
        /// is the one searched below.
        /// </summary>
        public new int[] symbolCodeSequences;

        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);
            var numberOfSymbol = line.NumberOfSymbol;

            // The first matching position i selects paySymbolArray[i], so the two arrays must be
            // kept parallel. If nothing matches, the code is logged and no indicator is lit.
            for (int i = 0; i < symbolCodeSequences.Length; i++)
            {
                if (iconCode == symbolCodeSequences[i])
                {
                    paySymbolArray[i].EnableWinIndicator(numberOfSymbol);
                    return;
                }
            }

            Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject, IconCode: " + iconCode);

        }

        public void DisplayAllWinLineInfo()
        {
        }
    }
}
