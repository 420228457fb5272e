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
            string name = playerName.Remove(4);
            name += "****";
            text.englishText = name + " WINS " + amount;
            text.chineseText = name + " 赢 " + amount;
        }
    }
}
