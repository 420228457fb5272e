/*
 * Scrolling list of player wins. Each positive amount clones a template row into the scroll
 * content and fills it through Portrait_WinHistoryTabView. The content is then moved back to its
 * origin, and the list is trimmed to about 30 rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_WinHistoryView : MonoBehaviour
    {
        [SerializeField]
        private GameObject historyContent;
        [SerializeField]
        private GameObject scrollViewContent;
        [SerializeField]
        private ScrollRect scrollRect;

        public void AddWinHistory(string playerName, double amount)
        {
            // Zero or negative amounts add no row.
            if (amount <= 0)
            {
                return;
            }
            GameObject tab = Instantiate(historyContent);
            tab.transform.SetParent(scrollViewContent.transform);
            tab.SetActive(true);
            tab.transform.localScale = Vector3.one;
            tab.transform.localPosition = Vector3.zero;
            tab.GetComponent<Portrait_WinHistoryTabView>().InsertValue(playerName, amount);
            scrollViewContent.transform.localPosition = Vector3.zero;
            CheckWinHistory();
        }

        /// <summary>
        /// Only the oldest child is removed per call, so a list that grew past 31 rows shrinks one
        /// row per added win. Destroy takes effect at frame end, so childCount still counts that
        /// child until then.
        /// </summary>
        public void CheckWinHistory()
        {
            if (scrollViewContent.transform.childCount > 30)
            {
                Destroy(scrollViewContent.transform.GetChild(0).gameObject);
            }
        }
    }
}
