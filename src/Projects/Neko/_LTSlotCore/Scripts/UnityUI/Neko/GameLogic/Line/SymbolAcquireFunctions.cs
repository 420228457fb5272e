using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    // The reel queries that WinPresentController is handed (answered by ReelFlowHandler).

    /// <summary>All symbol ids of a reel set, [reel][position].</summary>
    public delegate int[][] AcquireAllSymbolIdFunction(int reelSetIndex);

    /// <summary>World position of the symbol at (xIndex = reel, yIndex = position) of a reel set.</summary>
    public delegate Vector3 SymbolPosAcquireFunction(int reelSetIndex, int xIndex, int yIndex);

    /// <summary>Whether the symbol at (xIndex, yIndex) of a reel set counts as the symbol id asked for.</summary>
    public delegate bool IsTargetedSymbolCheckingFunction(int symbolId, int reelSetIndex, int xIndex, int yIndex);

    /// <summary>The symbol object at (xIndex, yIndex) of a reel set.</summary>
    public delegate ReelObjectSymbol SymbolObjectAcquireFunction(int reelSetIndex, int xIndex, int yIndex);
}
