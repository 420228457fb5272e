/*
 * Shows the lobby bet-history popup as a scroll list with one row per stored record. InitData
 * stores the list and reverses it. Show clears the scroll content, instantiates a copy of the
 * historyContent template per record and hands each copy its record. The background and the close
 * button both call Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyBetHistoryView : MonoBehaviour
    {
        //prefab
        [SerializeField] GameObject background;
        [SerializeField] GameObject closeBtn;
        [SerializeField] Color32[] bgColor;
        [SerializeField] GameObject historyContent;
        [SerializeField] GameObject scrollContent;
        public List<Baccarat_BetHistoryData> _betHistory = new List<Baccarat_BetHistoryData>();

        private void Awake()
        {
            background.GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            gameObject.SetActive(true);

            //set new list
            foreach (Transform child in scrollContent.transform)
            {
                Destroy(child.gameObject);
            }

            // Odd-indexed rows take bgColor[1] and even rows keep the template's own colour, which
            // gives alternating stripes. bgColor needs at least two entries.
            for (int i = 0; i < _betHistory.Count; i++)
            {
                GameObject content = Instantiate(historyContent);
                content.SetActive(true);
                content.transform.SetParent(scrollContent.transform);
                // After reparenting, local position and scale are reset so each copy sits at
                // scrollContent's origin at unit size.
                content.transform.localPosition = new Vector3(0f, 0f, 0f);
                content.transform.localScale = new Vector3(1f, 1f, 1f);

                int j = i;
                if (j % 2 != 0)
                {
                    content.GetComponent<Image>().color = bgColor[1];
                }

                Debug.Log(_betHistory[i]);
                content.GetComponent<Baccarat_LobbyBetHistoryContentView>().Show(j + 1, _betHistory[i]);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void InitData(List<Baccarat_BetHistoryData> _betHistory)
        {
            this._betHistory = _betHistory;
            // The list is kept by reference and Reverse works in place, so the caller's list is
            // reversed too and the first row shows the caller's last entry.
            this._betHistory.Reverse();
        }
    }
}
