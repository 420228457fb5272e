/*
 * Shows lobby tables as cloned tab views under a parent object and keeps them in step with
 * incoming table data. InitTableList stores the full list, sorts it by table type, creates views
 * on its first call and afterwards reuses views whose table id matches. CategoryClick re-filters
 * the stored list through CheckCategory without creating views. OnReceiveTableUpdate swaps one
 * table's data into the stored list and repaints only that table's view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Lobby;
using System.Linq;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyTableListView : MonoBehaviour
    {
        [SerializeField]
        GameObject quickJoinButton;
        [SerializeField]
        GameObject tableListParent;
        [SerializeField]
        GameObject tableListColumn;
        [Header("Category")]
        [SerializeField]
        CategoryButton[] categorySubBtn;

        /// <summary>
        /// Every tab view AddTableColumn has created, in creation order; views are hidden rather
        /// than destroyed, so this list only grows and is searched by table id.
        /// </summary>
        List<GameObject> tableList = new List<GameObject>();
        /// <summary>
        /// Working copy of the latest table data, re-sorted by table type on each rebuild and read
        /// by CheckCategory and OnReceiveTableUpdate between full refreshes.
        /// </summary>
        List<Baccarat_LobbyTableData> lobbyTableDataList = new List<Baccarat_LobbyTableData>();
        /// <summary>
        /// 0 shows every table, while 1 and 2 keep only tables whose _tableType matches; it stays 0
        /// until a category button is clicked.
        /// </summary>
        int categoryType;

        /// <summary>
        /// Background value for each shown tab, chosen by the tab's visible position modulo 12;
        /// e.g. the third shown tab (position 2) gets 1 and the fifth (position 4) gets 0.
        /// </summary>
        int[] arr = { 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, 1, 0 };

        void Awake()
        {
            quickJoinButton.GetComponent<Button>().onClick.AddListener(RandomJoinTable);
            // Buttons 0, 1 and 2 set categoryType to the same number, so categorySubBtn needs at
            // least three entries.
            categorySubBtn[0].button.GetComponent<Button>().onClick.AddListener(() => CategoryClick(0));
            categorySubBtn[1].button.GetComponent<Button>().onClick.AddListener(() => CategoryClick(1));
            categorySubBtn[2].button.GetComponent<Button>().onClick.AddListener(() => CategoryClick(2));
        }


        void CategoryClick(int type)
        {
            categoryType = type;
            foreach (CategoryButton btn in categorySubBtn)
                btn.Inactive();
            categorySubBtn[type].Active();

            CheckCategory();
        }

        void CheckCategory()
        {
            int amount = 0;
            // Does nothing before InitTableList has created views, and never creates any itself,
            // so a table without a view stays hidden.
            if (tableList.Count != 0)
            {
                foreach (Transform child in tableListParent.transform)
                {
                    child.gameObject.SetActive(false);
                }

                List<Baccarat_LobbyTableData> tempList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
                // The hot table is taken from a player-size sort of a copy; OrderByDescending is
                // stable, so on equal sizes the earlier table wins.
                tempList = tempList.OrderByDescending(x => x._playerSize).ToList();
                // Highest _tableType comes first, e.g. types [1,2,0,2] become [2,2,1,0].
                lobbyTableDataList = lobbyTableDataList.OrderByDescending(x => x._tableType).ToList();

                int hotTableID = 0;
                // A table is hot only with at least 10 players, otherwise 0 is passed: sizes 12
                // and 8 make the 12-player table hot, while sizes 9 and 8 make none.
                if (tempList.Count > 0 && tempList[0]._playerSize >= 10)
                    hotTableID = tempList[0]._tableNumber;

                for (int i = 0; i < lobbyTableDataList.Count; i++)
                {
                    if (categoryType == 1 && lobbyTableDataList[i]._tableType != 1)
                        continue;
                    if (categoryType == 2 && lobbyTableDataList[i]._tableType != 2)
                        continue;

                    int arrNum = amount % 12;

                    // Each matching view is shown and repainted, and each match advances amount,
                    // so the background pattern follows visible order rather than list index.
                    foreach (GameObject item in tableList)
                    {
                        if (item.GetComponent<Baccarat_LobbyTabView>().GetTableId() == lobbyTableDataList[i]._tableNumber)
                        {
                            item.SetActive(true);
                            item.GetComponent<Baccarat_LobbyTabView>().InitTable(lobbyTableDataList[i], hotTableID, arr[arrNum]);
                            amount++;
                        }
                    }
                }

            }
        }

        public void InitTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            this.lobbyTableDataList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
            int amount = 0;

            if (tableList.Count == 0)
            {
                List<Baccarat_LobbyTableData> tempList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
                tempList = tempList.OrderByDescending(x => x._playerSize).ToList();
                this.lobbyTableDataList = this.lobbyTableDataList.OrderByDescending(x => x._tableType).ToList();

                int hotTableID = 0;
                if (tempList.Count > 0 && tempList[0]._playerSize >= 10)
                    hotTableID = tempList[0]._tableNumber;

                for (int i = 0; i < this.lobbyTableDataList.Count; i++)
                {
                    if (categoryType == 1 && this.lobbyTableDataList[i]._tableType != 1)
                        continue;
                    if (categoryType == 2 && this.lobbyTableDataList[i]._tableType != 2)
                        continue;

                    int arrNum = amount % 12;
                    AddTableColumn(this.lobbyTableDataList[i], hotTableID, arr[arrNum]);
                    amount++;
                }
            }
            else
            {
                // Later calls hide all children, reuse views by table id and create views only for
                // table numbers not seen before.
                foreach (Transform child in tableListParent.transform)
                {
                    child.gameObject.SetActive(false);
                }

                List<Baccarat_LobbyTableData> tempList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
                tempList = tempList.OrderByDescending(x => x._playerSize).ToList();
                this.lobbyTableDataList = this.lobbyTableDataList.OrderByDescending(x => x._tableType).ToList();

                int hotTableID = 0;
                if (tempList.Count > 0 && tempList[0]._playerSize >= 10)
                    hotTableID = tempList[0]._tableNumber;

                for (int i = 0; i < this.lobbyTableDataList.Count; i++)
                {
                    if (categoryType == 1 && this.lobbyTableDataList[i]._tableType != 1)
                        continue;
                    if (categoryType == 2 && this.lobbyTableDataList[i]._tableType != 2)
                        continue;

                    int arrNum = amount % 12;
                    bool found = false;
                    foreach (GameObject item in tableList)
                    {
                        if (item.GetComponent<Baccarat_LobbyTabView>().GetTableId() == this.lobbyTableDataList[i]._tableNumber)
                        {
                            item.SetActive(true);
                            item.GetComponent<Baccarat_LobbyTabView>().InitTable(this.lobbyTableDataList[i], hotTableID, arr[arrNum]);
                            amount++;
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        AddTableColumn(this.lobbyTableDataList[i], hotTableID, arr[arrNum]);
                        amount++;
                    }
                }
            }
        }

        /// <summary>
        /// Clones the template under tableListParent with zero local position and unit scale, then
        /// records it so later refreshes can find it by id.
        /// </summary>
        void AddTableColumn(Baccarat_LobbyTableData tableData, int hotTableID, int background)
        {
            GameObject newInstance = Instantiate(tableListColumn);
            newInstance.SetActive(true);
            newInstance.transform.SetParent(tableListParent.transform);
            newInstance.transform.localPosition = new Vector3(0, 0, 0);
            newInstance.transform.localScale = new Vector3(1, 1, 1);
            newInstance.GetComponent<Baccarat_LobbyTabView>().InitTable(tableData, hotTableID, background);
            tableList.Add(newInstance);
        }

        /// <summary>
        /// Replaces the stored entry for this table number, appending it if absent, recomputes the
        /// hot table and repaints matching views through UpdateTable without re-sorting or
        /// re-filtering.
        /// </summary>
        public void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            for (int i = 0; i < lobbyTableDataList.Count; i++)
            {
                if (lobbyTableDataList[i]._tableNumber == lobbyTableData._tableNumber)
                {
                    lobbyTableDataList.RemoveAt(i);
                }
            }
            lobbyTableDataList.Add(lobbyTableData);
            List<Baccarat_LobbyTableData> tempList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
            tempList = tempList.OrderByDescending(x => x._playerSize).ToList();

            int hotTableID = 0;
            // Index 0 exists because the entry added above is always in the list.
            if (tempList[0]._playerSize >= 10)
                hotTableID = tempList[0]._tableNumber;

            if (tableList == null)
                return;
            for (int i = 0; i < tableList.Count; i++)
            {
                if (tableList[i].gameObject.GetComponent<Baccarat_LobbyTabView>().GetTableId() == lobbyTableData._tableNumber)
                {
                    tableList[i].gameObject.GetComponent<Baccarat_LobbyTabView>().UpdateTable(lobbyTableData, hotTableID);
                }
            }
        }

        /// <summary>
        /// Asks views in creation order, hidden ones included, and stops at the first whose
        /// RandomRequestJoinTable returns true.
        /// </summary>
        void RandomJoinTable()
        {
            for (int i = 0; i < tableList.Count; i++)
            {
                if (tableList[i].GetComponent<Baccarat_LobbyTabView>().RandomRequestJoinTable())
                    break;
            }
        }

    }
}
