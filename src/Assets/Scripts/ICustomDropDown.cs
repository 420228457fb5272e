using System;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A room of the drop-down reels (DropDownSpinManager) that drops its symbols in and clears them out its own way.
    /// </summary>
    public interface ICustomDropDown
    {
        /// <summary>Drops one symbol to its place; returns the time to wait before the next one drops.</summary>
        float DropInSymbol(GameObject targetSymbol, int symbolIndex, bool isLastOne, float targetPointY);

        /// <summary>Clears the reel symbols away, then calls <paramref name="onCompleteAction"/>.</summary>
        void ClearingSymbols(GameObject[] reelObject, Action onCompleteAction);
    }
}
