/*
 * Slides a side panel of other game tables in from the left, asks the data manager for the table
 * list once the slide finishes, and builds one row per table when InitTableList is called back
 * with that list. Rows alternate between two prefab templates and are kept in tableList, so
 * OnReceiveTableUpdate can forward live changes to the rows whose table number matches. Hide plays
 * the close sound, destroys the rows and slides the panel out before deactivating it. Both data
 * methods ignore calls while the panel is inactive, so a list that arrives after the panel has
 * gone away is dropped.
 */
using WelleNia.Localization;
using CybeTra.Sound;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_MoreTableView : MonoBehaviour
    {
        [SerializeField]
        GameObject loadingObj, baseContent, moreTableText, tableListParent;
        [SerializeField]
        GameObject[] closeBtn, tableListColumn;

        List<GameObject> tableList;

        /// <summary>
        /// Maps the row position's parity to an index into tableListColumn: rows 0, 1, 2 and 3 use
        /// templates 0, 1, 0 and 1.
        /// </summary>
        int[] arr = new int[] { 0, 1 };

        bool count;
        float countDown;
        int tweenId;

        Baccarat_DataManager dataManager;

        Baccarat_SfxController sfxController;

        private void Awake()
        {
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            closeBtn[0].GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn[1].GetComponent<Button>().onClick.AddListener(Hide);
            dataManager = FindObjectOfType<Baccarat_DataManager>();
        }

        private void Update()
        {
            if (count)
            {
                countDown -= Time.fixedDeltaTime;
                if (countDown <= 0)
                {
                    countDown = 5f;
                }
            }
        }

        public void Show()
        {
            if (!gameObject.activeInHierarchy)
            {
                // Only the slide-in tween's id is stored here, so this cancels a previous
                // slide-in; the slide-out started by Hide is not tracked.
                LeanTween.cancel(tweenId);
                gameObject.SetActive(true);
                loadingObj.SetActive(true);
                // The panel starts 430 units to the left, the same offset Hide slides it back to,
                // and then moves to x = 0 over half a second.
                baseContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-430f,0f);
                tweenId = LeanTween.moveX(baseContent.GetComponent<RectTransform>(), 0f, 0.5f).setOnComplete(() =>
                {
                    count = true;

                    // The table list is requested only after the slide-in completes; the loading
                    // object stays visible until InitTableList hides it.
                    dataManager.OnRequestTableList();
                }).id;

                sfxController.PlayOpenMoreTable();
            }
        }

        public void Hide()
        {
            sfxController.PlayCloseMoreTable();
            count = false;

            // Replacing the list stops OnReceiveTableUpdate from reaching the rows destroyed
            // below.
            tableList = new List<GameObject>();
            foreach(Transform item in tableListParent.transform)
            {
                Destroy(item.gameObject);
            }

            LeanTween.moveX(baseContent.GetComponent<RectTransform>(), -430f, 0.5f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        public void InitTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            // Drops a reply that arrives after the panel has been hidden.
            if (!gameObject.activeInHierarchy)
                return;

            loadingObj.SetActive(false);

            int column = 0;

            tableList = new List<GameObject>();

            foreach (Transform item in tableListParent.transform)
            {
                Destroy(item.gameObject);
            }

            List<Baccarat_LobbyTableData> sorting;

            // The copy sorted by player count only picks out the busiest table, while the rows are
            // laid out in descending table type order.
            sorting = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
            sorting = sorting.OrderByDescending(x => x._playerSize).ToList();

            lobbyTableDataList = lobbyTableDataList.OrderByDescending(x => x._tableType).ToList();

            int tableId = 0;

            // The busiest table's number is passed to every row only when it has at least 10
            // players. For example, player sizes 12, 8 and 3 give that table's number, and 9, 8
            // and 3 give 0.
            if (sorting.Count > 0 && sorting[0]._playerSize >= 10)
            {
                tableId = sorting[0]._tableNumber;
            }

            for (int i = 0; i < lobbyTableDataList.Count; i++)
            {
                int key = column % 2;
                GameObject table = Instantiate(tableListColumn[arr[key]]);
                table.SetActive(true);
                table.transform.SetParent(tableListParent.transform);
                table.transform.localPosition = new Vector3(0, 0, 0);
                table.transform.localScale = new Vector3(1, 1, 1);
                table.GetComponent<Baccarat_GameLobbyTabView>().InitTable(lobbyTableDataList[i],tableId);
                tableList.Add(table);
                column++;
            }

            // Both language strings are rebuilt with the row count, and ReceiveLocalization then
            // applies the one in use.
            moreTableText.GetComponent<UILocalization>().englishText = "More Tables (" + lobbyTableDataList.Count + ")";
            moreTableText.GetComponent<UILocalization>().chineseText = "更多桌子 (" + lobbyTableDataList.Count + ")";
            moreTableText.GetComponent<UILocalization>().ReceiveLocalization();
        }

        public void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            if (!gameObject.activeInHierarchy)
                return;

            // tableList stays null until InitTableList or Hide first runs, so updates that arrive
            // before then are ignored.
            if (tableList == null)
                return;

            // The loop does not stop at the first match, so every row with the same table number
            // is updated.
            for (int i = 0; i < tableList.Count; i++)
            {
                if (tableList[i].gameObject.GetComponent<Baccarat_GameLobbyTabView>().GetTableId() == lobbyTableData._tableNumber)
                {
                    tableList[i].gameObject.GetComponent<Baccarat_GameLobbyTabView>().UpdateTable(lobbyTableData);
                }
            }
        }
    }
}
