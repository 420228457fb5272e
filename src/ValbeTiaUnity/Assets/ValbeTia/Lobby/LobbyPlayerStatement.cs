/*
 * Builds the player statement table. It clears previously generated rows, clones a template row
 * per entry and fills each cell from the entry's CAMS figures, painting negative amounts in a
 * configurable colour. A parallel CASH container, template and header exist, but Awake activates
 * only the CAMS set, and Setup only clears the CASH rows and keeps its template hidden.
 * ChangeLanguage, reached through LanguageManager registration, relabels and refonts the CAMS
 * header.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class LobbyPlayerStatement : MonoBehaviour, ILanguageManager
    {
        [Header("Statement Pop Up")]
        [SerializeField]
        private ScrollRect statementScrollRect;

        [Header("Statement-CASH")]
        [SerializeField]
        private GameObject dataContainerCASH;

        [SerializeField]
        private GameObject targetCloneRowDataCASH;

        [SerializeField]
        private GameObject targetHeaderCASH;

        [Header("Statemnet-CAMS")]
        [SerializeField]
        private GameObject dataContainer;

        [SerializeField]
        private GameObject targetCloneRowData;

        [SerializeField]
        private GameObject targetHeader;

        [Header("Font Type")]
        public Font[] fontType;

        [Header("Button Type")]
        public Button statementBtn;

        [SerializeField]
        private Color negativeCashValue = Color.red;

        private void Awake()
        {
            LanguageManager.Register(this);

            dataContainer.SetActive(true);
            dataContainerCASH.SetActive(false);

            targetCloneRowData.SetActive(true);
            targetCloneRowDataCASH.SetActive(false);

            targetHeader.SetActive(true);
            targetHeaderCASH.SetActive(false);

            // The scroll view is pointed at the CAMS container, since that is the one Setup fills.
            statementScrollRect.content = dataContainer.GetComponent<RectTransform>();
        }

        private void Start()
        {
            if (statementBtn != null)
            {
                statementBtn.interactable = false;
            }
        }

        /// <summary>
        /// Transform.Find with a bare name searches direct children, so the row or header needs a
        /// child named cellName with a Text. Font and the negative colour are applied only when
        /// passed, leaving the template's values otherwise.
        /// </summary>
        private void SetCellData(GameObject rowData, string cellName, string value, Font font = null, bool isNegativeValue = false)
        {
            var statementCell = rowData.transform.Find(cellName);
            statementCell.GetComponent<Text>().resizeTextForBestFit = true;
            statementCell.GetComponent<Text>().text = value;
            if (font != null)
            {
                statementCell.GetComponent<Text>().font = font;
            }
            if (isNegativeValue)
            {
                statementCell.GetComponent<Text>().color = negativeCashValue;
            }
        }

        public void Setup(List<StatementData> statementList)
        {
            // Child 0 is always kept, and only active children are removed. Destroy is deferred to
            // the end of the frame, so childCount and the indices stay stable while this loop
            // runs.
            if (dataContainer.transform.childCount > 1)
            {
                for (int i = 1; i < dataContainer.transform.childCount; i++)
                {
                    if (dataContainer.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        Destroy(dataContainer.transform.GetChild(i).gameObject);
                    }
                }
            }

            if (dataContainerCASH.transform.childCount > 1)
            {
                for (int i = 1; i < dataContainerCASH.transform.childCount; i++)
                {
                    if (dataContainerCASH.transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        Destroy(dataContainerCASH.transform.GetChild(i).gameObject);
                    }
                }
            }

            // Exactly seven rows are built whatever the list length, so statementList needs at
            // least seven entries; any beyond seven are ignored.
            int totalGameStatement = 7;
            for (int i = 0; i < totalGameStatement; i++)
            {
                GameObject newCloneRowData = Instantiate(targetCloneRowData, dataContainer.transform);
                newCloneRowData.SetActive(true);
                SetCellData(newCloneRowData, "Date", statementList[i].Date);
                // With comma grouping, the format gives two decimals and a leading zero: 1234.5
                // shows 1,234.50, 0.3 shows 0.30, and -12 shows -12.00 painted in
                // negativeCashValue.
                SetCellData(newCloneRowData, "WinLose", statementList[i].camsData.winlose.ToString("###,###,###,##0.00"), null, statementList[i].camsData.winlose < 0);
                SetCellData(newCloneRowData, "Balance", statementList[i].camsData.balance.ToString("###,###,###,##0.00"), null, statementList[i].camsData.balance < 0);
                SetCellData(newCloneRowData, "Turnover", statementList[i].camsData.turnover.ToString("###,###,###,##0.00"), null, statementList[i].camsData.turnover < 0);
                SetCellData(newCloneRowData, "ValidTurnover", statementList[i].camsData.validturnover.ToString("###,###,###,##0.00"), null, statementList[i].camsData.validturnover < 0);
                SetCellData(newCloneRowData, "Settlement", statementList[i].camsData.settlement.ToString("###,###,###,##0.00"), null, statementList[i].camsData.settlement < 0);

                // Even-indexed rows (0, 2, 4, 6) get a white background on their _ImgBg child; odd
                // rows keep the template's colour.
                if (i % 2 == 0)
                {
                    Color bgColor = Color.white;
                    newCloneRowData.transform.Find("_ImgBg").GetComponent<Image>().color = bgColor;
                }
            }

            // The templates are hidden after cloning, while each clone was switched on
            // individually above.
            targetCloneRowData.SetActive(false);
            targetCloneRowDataCASH.SetActive(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            int index = data.localeCodeId;

            // Only the CAMS header is relabelled; the CASH header keeps its text.
            var header = targetHeader;
            SetCellData(header, "Date", data.titleStatementDate, fontType[index]);
            SetCellData(header, "WinLose", data.titleStatementWinOrLose2, fontType[index]);
            SetCellData(header, "Balance", data.titleStatementBalance, fontType[index]);
            SetCellData(header, "Turnover", data.titleStatementTurnover, fontType[index]);
            SetCellData(header, "ValidTurnover", data.titleStatementValidTurnover, fontType[index]);
            SetCellData(header, "Settlement", data.titleStatementSettlement, fontType[index]);
        }
    }
}
