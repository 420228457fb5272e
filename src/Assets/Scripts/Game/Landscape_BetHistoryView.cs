/*
 * Lists a player's bet history in a scrollable popup. InitData stores the records in reverse
 * order. Show then rebuilds the list by cloning the historyContent template once per record into
 * scrollContent, alternating row colours and handing each record to its
 * Landscape_BetHistoryContentView. The background and the close button both call Hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BetHistoryView : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private GameObject background;
        [SerializeField]
        private GameObject closeBtn;
        [SerializeField]
        private Color32[] bgColor;

        [SerializeField]
        private GameObject historyContent;
        [SerializeField]
        private GameObject scrollContent;

        public List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();
        #endregion

        #region Function
        private void Awake()
        {
            background.GetComponent<Button>().onClick.AddListener(this.Hide);
            closeBtn.GetComponent<Button>().onClick.AddListener(this.Hide);
        }
        /// <summary>
        /// Show bet history view
        /// </summary>
        public void Show()
        {
            this.gameObject.SetActive(true);
            // Destroy is deferred to the end of the frame, so the old rows are still children
            // while the new ones are added in the same call.
            foreach (Transform child in scrollContent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            for (int j = 0; j < _betHistory.Count; j++)
            {
                GameObject tempHistoryContent = GameObject.Instantiate(historyContent);
                tempHistoryContent.SetActive(true);
                tempHistoryContent.transform.SetParent(scrollContent.transform);
                // Local position and scale are reset because SetParent keeps the world transform
                // by default, which could leave the clone offset or scaled.
                tempHistoryContent.transform.localPosition = new Vector3(0f, 0f, 0f);
                tempHistoryContent.transform.localScale = new Vector3(1f, 1f, 1f);
                int i = j;
                // Odd indices (the second, fourth and later rows) get bgColor[1]; even rows keep
                // the template's colour.
                if (i % 2 != 0)
                {
                    tempHistoryContent.GetComponent<Image>().color = bgColor[1];
                }
                // Passes a 1-based row number along with the record.
                tempHistoryContent.GetComponent<Landscape_BetHistoryContentView>().Show(i + 1, _betHistory[j]);


            }
        }
        /// <summary>
        /// Hide bet history view
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void InitData(List<Baccarat_BetHistoryData> _betHistory)
        {
            // Keeps the caller's list reference and reverses it in place. The caller's list is
            // reordered too, and calling InitData twice on the same list restores the first order.
            this._betHistory = _betHistory;
            this._betHistory.Reverse();
        }
        #endregion
    }
}
