using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// A travelling wild on the reels (x = reel, y = row) and the cells next to it that it knocks when it explodes;
    /// GreenWildSymbolPresenter marks the neighbours that are off the reels or hold a wild as (-1, -1).
    /// </summary>
    [System.Serializable]
    public class SpecialWildSymbolInformation
    {
        public Vector2 WildSymbolPosition;
        public Vector2[] Neighbours = new Vector2[0];

        public SpecialWildSymbolInformation(Vector2 wildSymbolPosition)
        {
            WildSymbolPosition = wildSymbolPosition;
        }

        public void AddNeighbour()
        {
            Neighbours = new Vector2[]
            {
                WildSymbolPosition + Vector2.left,
                WildSymbolPosition + Vector2.right,
                WildSymbolPosition + Vector2.up,
                WildSymbolPosition + Vector2.down
            };
        }
    }
}
