/*
 * Fills one win-history row with a masked player name and the amount, in English and Chinese text.
 */
using WelleNia.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_WinHistoryTabView : MonoBehaviour
    {
        [SerializeField]
        private UILocalization text;

        public void InsertValue(string playerName, double amount)
        {
            // Keeps at most four characters before appending the mask, for example "Alexander"
            // becomes "Alex****".
            string name = playerName.Length > 4 ? playerName.Remove(4) : playerName;
            name += "****";
            text.englishText = name + " WINS " + amount;
            text.chineseText = name + " 赢 " + amount;
        }
    }
}
