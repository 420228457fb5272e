/*
 * Draws a baccarat scoreboard from a list of round results: counters for rounds, banker, player,
 * tie and pairs, plus five grids built from prefab clones. Each result goes through InsertRoad,
 * which files it into vertical columns, updates the counters, then wipes every grid and redraws
 * all five from the stored columns. CheckBigRoad and CheckSmallRoad draw the results themselves.
 * CheckBigEyes, CheckSmallEyes and CheckCCEyes first turn the tie-free columns into true/false
 * marks by comparing each column with one, two or three columns back, then lay those marks out.
 * InsertScoreBoard rebuilds from a full history and InsertSingleScoreBoard appends to what is
 * stored. Hide closes the panel and clears the drawn cells and grids, but not the stored columns
 * or counters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Linq;
using System.Collections.Generic;
namespace CybeTra.Lobby
{
    /// <summary>
    /// Grid positions are in local units of each scroll content. The "row" index is the horizontal
    /// strip and raises x; the "column" index is the vertical cell and lowers y, with six cells (0
    /// to 5) per strip.
    /// </summary>
    public class Baccarat_LobbyScoreBoardView : MonoBehaviour
    {
        /// <summary>
        /// Spacing in local units between neighbouring cells; the big road and the small road both
        /// use these two values.
        /// </summary>
        int topScoreX =39;
        int topScoreY =39;
        /// <summary>
        /// Spacing for the three eye-road grids; their cells sit 13 units apart in both directions.
        /// </summary>
        int bottomScoreX = 13;
        float bottomScoreY = 13;

        /// <summary>
        /// Panel root. It must carry a Button, because Awake wires its click to Hide, and its
        /// active state is what shows or hides the board.
        /// </summary>
        [Header("Score Board")]
        [SerializeField] private GameObject scoreBoardContent;
        /// <summary>
        /// Each ScrollViewContent receives its grid's drawn cells and is slid left as the grid
        /// grows. Each matching Column object is the template cloned once per cell.
        /// </summary>
        [SerializeField] private GameObject topScoreScrollViewContent;
        [SerializeField] private GameObject topScoreColumn;       
        [SerializeField] private GameObject bottomLeftScoreScrollViewContent;
        [SerializeField] private GameObject bottomLeftScoreColumn;
        [SerializeField] private GameObject bottomRightTopScoreScrollViewContent;
        [SerializeField] private GameObject bottomRightTopScoreColumn;
        [SerializeField] private GameObject bottomRightMediumScoreScrollViewContent;
        [SerializeField] private GameObject bottomRightMediumScoreColumn;
        [SerializeField] private GameObject bottomRightBottomScoreScrollViewContent;
        [SerializeField] private GameObject bottomRightBottomScoreColumn;
        /// <summary>
        /// Counter displays. Each needs a legacy UI Text component, which InsertRoad overwrites
        /// with the running totals.
        /// </summary>
        [SerializeField] private GameObject roundText;
        [SerializeField] private GameObject playerText;
        [SerializeField] private GameObject bankerText;
        [SerializeField] private GameObject tieText;
        [SerializeField] private GameObject playerPairText;
        [SerializeField] private GameObject bankerPairText;

        /// <summary>
        /// Text colours for the big-road cell label, indexed 0 banker, 1 player and 2 tie, so the
        /// array needs at least three entries.
        /// </summary>
        [Header("Top Score Board")]
        [SerializeField] private Color32[] topScoreColor;

        /// <summary>
        /// Cell images for big-road banker, player and tie. The banker and player sprites are also
        /// used for the big-eye grid's true and false marks.
        /// </summary>
        [Header("Top Sprite")]
        [SerializeField] private Sprite topPlayerSprite;
        [SerializeField] private Sprite topBankerSprite;
        [SerializeField] private Sprite topTieSprite;

        /// <summary>
        /// Used by the small road, and also for the small-eye grid's true and false marks.
        /// </summary>
        [Header("Bottom Left Sprite")]
        [SerializeField] private Sprite bottomLeftPlayerSprite;
        [SerializeField] private Sprite bottomLeftBankerSprite;
        [SerializeField] private Sprite bottomLeftTieSprite;

        /// <summary>
        /// Used only by the grid drawn in CheckCCEyes, for true and false marks respectively.
        /// </summary>
        [Header("Bottom Right Bottom Sprite")]
        [SerializeField] private Sprite bottomRightBottomTrueSprite;
        [SerializeField] private Sprite bottomRightBottomFalseSprite;

        /// <summary>
        /// Results grouped into columns, one inner list per column in arrival order. InsertRoad
        /// always grows resultAmtSplit, playerPairSplit and bankerPairSplit together with this
        /// list, so [i][k] refers to the same round in all four.
        /// </summary>
        List<List<string>> roadSplit =new List<List<string>>();
        List<List<string>> resultAmtSplit = new List<List<string>>();
        List<List<bool>> playerPairSplit = new List<List<bool>>();
        List<List<bool>> bankerPairSplit = new List<List<bool>>();
        /// <summary>
        /// Same columns as roadSplit with ties left out, so there is one list per road column. The
        /// first list stays empty while the history holds only ties. The three eye roads read only
        /// this list.
        /// </summary>
        List<List<string>> eyeRoadSplit = new List<List<string>>();

        /// <summary>
        /// Occupancy grids of 200 strips by 6 cells, indexed [row, column] like the draw positions,
        /// so indexes must stay within 0–199 and 0–5. A lock flag marks a taken cell, and the
        /// paired string or bool holds the mark placed there.
        /// </summary>
        bool[,] bigRoadLockCondition = new bool[200, 6];
        string[,] bigRoadString = new string[200, 6];
        bool[,] bigEyesLockCondition = new bool[200, 6];
        bool[,] bigEyesBoolean = new bool[200, 6];
        bool[,] smallEyesLockCondition = new bool[200, 6];
        bool[,] smallEyesBoolean = new bool[200, 6];
        bool[,] ccEyesLockCondition = new bool[200, 6];
        bool[,] ccEyesBoolean = new bool[200, 6];

        /// <summary>
        /// Cursor state for the big-eye layout, kept in fields and carried from one mark to the
        /// next. Column starts at -1 so the first mark's increment lands on 0. ListAmt counts how
        /// many strips the current streak has been pushed right.
        /// </summary>
        List<bool> bigEyesCondition = new List<bool>();
        int bigEyesRow = 0;
        int bigEyesColumn = -1;
        int bigEyesListAmt = 0;
        /// <summary>
        /// The same cursor state for the small-eye grid and, below, for the CC grid.
        /// </summary>
        List<bool> smallEyesCondition = new List<bool>();
        int smallEyesRow = 0;
        int smallEyesColumn = -1;
        int smallEyesListAmt = 0;
        List<bool> ccEyesCondition = new List<bool>();
        int ccEyesRow = 0;
        int ccEyesColumn = -1;
        int ccEyesListAmt = 0;

        /// <summary>
        /// Running totals shown in the counter texts. InsertScoreBoard zeroes them and InsertRoad
        /// only adds to them, so InsertSingleScoreBoard keeps counting from wherever they stand.
        /// </summary>
        int roundAmt = 0;
        int bankerAmt = 0;
        int playerAmt = 0;
        int tieAmt = 0;
        int bankerPairAmt = 0;
        int playerPairAmt = 0;
        /// <summary>
        /// Wires the panel's own Button so that a click on the board closes it.
        /// </summary>
        private void Awake()
        {
            scoreBoardContent.GetComponent<Button>().onClick.AddListener(Hide);
        }
        /// <summary>
        /// Clears drawn output and layout state only: it destroys the cells under all five contents
        /// and returns the lock grids and eye cursors to their start values. The grouped columns,
        /// counters and scroll positions are left alone, which lets InsertRoad call this and redraw
        /// everything from roadSplit. Destroy takes effect at the end of the frame, so within one
        /// frame the old children are marked but still present.
        /// </summary>
        private void ResetScoreBoard()
        {
            foreach (Transform child in topScoreScrollViewContent.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in bottomLeftScoreScrollViewContent.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in bottomRightTopScoreScrollViewContent.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in bottomRightMediumScoreScrollViewContent.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in bottomRightBottomScoreScrollViewContent.transform)
            {
                Destroy(child.gameObject);
            }
            // The three eye bool grids are not cleared. They are read only at cells whose lock
            // flag was set earlier in the same pass, and each such cell's bool is written
            // alongside its lock.
            bigRoadLockCondition = new bool[200, 6];
            bigRoadString = new string[200, 6];
            bigEyesLockCondition = new bool[200, 6];
            smallEyesLockCondition = new bool[200, 6];
            ccEyesLockCondition = new bool[200, 6];

            // The Check*Eyes methods continue from these fields rather than from locals. Without
            // this reset, each redraw would start where the previous one stopped.
            bigEyesCondition = new List<bool>();
            bigEyesRow = 0;
            bigEyesColumn = -1;
            bigEyesListAmt = 0;
            smallEyesCondition = new List<bool>();
            smallEyesRow = 0;
            smallEyesColumn = -1;
            smallEyesListAmt = 0;
            ccEyesCondition = new List<bool>();
            ccEyesRow = 0;
            ccEyesColumn = -1;
            ccEyesListAmt = 0;

        }
        /// <summary>
        /// Opens the board and rebuilds it from a full history. Counters and grouped columns are
        /// cleared first, then each entry is replayed through InsertRoad in list order, matching
        /// rounds fed one by one. Each replay wipes and redraws everything, so only the last
        /// redraw's cells survive the frame's deferred destroys. With an empty list the panel
        /// opens, no cell is drawn and the counter texts keep their old values. A
        /// Baccarat_SfxController must exist in the scene for FindObjectOfType to find.
        /// </summary>
        public void InsertScoreBoard(Baccarat_CardHistoryData historyData)
        {
            FindObjectOfType<Sound.Baccarat_SfxController>().PlayScoreboardUp();
            scoreBoardContent.SetActive(true);
            roundAmt = 0;
            bankerAmt = 0;
            playerAmt = 0;
            tieAmt = 0;
            bankerPairAmt = 0;
            playerPairAmt = 0;
            roadSplit = new List<List<string>>();
            resultAmtSplit = new List<List<string>>();
            playerPairSplit = new List<List<bool>>();
            bankerPairSplit = new List<List<bool>>();
            eyeRoadSplit = new List<List<string>>();
            List<Baccarat_HistoryData> historyList = historyData.historyList;
            for (int i = 0; i < historyList.Count; i++)
            {
                // winPoint is passed as text because its only use is as the big-road cell label.
                InsertRoad(historyList[i].winType, historyList[i].winPoint.ToString(), historyList[i].bankerPair, historyList[i].playerPair);
            }
        }
        /// <summary>
        /// Closes the panel and clears the drawn grids. Stored columns and counters stay until the
        /// next InsertScoreBoard.
        /// </summary>
        public void Hide()
        {
            FindObjectOfType<Sound.Baccarat_SfxController>().PlayScoreboardDown();
            scoreBoardContent.SetActive(false);
            ResetScoreBoard();
        }
        /// <summary>
        /// Appends one round to the stored state and redraws everything. It builds on what
        /// InsertScoreBoard stored, and it neither opens the panel nor plays a sound.
        /// </summary>
        public void InsertSingleScoreBoard(Baccarat_HistoryData historyData)
        {
            InsertRoad(historyData.winType, historyData.winPoint.ToString(), historyData.bankerPair, historyData.playerPair);
        }
        private bool ReturnCondition()
        {
            bool condition = false;
            int coinFlip = UnityEngine.Random.Range(0, 2);
            if (coinFlip == 0)
            {
                condition = true;
            }
            else if (coinFlip == 1)
            {
                condition = false;
            }
            return condition;
        }
        private string ReturnCardString()
        {
            return UnityEngine.Random.Range(1, 10).ToString();
        }
        private string ReturnString(int i)
        {
            string result = "";
            if (i == 0)
            {
                result = "P";
            }
            else if (i == 1)
            {
                result = "B";
            }
            else
            {
                result = "T";
            }
            return result;
        }
        /// <summary>
        /// Adds one result and refreshes the whole board. A result joins the current column when
        /// that column already holds the same winner, when it is "T", or when the column holds only
        /// ties; otherwise it opens a new column. Example: P, P, B, T, B gives roadSplit
        /// [[P,P],[B,T,B]] and eyeRoadSplit [[P,P],[B,B]].
        /// </summary>
        private void InsertRoad(string road, string cardResult, bool bankerPair, bool playerPair)
        {
            // Wipes every grid before the columns change, because all five Check methods below
            // redraw from scratch.
            ResetScoreBoard();
            // First result ever: every list gets its first column. A leading tie leaves the first
            // eye column empty until the first banker or player win lands in that column.
            if (roadSplit.Count == 0)
            {
                List<string> firstList = new List<string>();
                List<string> firstEyeList = new List<string>();
                List<string> firstResultAmtList = new List<string>();
                List<bool> firstPlayerPairList = new List<bool>();
                List<bool> firstBankerPairList = new List<bool>();
                firstList.Add(road);
                if (road != "T")
                {
                    firstEyeList.Add(road);
                }
                firstResultAmtList.Add(cardResult);
                firstBankerPairList.Add(bankerPair);
                firstPlayerPairList.Add(playerPair);

                roadSplit.Add(firstList);
                eyeRoadSplit.Add(firstEyeList);
                resultAmtSplit.Add(firstResultAmtList);
                playerPairSplit.Add(firstPlayerPairList);
                bankerPairSplit.Add(firstBankerPairList);
            }
            else
            {
                // Index of the current (last) column, shared by the four parallel lists.
                int currentListSplitCount = roadSplit.Count - 1;
                // A column of only ties takes the next winner of either side. A history that opens
                // with ties therefore puts its first real winner under them instead of in a new
                // column.
                if (roadSplit[currentListSplitCount].Contains(road) || road == "T" || roadSplit[currentListSplitCount].All(x => x == "T"))
                {
                    roadSplit[currentListSplitCount].Add(road);
                    resultAmtSplit[currentListSplitCount].Add(cardResult);
                    playerPairSplit[currentListSplitCount].Add(playerPair);
                    bankerPairSplit[currentListSplitCount].Add(bankerPair);
                    if (road != "T")
                    {
                        // Ties never enter eyeRoadSplit. Its last list mirrors the current road
                        // column, since both lists always gain columns together.
                        int currentEyeListSplitCount = eyeRoadSplit.Count - 1;
                        eyeRoadSplit[currentEyeListSplitCount].Add(road);
                    }
                }
                else
                {
                    // Reached only when road is not "T", so the new eye column always starts with
                    // this winner.
                    List<string> firstList = new List<string>();
                    List<string> firstEyeList = new List<string>();
                    List<string> firstResultAmtList = new List<string>();
                    List<bool> firstPlayerPairList = new List<bool>();
                    List<bool> firstBankerPairList = new List<bool>();
                    firstList.Add(road);
                    firstEyeList.Add(road);
                    firstResultAmtList.Add(cardResult);
                    firstBankerPairList.Add(bankerPair);
                    firstPlayerPairList.Add(playerPair);

                    roadSplit.Add(firstList);
                    eyeRoadSplit.Add(firstEyeList);
                    resultAmtSplit.Add(firstResultAmtList);
                    playerPairSplit.Add(firstPlayerPairList);
                    bankerPairSplit.Add(firstBankerPairList);
                }
            }

            // Grouping treats only "T" as a tie, but here any road other than "B" or "P" raises
            // the tie count.
            if (road == "B")
            {
                bankerAmt++;
                bankerText.GetComponent<Text>().text = bankerAmt.ToString();
            }
            else if (road == "P")
            {
                playerAmt++;
                playerText.GetComponent<Text>().text = playerAmt.ToString();
            }
            else
            {
                tieAmt++;
                tieText.GetComponent<Text>().text = tieAmt.ToString();
            }
            // Pair flags are counted independently of the winner, so one round can raise both pair
            // totals.
            if (bankerPair)
            {
                bankerPairAmt++;
                bankerPairText.GetComponent<Text>().text = bankerPairAmt.ToString();
            }
            if (playerPair)
            {
                playerPairAmt++;
                playerPairText.GetComponent<Text>().text = playerPairAmt.ToString();
            }
            roundAmt++;
            roundText.GetComponent<Text>().text = roundAmt.ToString();

            // Each call only reads the grouped columns and writes its own grid and scroll content,
            // so none depends on another's output.
            CheckBigRoad();
            CheckSmallRoad();
            CheckBigEyes();
            CheckSmallEyes();
            CheckCCEyes();

        }
        /// <summary>
        /// Draws the big road: one strip per column of roadSplit, cells stacked downward, each
        /// labelled with the winning point and pair markers. Column i starts at strip i, cell 0,
        /// and long or blocked streaks bend right. A tie takes a cell like any other result.
        /// Example: eight bankers in the first column fill (0,0) to (0,5), then run along the
        /// bottom to (1,5) and (2,5).
        /// </summary>
        private void CheckBigRoad()
        {
            // These copy only the outer lists; the inner lists are the same objects as in the
            // fields and are only read here.
            List<List<string>> currentRoadSplit = new List<List<string>>(roadSplit);
            List<List<string>> currentResultAmtSplit = new List<List<string>>(resultAmtSplit);
            List<List<bool>> currentPlayerPairSplit = new List<List<bool>>(playerPairSplit);
            List<List<bool>> currentBankerPairSplit = new List<List<bool>>(bankerPairSplit);
            for (int i = 0; i < currentRoadSplit.Count; i++)
            {
                // row is the horizontal strip and column the vertical cell, matching the x and y
                // formulas below.
                int row = i;
                int column = 0;
                for (int k = 0; k < currentRoadSplit[i].Count; k++)
                {
                    // Looks at the cell just below the intended spot. If that cell in this strip
                    // holds the same letter, the entry moves one strip right and one cell up, and
                    // the column++ after drawing keeps the streak on that level.
                    if (column < 5 && bigRoadLockCondition[row, column + 1] && currentRoadSplit[i][k] == bigRoadString[row, column + 1])
                    {
                        row++;
                        column--;
                        if (column < 0)
                        {
                            column = 0;
                        }
                    }
                    else if (row != 0 && column < 5 && bigRoadLockCondition[row - 1, column + 1] && currentRoadSplit[i][k] == bigRoadString[row - 1, column + 1])
                    {
                        row++;
                        column--;
                        if (column < 0)
                        {
                            column = 0;
                        }
                    }
                    else if(column >= 5 || bigRoadLockCondition[row, column])
                    {
                        if(column > 5)
                        {
                            column = 5;
                            row++;
                        }
                        else if(column < 4 && bigRoadLockCondition[row, column + 1])
                        {
                            row++;
                            column--;
                            if (column < 0)
                            {
                                column = 0;
                            }
                        }
                        else if(bigRoadLockCondition[row, column])
                        {
                            row++;
                            column--;
                            if (column < 0)
                            {
                                column = 0;
                            }
                        }
                    }
                    
                    // SetParent keeps the world transform by default, so scale and position are
                    // set in local space afterwards.
                    GameObject GO = Instantiate(topScoreColumn).gameObject;
                    GO.SetActive(true);
                    GO.transform.SetParent(topScoreScrollViewContent.transform);
                    GO.transform.localScale = Vector3.one;
                    // Cell (row, column) maps to x = -482 + 39*row and y = 115 - 39*column; for
                    // example, cell (2,3) lands at (-404, -2).
                    GO.transform.localPosition = new Vector3((-482 + topScoreX * row), (115 - topScoreY * column), 0);
                    // Banker and player cells record their letter so later entries can match it. A
                    // tie only locks its cell, leaving the string null so it never equals "B" or
                    // "P".
                    if (currentRoadSplit[i][k] == "B")
                    {
                        bigRoadLockCondition[row, column] = true;
                        bigRoadString[row, column] = currentRoadSplit[i][k];
                        GO.GetComponent<Image>().sprite = topBankerSprite;
                        GO.transform.Find("TopAmt").GetComponent<Text>().color = topScoreColor[0];
                    }
                    else if (currentRoadSplit[i][k] == "P")
                    {
                        bigRoadLockCondition[row, column] = true;
                        bigRoadString[row, column] = currentRoadSplit[i][k];
                        GO.GetComponent<Image>().sprite = topPlayerSprite;
                        GO.transform.Find("TopAmt").GetComponent<Text>().color = topScoreColor[1];
                    }
                    else
                    {
                        bigRoadLockCondition[row, column] = true;
                        GO.GetComponent<Image>().sprite = topTieSprite;
                        GO.transform.Find("TopAmt").GetComponent<Text>().color = topScoreColor[2];
                    }
                    // The label shows the round's winning point, stored in resultAmtSplit at the
                    // same [i][k] as the result.
                    GO.transform.Find("TopAmt").GetComponent<Text>().text = currentResultAmtSplit[i][k];

                    // Both pair markers are set explicitly either way, so a clone never keeps the
                    // template's marker state.
                    if (currentPlayerPairSplit[i][k])
                    {
                        GO.transform.Find("PPSymbol").gameObject.SetActive(true);
                    }
                    else
                    {
                        GO.transform.Find("PPSymbol").gameObject.SetActive(false);
                    }
                    if (currentBankerPairSplit[i][k])
                    {
                        GO.transform.Find("BPSymbol").gameObject.SetActive(true);
                    }
                    else
                    {
                        GO.transform.Find("BPSymbol").gameObject.SetActive(false);
                    }
                    // Advancing after drawing makes the next default spot one cell down; the
                    // checks above adjust from there.
                    column++;
                }
                // Once a column ends past strip 24, the content slides left by 39 units per extra
                // strip; strip 27 gives x = -117. It only ever moves further left, and y is set to
                // 0.
                if (row > 24)
                {
                    int moveConst = 0 - ((row - 24) * topScoreX);
                    if (topScoreScrollViewContent.transform.localPosition.x >= moveConst)
                    {
                        topScoreScrollViewContent.transform.localPosition = new Vector3(moveConst, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Draws every result in round order, ignoring the grouping: six cells down each strip,
        /// then the next strip right, with no streak or blocking rules. Entry j lands at strip j /
        /// 6, cell j % 6, so j = 13 sits at strip 2, cell 1.
        /// </summary>
        private void CheckSmallRoad()
        {
            int row = 0;
            int column = 0;
            // Flattens the columns into three parallel lists so that index j is the j-th round
            // overall.
            List<string> roadList = new List<string>();
            List<bool> roadPlayerPairList = new List<bool>();
            List<bool> roadBankerPairList = new List<bool>();
            List<List<string>> currentRoadSplit = new List<List<string>>(roadSplit);
            List<List<bool>> currentPlayerPairSplit = new List<List<bool>>(playerPairSplit);
            List<List<bool>> currentBankerPairSplit = new List<List<bool>>(bankerPairSplit);
            for (int i = 0; i < currentRoadSplit.Count; i++)
            {
                for (int k = 0; k < currentRoadSplit[i].Count; k++)
                {
                    roadList.Add(currentRoadSplit[i][k]);
                    roadPlayerPairList.Add(currentPlayerPairSplit[i][k]);
                    roadBankerPairList.Add(currentBankerPairSplit[i][k]);
                }
            }
            for (int j = 0; j < roadList.Count; j++)
            {
                if (column > 5)
                {
                    column = 0;
                    row++;
                }
                GameObject GO = Instantiate(bottomLeftScoreColumn).gameObject;
                GO.SetActive(true);
                GO.transform.SetParent(bottomLeftScoreScrollViewContent.transform);
                GO.transform.localScale = Vector3.one;
                // Uses the big road's 39-unit spacing with its own x origin of -230.
                GO.transform.localPosition = new Vector3((-230 + topScoreX*row), (115 - topScoreY*column), 0);
                GO.SetActive(true);
                // Only the winner's label child is switched on; the other two keep whatever state
                // the template gives them.
                if (roadList[j] == "B")
                {
                    GO.GetComponent<Image>().sprite = bottomLeftBankerSprite;
                    GO.transform.Find("BankerWinText").gameObject.SetActive(true);
                }
                else if (roadList[j] == "P")
                {
                    GO.GetComponent<Image>().sprite = bottomLeftPlayerSprite;
                    GO.transform.Find("PlayerWinText").gameObject.SetActive(true);
                }
                else
                {
                    GO.GetComponent<Image>().sprite = bottomLeftTieSprite;
                    GO.transform.Find("TieText").gameObject.SetActive(true);
                }

                if (roadPlayerPairList[j])
                {
                    GO.transform.Find("PPSymbol").gameObject.SetActive(true);
                }
                else
                {
                    GO.transform.Find("PPSymbol").gameObject.SetActive(false);
                }
                if (roadBankerPairList[j])
                {
                    GO.transform.Find("BPSymbol").gameObject.SetActive(true);
                }
                else
                {
                    GO.transform.Find("BPSymbol").gameObject.SetActive(false);
                }
                column++;
                // Checked after every cell: the content slides 39 units left for each strip past
                // 11 and never slides back right.
                if (row > 11)
                {
                    int moveConst = 0 - ((row - 11) * topScoreX);
                    if (bottomLeftScoreScrollViewContent.transform.localPosition.x >= moveConst)
                    {
                        bottomLeftScoreScrollViewContent.transform.localPosition = new Vector3(moveConst, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the big-eye marks from eyeRoadSplit and draws them in the top bottom-right grid.
        /// Each entry from eye column 1 onward, except that column's head, gets a true or false
        /// mark by comparing with the column just before it. The marks are then laid out like a
        /// road: a repeated mark continues down the current strip, and a changed mark starts a new
        /// one.
        /// </summary>
        private void CheckBigEyes()
        {
            // Rebuilt on every call and drawn in full, since ResetScoreBoard has already cleared
            // this grid.
            bigEyesCondition = new List<bool>();

            List <List<string>> currentEyeRoadSplit = new List<List<string>>(eyeRoadSplit);
            for (int i = 0; i < currentEyeRoadSplit.Count; i++)
            {
                for (int j = 0; j < currentEyeRoadSplit[i].Count; j++)
                {
                    // Marks begin at the second entry of eye column 1, or at any entry from column
                    // 2 on, so column 0 and the head of column 1 produce none.
                    if ((i > 0 && j > 0) || i > 1)
                    {
                        // Second entry of column 1: true when column 0 also has at least two
                        // entries.
                        if (i == 1 && j == 1)
                        {
                            if (currentEyeRoadSplit[i - 1].Count - 1 < j)
                            {
                                bigEyesCondition.Add(false);
                            }
                            else
                            {
                                bigEyesCondition.Add(true);
                            }
                        }
                        else if (j == 0 && i > 1)
                        {
                            if (currentEyeRoadSplit[i - 1].Count == currentEyeRoadSplit[i - 2].Count)
                            {
                                bigEyesCondition.Add(true);
                            }
                            else
                            {
                                bigEyesCondition.Add(false);
                            }
                        }
                        else if (j == 1 && i > 1)
                        {
                            if (currentEyeRoadSplit[i - 1].Count - 1 >= j)
                            {
                                bigEyesCondition.Add(true);
                            }
                            else if (currentEyeRoadSplit[i - 1].Count - 1 < j)
                            {
                                bigEyesCondition.Add(false);
                            }
                        }
                        else if (currentEyeRoadSplit[i - 1].Count - 1 >= j && i > 0)
                        {
                            bigEyesCondition.Add(true);
                        }
                        else if (currentEyeRoadSplit[i - 1].Count - 1 < j && i > 0)
                        {
                            if (currentEyeRoadSplit[i - 1].Count == j)
                            {
                                bigEyesCondition.Add(false);
                            }
                            else
                            {
                                bigEyesCondition.Add(true);
                            }
                        }
                    }
                }
            }
            // The layout continues from the cursor fields. The first mark only moves Column from
            // -1 to 0 on strip 0.
            for (int i = 0; i < bigEyesCondition.Count; i++)
            {
                if (i > 0)
                {
                    // A changed mark starts a new strip: step back over the strips the last streak
                    // was pushed right, then one more to the right. A streak that began at strip 5
                    // and tailed to 7 (ListAmt 2) makes the next strip 7 + 1 - 2 = 6.
                    if (bigEyesCondition[i] != bigEyesCondition[i - 1])
                    {
                        bigEyesRow++;
                        bigEyesRow -= bigEyesListAmt;
                        bigEyesListAmt = 0;
                        bigEyesColumn = 0;
                    }
                    else
                    {
                        bigEyesColumn++;
                        if (bigEyesColumn < 5 && bigEyesLockCondition[bigEyesRow, bigEyesColumn + 1] && bigEyesCondition[i] == bigEyesBoolean[bigEyesRow, bigEyesColumn + 1])
                        {
                            bigEyesRow++;
                            bigEyesListAmt++;
                            bigEyesColumn--;
                            if (bigEyesColumn < 0)
                            {
                                bigEyesColumn = 0;
                            }
                        }
                        else if (bigEyesRow != 0 && bigEyesColumn < 5 && bigEyesLockCondition[bigEyesRow - 1, bigEyesColumn + 1] && bigEyesCondition[i] == bigEyesBoolean[bigEyesRow - 1, bigEyesColumn + 1])
                        {
                            bigEyesRow++;
                            bigEyesListAmt++;
                            bigEyesColumn--;
                            if (bigEyesColumn < 0)
                            {
                                bigEyesColumn = 0;
                            }
                        }
                        else if (bigEyesColumn >= 5 || bigEyesLockCondition[bigEyesRow, bigEyesColumn])
                        {
                            if (bigEyesColumn > 5)
                            {
                                bigEyesColumn = 5;
                                bigEyesRow++;
                                bigEyesListAmt++;
                            }
                            else if (bigEyesColumn < 4 && bigEyesLockCondition[bigEyesRow, bigEyesColumn + 1])
                            {
                                bigEyesRow++;
                                bigEyesListAmt++;
                                bigEyesColumn--;
                                if (bigEyesColumn < 0)
                                {
                                    bigEyesColumn = 0;
                                }
                            }
                            else if (bigEyesLockCondition[bigEyesRow, bigEyesColumn])
                            {
                                bigEyesRow++;
                                bigEyesListAmt++;
                                bigEyesColumn--;
                                if (bigEyesColumn < 0)
                                {
                                    bigEyesColumn = 0;
                                }
                            }
                        }
                        // Second check after the bends: a mark past the bottom runs right on cell
                        // 5, and a cell that is still taken pushes the mark right and up one.
                        if (bigEyesColumn > 5)
                        {
                            bigEyesRow++;
                            bigEyesColumn = 5;
                            bigEyesListAmt++;
                        }
                        else if (bigEyesLockCondition[bigEyesRow, bigEyesColumn])
                        {
                            bigEyesRow++;
                            bigEyesColumn--;
                            bigEyesListAmt++;
                        }
                    }
                }
                else
                {
                    bigEyesColumn++;
                }
                // Drawn at x = -233 + 13*row and y = 36 - 13*column; for example, cell (4,2) lands
                // at (-181, 10).
                GameObject GO = Instantiate(bottomRightTopScoreColumn).gameObject;
                GO.SetActive(true);
                GO.transform.SetParent(bottomRightTopScoreScrollViewContent.transform);
                GO.transform.localScale = Vector3.one;
                GO.transform.localPosition = new Vector3((-233 + bottomScoreX * bigEyesRow), (36 - bottomScoreY * bigEyesColumn), 0);
                GO.SetActive(true);
                // Locking the cell and storing its mark lets later marks in this pass detect taken
                // cells and matching neighbours.
                bigEyesLockCondition[bigEyesRow, bigEyesColumn] = true;
                bigEyesBoolean[bigEyesRow, bigEyesColumn] = bigEyesCondition[i];
                // True marks use the big road's banker sprite and false marks its player sprite.
                if (bigEyesCondition[i])
                {
                    GO.GetComponent<Image>().sprite = topBankerSprite;
                }
                else
                {
                    GO.GetComponent<Image>().sprite = topPlayerSprite;
                }
                // Slides the content 13 units left per strip past 35 and never back to the right.
                if (bigEyesRow > 35)
                {
                    int moveConst = 0 - ((bigEyesRow - 35) * bottomScoreX);
                    if (bottomRightTopScoreScrollViewContent.transform.localPosition.x >= moveConst)
                    {
                        bottomRightTopScoreScrollViewContent.transform.localPosition = new Vector3(moveConst, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Same build and layout as CheckBigEyes for the middle bottom-right grid, but comparing
        /// with the column two back. Marks start at the second entry of eye column 2, or at any
        /// entry from column 3 on. This method has its own cursors and grids, and its marks use the
        /// small road's banker and player sprites.
        /// </summary>
        private void CheckSmallEyes()
        {
            smallEyesCondition = new List<bool>();

            List<List<string>> currentEyeRoadSplit = new List<List<string>>(eyeRoadSplit);
            for (int i = 0; i < currentEyeRoadSplit.Count; i++)
            {
                for (int j = 0; j < currentEyeRoadSplit[i].Count; j++)
                {
                    // Eye lengths [2,1,3] give no marks before column 2. Entries 1 and 2 of column
                    // 2 compare with column 0, which has two entries, and come out true and then
                    // false.
                    if ((i > 1 && j > 0) || i > 2)
                    {
                        if (i == 2 && j == 1)
                        {
                            if (currentEyeRoadSplit[i - 2].Count - 1 < j)
                            {
                                smallEyesCondition.Add(false);
                            }
                            else
                            {
                                smallEyesCondition.Add(true);
                            }
                        }
                        else if (j == 0 && i > 2)
                        {
                            // Head of column i: true when columns i-1 and i-3 have the same
                            // length.
                            if (currentEyeRoadSplit[i - 1].Count == currentEyeRoadSplit[i - 3].Count)
                            {
                                smallEyesCondition.Add(true);
                            }
                            else
                            {
                                smallEyesCondition.Add(false);
                            }
                        }
                        else if (j == 1 && i > 2)
                        {
                            if (currentEyeRoadSplit[i - 2].Count - 1 >= j)
                            {
                                smallEyesCondition.Add(true);
                            }
                            else if (currentEyeRoadSplit[i - 2].Count - 1 < j)
                            {
                                smallEyesCondition.Add(false);
                            }
                        }
                        else if (currentEyeRoadSplit[i - 2].Count - 1 >= j && i > 1)
                        {
                            smallEyesCondition.Add(true);
                        }
                        else if (currentEyeRoadSplit[i - 2].Count - 1 < j && i > 1)
                        {
                            if (currentEyeRoadSplit[i - 2].Count == j)
                            {
                                smallEyesCondition.Add(false);
                            }
                            else
                            {
                                smallEyesCondition.Add(true);
                            }
                        }
                    }
                }
            }
            // The layout rules match CheckBigEyes step for step, using the small-eye cursors and
            // grids.
            for (int i = 0; i < smallEyesCondition.Count; i++)
            {
                if (i > 0)
                {
                    if (smallEyesCondition[i] != smallEyesCondition[i - 1])
                    {
                        smallEyesRow++;
                        smallEyesRow -= smallEyesListAmt;
                        smallEyesListAmt = 0;
                        smallEyesColumn = 0;
                    }
                    else
                    {
                        smallEyesColumn++;
                        if (smallEyesColumn < 5 && smallEyesLockCondition[smallEyesRow, smallEyesColumn + 1] && smallEyesCondition[i] == smallEyesBoolean[smallEyesRow, smallEyesColumn + 1])
                        {
                            smallEyesRow++;
                            smallEyesListAmt++;
                            smallEyesColumn--;
                            if (smallEyesColumn < 0)
                            {
                                smallEyesColumn = 0;
                            }
                        }
                        else if (smallEyesRow != 0 && smallEyesColumn < 5 && smallEyesLockCondition[smallEyesRow - 1, smallEyesColumn + 1] && smallEyesCondition[i] == smallEyesBoolean[smallEyesRow - 1, smallEyesColumn + 1])
                        {
                            smallEyesRow++;
                            smallEyesListAmt++;
                            smallEyesColumn--;
                            if (smallEyesColumn < 0)
                            {
                                smallEyesColumn = 0;
                            }
                        }
                        else if (smallEyesColumn >= 5 || smallEyesLockCondition[smallEyesRow, smallEyesColumn])
                        {
                            if (smallEyesColumn > 5)
                            {
                                smallEyesColumn = 5;
                                smallEyesRow++;
                                smallEyesListAmt++;
                            }
                            else if (smallEyesColumn < 4 && smallEyesLockCondition[smallEyesRow, smallEyesColumn + 1])
                            {
                                smallEyesRow++;
                                smallEyesListAmt++;
                                smallEyesColumn--;
                                if (smallEyesColumn < 0)
                                {
                                    smallEyesColumn = 0;
                                }
                            }
                            else if (smallEyesLockCondition[smallEyesRow, smallEyesColumn])
                            {
                                smallEyesRow++;
                                smallEyesListAmt++;
                                smallEyesColumn--;
                                if (smallEyesColumn < 0)
                                {
                                    smallEyesColumn = 0;
                                }
                            }
                        }
                        if (smallEyesColumn > 5)
                        {
                            smallEyesRow++;
                            smallEyesColumn = 5;
                            smallEyesListAmt++;
                        }
                        else if (smallEyesLockCondition[smallEyesRow, smallEyesColumn])
                        {
                            smallEyesRow++;
                            smallEyesColumn--;
                            smallEyesListAmt++;
                        }
                    }
                }
                else
                {
                    smallEyesColumn++;
                }
                // Same 13-unit spacing and origin as the big-eye grid, under its own content.
                GameObject GO = Instantiate(bottomRightMediumScoreColumn).gameObject;
                GO.SetActive(true);
                GO.transform.SetParent(bottomRightMediumScoreScrollViewContent.transform);
                GO.transform.localScale = Vector3.one;
                GO.transform.localPosition = new Vector3((-233 + bottomScoreX * smallEyesRow), (36 - bottomScoreY * smallEyesColumn), 0);
                GO.SetActive(true);
                smallEyesLockCondition[smallEyesRow, smallEyesColumn] = true;
                smallEyesBoolean[smallEyesRow, smallEyesColumn] = smallEyesCondition[i];
                if (smallEyesCondition[i])
                {
                    GO.GetComponent<Image>().sprite = bottomLeftBankerSprite;
                }
                else
                {
                    GO.GetComponent<Image>().sprite = bottomLeftPlayerSprite;
                }
                if (smallEyesRow > 35)
                {
                    int moveConst = 0 - ((smallEyesRow - 35) * bottomScoreX);
                    if (bottomRightMediumScoreScrollViewContent.transform.localPosition.x >= moveConst)
                    {
                        bottomRightMediumScoreScrollViewContent.transform.localPosition = new Vector3(moveConst, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// The same scheme again for the lowest bottom-right grid, comparing with the column three
        /// back. Marks start at the second entry of eye column 3, or at any entry from column 4 on,
        /// and a column head compares the lengths of columns i-1 and i-4. True and false marks use
        /// the two sprites set aside for this grid.
        /// </summary>
        private void CheckCCEyes()
        {
            ccEyesCondition = new List<bool>();

            List<List<string>> currentEyeRoadSplit = new List<List<string>>(eyeRoadSplit);
            for (int i = 0; i < currentEyeRoadSplit.Count; i++)
            {
                for (int j = 0; j < currentEyeRoadSplit[i].Count; j++)
                {
                    // With fewer than four eye columns, or exactly four where the last holds one
                    // entry, this grid stays empty.
                    if ((i > 2 && j > 0) || i > 3)
                    {
                        if (i == 3 && j == 1)
                        {
                            if (currentEyeRoadSplit[i - 3].Count - 1 < j)
                            {
                                ccEyesCondition.Add(false);
                            }
                            else
                            {
                                ccEyesCondition.Add(true);
                            }
                        }
                        else if (j == 0 && i > 3)
                        {
                            if (currentEyeRoadSplit[i - 1].Count == currentEyeRoadSplit[i - 4].Count)
                            {
                                ccEyesCondition.Add(true);
                            }
                            else
                            {
                                ccEyesCondition.Add(false);
                            }
                        }
                        else if (j == 1 && i > 3)
                        {
                            if (currentEyeRoadSplit[i - 3].Count - 1 >= j)
                            {
                                ccEyesCondition.Add(true);
                            }
                            else if (currentEyeRoadSplit[i - 3].Count - 1 < j)
                            {
                                ccEyesCondition.Add(false);
                            }
                        }
                        else if (currentEyeRoadSplit[i - 3].Count - 1 >= j && i > 2)
                        {
                            ccEyesCondition.Add(true);
                        }
                        else if (currentEyeRoadSplit[i - 3].Count - 1 < j && i > 2)
                        {
                            if (currentEyeRoadSplit[i - 3].Count == j)
                            {
                                ccEyesCondition.Add(false);
                            }
                            else
                            {
                                ccEyesCondition.Add(true);
                            }
                        }
                    }
                }
            }
            // ccEyesRow, ccEyesColumn and ccEyesListAmt carry over between marks and are reset
            // only by ResetScoreBoard.
            for (int i = 0; i < ccEyesCondition.Count; i++)
            {
                if (i > 0)
                {
                    if (ccEyesCondition[i] != ccEyesCondition[i - 1])
                    {
                        ccEyesRow++;
                        ccEyesRow -= ccEyesListAmt;
                        ccEyesListAmt = 0;
                        ccEyesColumn = 0;
                    }
                    else
                    {
                        ccEyesColumn++;
                        if (ccEyesColumn < 5 && ccEyesLockCondition[ccEyesRow, ccEyesColumn + 1] && ccEyesCondition[i] == ccEyesBoolean[ccEyesRow, ccEyesColumn + 1])
                        {
                            ccEyesRow++;
                            ccEyesListAmt++;
                            ccEyesColumn--;
                            if (ccEyesColumn < 0)
                            {
                                ccEyesColumn = 0;
                            }
                        }
                        else if (ccEyesRow != 0 && ccEyesColumn < 5 && ccEyesLockCondition[ccEyesRow - 1, ccEyesColumn + 1] && ccEyesCondition[i] == ccEyesBoolean[ccEyesRow - 1, ccEyesColumn + 1])
                        {
                            ccEyesRow++;
                            ccEyesListAmt++;
                            ccEyesColumn--;
                            if (ccEyesColumn < 0)
                            {
                                ccEyesColumn = 0;
                            }
                        }
                        else if (ccEyesColumn >= 5 || ccEyesLockCondition[ccEyesRow, ccEyesColumn])
                        {
                            if (ccEyesColumn > 5)
                            {
                                ccEyesColumn = 5;
                                ccEyesRow++;
                                ccEyesListAmt++;
                            }
                            else if (ccEyesColumn < 4 && ccEyesLockCondition[ccEyesRow, ccEyesColumn + 1])
                            {
                                ccEyesRow++;
                                ccEyesListAmt++;
                                ccEyesColumn--;
                                if (ccEyesColumn < 0)
                                {
                                    ccEyesColumn = 0;
                                }
                            }
                            else if (ccEyesLockCondition[ccEyesRow, ccEyesColumn])
                            {
                                ccEyesRow++;
                                ccEyesListAmt++;
                                ccEyesColumn--;
                                if (ccEyesColumn < 0)
                                {
                                    ccEyesColumn = 0;
                                }
                            }
                        }
                        if (ccEyesColumn > 5)
                        {
                            ccEyesRow++;
                            ccEyesColumn = 5;
                            ccEyesListAmt++;
                        }
                        else if (ccEyesLockCondition[ccEyesRow, ccEyesColumn])
                        {
                            ccEyesRow++;
                            ccEyesColumn--;
                            ccEyesListAmt++;
                        }
                    }
                }
                else
                {
                    ccEyesColumn++;
                }
                GameObject GO = Instantiate(bottomRightBottomScoreColumn).gameObject;
                GO.SetActive(true);
                GO.transform.SetParent(bottomRightBottomScoreScrollViewContent.transform);
                GO.transform.localScale = Vector3.one;
                GO.transform.localPosition = new Vector3((-233 + bottomScoreX * ccEyesRow), (36 - bottomScoreY * ccEyesColumn), 0);
                GO.SetActive(true);
                ccEyesLockCondition[ccEyesRow, ccEyesColumn] = true;
                ccEyesBoolean[ccEyesRow, ccEyesColumn] = ccEyesCondition[i];
                if (ccEyesCondition[i])
                {
                    GO.GetComponent<Image>().sprite = bottomRightBottomTrueSprite;
                }
                else
                {
                    GO.GetComponent<Image>().sprite = bottomRightBottomFalseSprite;
                }
                // Slides left 13 units per strip past 35, so strip 40 puts the content at x = -65.
                if (ccEyesRow > 35)
                {
                    int moveConst = 0 - ((ccEyesRow - 35) * bottomScoreX);
                    if (bottomRightBottomScoreScrollViewContent.transform.localPosition.x >= moveConst)
                    {
                        bottomRightBottomScoreScrollViewContent.transform.localPosition = new Vector3(moveConst, 0, 0);
                    }
                }
            }
        }
    }
}
