using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>A slot room's configuration asset; its symbol names carry the server's symbol codes (GameConstants.Symbol).</summary>
    public class SO_SlotConfig : ScriptableObject
    {
        public enum SymbolName
        {
            WILD = GameConstants.Symbol.WILD,
            SCATTER = GameConstants.Symbol.FREESPIN,
            BONUS = GameConstants.Symbol.BONUS,
            JACKPOT = GameConstants.Symbol.JACKPOT
        }
    }
}
