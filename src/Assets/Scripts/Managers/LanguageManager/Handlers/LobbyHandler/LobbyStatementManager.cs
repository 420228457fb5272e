/*
 * Shows statement rows behind a loading bar and keeps the column titles in the current language.
 * Another caller passes in the data through PopuplateStatement, which only stores it. The rows are
 * written the next time ShowStatement runs, so the data must be stored before the statement is
 * opened for it to appear.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Lobby.Model;

using ValbeTia.Utils;
using ValbeTia.SlotMachine;

public class LobbyStatementManager : MonoBehaviour, ILanguageManager
{
    public GameObject loadingBar;
    public GameObject[] textStatementContent;

	public GameObject titleDate;
	public GameObject titleBet;
	public GameObject titleWin;
	public GameObject titleWinOrLose;
	public GameObject titleTotalGames;

	/// <summary>
	/// Last list passed to PopuplateStatement; while it is null, ShowStatement moves and toggles
	/// the rows but leaves their text alone.
	/// </summary>
	List <StatementData> statementDataList;


    void Start()
    {
        // Starts hidden, with the rows off and the loading bar on, until the statement is opened.
        ShowStatement(false);
        LanguageManager.Register(this);
    }

    public void PopuplateStatement(List <StatementData> statementDataList)
    {
		this.statementDataList = statementDataList;

    }

    public void ShowStatement(bool condition = true)
    {
        // The loading bar is the inverse of the rows: it is visible exactly when the rows are
        // hidden.
        loadingBar.SetActive(!condition);

        for (int i = 0; i < textStatementContent.Length; i++)
        {
            if (condition)
            {
                textStatementContent[i].transform.localPosition = new Vector3(0f, 0f, -0.62f);
            }
            else
            {
                // Hidden rows are also moved 3.5 units down, keeping the same depth as the shown
                // position.
                textStatementContent[i].transform.localPosition = new Vector3(0f, -3.5f, -0.62f);
            }
            textStatementContent[i].SetActive(condition);
            // Row i takes list entry i, so with 3 entries and 10 rows, rows 0 to 2 get new text
            // and rows 3 to 9 keep whatever they last showed. Each row needs children named
            // TextDate, TextBet, TextWin, TextWinOrLose and TextTotalGames, each with an
            // EasyFontTextMesh.
            if (statementDataList != null && i < statementDataList.Count)
            {
                (textStatementContent[i].gameObject.transform.Find("TextDate")).GetComponent<EasyFontTextMesh>().Text = statementDataList[i].Date;
                (textStatementContent[i].gameObject.transform.Find("TextBet")).GetComponent<EasyFontTextMesh>().Text = statementDataList[i].BetsAmount;
                (textStatementContent[i].gameObject.transform.Find("TextWin")).GetComponent<EasyFontTextMesh>().Text = statementDataList[i].WinsAmount;
                (textStatementContent[i].gameObject.transform.Find("TextWinOrLose")).GetComponent<EasyFontTextMesh>().Text = statementDataList[i].WinLose;
                (textStatementContent[i].gameObject.transform.Find("TextTotalGames")).GetComponent<EasyFontTextMesh>().Text = statementDataList[i].TotalGames.ToString();
            }
        }
    }

	/// <summary>
	/// Titles left unassigned in the inspector are skipped rather than written.
	/// </summary>
	public void ChangeLanguage(LanguageData manager) {

		// update title Date
		if (titleDate != null)
			titleDate.GetComponent<EasyFontTextMesh>().Text =  manager.titleStatementDate;

        // update title Bet
		if (titleBet != null)
			titleBet.GetComponent<EasyFontTextMesh>().Text =  manager.titleStatementTotalBet;

		// update title Win
		if (titleWin != null)
			titleWin.GetComponent<EasyFontTextMesh>().Text =  manager.titleStatementTotalWin;

		// update title Win Or lost
		if (titleWinOrLose != null)
			titleWinOrLose.GetComponent<EasyFontTextMesh>().Text =  manager.titleStatementWinOrLose;

		// update title Total Game
		if (titleTotalGames != null)
			titleTotalGames.GetComponent<EasyFontTextMesh>().Text =  manager.titleStatementTotalGames;
	}
}
