/*
 * Renders a banker/player/tie result history ("B", "P", "T", each with pair flags) as five
 * scrolling grids of cells, a fixed strip of recent-history cells and a set of counter labels. A
 * caller passes either a whole history (InsertScoreBoard) or one new result
 * (InsertSingleScoreBoard). Both paths clear the drawn cells, regroup every stored result into
 * columns of consecutive same-side results with InsertRoad and InsertViewRoad, and then redraw
 * everything with CheckBigRoad, CheckSmallRoad, the three eye methods and CheckHistory. The
 * groupings live in list fields that each rebuild reallocates. Occupancy grids and cursor fields
 * carry placement state from one cell to the next, and ResetScore zeroes them, so it must run
 * before any drawing method.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Linq;

namespace CybeTra.Game
{
    /// <summary>
    /// Every serialized reference must be assigned in the Inspector, because the drawing methods
    /// use each content object, prefab and sprite directly with no null checks. The colour and
    /// sprite arrays are indexed at 0, 1 and 2, so each needs at least three entries.
    /// </summary>
    public class Portrait_ScoreBoardView : MonoBehaviour
    {
        /// <summary>
        /// Each of the five scroll-view contents receives instantiated copies of its matching
        /// column prefab. Each content is shifted left once its grid grows past a fixed number of
        /// grid columns.
        /// </summary>
        [Header("Score Board")]
        [SerializeField]
        private GameObject topScoreScrollViewContent;
        [SerializeField]
        private GameObject topScoreColumn;
        [SerializeField]
        private GameObject bottomLeftScoreScrollViewContent;
        [SerializeField]
        private GameObject bottomLeftScoreColumn;
        [SerializeField]
        private GameObject bottomRightTopScoreScrollViewContent;
        [SerializeField]
        private GameObject bottomRightTopScoreColumn;
        [SerializeField]
        private GameObject bottomRightMediumScoreScrollViewContent;
        [SerializeField]
        private GameObject bottomRightMediumScoreColumn;
        [SerializeField]
        private GameObject bottomRightBottomScoreScrollViewContent;
        [SerializeField]
        private GameObject bottomRightBottomScoreColumn;
        /// <summary>
        /// Counter labels. Each must carry a UI Text component, which InsertRoad and
        /// ResetScoreBoard fetch with GetComponent on every update.
        /// </summary>
        [SerializeField]
        private GameObject roundText;
        [SerializeField]
        private GameObject playerText;
        [SerializeField]
        private GameObject bankerText;
        [SerializeField]
        private GameObject tieText;
        [SerializeField]
        private GameObject playerPairText;
        [SerializeField]
        private GameObject bankerPairText;
        /// <summary>
        /// Fixed cells for the recent-history strip, filled in order by CheckHistory. historySprite
        /// is indexed 0 for banker, 1 for player and 2 for anything else.
        /// </summary>
        [Header("Top Score Board")]
        [SerializeField]
        private GameObject[] historyColumn;
        [SerializeField]
        private Sprite[] historySprite;
        [SerializeField]
        private GameObject playerTopText;
        [SerializeField]
        private GameObject bankerTopText;
        [SerializeField]
        private GameObject tieTopText;
        /// <summary>
        /// Text colours for the amount label in big-road cells: index 0 is banker, 1 is player and
        /// 2 is tie.
        /// </summary>
        [SerializeField]
        private Color32[] topScoreColor;
        [Header("Top Sprite")]
        [SerializeField]
        private Sprite topPlayerSprite;
        [SerializeField]
        private Sprite topBankerSprite;
        [SerializeField]
        private Sprite topTieSprite;
        [Header("Bottom Left Sprite")]
        [SerializeField]
        private Sprite bottomLeftPlayerSprite;
        [SerializeField]
        private Sprite bottomLeftBankerSprite;
        [SerializeField]
        private Sprite bottomLeftTieSprite;
        [Header("Bottom Right Bottom Sprite")]
        [SerializeField]
        private Sprite bottomRightBottomTrueSprite;
        [SerializeField]
        private Sprite bottomRightBottomFalseSprite;
        /// <summary>
        /// Pixel spacing of one cell in the big road and bottom-left grids. CheckBigRoad and
        /// CheckSmallRoad multiply the grid column and row by these values; for example, grid
        /// column 3 sits at -328 + 39 * 3 = -211.
        /// </summary>
        private int topScoreX = 39;
        private int topScoreY = 39;
        /// <summary>
        /// Pixel spacing for the three eye grids, applied as -330 + 13 * row horizontally and 36 -
        /// 13 * column vertically.
        /// </summary>
        private int bottomScoreX = 13;
        private float bottomScoreY = 13;
        //datasplit
        private List<List<string>> roadSplit = new List<List<string>>();
        private List<List<string>> resultAmtSplit = new List<List<string>>();
        private List<List<bool>> playerPairSplit = new List<List<bool>>();
        private List<List<bool>> bankerPairSplit = new List<List<bool>>();
        //eyeRoadSplit
        private List<List<string>> eyeRoadSplit = new List<List<string>>();
        //viewRoadSplit
        private List<List<string>> viewRoadSplit = new List<List<string>>();
        /// <summary>
        /// Together with viewRoadSplit, these group the trimmed viewHistoryList in the same way;
        /// only CheckHistory reads them.
        /// </summary>
        private List<List<bool>> viewPlayerPairSplit = new List<List<bool>>();
        private List<List<bool>> viewBankerPairSplit = new List<List<bool>>();
        /// <summary>
        /// Occupancy grid for the big road, indexed [grid column, row] with rows 0 to 10.
        /// bigRoadString stores the side placed in each non-tie cell, so later cells can tell
        /// whether a neighbour holds the same side. ResetScore replaces both with grids of 200 grid
        /// columns.
        /// </summary>
        private bool[,] bigRoadLockCondition = new bool[1000, 11];
        private string[,] bigRoadString = new string[1000, 11];
        private bool[,] bigEyesLockCondition = new bool[1000, 11];
        /// <summary>
        /// Mark stored in each occupied eye cell. ResetScore does not reallocate the three Boolean
        /// grids, but every read of them follows a true value in the matching lock grid. So a value
        /// left in a cell whose lock was cleared is never consulted.
        /// </summary>
        private bool[,] bigEyesBoolean = new bool[1000, 11];
        private bool[,] smallEyesLockCondition = new bool[1000, 11];
        private bool[,] smallEyesBoolean = new bool[1000, 11];
        private bool[,] ccEyesLockCondition = new bool[1000, 11];
        private bool[,] ccEyesBoolean = new bool[1000, 11];
        /// <summary>
        /// Cursor for the big eye grid. bigEyesRow is the horizontal index and bigEyesColumn the
        /// vertical one (0 to 5), as the localPosition formula shows. bigEyesListAmt counts how
        /// many times the current run has been pushed right. The column starts at -1 so that the
        /// first increment puts the first mark at 0.
        /// </summary>
        private List<bool> bigEyesCondition = new List<bool>();
        private int bigEyesRow = 0;
        private int bigEyesColumn = -1;
        private int bigEyesListAmt = 0;
        /// <summary>
        /// Same cursor scheme as the big eye fields, for the grid drawn by CheckSmallEyes.
        /// </summary>
        private List<bool> smallEyesCondition = new List<bool>();
        private int smallEyesRow = 0;
        private int smallEyesColumn = -1;
        private int smallEyesListAmt = 0;
        /// <summary>
        /// Same cursor scheme again, for the grid drawn by CheckCCEyes.
        /// </summary>
        private List<bool> ccEyesCondition = new List<bool>();
        private int ccEyesRow = 0;
        private int ccEyesColumn = -1;
        private int ccEyesListAmt = 0;
        /// <summary>
        /// Running totals shown in the labels. Both insert methods zero them, and InsertRoad then
        /// counts every stored result again.
        /// </summary>
        private int roundAmt = 0;
        private int bankerAmt = 0;
        private int playerAmt = 0;
        private int tieAmt = 0;
        private int bankerPairAmt = 0;
        private int playerPairAmt = 0;
        /// <summary>
        /// historyList holds every result received. viewHistoryList holds a trimmed copy, taken
        /// from the tail of the list, for the history strip.
        /// </summary>
        private List<Baccarat_HistoryData> historyList = new List<Baccarat_HistoryData>();
        private List<Baccarat_HistoryData> viewHistoryList = new List<Baccarat_HistoryData>();
        /// <summary>
        /// Clears drawn state without touching stored results or counters: it destroys the
        /// instantiated cells in all five grids, hides every history cell and resets the occupancy
        /// grids and cursors. Unity defers Destroy to the end of the frame, so the old children
        /// still exist while the same call chain adds new ones.
        /// </summary>
        private void ResetScore()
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
            // CheckHistory re-enables cells one at a time, so slots beyond the current result
            // count stay hidden.
            for (int i = 0; i < historyColumn.Length; i++)
            {
                historyColumn[i].SetActive(false);
            }
            // New grids of 200 grid columns. Placement indices must stay below 200 until the next
            // reset.
            bigRoadLockCondition = new bool[200, 11];
            bigRoadString = new string[200, 11];
            bigEyesLockCondition = new bool[200, 11];
            smallEyesLockCondition = new bool[200, 11];
            ccEyesLockCondition = new bool[200, 11];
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
        /// Public clear that does everything ResetScore does and also drops both stored histories.
        /// After it, the next InsertSingleScoreBoard starts from a single result.
        /// </summary>
        public void ResetScoreBoard()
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
            for (int i = 0; i < historyColumn.Length; i++)
            {
                historyColumn[i].SetActive(false);
            }
            bigRoadLockCondition = new bool[200, 11];
            bigRoadString = new string[200, 11];
            bigEyesLockCondition = new bool[200, 11];
            smallEyesLockCondition = new bool[200, 11];
            ccEyesLockCondition = new bool[200, 11];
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

            historyList = new List<Baccarat_HistoryData>();
            viewHistoryList = new List<Baccarat_HistoryData>();

            // The counter fields are not zeroed in this method, so these labels show the totals
            // from the last rebuild until InsertRoad runs again.
            bankerText.GetComponent<Text>().text = bankerAmt.ToString();
            bankerTopText.GetComponent<Text>().text = bankerAmt.ToString();
            playerText.GetComponent<Text>().text = playerAmt.ToString();
            playerTopText.GetComponent<Text>().text = playerAmt.ToString();
            tieText.GetComponent<Text>().text = tieAmt.ToString();
            tieTopText.GetComponent<Text>().text = tieAmt.ToString();
            bankerPairText.GetComponent<Text>().text = bankerPairAmt.ToString();
            playerPairText.GetComponent<Text>().text = playerPairAmt.ToString();
        }

        /// <summary>
        /// Replaces the whole board with the history carried by historyData and rebuilds every
        /// grid. The list is copied, so later appends through InsertSingleScoreBoard do not change
        /// the caller's list.
        /// </summary>
        public void InsertScoreBoard(Baccarat_CardHistoryData historyData)
        {
            historyList = new List<Baccarat_HistoryData>(historyData.historyList);
            viewHistoryList = new List<Baccarat_HistoryData>(historyData.historyList);

            // Trims the view copy once it has more than 102 results, leaving 90. For example, 110
            // results drop the oldest 110 - 83 - 19 + 12 = 20. The full historyList still feeds
            // the big road, the bottom-left grid and the eye grids.
            if (viewHistoryList.Count > 83 + 19)
            {
                viewHistoryList.RemoveRange(0, viewHistoryList.Count - 83 - 19 + 12);
            }

            // Counters and groupings are rebuilt from scratch because InsertRoad increments them
            // once per result. Without this reset, every rebuild would add to the previous totals.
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

            viewRoadSplit = new List<List<string>>();
            viewPlayerPairSplit = new List<List<bool>>();
            viewBankerPairSplit = new List<List<bool>>();

            // Must run before the Check methods, so that their cursors start at row 0, column -1
            // and the occupancy grids are empty.
            ResetScore();

            // Grouping comes first and drawing second, because every Check method reads only the
            // finished split lists.
            for (int i = 0; i < historyList.Count; i++)
            {
                InsertRoad(historyList[i]);
            }

            for (int i = 0; i < viewHistoryList.Count; i++)
            {
                InsertViewRoad(viewHistoryList[i]);
            }

            // CheckBigRoad and CheckSmallRoad draw from the full history, the three eye methods
            // from eyeRoadSplit, and CheckHistory from the trimmed view grouping.
            CheckBigRoad();
            CheckSmallRoad();
            CheckBigEyes();
            CheckSmallEyes();
            CheckCCEyes();
            CheckHistory();
        }

        /// <summary>
        /// Appends one result and redraws the whole board. Rather than placing only the new cell,
        /// it regroups and redraws the entire stored history.
        /// </summary>
        public void InsertSingleScoreBoard(Baccarat_HistoryData historyData)
        {
            ResetScore();
            historyList.Add(historyData);
            viewHistoryList.Add(historyData);
            // Uses >= where InsertScoreBoard uses >, so a list reaching exactly 102 is trimmed
            // here by 102 - 102 + 12 = 12 entries, leaving 90. With one append per call, the view
            // list stays between 90 and 101 entries after this method.
            if (viewHistoryList.Count >= 83 + 19)
            {
                viewHistoryList.RemoveRange(0, viewHistoryList.Count - 83 - 19 + 12);
            }

            // The same reset and regroup sequence as in InsertScoreBoard follows; ResetScore has
            // already run at the top of this method.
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

            viewRoadSplit = new List<List<string>>();
            viewPlayerPairSplit = new List<List<bool>>();
            viewBankerPairSplit = new List<List<bool>>();

            for (int i = 0; i < historyList.Count; i++)
            {
                InsertRoad(historyList[i]);
            }

            for (int i = 0; i < viewHistoryList.Count; i++)
            {
                InsertViewRoad(viewHistoryList[i]);
            }

            CheckBigRoad();
            CheckSmallRoad();
            CheckBigEyes();
            CheckSmallEyes();
            CheckCCEyes();
            CheckHistory();
        }
        /// <summary>
        /// Returns true or false with equal chance. Random.Range with int arguments excludes its
        /// upper bound, so random is 0 or 1.
        /// </summary>
        private bool ReturnCondition()
        {
            bool returnBool = false;
            int random = UnityEngine.Random.Range(0, 2);

            if (random == 0)
            {
                returnBool = true;
            }
            else if (random == 1)
            {
                returnBool = false;
            }

            return returnBool;
        }
        /// <summary>
        /// Random digit as text, "1" through "9", because the int upper bound 10 is excluded.
        /// </summary>
        private string ReturnCardString()
        {
            return UnityEngine.Random.Range(1, 10).ToString();
        }
        /// <summary>
        /// Maps 0 to "P", 1 to "B" and every other value, negatives included, to "T".
        /// </summary>
        private string ReturnString(int i)
        {
            string returnString = "";
            if (i == 0)
            {
                returnString = "P";
            }
            else if (i == 1)
            {
                returnString = "B";
            }
            else
            {
                returnString = "T";
            }
            return returnString;
        }
        /// <summary>
        /// Picks one of the three result codes with equal chance, from the values 0, 1 and 2.
        /// </summary>
        private string ReturnString()
        {
            int random = UnityEngine.Random.Range(0, 3);

            string winType = "";

            if (random == 0)
            {
                winType = "P";
            }
            else if (random == 1)
            {
                winType = "B";
            }
            else
            {
                winType = "T";
            }

            return winType;
        }
        /// <summary>
        /// Files one result into the full-history columns and updates the counters and their
        /// labels. Inside this method, historyList names the single record passed in, not the field
        /// of the same name.
        /// </summary>
        private void InsertRoad(Baccarat_HistoryData historyList)
        {
            string winType = historyList.winType;
            string winAmt = historyList.winPoint.ToString();
            bool bankerPair = historyList.bankerPair;
            bool playerPair = historyList.playerPair;
            // The very first result opens the first column even when it is a tie. In that case the
            // eye column opened alongside it stays empty until the first later non-tie result
            // arrives.
            if (roadSplit.Count == 0)
            {
                List<string> road = new List<string>();
                List<string> eyeRoad = new List<string>();
                List<string> resultAmt = new List<string>();
                List<bool> playerPairR = new List<bool>();
                List<bool> bankerPairR = new List<bool>();

                road.Add(winType);
                if (winType != "T")
                {
                    eyeRoad.Add(winType);
                }
                resultAmt.Add(winAmt);
                bankerPairR.Add(bankerPair);
                playerPairR.Add(playerPair);

                roadSplit.Add(road);
                eyeRoadSplit.Add(eyeRoad);
                resultAmtSplit.Add(resultAmt);
                playerPairSplit.Add(playerPairR);
                bankerPairSplit.Add(bankerPairR);
            }
            else
            {
                // A result joins the last column if that column already holds its side, if the
                // result is a tie, or if the column so far holds only ties. For example, B, B, T,
                // P, P, B gives the columns [B, B, T], [P, P], [B], and a leading T, B gives one
                // column [T, B].
                int pairRCount = roadSplit.Count - 1;
                //檢查這列有沒有呈現相連的行數，不論和不和
                if (roadSplit[pairRCount].Contains(winType) || winType == "T" || roadSplit[pairRCount].All(x => x == "T"))
                {
                    roadSplit[pairRCount].Add(winType);
                    resultAmtSplit[pairRCount].Add(winAmt);
                    playerPairSplit[pairRCount].Add(playerPair);
                    bankerPairSplit[pairRCount].Add(bankerPair);
                    if (winType != "T")
                    {
                        // Ties never reach the else branch, so eyeRoadSplit gains a new column
                        // exactly when roadSplit does, and the two stay index-aligned.
                        int eyeRoadCount = eyeRoadSplit.Count - 1;
                        eyeRoadSplit[eyeRoadCount].Add(winType);
                    }
                }
                else
                {
                    // A change of side opens new parallel lists in all five groupings.
                    List<string> road = new List<string>();
                    List<string> eyeRoad = new List<string>();
                    List<string> resultAmt = new List<string>();
                    List<bool> playerPairR = new List<bool>();
                    List<bool> bankerPairR = new List<bool>();

                    road.Add(winType);
                    eyeRoad.Add(winType);
                    resultAmt.Add(winAmt);
                    bankerPairR.Add(bankerPair);
                    playerPairR.Add(playerPair);

                    roadSplit.Add(road);
                    eyeRoadSplit.Add(eyeRoad);
                    resultAmtSplit.Add(resultAmt);
                    playerPairSplit.Add(playerPairR);
                    bankerPairSplit.Add(bankerPairR);
                }
            }
            //結果數量統計
            if (winType == "B")
            {
                // Labels are rewritten on every increment, so during a rebuild they pass through
                // each intermediate total and end on the final one.
                bankerAmt++;
                bankerText.GetComponent<Text>().text = bankerAmt.ToString();
                bankerTopText.GetComponent<Text>().text = bankerAmt.ToString();
            }
            else if (winType == "P")
            {
                playerAmt++;
                playerText.GetComponent<Text>().text = playerAmt.ToString();
                playerTopText.GetComponent<Text>().text = playerAmt.ToString();
            }
            else
            {
                // Any winType other than "B" or "P" lands here and is counted as a tie.
                tieAmt++;
                tieText.GetComponent<Text>().text = tieAmt.ToString();
                tieTopText.GetComponent<Text>().text = tieAmt.ToString();
            }

            // Pair flags are counted independently of the winner, so one result can raise both
            // pair counters.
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
            // roundAmt counts every stored result, ties included.
            roundAmt++;
            roundText.GetComponent<Text>().text = roundAmt.ToString();
        }
        /// <summary>
        /// Applies the same column grouping as InsertRoad to the trimmed view list, but keeps no
        /// amounts, no tie-free copy and no counters.
        /// </summary>
        private void InsertViewRoad(Baccarat_HistoryData historyList)
        {
            string winType = historyList.winType;
            bool bankerPair = historyList.bankerPair;
            bool playerPair = historyList.playerPair;
            if (viewRoadSplit.Count == 0)
            {
                var viewRoad = new List<string>();
                var playerPairR = new List<bool>();
                var bankerPairR = new List<bool>();

                viewRoad.Add(winType);
                bankerPairR.Add(bankerPair);
                playerPairR.Add(playerPair);

                viewRoadSplit.Add(viewRoad);
                viewPlayerPairSplit.Add(playerPairR);
                viewBankerPairSplit.Add(bankerPairR);
            }
            else
            {
                int pairRCount = viewRoadSplit.Count - 1;
                //檢查這列有沒有呈現相連的行數，不論和不和
                if (viewRoadSplit[pairRCount].Contains(winType) || winType == "T" || viewRoadSplit[pairRCount].All(x => x == "T"))
                {
                    viewRoadSplit[pairRCount].Add(winType);
                    viewPlayerPairSplit[pairRCount].Add(playerPair);
                    viewBankerPairSplit[pairRCount].Add(bankerPair);
                }
                else
                {
                    List<string> viewRoad = new List<string>();
                    List<bool> playerPairR = new List<bool>();
                    List<bool> bankerPairR = new List<bool>();

                    viewRoad.Add(winType);
                    bankerPairR.Add(bankerPair);
                    playerPairR.Add(playerPair);

                    viewRoadSplit.Add(viewRoad);
                    viewPlayerPairSplit.Add(playerPairR);
                    viewBankerPairSplit.Add(bankerPairR);
                }
            }
        }

        /// <summary>
        /// Draws the full history as a grid of grid columns (id) and rows (y, 0 to 10), one cell
        /// per result, ties included. Each roadSplit column starts at grid column i, row 0, and
        /// cells move down one row per result until a test below sends them right. y always holds
        /// the next candidate row, one below the previous cell, so id++ together with y = y - 1
        /// means "same row as the previous cell, one grid column to the right".
        /// </summary>
        private void CheckBigRoad()
        {
            // These are shallow copies of the outer lists; the inner lists are still shared with
            // the fields.
            List<List<string>> roadSplitList = new List<List<string>>(roadSplit);
            List<List<string>> resultAmtSplitList = new List<List<string>>(resultAmtSplit);
            List<List<bool>> playerPairSplitList = new List<List<bool>>(playerPairSplit);
            List<List<bool>> bankerPairSplitList = new List<List<bool>>(bankerPairSplit);

            for (int i = 0; i < roadSplitList.Count; i++)
            {
                int id = i;
                int y = 0;
                for (int j = 0; j < roadSplitList[i].Count; j++)
                {
                    // Three tests decide whether to turn right: the cell below the candidate in
                    // this grid column holds the same side; the cell below it in the grid column
                    // to the left holds the same side; or the candidate is at or past the bottom
                    // row or already occupied.
                    if (y < 10 && bigRoadLockCondition[id, y + 1] && roadSplitList[i][j] == bigRoadString[id, y + 1])
                    {
                        id++;
                        y = y - 1;
                        // The clamp stops a turn made on row 0 from indexing row -1 in the lock
                        // grid.
                        if (y < 0)
                        {
                            y = 0;
                        }
                    }
                    else if (id != 0 && y < 10 && bigRoadLockCondition[id - 1, y + 1] && roadSplitList[i][j] == bigRoadString[id - 1, y + 1])
                    {
                        id++;
                        y = y - 1;
                        if (y < 0)
                        {
                            y = 0;
                        }
                    }
                    else if (y >= 10 || bigRoadLockCondition[id, y])
                    {
                        // y exceeds 10 only after a cell was placed on row 10 and y was
                        // incremented; the run then continues rightward along row 10. For example,
                        // the eleventh result of an unblocked run sits at (id, 10) and the twelfth
                        // at (id + 1, 10).
                        if (y > 10)
                        {
                            y = 10;
                            id++;
                        }
                        else if (y < 4 && bigRoadLockCondition[id, y + 1])
                        {
                            id++;
                            y = y - 1;
                            if (y < 0)
                            {
                                y = 0;
                            }
                        }
                        else if (bigRoadLockCondition[id, y])
                        {
                            id++;
                            y = y - 1;
                            if (y < 0)
                            {
                                y = 0;
                            }
                        }
                    }

                    GameObject topScoreObj = Instantiate(topScoreColumn).gameObject;
                    topScoreObj.SetActive(true);
                    topScoreObj.transform.SetParent(topScoreScrollViewContent.transform);
                    topScoreObj.transform.localScale = Vector3.one;
                    // Pixel position is x = -328 + 39 * id and y = 211 - 39 * y. For example, grid
                    // column 2, row 3 lands at (-250, 94).
                    topScoreObj.transform.localPosition = new Vector3(-328 + (topScoreX * id), 211 - (topScoreY * y));

                    // Ties mark their cell as occupied but leave bigRoadString null, so no later
                    // cell matches a tie as the same side.
                    if (roadSplitList[i][j] == "B")
                    {
                        bigRoadLockCondition[id, y] = true;
                        bigRoadString[id, y] = roadSplitList[i][j];
                        topScoreObj.GetComponent<Image>().sprite = topBankerSprite;
                        topScoreObj.transform.Find("TopAmt").GetComponent<Text>().color = topScoreColor[0];
                    }
                    else if (roadSplitList[i][j] == "P")
                    {
                        bigRoadLockCondition[id, y] = true;
                        bigRoadString[id, y] = roadSplitList[i][j];
                        topScoreObj.GetComponent<Image>().sprite = topPlayerSprite;
                        topScoreObj.transform.Find("TopAmt").GetComponent<Text>().color = topScoreColor[1];
                    }
                    else
                    {
                        bigRoadLockCondition[id, y] = true;
                        topScoreObj.GetComponent<Image>().sprite = topTieSprite;
                        topScoreObj.transform.Find("TopAmt").GetComponent<Text>().color = topScoreColor[2];
                    }
                    // The amount text comes from resultAmtSplit at the same [i][j], which
                    // InsertRoad filled from winPoint.
                    topScoreObj.transform.Find("TopAmt").GetComponent<Text>().text = resultAmtSplitList[i][j];

                    // Both pair markers are switched on or off explicitly, so each copied prefab
                    // shows only its own flags.
                    if (playerPairSplitList[i][j])
                    {
                        topScoreObj.transform.Find("PPSymbol").gameObject.SetActive(true);
                    }
                    else
                    {
                        topScoreObj.transform.Find("PPSymbol").gameObject.SetActive(false);
                    }

                    if (bankerPairSplitList[i][j])
                    {
                        topScoreObj.transform.Find("BPSymbol").gameObject.SetActive(true);
                    }
                    else
                    {
                        topScoreObj.transform.Find("BPSymbol").gameObject.SetActive(false);
                    }

                    y++;
                }
                // Checked after each roadSplit column. Once id passes 16, the content slides left
                // 39 pixels per extra grid column, and only ever further left. For example, id 20
                // gives x = -(20 - 16) * 39 = -156.
                if (id > 16)
                {
                    int x1 = 0 - ((id - 16) * topScoreX);
                    if (topScoreScrollViewContent.transform.localPosition.x >= x1)
                    {
                        topScoreScrollViewContent.transform.localPosition = new Vector3(x1, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the full history in plain result order into the bottom-left grid. Results fill
        /// rows 0 to 5 from the top, then wrap to the next grid column, with no grouping by side.
        /// For example, the fourteenth result (index 13) lands at x = 2, y = 1.
        /// </summary>
        private void CheckSmallRoad()
        {
            int x = 0;
            int y = 0;
            List<string> roadSplitList = new List<string>();
            List<bool> playerPairSplitList = new List<bool>();
            List<bool> bankerPairSplitList = new List<bool>();

            // Flattening the columns restores the original result order, because InsertRoad only
            // ever appends to the last column or opens a new one.
            List<List<string>> roadSplitListC = new List<List<string>>(roadSplit);
            List<List<bool>> playerPairSplitListC = new List<List<bool>>(playerPairSplit);
            List<List<bool>> bankerPairSplitListC = new List<List<bool>>(bankerPairSplit);
            for (int i = 0; i < roadSplitListC.Count; i++)
            {
                for (int j = 0; j < roadSplitListC[i].Count; j++)
                {
                    roadSplitList.Add(roadSplitListC[i][j]);
                    playerPairSplitList.Add(playerPairSplitListC[i][j]);
                    bankerPairSplitList.Add(bankerPairSplitListC[i][j]);
                }
            }
            for (int i = 0; i < roadSplitList.Count; i++)
            {
                // The wrap happens before placement, so y is always 0 to 5 when a cell is drawn.
                if (y > 5)
                {
                    y = 0;
                    x++;
                }

                // Pixel position is x = -328 + 39 * x and y = 115 - 39 * y, using the big-road
                // spacing.
                GameObject topScoreObj = Instantiate(bottomLeftScoreColumn).gameObject;
                topScoreObj.SetActive(true);
                topScoreObj.transform.SetParent(bottomLeftScoreScrollViewContent.transform);
                topScoreObj.transform.localScale = Vector3.one;
                topScoreObj.transform.localPosition = new Vector3(-328 + (topScoreX * x), 115 - (topScoreY * y));
                topScoreObj.SetActive(true);

                // Only the matching label child is switched on here; the other two keep whatever
                // state the prefab has.
                if (roadSplitList[i] == "B")
                {
                    topScoreObj.GetComponent<Image>().sprite = bottomLeftBankerSprite;
                    topScoreObj.transform.Find("BankerWinText").gameObject.SetActive(true);
                }
                else if (roadSplitList[i] == "P")
                {
                    topScoreObj.GetComponent<Image>().sprite = bottomLeftPlayerSprite;
                    topScoreObj.transform.Find("PlayerWinText").gameObject.SetActive(true);
                }
                else
                {
                    topScoreObj.GetComponent<Image>().sprite = bottomLeftTieSprite;
                    topScoreObj.transform.Find("TieText").gameObject.SetActive(true);
                }

                if (playerPairSplitList[i])
                {
                    topScoreObj.transform.Find("PPSymbol").gameObject.SetActive(true);
                }
                else
                {
                    topScoreObj.transform.Find("PPSymbol").gameObject.SetActive(false);
                }

                if (bankerPairSplitList[i])
                {
                    topScoreObj.transform.Find("BPSymbol").gameObject.SetActive(true);
                }
                else
                {
                    topScoreObj.transform.Find("BPSymbol").gameObject.SetActive(false);
                }

                y++;
                // The scroll check runs per cell here (per column in CheckBigRoad), with the same
                // 39-pixel step once x passes 16.
                if (x > 16)
                {
                    int x1 = 0 - ((x - 16) * topScoreX);
                    if (bottomLeftScoreScrollViewContent.transform.localPosition.x >= x1)
                    {
                        bottomLeftScoreScrollViewContent.transform.localPosition = new Vector3(x1, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Derives one true/false mark per non-tie result from the column lengths in eyeRoadSplit,
        /// comparing each column with the one just before it, then lays the marks out in their own
        /// grid. Marks start at column 1, row 1, or at the top of column 2, so the first column and
        /// the head of the second produce nothing. True marks use topBankerSprite and false marks
        /// use topPlayerSprite.
        /// </summary>
        private void CheckBigEyes()
        {
            bigEyesCondition = new List<bool>();
            List<List<string>> eyeRoadSplitList = new List<List<string>>(eyeRoadSplit);
            // Example: eye columns of lengths 2, 2 and 1 give two marks. (1, 1) is true because
            // column 0 has a row 1, and (2, 0) is true because columns 1 and 0 both have two
            // entries.
            for (int i = 0; i < eyeRoadSplitList.Count; i++)
            {
                for (int j = 0; j < eyeRoadSplitList[i].Count; j++)
                {
                    // Entry condition: column 1 from row 1 onward, or any row from column 2
                    // onward.
                    if ((i > 0 && j > 0) || i > 1)
                    {
                        // At (1, 1) the mark is true when column 0 reached row 1, that is, has at
                        // least two entries.
                        if (i == 1 && j == 1)
                        {
                            if (eyeRoadSplitList[i - 1].Count - 1 < j)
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
                            // At the top of a new column, the mark is true when the two previous
                            // columns have equal length. For example, lengths 3 and 3 give true,
                            // while 3 and 1 give false.
                            if (eyeRoadSplitList[i - 1].Count == eyeRoadSplitList[i - 2].Count)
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
                            // At row 1 from column 2 onward, the mark is true when column i - 1
                            // also has a row 1.
                            if (eyeRoadSplitList[i - 1].Count - 1 >= j)
                            {
                                bigEyesCondition.Add(true);
                            }
                            else if (eyeRoadSplitList[i - 1].Count - 1 < j)
                            {
                                bigEyesCondition.Add(false);
                            }

                        }
                        else if (eyeRoadSplitList[i - 1].Count - 1 >= j && i > 0)
                        {
                            // Deeper rows are true while column i - 1 is at least as tall as this
                            // row.
                            bigEyesCondition.Add(true);
                        }
                        else if (eyeRoadSplitList[i - 1].Count - 1 < j && i > 0)
                        {
                            // Just past the bottom of column i - 1 the mark is false, and any row
                            // further down is true again. For example, with a previous column of 2
                            // entries, row 2 gives false and rows 3, 4 and so on give true.
                            if (eyeRoadSplitList[i - 1].Count == j)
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
            // Lays out the marks much as CheckBigRoad lays out results, but with vertical
            // positions 0 to 5: equal consecutive marks extend the current run downward, and a
            // change starts a new run at the top. The cursor fields are not local, so this loop
            // relies on ResetScore having set them back to row 0, column -1.
            for (int i = 0; i < bigEyesCondition.Count; i++)
            {
                if (i > 0)
                {
                    if (bigEyesCondition[i] != bigEyesCondition[i - 1])
                    {
                        // A new run starts one grid column right of where the previous run
                        // started, found by undoing its bigEyesListAmt sideways moves. For
                        // example, a run that began at row 3 and was pushed right twice ends at
                        // row 5, so the next run starts at 5 + 1 - 2 = 4.
                        bigEyesRow = bigEyesRow + 1;
                        bigEyesRow = bigEyesRow - bigEyesListAmt;
                        bigEyesListAmt = 0;
                        bigEyesColumn = 0;
                    }
                    else
                    {
                        // For the same mark, the cursor steps down and then applies big-road-style
                        // turn-right tests. Every sideways move is counted in bigEyesListAmt, so
                        // the next run can find its start.
                        bigEyesColumn++;
                        if (bigEyesColumn < 5 && bigEyesLockCondition[bigEyesRow, bigEyesColumn + 1] && bigEyesCondition[i] == bigEyesBoolean[bigEyesRow, bigEyesColumn + 1])
                        {
                            bigEyesRow = bigEyesRow + 1;
                            bigEyesListAmt = bigEyesListAmt + 1;
                            bigEyesColumn = bigEyesColumn - 1;
                            if (bigEyesColumn < 0)
                            {
                                bigEyesColumn = 0;
                            }
                        }
                        else if (bigEyesRow != 0 && bigEyesColumn < 5 && bigEyesLockCondition[bigEyesRow - 1, bigEyesColumn + 1] && bigEyesCondition[i] == bigEyesBoolean[bigEyesRow - 1, bigEyesColumn + 1])
                        {
                            bigEyesRow = bigEyesRow + 1;
                            bigEyesListAmt = bigEyesListAmt + 1;
                            bigEyesColumn = bigEyesColumn - 1;
                            if (bigEyesColumn < 0)
                            {
                                bigEyesColumn = 0;
                            }
                        }
                        else if (bigEyesColumn >= 5 || bigEyesLockCondition[bigEyesRow, bigEyesColumn])
                        {
                            // bigEyesColumn exceeds 5 only after a mark was placed on the bottom
                            // position; the run then continues right along position 5.
                            if (bigEyesColumn > 5)
                            {
                                bigEyesColumn = 5;
                                bigEyesRow = bigEyesRow + 1;
                                bigEyesListAmt = bigEyesListAmt + 1;
                            }
                            else if (bigEyesColumn < 4 && bigEyesLockCondition[bigEyesRow, bigEyesColumn + 1])
                            {
                                bigEyesRow = bigEyesRow + 1;
                                bigEyesListAmt = bigEyesListAmt + 1;
                                bigEyesColumn = bigEyesColumn - 1;
                                if (bigEyesColumn < 0)
                                {
                                    bigEyesColumn = 0;
                                }
                            }
                            else if (bigEyesLockCondition[bigEyesRow, bigEyesColumn])
                            {
                                bigEyesRow = bigEyesRow + 1;
                                bigEyesListAmt = bigEyesListAmt + 1;
                                bigEyesColumn = bigEyesColumn - 1;
                                if (bigEyesColumn < 0)
                                {
                                    bigEyesColumn = 0;
                                }
                            }
                        }
                        // Second check after the turn tests: if the cell chosen so far is already
                        // occupied, the cursor shifts one step right and one position up.
                        if (bigEyesColumn > 5)
                        {
                            bigEyesRow = bigEyesRow + 1;
                            bigEyesColumn = 5;
                            bigEyesListAmt = bigEyesListAmt + 1;
                        }
                        else if (bigEyesLockCondition[bigEyesRow, bigEyesColumn])
                        {
                            bigEyesRow = bigEyesRow + 1;
                            bigEyesColumn = bigEyesColumn - 1;
                            bigEyesListAmt = bigEyesListAmt + 1;
                        }
                    }
                }
                else
                {
                    // For the first mark, -1 becomes 0, so it lands at row 0, column 0.
                    bigEyesColumn++;
                }

                GameObject bottomScoreObj = Instantiate(bottomRightTopScoreColumn).gameObject;
                bottomScoreObj.SetActive(true);
                bottomScoreObj.transform.SetParent(bottomRightTopScoreScrollViewContent.transform);
                bottomScoreObj.transform.localScale = Vector3.one;
                // Pixel position is x = -330 + 13 * bigEyesRow and y = 36 - 13 * bigEyesColumn.
                // For example, row 4, column 2 gives (-278, 10).
                bottomScoreObj.transform.localPosition = new Vector3(-330 + (bottomScoreX * (bigEyesRow)), 36 - (bottomScoreY * (bigEyesColumn)));
                bottomScoreObj.SetActive(true);
                // Recording the cell and its mark lets later marks with the same value detect it
                // in the turn tests.
                bigEyesLockCondition[bigEyesRow, bigEyesColumn] = true;
                bigEyesBoolean[bigEyesRow, bigEyesColumn] = bigEyesCondition[i];
                if (bigEyesCondition[i])
                {
                    bottomScoreObj.GetComponent<Image>().sprite = topBankerSprite;
                }
                else
                {
                    bottomScoreObj.GetComponent<Image>().sprite = topPlayerSprite;
                }
                // Scrolls once the horizontal index passes 50, by 13 pixels per extra step and
                // only leftward. For example, row 60 gives x = -130.
                if (bigEyesRow > 50)
                {
                    int x1 = 0 - ((bigEyesRow - 50) * bottomScoreX);
                    if (bottomRightTopScoreScrollViewContent.transform.localPosition.x >= x1)
                    {
                        bottomRightTopScoreScrollViewContent.transform.localPosition = new Vector3(x1, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same derivation and layout as CheckBigEyes, except that each column is compared
        /// with the one two places back. Marks therefore begin at column 2, row 1, or at the top of
        /// column 3. Its cursors and grids are separate fields, and true/false marks use the
        /// bottom-left banker and player sprites.
        /// </summary>
        private void CheckSmallEyes()
        {
            smallEyesCondition = new List<bool>();
            List<List<string>> eyeRoadSplitList = new List<List<string>>(eyeRoadSplit);
            for (int i = 0; i < eyeRoadSplitList.Count; i++)
            {
                for (int j = 0; j < eyeRoadSplitList[i].Count; j++)
                {
                    // Entry condition: column 2 from row 1 onward, or any row from column 3
                    // onward.
                    if ((i > 1 && j > 0) || i > 2)
                    {
                        if (i == 2 && j == 1)
                        {
                            // At (2, 1) the mark is true when column 0 has at least two entries.
                            if (eyeRoadSplitList[i - 2].Count - 1 < j)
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
                            // At the top of column i, the mark compares columns i - 1 and i - 3.
                            // For example, column 3 gets true when columns 2 and 0 have the same
                            // length.
                            if (eyeRoadSplitList[i - 1].Count == eyeRoadSplitList[i - 3].Count)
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
                            if (eyeRoadSplitList[i - 2].Count - 1 >= j)
                            {
                                smallEyesCondition.Add(true);
                            }
                            else if (eyeRoadSplitList[i - 2].Count - 1 < j)
                            {
                                smallEyesCondition.Add(false);
                            }

                        }
                        else if (eyeRoadSplitList[i - 2].Count - 1 >= j && i > 1)
                        {
                            smallEyesCondition.Add(true);
                        }
                        else if (eyeRoadSplitList[i - 2].Count - 1 < j && i > 1)
                        {
                            // Just past the bottom of column i - 2 the mark is false; rows further
                            // down give true again.
                            if (eyeRoadSplitList[i - 2].Count == j)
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
            // Placement follows the CheckBigEyes rules, using the small-eye cursor fields and
            // grids.
            for (int i = 0; i < smallEyesCondition.Count; i++)
            {
                if (i > 0)
                {
                    if (smallEyesCondition[i] != smallEyesCondition[i - 1])
                    {
                        smallEyesRow = smallEyesRow + 1;
                        smallEyesRow = smallEyesRow - smallEyesListAmt;
                        smallEyesListAmt = 0;
                        smallEyesColumn = 0;
                    }
                    else
                    {
                        smallEyesColumn++;
                        if (smallEyesColumn < 5 && smallEyesLockCondition[smallEyesRow, smallEyesColumn + 1] && smallEyesCondition[i] == smallEyesBoolean[smallEyesRow, smallEyesColumn + 1])
                        {
                            smallEyesRow = smallEyesRow + 1;
                            smallEyesListAmt = smallEyesListAmt + 1;
                            smallEyesColumn = smallEyesColumn - 1;
                            if (smallEyesColumn < 0)
                            {
                                smallEyesColumn = 0;
                            }
                        }
                        else if (smallEyesRow != 0 && smallEyesColumn < 5 && smallEyesLockCondition[smallEyesRow - 1, smallEyesColumn + 1] && smallEyesCondition[i] == smallEyesBoolean[smallEyesRow - 1, smallEyesColumn + 1])
                        {
                            smallEyesRow = smallEyesRow + 1;
                            smallEyesListAmt = smallEyesListAmt + 1;
                            smallEyesColumn = smallEyesColumn - 1;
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
                                smallEyesRow = smallEyesRow + 1;
                                smallEyesListAmt = smallEyesListAmt + 1;
                            }
                            else if (smallEyesColumn < 4 && smallEyesLockCondition[smallEyesRow, smallEyesColumn + 1])
                            {
                                smallEyesRow = smallEyesRow + 1;
                                smallEyesListAmt = smallEyesListAmt + 1;
                                smallEyesColumn = smallEyesColumn - 1;
                                if (smallEyesColumn < 0)
                                {
                                    smallEyesColumn = 0;
                                }
                            }
                            else if (smallEyesLockCondition[smallEyesRow, smallEyesColumn])
                            {
                                smallEyesRow = smallEyesRow + 1;
                                smallEyesListAmt = smallEyesListAmt + 1;
                                smallEyesColumn = smallEyesColumn - 1;
                                if (smallEyesColumn < 0)
                                {
                                    smallEyesColumn = 0;
                                }
                            }
                        }
                        if (smallEyesColumn > 5)
                        {
                            smallEyesRow = smallEyesRow + 1;
                            smallEyesColumn = 5;
                            smallEyesListAmt = smallEyesListAmt + 1;
                        }
                        else if (smallEyesLockCondition[smallEyesRow, smallEyesColumn])
                        {
                            smallEyesRow = smallEyesRow + 1;
                            smallEyesColumn = smallEyesColumn - 1;
                            smallEyesListAmt = smallEyesListAmt + 1;
                        }
                    }
                }
                else
                {
                    smallEyesColumn++;
                }

                GameObject bottomScoreObj = Instantiate(bottomRightMediumScoreColumn).gameObject;
                bottomScoreObj.SetActive(true);
                bottomScoreObj.transform.SetParent(bottomRightMediumScoreScrollViewContent.transform);
                bottomScoreObj.transform.localScale = Vector3.one;
                // Same pixel formula as the big eye grid, using the small-eye cursor.
                bottomScoreObj.transform.localPosition = new Vector3(-330 + (bottomScoreX * (smallEyesRow)), 36 - (bottomScoreY * (smallEyesColumn)));
                bottomScoreObj.SetActive(true);
                smallEyesLockCondition[smallEyesRow, smallEyesColumn] = true;
                smallEyesBoolean[smallEyesRow, smallEyesColumn] = smallEyesCondition[i];
                if (smallEyesCondition[i])
                {
                    bottomScoreObj.GetComponent<Image>().sprite = bottomLeftBankerSprite;
                }
                else
                {
                    bottomScoreObj.GetComponent<Image>().sprite = bottomLeftPlayerSprite;
                }
                if (smallEyesRow > 50)
                {
                    int x1 = 0 - ((smallEyesRow - 50) * bottomScoreX);
                    if (bottomRightMediumScoreScrollViewContent.transform.localPosition.x >= x1)
                    {
                        bottomRightMediumScoreScrollViewContent.transform.localPosition = new Vector3(x1, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same derivation and layout again with a gap of three columns. Marks begin at
        /// column 3, row 1, or at the top of column 4. True and false marks use the two
        /// bottom-right sprites.
        /// </summary>
        private void CheckCCEyes()
        {
            ccEyesCondition = new List<bool>();
            List<List<string>> eyeRoadSplitList = new List<List<string>>(eyeRoadSplit);
            for (int i = 0; i < eyeRoadSplitList.Count; i++)
            {
                for (int j = 0; j < eyeRoadSplitList[i].Count; j++)
                {
                    // Entry condition: column 3 from row 1 onward, or any row from column 4
                    // onward.
                    if ((i > 2 && j > 0) || i > 3)
                    {
                        if (i == 3 && j == 1)
                        {
                            // At (3, 1) the mark is true when column 0 has at least two entries.
                            if (eyeRoadSplitList[i - 3].Count - 1 < j)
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
                            // At the top of column i, the mark compares columns i - 1 and i - 4.
                            // For example, column 4 gets true when columns 3 and 0 have the same
                            // length.
                            if (eyeRoadSplitList[i - 1].Count == eyeRoadSplitList[i - 4].Count)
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
                            if (eyeRoadSplitList[i - 3].Count - 1 >= j)
                            {
                                ccEyesCondition.Add(true);
                            }
                            else if (eyeRoadSplitList[i - 3].Count - 1 < j)
                            {
                                ccEyesCondition.Add(false);
                            }

                        }
                        else if (eyeRoadSplitList[i - 3].Count - 1 >= j && i > 2)
                        {
                            ccEyesCondition.Add(true);
                        }
                        else if (eyeRoadSplitList[i - 3].Count - 1 < j && i > 2)
                        {
                            // Just past the bottom of column i - 3 the mark is false; rows further
                            // down give true.
                            if (eyeRoadSplitList[i - 3].Count == j)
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
            // Placement uses the same run and turn rules as CheckBigEyes, with its own cursor
            // fields and grids.
            for (int i = 0; i < ccEyesCondition.Count; i++)
            {
                if (i > 0)
                {
                    if (ccEyesCondition[i] != ccEyesCondition[i - 1])
                    {
                        ccEyesRow = ccEyesRow + 1;
                        ccEyesRow = ccEyesRow - ccEyesListAmt;
                        ccEyesListAmt = 0;
                        ccEyesColumn = 0;
                    }
                    else
                    {
                        ccEyesColumn++;
                        if (ccEyesColumn < 5 && ccEyesLockCondition[ccEyesRow, ccEyesColumn + 1] && ccEyesCondition[i] == ccEyesBoolean[ccEyesRow, ccEyesColumn + 1])
                        {
                            ccEyesRow = ccEyesRow + 1;
                            ccEyesListAmt = ccEyesListAmt + 1;
                            ccEyesColumn = ccEyesColumn - 1;
                            if (ccEyesColumn < 0)
                            {
                                ccEyesColumn = 0;
                            }
                        }
                        else if (ccEyesRow != 0 && ccEyesColumn < 5 && ccEyesLockCondition[ccEyesRow - 1, ccEyesColumn + 1] && ccEyesCondition[i] == ccEyesBoolean[ccEyesRow - 1, ccEyesColumn + 1])
                        {
                            ccEyesRow = ccEyesRow + 1;
                            ccEyesListAmt = ccEyesListAmt + 1;
                            ccEyesColumn = ccEyesColumn - 1;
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
                                ccEyesRow = ccEyesRow + 1;
                                ccEyesListAmt = ccEyesListAmt + 1;
                            }
                            else if (ccEyesColumn < 4 && ccEyesLockCondition[ccEyesRow, ccEyesColumn + 1])
                            {
                                ccEyesRow = ccEyesRow + 1;
                                ccEyesListAmt = ccEyesListAmt + 1;
                                ccEyesColumn = ccEyesColumn - 1;
                                if (ccEyesColumn < 0)
                                {
                                    ccEyesColumn = 0;
                                }
                            }
                            else if (ccEyesLockCondition[ccEyesRow, ccEyesColumn])
                            {
                                ccEyesRow = ccEyesRow + 1;
                                ccEyesListAmt = ccEyesListAmt + 1;
                                ccEyesColumn = ccEyesColumn - 1;
                                if (ccEyesColumn < 0)
                                {
                                    ccEyesColumn = 0;
                                }
                            }
                        }
                        if (ccEyesColumn > 5)
                        {
                            ccEyesRow = ccEyesRow + 1;
                            ccEyesColumn = 5;
                            ccEyesListAmt = ccEyesListAmt + 1;
                        }
                        else if (ccEyesLockCondition[ccEyesRow, ccEyesColumn])
                        {
                            ccEyesRow = ccEyesRow + 1;
                            ccEyesColumn = ccEyesColumn - 1;
                            ccEyesListAmt = ccEyesListAmt + 1;
                        }
                    }
                }
                else
                {
                    ccEyesColumn++;
                }

                GameObject bottomScoreObj = Instantiate(bottomRightBottomScoreColumn).gameObject;
                bottomScoreObj.SetActive(true);
                bottomScoreObj.transform.SetParent(bottomRightBottomScoreScrollViewContent.transform);
                bottomScoreObj.transform.localScale = Vector3.one;
                // Same pixel formula as the other eye grids, using the cc cursor.
                bottomScoreObj.transform.localPosition = new Vector3(-330 + (bottomScoreX * (ccEyesRow)), 36 - (bottomScoreY * (ccEyesColumn)));
                bottomScoreObj.SetActive(true);
                ccEyesLockCondition[ccEyesRow, ccEyesColumn] = true;
                ccEyesBoolean[ccEyesRow, ccEyesColumn] = ccEyesCondition[i];
                if (ccEyesCondition[i])
                {
                    bottomScoreObj.GetComponent<Image>().sprite = bottomRightBottomTrueSprite;
                }
                else
                {
                    bottomScoreObj.GetComponent<Image>().sprite = bottomRightBottomFalseSprite;
                }
                // The scroll rule matches the other eye grids: past horizontal index 50, 13 pixels
                // per step, leftward only.
                if (ccEyesRow > 50)
                {
                    int x1 = 0 - ((ccEyesRow - 50) * bottomScoreX);
                    if (bottomRightBottomScoreScrollViewContent.transform.localPosition.x >= x1)
                    {
                        bottomRightBottomScoreScrollViewContent.transform.localPosition = new Vector3(x1, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Fills the fixed history cells from the trimmed view list in insertion order, so cell i
        /// shows result i with its sprite and pair markers. Results beyond the number of cells are
        /// not shown. Cells past the last result keep the hidden state set by ResetScore.
        /// </summary>
        private void CheckHistory()
        {
            List<string> viewRoad = new List<string>();
            List<List<string>> viewRoadSplitList = new List<List<string>>(viewRoadSplit);
            List<bool> playerPairR = new List<bool>();
            List<List<bool>> playerPairRList = new List<List<bool>>(viewPlayerPairSplit);
            List<bool> bankerPairR = new List<bool>();
            List<List<bool>> bankerPairRList = new List<List<bool>>(viewBankerPairSplit);
            // Flattening viewRoadSplit gives back the order of viewHistoryList, because
            // InsertViewRoad only appends to the last column or opens a new one.
            for (int i = 0; i < viewRoadSplitList.Count; i++)
            {
                for (int j = 0; j < viewRoadSplitList[i].Count; j++)
                {
                    viewRoad.Add(viewRoadSplitList[i][j]);
                    playerPairR.Add(playerPairRList[i][j]);
                    bankerPairR.Add(bankerPairRList[i][j]);
                }
            }
            for (int i = 0; i < historyColumn.Length; i++)
            {
                // The bounds test skips cells beyond the result count. A null winType also leaves
                // its cell hidden.
                if (i < viewRoad.Count && viewRoad[i] != null)
                {
                    historyColumn[i].SetActive(true);
                    // Sprite index 0 is banker, 1 is player and 2 covers ties and any other code.
                    if (viewRoad[i] == "B")
                    {
                        historyColumn[i].GetComponent<Image>().sprite = historySprite[0];
                    }
                    else if (viewRoad[i] == "P")
                    {
                        historyColumn[i].GetComponent<Image>().sprite = historySprite[1];
                    }
                    else
                    {
                        historyColumn[i].GetComponent<Image>().sprite = historySprite[2];
                    }
                    // Both pair markers under PairContent are set explicitly, so a cell reused
                    // across rebuilds never keeps an earlier result's flags.
                    if (playerPairR[i])
                    {
                        historyColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(true);
                    }
                    else
                    {
                        historyColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(false);
                    }
                    if (bankerPairR[i])
                    {
                        historyColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(true);
                    }
                    else
                    {
                        historyColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
