/*
 * Fills the landscape info panel's round label in English and Chinese, and the table minimum and
 * maximum labels, with the amounts formatted by AmtDisplayCalculation.CheckAmount.
 */
using UnityEngine;
using UnityEngine.UI;
using WelleNia.Localization;

namespace CybeTra.Game
{
    public class Landscape_InfoView : MonoBehaviour
    {
        [SerializeField]
        GameObject roundNameObj, tableMinObj, tableMaxObj;

        public void InitRoundName(int tableId, string roundName)
        {
            // The table id is zero-padded to two digits, so table 3 with round "R1" gives "TB03
            // ROUND ID :R1".
            roundNameObj.GetComponent<UILocalization>().englishText = "TB" + tableId.ToString("00") + "  ROUND ID :" + roundName;
            roundNameObj.GetComponent<UILocalization>().chineseText = "TB" + tableId.ToString("00") + "  牌局 :" + roundName;
            // Called after both texts are set, so the component works from the new strings.
            roundNameObj.GetComponent<UILocalization>().ReceiveLocalization();
        }

        public void InitTableLimit(int minBet, int maxBet)
        {
            tableMinObj.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(minBet);
            tableMaxObj.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(maxBet);
        }
    }
}
