using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// A colossal symbol found on the stopped reels: its pattern ("2x3": reels x rows), its symbol id,
    /// and the positions (x = reel, y = row) it covers, first to last.
    /// </summary>
    [System.Serializable]
    public class ColossalData
    {
        public string PatternType;
        public int SymbolID;
        public List<Vector2Int> AllSymbolPosition = new List<Vector2Int>();
    }
}
