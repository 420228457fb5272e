using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Symbol data asset of the jackpot reels (loaded from Resources/ScriptableObjects): the texture drawn on the symbol.
    /// </summary>
    public class JackpotSymbolSO : ScriptableObject
    {
        public Texture2D SymbolTexture;
    }
}
