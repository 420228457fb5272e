/*
 * Keeps a list of past race results and writes the newest ones into fixed text slots. Each slot
 * shows the winner pair and its multiplier. The list is updated one result at a time or replaced
 * in full.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fenrivia.Arcade
{
    public class HorseRacingHistoryMainView : MonoBehaviour
    {

        [SerializeField]
        public GameObject hideGo;

        [System.Serializable]
        public class HistoryComponent
        {
            public GameObject parent;
            public GameObject winningL;
            public GameObject mulL;

            /// <summary>
            /// Toggles only the slot's parent object; the text objects keep their last value.
            /// </summary>
            public void Show()
            {
                parent.SetActive(true);
            }

            public void Hide()
            {
                parent.SetActive(false);
            }
        }

        public HistoryComponent[] historyComponent;

        public List<ArcadeHistoryModel> historyModel = new List<ArcadeHistoryModel>();


        private List<HistoryResult> historyResults = new List<HistoryResult>();

        private class HistoryResult
        {
            string resultID;
            int resultOdd;
        }

        public void UpdateSingleHistory(ArcadeHistoryModel historyData)
        {
            // Newest result goes first. When the count passes 7 the list is cut to 6: at 8
            // entries, RemoveRange(6, 2) leaves 6, so the list holds 6 or 7 entries.
            historyModel.Insert (0, historyData);
            if(historyModel.Count > 7) {
                historyModel.RemoveRange(6, historyModel.Count-6);
            }
        }

        public void UpdateHistory()
        {
            for (int i = 0; i < historyModel.Count; i++)
            {
                // Only the first five entries are drawn, so historyComponent needs at least five
                // slots once five results exist.
                if (i < 5)
                {
                    SetText(historyModel[i], i);
                }
            }
        }
        public void UpdateAllHistory (ArcadeHistoryModel[] historyData)
        {
            historyModel.Clear();
            for (int i = 0; i < historyData.Length; i++)
            {

                historyModel.Add(historyData[i]); 
              // Every entry is stored, but only as many as there are slots are drawn.
              if (i < historyComponent.Length)
              {
                  SetText(historyData[i], i);
              }
            }
        }
        public void Show(bool isAnimate)
        {
            // clear
            foreach (HistoryComponent clear in historyComponent)
            {
                clear.Hide();
            }

            for (int i = 0; i < historyComponent.Length; i++)
            {
                historyComponent[i].Show();
            }
            // hideGo is optional; when set, its active state follows isAnimate.
            if (hideGo != null)
            {
                hideGo.SetActive(isAnimate);
            }
        }


        public void SetText(ArcadeHistoryModel historyData, int index)
        {
            // A result with winners 3 and 7 shows as "3-7".
            SetTextComponent(historyComponent[index].winningL, historyData.winner1.ToString() + "-" + historyData.winner2.ToString());
            SetTextComponent(historyComponent[index].mulL, historyData.winnerMultiply.ToString()); // odd
        }

        /// <summary>
        /// Prefers TextMeshPro, falls back to the legacy Text component, and does nothing if the
        /// object has neither.
        /// </summary>
        private void SetTextComponent(GameObject textObj, string text)
        {
            // tmpro
            if (textObj.GetComponent<TextMeshProUGUI>() != null)
            {
                textObj.GetComponent<TextMeshProUGUI>().text = text;
                return;
            }
            else if (textObj.GetComponent<Text>() != null)
            {
                textObj.GetComponent<Text>().text = text;

            }
        }
    }
}
