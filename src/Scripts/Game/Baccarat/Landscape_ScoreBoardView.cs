/*
 * Turns a list of baccarat round results into five on-screen score roads: a pearl road, a big road
 * and three derived eye roads, plus banker, player and tie counters. Each public entry point
 * replays the whole stored history through InsertRoad and InsertViewRoad, which group consecutive
 * results into column lists. It then runs CheckBigRoad, CheckBigEyes, CheckSmallEyes, CheckCCEyes
 * and CheckPearlRoad to lay those lists out on fixed six-row grids and switch the matching UI
 * cells on. The grids are shared [column, row] lock arrays that the Check methods only ever set,
 * so ResetScore must clear them before every replay. The newest cell of each road is pulsed with a
 * LeanTween alpha animation.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    /// <summary>
    /// Inspector-wired view of the score board. Each cell array must hold at least as many objects
    /// as its road reads: 90 for the big road, 36 for each eye road, and one pearl cell per result
    /// to be shown. The Check methods index these arrays directly and do not check their lengths.
    /// </summary>
    public class Landscape_ScoreBoardView : MonoBehaviour
    {
        // Mini Score Board
        [Header("Mini Score Board")]
        [SerializeField]
        private GameObject playerTopText;
        /// <summary>
        /// Like the player and tie texts, this object is read through GetComponent&lt;Text&gt;(),
        /// so it needs a legacy UI Text component. InsertRoad rewrites its value with the banker
        /// win count each time it replays a round.
        /// </summary>
        [SerializeField]
        private GameObject bankerTopText;
        [SerializeField]
        private GameObject tieTopText;
        [SerializeField]
        private GameObject[] pearlColumn;
        /// <summary>
        /// Read at index 0 for a banker win, 1 for a player win and 2 for any other result; the big
        /// road sprites follow the same order.
        /// </summary>
        [SerializeField]
        private Sprite[] pearlSprite;
        /// <summary>
        /// The 90 cells form a window of 15 grid columns of 6 rows. Cell i shows grid key
        /// firstColumn * 6 + i, so the array runs column by column, top to bottom.
        /// </summary>
        [SerializeField]
        private GameObject[] bigRoadColumn;
        [SerializeField]
        private Sprite[] bigRoadSprite;
        /// <summary>
        /// Like the big eyes and CC eyes arrays, 36 cells cover a six-column window of a derived
        /// grid. Sprite 0 is shown for a true comparison and sprite 1 for a false one.
        /// </summary>
        [SerializeField]
        private GameObject[] smallEyesColumn;
        [SerializeField]
        private Sprite[] smallEyesSprite;
        [SerializeField]
        private GameObject[] bigEyesColumn;
        [SerializeField]
        private Sprite[] bigEyesSprite;
        [SerializeField]
        private GameObject[] ccEyesColumn;
        [SerializeField]
        private Sprite[] ccEyesSprite;

        // The distance between the Score and the boundary that needs be calculated
        private int topScoreX = 39;
        private int topScoreY = 39;
        private int bottomScoreX = 13;
        private float bottomScoreY = 13;

        /// <summary> 
        /// As (Point Win or Los) is an enumerate array of <br></br>
        /// Split by array And End to begin sorting
        /// </summary>
        /// <returns>10,20,30,40,L,15,10,W</returns>
        private List<List<string>> roadSplit = new List<List<string>>();
        /// <summary>
        /// Parallel to roadSplit element for element, it holds each round's winPoint as text.
        /// </summary>
        private List<List<string>> resultAmtSplit = new List<List<string>>();
        /// <summary>
        /// These pair flags have the same shape as roadSplit, so CheckBigRoad can read the flag for
        /// the result at [column][index] directly.
        /// </summary>
        private List<List<bool>> playerPairSplit = new List<List<bool>>();
        private List<List<bool>> bankerPairSplit = new List<List<bool>>();

        // The road of eyes
        private List<List<string>> eyeRoadSplit = new List<List<string>>();
        /// <summary>
        /// Column grouping of the trimmed viewHistoryList, with its pair flags in the next two
        /// lists. Only CheckPearlRoad reads these.
        /// </summary>
        private List<List<string>> viewRoadSplit = new List<List<string>>();
        private List<List<bool>> viewPlayerPairSplit = new List<List<bool>>();
        private List<List<bool>> viewBankerPairSplit = new List<List<bool>>();

        // Lock the condition of big road
        private bool[,] bigRoadLockCondition = new bool[5000, 6];
        private string[,] bigRoadString = new string[5000, 6];
        // Lock the condition of big Eyes
        private bool[,] bigEyesLockCondition = new bool[5000, 6];
        private bool[,] bigEyesBoolean = new bool[5000, 6];
        // Lock the condition of Small Eyes
        private bool[,] smallEyesLockCondition = new bool[5000, 6];
        private bool[,] smallEyesBoolean = new bool[5000, 6];
        // Lock the condition of CC Eyes
        private bool[,] ccEyesLockCondition = new bool[5000, 6];
        private bool[,] ccEyesBoolean = new bool[5000, 6];

        // Round Amt init
        private int roundAmt;
        private int bankerAmt;
        private int playerAmt;
        private int tieAmt;
        private int bankerPairAmt;
        private int playerPairAmt;
        /// <summary>
        /// The full history that is replayed on each update. InsertScoreBoard replaces it with a
        /// copy of the payload list, and InsertSingleScoreBoard appends one round to it.
        /// </summary>
        public List<Baccarat_HistoryData> historyList = new List<Baccarat_HistoryData>();
        /// <summary>
        /// A shorter copy used for the pearl road. Once it reaches 90 entries it is cut back to the
        /// latest 78.
        /// </summary>
        private List<Baccarat_HistoryData> viewHistoryList = new List<Baccarat_HistoryData>();

        /// <summary>
        /// Grid key of the last eye cell that was animated, one per eye road; -1 means none yet. A
        /// redraw that adds no new cell leaves the pulse alone. Neither reset method changes these
        /// values.
        /// </summary>
        private int bigEyesLastValue = -1;
        private int smallEyesLastValue = -1;
        private int ccEyesLastValue = -1;

        /// <summary>
        /// Reset Score Board <br></br>
        /// Connect API After execution
        /// </summary>
        private void ResetScore()
        {
            // Hides every cell of all five roads; the Check methods reactivate only the cells that
            // hold a result. History lists, split lists and top texts are left untouched, so
            // callers clear or rebuild those themselves.
            foreach (GameObject gameObject in pearlColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in bigRoadColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in smallEyesColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in bigEyesColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in ccEyesColumn)
            {
                gameObject.SetActive(false);
            }
            // Fresh occupancy grids are needed before each replay because placement only sets
            // cells. Locks left from the previous pass would push the new placements sideways. The
            // eye value grids are not replaced here, which has no effect because they are only
            // read where a lock is set.
            bigRoadLockCondition = new bool[200, 6];
            bigRoadString = new string[200, 6];
            bigEyesLockCondition = new bool[200, 6];
            smallEyesLockCondition = new bool[200, 6];
            ccEyesLockCondition = new bool[200, 6];
            roundAmt = 0;
            bankerAmt = 0;
            playerAmt = 0;
            tieAmt = 0;
            bankerPairAmt = 0;
            playerPairAmt = 0;
        }

        /// <summary>
        /// Score Board Restart
        /// </summary>
        public void ResetScoreBoard()
        {
            // Clears to an empty board. It does what ResetScore does, drops both history lists and
            // writes 0 to the three top texts. The split lists keep their contents until the next
            // InsertScoreBoard or InsertSingleScoreBoard rebuilds them.
            foreach (GameObject gameObject in pearlColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in bigRoadColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in smallEyesColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in bigEyesColumn)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in ccEyesColumn)
            {
                gameObject.SetActive(false);
            }
            bigRoadLockCondition = new bool[200, 6];
            bigRoadString = new string[200, 6];
            bigEyesLockCondition = new bool[200, 6];
            smallEyesLockCondition = new bool[200, 6];
            ccEyesLockCondition = new bool[200, 6];
            roundAmt = 0;
            bankerAmt = 0;
            playerAmt = 0;
            tieAmt = 0;
            bankerPairAmt = 0;
            playerPairAmt = 0;
            // These are new list objects rather than cleared ones, so any code still holding the
            // previous public historyList keeps the old rounds.
            historyList = new List<Baccarat_HistoryData>();
            viewHistoryList = new List<Baccarat_HistoryData>();
            // All counters are zero at this point, so the three top texts show 0.
            bankerTopText.GetComponent<Text>().text = bankerAmt.ToString();
            playerTopText.GetComponent<Text>().text = playerAmt.ToString();
            tieTopText.GetComponent<Text>().text = tieAmt.ToString();
        }

        /// <summary>
        /// To Complete Score Borad Restart
        /// </summary>
        /// <param name="historyData"></param>
        public void InsertScoreBoard(Baccarat_CardHistoryData historyData)
        {
            // Copying the payload's list means that later appends by InsertSingleScoreBoard do not
            // change the caller's list.
            historyList = new List<Baccarat_HistoryData>(historyData.historyList);
            viewHistoryList = new List<Baccarat_HistoryData>(historyData.historyList);
            // Once the copy reaches 90 results, RemoveRange(0, Count - 78) keeps only the latest
            // 78. Example: 95 results drop the first 17, leaving 78 for the pearl road.
            if (viewHistoryList.Count >= 90)
            {
                viewHistoryList.RemoveRange(0, viewHistoryList.Count - 90 + 12);
            }

            // Everything derived is rebuilt from scratch. The counters and split lists are
            // emptied, then ResetScore hides all cells and clears the grids before the history is
            // replayed.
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
            ResetScore();

            // Order matters: InsertRoad chooses a column by looking only at the last column, so
            // results must arrive in play order. It also refreshes the top counters as it goes.
            for (int i = 0; i < historyList.Count; i++)
            {
                InsertRoad(historyList[i]);
            }
            for (int i = 0; i < viewHistoryList.Count; i++)
            {
                InsertViewRoad(viewHistoryList[i]);
            }

            // Each Check method draws one road from the split lists built above and uses its own
            // grid and dictionaries, so none of them depends on another's output.
            CheckBigRoad();
            CheckBigEyes();
            CheckSmallEyes();
            CheckCCEyes();
            CheckPearlRoad();
        }

        /// <summary>
        /// 將API回傳的開牌資料 加入到既有的historyList
        /// </summary>
        /// <param name="historyData"></param>
        public void InsertSingleScoreBoard(Baccarat_HistoryData historyData)
        {
            // ResetScore runs first here instead of after the lists are cleared. The effect is the
            // same because it only touches cells, grids and counters, and the counters are zeroed
            // again below.
            ResetScore();
            // Every new round replays the whole history, so the work per call grows with the
            // number of stored rounds.
            historyList.Add(historyData);
            viewHistoryList.Add(historyData);
            // This is the same trim as in InsertScoreBoard. The view list grows by one entry per
            // call until it hits 90, then drops back to 78, so once that size is reached the pearl
            // road holds between 78 and 89 results.
            if (viewHistoryList.Count >= 90)
            {
                viewHistoryList.RemoveRange(0, viewHistoryList.Count - 90 + 12);
            }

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
            CheckBigEyes();
            CheckSmallEyes();
            CheckCCEyes();
            CheckPearlRoad();
        }

        /// <summary>
        /// Split the road of the score board
        /// </summary>
        /// <param name="historyList"></param>
        private void InsertRoad(Baccarat_HistoryData historyList)
        {
            // Grouping treats only "T" specially. For the totals, any winType other than "B" or
            // "P" is counted as a tie.
            string card = historyList.winType;
            string point = historyList.winPoint.ToString();
            bool pb = historyList.bankerPair;
            bool pp = historyList.playerPair;

            // The first result opens column 0. When that result is a tie it still gets an eye
            // column, left empty, so the next non-tie result has an eye list to join.
            if (roadSplit.Count == 0)
            {
                List<string> splitRoad = new List<string>();
                List<string> splitEyeRoad = new List<string>();
                List<string> splitResultAmt = new List<string>();
                List<bool> splitPlayerPair = new List<bool>();
                List<bool> splitBankerPair = new List<bool>();
                splitRoad.Add(card);
                if (card != "T")
                {
                    splitEyeRoad.Add(card);
                }
                splitResultAmt.Add(point);
                splitBankerPair.Add(pb);
                splitPlayerPair.Add(pp);
                roadSplit.Add(splitRoad);
                eyeRoadSplit.Add(splitEyeRoad);
                resultAmtSplit.Add(splitResultAmt);
                playerPairSplit.Add(splitPlayerPair);
                bankerPairSplit.Add(splitBankerPair);
            }
            else
            {
                int count = roadSplit.Count - 1;
                // A result stays in the current column if the column already has that outcome, if
                // it is a tie, or if the column so far holds only ties; otherwise the streak has
                // changed and a new column starts. Example: T, B, B, T, P gives road columns
                // [T,B,B,T] and [P], and eye columns [B,B] and [P].
                if (roadSplit[count].Contains(card) || card == "T" || roadSplit[count].All(x => x == "T"))
                {
                    roadSplit[count].Add(card);
                    resultAmtSplit[count].Add(point);
                    playerPairSplit[count].Add(pp);
                    bankerPairSplit[count].Add(pb);
                    if (card != "T")
                    {
                        // Eye columns are created together with road columns, so the last eye list
                        // always belongs to the current road column.
                        int eyeCount = eyeRoadSplit.Count - 1;
                        eyeRoadSplit[eyeCount].Add(card);
                    }
                }
                else
                {
                    List<string> splitRoad = new List<string>();
                    List<string> splitEyeRoad = new List<string>();
                    List<string> splitResultAmt = new List<string>();
                    List<bool> splitPlayerPair = new List<bool>();
                    List<bool> splitBankerPair = new List<bool>();
                    splitRoad.Add(card);
                    splitEyeRoad.Add(card);
                    splitResultAmt.Add(point);
                    splitBankerPair.Add(pb);
                    splitPlayerPair.Add(pp);
                    roadSplit.Add(splitRoad);
                    eyeRoadSplit.Add(splitEyeRoad);
                    resultAmtSplit.Add(splitResultAmt);
                    playerPairSplit.Add(splitPlayerPair);
                    bankerPairSplit.Add(splitBankerPair);
                }
            }
            // Counts are updated per replayed round, so the top texts end up showing the totals of
            // the whole history once the replay finishes.
            if (card == "B")
            {
                bankerAmt++;
                bankerTopText.GetComponent<Text>().text = bankerAmt.ToString();
            }
            else if (card == "P")
            {
                playerAmt++;
                playerTopText.GetComponent<Text>().text = playerAmt.ToString();
            }
            else
            {
                tieAmt++;
                tieTopText.GetComponent<Text>().text = tieAmt.ToString();
            }
            // Pair counts are kept independently of the winner, and one round can count toward
            // both pairs.
            if (pb)
            {
                bankerPairAmt++;
            }
            if (pp)
            {
                playerPairAmt++;
            }
            roundAmt++;
        }

        /// <summary>
        /// Split the road of the score board
        /// </summary>
        /// <param name="historyList"></param>
        private void InsertViewRoad(Baccarat_HistoryData historyList)
        {
            // Applies the same column rule as InsertRoad to the trimmed view history. It keeps no
            // eye road, no point text and no counters, so it leaves the top texts unchanged.
            var card = historyList.winType;
            var pb = historyList.bankerPair;
            var pp = historyList.playerPair;

            if (viewRoadSplit.Count == 0)
            {
                List<string> splitViewRoad = new List<string>();
                List<bool> splitPlayerPair = new List<bool>();
                List<bool> splitBankerPair = new List<bool>();
                splitViewRoad.Add(card);
                splitBankerPair.Add(pb);
                splitPlayerPair.Add(pp);
                viewRoadSplit.Add(splitViewRoad);
                viewPlayerPairSplit.Add(splitPlayerPair);
                viewBankerPairSplit.Add(splitBankerPair);
            }
            else
            {
                // The last column decides grouping here too, so view rounds must also be replayed
                // in play order.
                int count = viewRoadSplit.Count - 1;
                if (viewRoadSplit[count].Contains(card) || card == "T" || viewRoadSplit[count].All(x => x == "T"))
                {
                    viewRoadSplit[count].Add(card);
                    viewPlayerPairSplit[count].Add(pp);
                    viewBankerPairSplit[count].Add(pb);
                }
                else
                {
                    List<string> splitViewRoad = new List<string>();
                    List<bool> splitPlayerPair = new List<bool>();
                    List<bool> splitBankerPair = new List<bool>();
                    splitViewRoad.Add(card);
                    splitBankerPair.Add(pb);
                    splitPlayerPair.Add(pp);
                    viewRoadSplit.Add(splitViewRoad);
                    viewPlayerPairSplit.Add(splitPlayerPair);
                    viewBankerPairSplit.Add(splitBankerPair);
                }
            }
        }

        /// <summary>
        /// Calculate Big Road
        /// </summary>
        private void CheckBigRoad()
        {
            // Each result gets the integer key column * 6 + row. Keys 0 to 5 are the first grid
            // column from top to bottom, and key 6 starts the second. The pair dictionaries hold
            // only the keys whose round had that pair.
            Dictionary<int, string> bigRoad = new Dictionary<int, string>();
            Dictionary<int, bool> bigRoadPlayerPairs = new Dictionary<int, bool>();
            Dictionary<int, bool> bigRoadBankerPairs = new Dictionary<int, bool>();
            // These are copies of the outer lists only; the inner column lists are the same
            // objects as in roadSplit and the pair lists.
            List<List<string>> splitCopyList = new List<List<string>>(roadSplit); // As (Point Win or Los) is an enumerate array of <br></br>
            List<List<bool>> splitPlayerPairCopyList = new List<List<bool>>(playerPairSplit);
            List<List<bool>> splitBankerPairCopyList = new List<List<bool>>(bankerPairSplit);

            int bignputY, bignputX;
            // Key of the last placed result. It sets the scroll window and picks the cell to
            // pulse.
            int recordTotalNumber = 0;

            // Opt first column position
            for (int i = 0; i < splitCopyList.Count; i++)
            {
                // Each roadSplit column starts at grid column i, row 0. x moves right of i only
                // when the column runs out of room below, so a long streak forms a tail across
                // later grid columns.
                int x = i;
                int y = 0;
                for (int j = 0; j < splitCopyList[i].Count; j++)
                {
                    // The rules are tried in order. The ones that turn right do x++ and y--,
                    // placing the result one column to the right on the row of the previous
                    // result. The clamp keeps a turn from the top row at row 0.
                    if (y < 5 && bigRoadLockCondition[x, y + 1] && splitCopyList[i][j] == bigRoadString[x, y + 1])
                    {
                        x++;
                        y--;
                        if (y < 0)
                            y = 0;
                    }
                    else if (x != 0 && y < 5 && bigRoadLockCondition[x - 1, y + 1] && splitCopyList[i][j] == bigRoadString[x - 1, y + 1])
                    {
                        x++;
                        y--;
                        if (y < 0)
                            y = 0;
                    }
                    else if (y > 5)
                    {
                        y = 5;
                        x++;
                    }
                    else if (y < 4 && bigRoadLockCondition[x, y + 1])
                    {
                        x++;
                        y--;
                        if (y < 0)
                            y = 0;
                    }
                    else if (bigRoadLockCondition[x, y])
                    {
                        x++;
                        y--;
                        if (y < 0)
                            y = 0;
                    }
                    // Dictionary.Add throws if the key is already present, so each placement has
                    // to land on a free cell. The lock grid keeps placements apart.
                    bigRoad.Add(x * 6 + y, splitCopyList[i][j]);
                    recordTotalNumber = x * 6 + y;
                    bigRoadLockCondition[x, y] = true;

                    if (splitPlayerPairCopyList[i][j])
                    {
                        bigRoadPlayerPairs.Add(x * 6 + y, true);
                    }

                    if (splitBankerPairCopyList[i][j])
                    {
                        bigRoadBankerPairs.Add(x * 6 + y, true);
                    }

                    // y now points at the row below, ready for the column's next result. It can
                    // reach 6, which the y > 5 rule handles on the next pass.
                    y++;
                }
            }

            // The 90 cells show 15 grid columns. When the last key lies in column 15 or beyond,
            // the first shown column is the last column minus 14; otherwise it is 0. Example: last
            // key 100 is in column 16, so columns 2 to 16 (keys 12 to 101) are shown.
            bignputY = recordTotalNumber / 6; // Calculate the total position
            var content_y = bignputY / 15; // Find out the columns to be displayed
            bignputX = 0; // Find out the rows to be displayed
            if (content_y >= 1)
            {
                bignputX = bignputY - 14; // Manually added which needs to be turn down also (The displayed row)
            }

            // Every cell is hidden first and shown again only if its key holds a result, so cells
            // left over from an earlier window disappear.
            for (int i = 0; i < 90; i++)
            {
                bigRoadColumn[i].SetActive(false);
                if (bigRoad.ContainsKey(bignputX * 6 + i))
                {
                    // Difference color to display different road
                    bigRoadColumn[i].SetActive(true);
                    // The sprite is chosen by the stored outcome: index 0 for "B", 1 for "P", and
                    // 2 for anything else.
                    if (bigRoad[bignputX * 6 + i] == "B")
                    {
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[0];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                    }
                    else if (bigRoad[bignputX * 6 + i] == "P")
                    {
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[1];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[2];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                    }

                    // Each cell needs children at PairContent/PlayerPair and
                    // PairContent/BankerPair, because they are looked up by path on every draw.
                    if (bigRoadPlayerPairs.ContainsKey(bignputX * 6 + i)) // New Purple Color V2
                    {
                        bigRoadColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(true);
                    }
                    else
                    {
                        bigRoadColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(false);
                    }

                    if (bigRoadBankerPairs.ContainsKey(bignputX * 6 + i)) // New Yellow Color V2
                    {
                        bigRoadColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(true);
                    }
                    else
                    {
                        bigRoadColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(false);
                    }

                    // Animation about new color on the latest position V2
                    if (recordTotalNumber == bignputX * 6 + i)
                    {
                        var tweenObj = bigRoadColumn[i];
                        var chipImages = tweenObj.GetComponentsInChildren<Image>();

                        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setLoopPingPong(10).setOnUpdate(
                            (float v) =>
                            {
                                tweenObj.GetComponent<Image>().color = new Color(1, 1, 1, v);
                                foreach (var item in chipImages)
                                    item.color = new Color(1, 1, 1, v);
                            }
                        );
                        // Searches the scene for the first Baccarat_SfxController on every call
                        // that reaches this point.
                        FindObjectOfType<Baccarat_SfxController>().PlayRoadMapChange();
                    }
                }
            }
        }

        /// <summary>
        /// Calculate Big Eyes
        /// </summary>
        private void CheckBigEyes()
        {
            // Works in two passes. The first derives one true/false value per eye-road entry from
            // the lengths of neighbouring eye columns. The second lays those values out on a
            // six-row grid using turning rules close to the big road's.
            Dictionary<int, bool> bigEyes = new Dictionary<int, bool>();
            List<bool> bigEyesCompare = new List<bool>();
            List<List<string>> splitCopyList = new List<List<string>>(eyeRoadSplit);

            int bigCountF, bigCountS, bigCountT, bigtotalNumber, recordTotalNumber = 0;

            // (It is divided into three columns to calculate the value)
            // eyeRoadSplit only Get the best result that should be placed in the virsion of column to compare

            // Opt first column position 
            for (int a = 0; a < splitCopyList.Count; a++)
            {
                // Entries before column 1, row 1 or column 2, row 0 produce no value, because
                // there is no earlier column to compare them with.
                for (int b = 0; b < splitCopyList[a].Count; b++)
                {
                    if (a > 0 && b > 0 || a > 1)
                    {
                        // At column 1, row 1 the value is true when column 0 reaches down to this
                        // row, that is, when it has more than one entry.
                        if (a == 1 && b == 1)
                        {
                            if (splitCopyList[a - 1].Count - 1 < b)
                            {
                                bigEyesCompare.Add(false);
                            }
                            else
                            {
                                bigEyesCompare.Add(true);
                            }
                            continue;
                        }
                        else if (b == 0 && a > 1)
                        {
                            if (splitCopyList[a - 1].Count == splitCopyList[a - 2].Count)
                            {
                                bigEyesCompare.Add(true);
                            }
                            else
                            {
                                bigEyesCompare.Add(false);
                            }
                            continue;
                        }
                        else if (b == 1 && a > 1)
                        {
                            if (splitCopyList[a - 1].Count - 1 >= b)
                            {
                                bigEyesCompare.Add(true);
                            }
                            else if (splitCopyList[a - 1].Count - 1 < b)
                            {
                                bigEyesCompare.Add(false);
                            }
                            continue;
                        }
                        else if (splitCopyList[a - 1].Count - 1 >= b && a > 0)
                        {
                            bigEyesCompare.Add(true);
                            continue;
                        }
                        else if (splitCopyList[a - 1].Count - 1 < b && a > 0)
                        {
                            if (splitCopyList[a - 1].Count == b)
                            {
                                bigEyesCompare.Add(false);
                            }
                            else
                            {
                                bigEyesCompare.Add(true);
                            }
                            continue;
                        }
                    }

                }
            }

            // bigCountF is the grid column, bigCountT the row, and bigCountS the number of steps
            // right taken by the current run. T starts at -1 so that the first value lands on row
            // 0.
            bigCountF = 0; bigCountS = 0; bigCountT = -1; bigtotalNumber = 0; recordTotalNumber = 0;
            // Opt second column position  
            for (int i = 0; i < bigEyesCompare.Count; i++)
            {
                if (i > 0)
                {
                    // A change of value starts a new run at row 0, in the column just right of
                    // where the previous run began: F + 1 - S. Example: a run that began in column
                    // 2 and stepped right twice ends in column 4, so the next run starts in column
                    // 3.
                    if (bigEyesCompare[i] != bigEyesCompare[i - 1])
                    {
                        bigCountF++;
                        bigCountF -= bigCountS;
                        bigCountS = 0;
                        bigCountT = 0;
                        bigEyes.Add(bigCountF * 6 + bigCountT, bigEyesCompare[i]);
                        bigEyesLockCondition[bigCountF, bigCountT] = true;
                        bigEyesBoolean[bigCountF, bigCountT] = bigEyesCompare[i];
                        recordTotalNumber = bigCountF * 6 + bigCountT;
                        continue;
                    }
                    else
                    {
                        // For the same value, the row moves down one, then the turning rules
                        // apply. Because the value grid is filled here, the first two rules turn
                        // right when the cell below already holds the same value, in this column
                        // or the previous one.
                        bigCountT++;
                        if (bigCountT < 5 && bigEyesLockCondition[bigCountF, bigCountT + 1] && bigEyesCompare[i] == bigEyesBoolean[bigCountF, bigCountT + 1])
                        {
                            bigCountF++;
                            bigCountS++;
                            bigCountT--;
                            if (bigCountT < 0)
                                bigCountT = 0;
                        }
                        else if (bigCountF != 0 && bigCountT < 5 && bigEyesLockCondition[bigCountF - 1, bigCountT + 1] && bigEyesCompare[i] == bigEyesBoolean[bigCountF - 1, bigCountT + 1])
                        {
                            bigCountF++;
                            bigCountS++;
                            bigCountT--;
                            if (bigCountT < 0)
                                bigCountT = 0;
                        }
                        else if (bigCountT >= 5 || bigEyesLockCondition[bigCountF, bigCountT])
                        {
                            if (bigCountT > 5)
                            {
                                bigCountT = 5;
                                bigCountF++;
                                bigCountS++;
                            }
                            else if (bigCountT < 4 && bigEyesLockCondition[bigCountF, bigCountT + 1])
                            {
                                bigCountF++;
                                bigCountS++;
                                bigCountT--;
                                if (bigCountT < 0)
                                    bigCountT = 0;
                            }
                            else if (bigEyesLockCondition[bigCountF, bigCountT])
                            {
                                bigCountF++;
                                bigCountS++;
                                bigCountT--;
                                if (bigCountT < 0)
                                    bigCountT = 0;
                            }
                        }
                        // After the rules, a row past 5 or a cell that is still taken pushes the
                        // run one more column right. Each step right increments S so the next run
                        // can find its starting column.
                        if (bigCountT > 5)
                        {
                            bigCountF++;
                            bigCountT = 5;
                            bigCountS++;
                        }
                        else if (bigEyesLockCondition[bigCountF, bigCountT])
                        {
                            bigCountF++;
                            bigCountT--;
                            bigCountS++;
                        }
                    }
                }
                else
                {
                    // The very first value only advances the row from -1 to 0.
                    bigCountT++;
                }
                // 紀錄combine360和當下結果
                bigEyes.Add(bigCountF * 6 + bigCountT, bigEyesCompare[i]);
                bigEyesLockCondition[bigCountF, bigCountT] = true;
                bigEyesBoolean[bigCountF, bigCountT] = bigEyesCompare[i];
                recordTotalNumber = bigCountF * 6 + bigCountT;
            }

            // 做出combine的結果 sprite ex: red circle, black circle
            bigtotalNumber = recordTotalNumber / 6;
            // The 36 cells show six grid columns. Once the last value lies in column 6 or beyond,
            // the first shown column is the last column minus 5. Example: last key 50 is in column
            // 8, so columns 3 to 8 (keys 18 to 53) are shown.
            var content_y = bigtotalNumber / 6; // Find out the columns to be displayed
            var bigsetY = 0; // Find out the rows to be displayed
            if (content_y >= 1)
            {
                bigsetY = bigtotalNumber - 6 + 1; // Manually added which needs to be turn down also (The displayed row)
            }
            // Cells without a value are hidden. The others show sprite 0 for true and sprite 1 for
            // false.
            for (int i = 0; i < 36; i++)
            {
                if (bigEyes.ContainsKey(bigsetY * 6 + i))
                {
                    bigEyesColumn[i].SetActive(true);
                    if (bigEyes[bigsetY * 6 + i])
                    {
                        bigEyesColumn[i].GetComponent<Image>().sprite = bigEyesSprite[0];
                    }
                    else
                    {
                        bigEyesColumn[i].GetComponent<Image>().sprite = bigEyesSprite[1];
                    }

                    // Animation about color lerp. 
                    if (recordTotalNumber == bigsetY * 6 + i && bigEyesLastValue != recordTotalNumber)
                    {
                        bigEyesLastValue = recordTotalNumber;
                        var tweenObj = bigEyesColumn[i];
                        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setLoopPingPong(10).setOnUpdate(
                            (float v) =>
                            {
                                tweenObj.GetComponent<Image>().color = new Color(1, 1, 1, v);
                            }
                        );
                    }
                }
                else
                {
                    bigEyesColumn[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Calculate Small Eyes
        /// </summary>
        private void CheckSmallEyes()
        {
            // Uses the same two passes as CheckBigEyes, but compares each eye column with the one
            // two columns back. Values start at column 2, row 1 or column 3, row 0, and the top of
            // a new column compares the lengths of columns a-1 and a-3.
            Dictionary<int, bool> smallEyes = new Dictionary<int, bool>();
            List<List<string>> splitCopyList = new List<List<string>>(eyeRoadSplit);
            List<bool> smallEyesCompare = new List<bool>();

            int bigCountF, bigCountS, bigCountT, bigtotalNumber, recordTotalNumber = 0;

            for (int a = 0; a < splitCopyList.Count; a++)
            {
                for (int b = 0; b < splitCopyList[a].Count; b++)
                {
                    // Example: eye column lengths 1, 3, 2, 2 give false at column 2, row 1 (column
                    // 0 has one entry), false at the top of column 3 (lengths 2 and 1 differ), and
                    // true at column 3, row 1.
                    if (a > 1 && b > 0 || a > 2)
                    {
                        if (a == 2 && b == 1)
                        {
                            if (splitCopyList[a - 2].Count - 1 < b)
                            {
                                smallEyesCompare.Add(false);
                            }
                            else
                            {
                                smallEyesCompare.Add(true);
                            }
                            continue;
                        }
                        else if (b == 0 && a > 2)
                        {
                            if (splitCopyList[a - 1].Count == splitCopyList[a - 3].Count)
                            {
                                smallEyesCompare.Add(true);
                            }
                            else
                            {
                                smallEyesCompare.Add(false);
                            }
                            continue;
                        }
                        else if (b == 1 && a > 2)
                        {
                            if (splitCopyList[a - 2].Count - 1 >= b)
                            {
                                smallEyesCompare.Add(true);
                            }
                            else if (splitCopyList[a - 2].Count - 1 < b)
                            {
                                smallEyesCompare.Add(false);
                            }
                            continue;
                        }
                        else if (splitCopyList[a - 2].Count - 1 >= b && a > 1)
                        {
                            smallEyesCompare.Add(true);
                            continue;
                        }
                        else if (splitCopyList[a - 2].Count - 1 < b && a > 1)
                        {
                            if (splitCopyList[a - 2].Count == b)
                            {
                                smallEyesCompare.Add(false);
                            }
                            else
                            {
                                smallEyesCompare.Add(true);
                            }
                            continue;
                        }
                    }

                }
            }

            // Here bigCountF is the column, bigCountS the row (starting at -1) and bigCountT the
            // number of steps right. The roles of S and T are swapped compared with CheckBigEyes.
            bigCountF = 0; bigCountS = -1; bigCountT = 0; bigtotalNumber = 0; recordTotalNumber = 0;
            for (int i = 0; i < smallEyesCompare.Count; i++)
            {
                if (i > 0)
                {
                    // A new run starts at column F + 1 - T, row 0, as in the big eyes layout.
                    if (smallEyesCompare[i] != smallEyesCompare[i - 1])
                    {
                        bigCountF++;
                        bigCountF -= bigCountT;
                        bigCountT = 0;
                        bigCountS = 0;
                        smallEyes.Add(bigCountF * 6 + bigCountS, smallEyesCompare[i]);
                        smallEyesLockCondition[bigCountF, bigCountS] = true;
                        smallEyesBoolean[bigCountF, bigCountS] = smallEyesCompare[i];
                        recordTotalNumber = bigCountF * 6 + bigCountS;
                        continue;
                    }
                    else
                    {
                        // Same value: the run moves down one row and applies the same turning
                        // rules as the big eyes road, on this road's own grids.
                        bigCountS++;
                        if (bigCountS < 5 && smallEyesLockCondition[bigCountF, bigCountS + 1] && smallEyesCompare[i] == smallEyesBoolean[bigCountF, bigCountS + 1])
                        {
                            bigCountF++;
                            bigCountT++;
                            bigCountS--;
                            if (bigCountS < 0)
                                bigCountS = 0;
                        }
                        else if (bigCountF != 0 && bigCountS < 5 && smallEyesLockCondition[bigCountF - 1, bigCountS + 1] && smallEyesCompare[i] == smallEyesBoolean[bigCountF - 1, bigCountS + 1])
                        {
                            bigCountF++;
                            bigCountT++;
                            bigCountS--;
                            if (bigCountS < 0)
                                bigCountS = 0;
                        }
                        else if (bigCountS >= 5 || smallEyesLockCondition[bigCountF, bigCountS])
                        {
                            if (bigCountS > 5)
                            {
                                bigCountS = 5;
                                bigCountF++;
                                bigCountT++;
                            }
                            else if (bigCountS < 4 && smallEyesLockCondition[bigCountF, bigCountS + 1])
                            {
                                bigCountF++;
                                bigCountT++;
                                bigCountS--;
                                if (bigCountS < 0)
                                    bigCountS = 0;
                            }
                            else if (smallEyesLockCondition[bigCountF, bigCountS])
                            {
                                bigCountF++;
                                bigCountT++;
                                bigCountS--;
                                if (bigCountS < 0)
                                    bigCountS = 0;
                            }
                        }
                        if (bigCountS > 5)
                        {
                            bigCountF++;
                            bigCountS = 5;
                            bigCountT++;
                        }
                        else if (smallEyesLockCondition[bigCountF, bigCountS])
                        {
                            bigCountF++;
                            bigCountS--;
                            bigCountT++;
                        }
                    }
                }
                else
                {
                    bigCountS++;
                }
                smallEyes.Add(bigCountF * 6 + bigCountS, smallEyesCompare[i]);
                smallEyesLockCondition[bigCountF, bigCountS] = true;
                smallEyesBoolean[bigCountF, bigCountS] = smallEyesCompare[i];
                recordTotalNumber = bigCountF * 6 + bigCountS;
            }

            // This road uses the same six-column window as the big eyes road.
            bigtotalNumber = recordTotalNumber / 6;
            var content_y = bigtotalNumber / 6; // Find out the columns to be displayed
            var bigsetY = 0; // Find out the rows to be displayed
            if (content_y >= 1)
            {
                bigsetY = bigtotalNumber - 6 + 1; // Manually added which needs to be turn down also (The displayed row)
            }
            for (int i = 0; i < 36; i++)
            {
                if (smallEyes.ContainsKey(bigsetY * 6 + i))
                {
                    smallEyesColumn[i].SetActive(true);
                    if (smallEyes[bigsetY * 6 + i])
                    {
                        smallEyesColumn[i].GetComponent<Image>().sprite = smallEyesSprite[0];
                    }
                    else
                    {
                        smallEyesColumn[i].GetComponent<Image>().sprite = smallEyesSprite[1];
                    }
                    // The pulse is guarded by smallEyesLastValue, in the same way as in
                    // CheckBigEyes.
                    if (recordTotalNumber == bigsetY * 6 + i && smallEyesLastValue != recordTotalNumber)
                    {
                        smallEyesLastValue = recordTotalNumber;
                        var tweenObj = smallEyesColumn[i];
                        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setLoopPingPong(10).setOnUpdate(
                            (float v) =>
                            {
                                tweenObj.GetComponent<Image>().color = new Color(1, 1, 1, v);
                            }
                        );
                    }
                }
                else
                {
                    smallEyesColumn[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Calculate CC Eyes
        /// </summary>
        private void CheckCCEyes()
        {
            // The third derived road compares each eye column with the one three columns back.
            // Values start at column 3, row 1 or column 4, row 0, and the top of a new column
            // compares the lengths of columns a-1 and a-4. Layout, window and pulse follow
            // CheckSmallEyes.
            Dictionary<int, bool> ccEyes = new Dictionary<int, bool>();
            List<bool> ccEyesCompare = new List<bool>();
            List<List<string>> splitCopyList = new List<List<string>>(eyeRoadSplit);

            int bigCountF, bigCountS, bigCountT, bigtotalNumber, recordTotalNumber = 0;

            for (int a = 0; a < splitCopyList.Count; a++)
            {
                for (int b = 0; b < splitCopyList[a].Count; b++)
                {
                    // With fewer than four eye columns, or only one entry in column 3, no value is
                    // produced and all 36 cells stay hidden.
                    if (a > 2 && b > 0 || a > 3)
                    {
                        if (a == 3 && b == 1)
                        {
                            if (splitCopyList[a - 3].Count - 1 < b)
                            {
                                ccEyesCompare.Add(false);
                            }
                            else
                            {
                                ccEyesCompare.Add(true);
                            }
                            continue;
                        }
                        else if (b == 0 && a > 3)
                        {
                            if (splitCopyList[a - 1].Count == splitCopyList[a - 4].Count)
                            {
                                ccEyesCompare.Add(true);
                            }
                            else
                            {
                                ccEyesCompare.Add(false);
                            }
                            continue;
                        }
                        else if (b == 1 && a > 3)
                        {
                            if (splitCopyList[a - 3].Count - 1 >= b)
                            {
                                ccEyesCompare.Add(true);
                            }
                            else if (splitCopyList[a - 3].Count - 1 < b)
                            {
                                ccEyesCompare.Add(false);
                            }
                            continue;
                        }
                        else if (splitCopyList[a - 3].Count - 1 >= b && a > 2)
                        {
                            ccEyesCompare.Add(true);
                            continue;
                        }
                        else if (splitCopyList[a - 3].Count - 1 < b && a > 2)
                        {
                            if (splitCopyList[a - 3].Count == b)
                            {
                                ccEyesCompare.Add(false);
                            }
                            else
                            {
                                ccEyesCompare.Add(true);
                            }
                            continue;
                        }
                    }

                }
            }

            // bigCountF is the column, bigCountS the row starting at -1, and bigCountT the number
            // of steps right in the current run.
            bigCountF = 0; bigCountS = -1; bigCountT = 0; bigtotalNumber = 0; recordTotalNumber = 0;
            for (int i = 0; i < ccEyesCompare.Count; i++)
            {
                if (i > 0)
                {
                    if (ccEyesCompare[i] != ccEyesCompare[i - 1])
                    {
                        // A change of value starts a new run at column F + 1 - T, row 0.
                        bigCountF++;
                        bigCountF -= bigCountT;
                        bigCountT = 0;
                        bigCountS = 0;
                        ccEyes.Add(bigCountF * 6 + bigCountS, ccEyesCompare[i]);
                        ccEyesLockCondition[bigCountF, bigCountS] = true;
                        ccEyesBoolean[bigCountF, bigCountS] = ccEyesCompare[i];
                        recordTotalNumber = bigCountF * 6 + bigCountS;
                        continue;
                    }
                    else
                    {
                        bigCountS++;
                        if (bigCountS < 5 && ccEyesLockCondition[bigCountF, bigCountS + 1] && ccEyesCompare[i] == ccEyesBoolean[bigCountF, bigCountS + 1])
                        {
                            bigCountF++;
                            bigCountT++;
                            bigCountS--;
                            if (bigCountS < 0)
                                bigCountS = 0;
                        }
                        else if (bigCountF != 0 && bigCountS < 5 && ccEyesLockCondition[bigCountF - 1, bigCountS + 1] && ccEyesCompare[i] == ccEyesBoolean[bigCountF - 1, bigCountS + 1])
                        {
                            bigCountF++;
                            bigCountT++;
                            bigCountS--;
                            if (bigCountS < 0)
                                bigCountS = 0;
                        }
                        else if (bigCountS >= 5 || ccEyesLockCondition[bigCountF, bigCountS])
                        {
                            if (bigCountS > 5)
                            {
                                bigCountS = 5;
                                bigCountF++;
                                bigCountT++;
                            }
                            else if (bigCountS < 4 && ccEyesLockCondition[bigCountF, bigCountS + 1])
                            {
                                bigCountF++;
                                bigCountT++;
                                bigCountS--;
                                if (bigCountS < 0)
                                    bigCountS = 0;
                            }
                            else if (ccEyesLockCondition[bigCountF, bigCountS])
                            {
                                bigCountF++;
                                bigCountT++;
                                bigCountS--;
                                if (bigCountS < 0)
                                    bigCountS = 0;
                            }
                        }
                        if (bigCountS > 5)
                        {
                            bigCountF++;
                            bigCountS = 5;
                            bigCountT++;
                        }
                        else if (ccEyesLockCondition[bigCountF, bigCountS])
                        {
                            bigCountF++;
                            bigCountS--;
                            bigCountT++;
                        }
                    }
                }
                else
                {
                    bigCountS++;
                }
                ccEyes.Add(bigCountF * 6 + bigCountS, ccEyesCompare[i]);
                ccEyesLockCondition[bigCountF, bigCountS] = true;
                ccEyesBoolean[bigCountF, bigCountS] = ccEyesCompare[i];
                recordTotalNumber = bigCountF * 6 + bigCountS;
            }

            // This road uses the same six-column window as the other eye roads.
            bigtotalNumber = recordTotalNumber / 6;
            var content_y = bigtotalNumber / 6; // Find out the columns to be displayed
            var bigsetY = 0; // Find out the rows to be displayed
            if (content_y >= 1)
            {
                bigsetY = bigtotalNumber - 6 + 1; // Manually added which needs to be turn down also (The displayed row)
            }
            for (int i = 0; i < 36; i++)
            {
                if (ccEyes.ContainsKey(bigsetY * 6 + i))
                {
                    ccEyesColumn[i].SetActive(true);
                    if (ccEyes[bigsetY * 6 + i])
                    {
                        ccEyesColumn[i].GetComponent<Image>().sprite = ccEyesSprite[0];
                    }
                    else
                    {
                        ccEyesColumn[i].GetComponent<Image>().sprite = ccEyesSprite[1];
                    }
                    // The pulse is guarded by ccEyesLastValue, so it starts only when a new cell
                    // appears.
                    if (recordTotalNumber == bigsetY * 6 + i && ccEyesLastValue != recordTotalNumber)
                    {
                        ccEyesLastValue = recordTotalNumber;
                        var tweenObj = ccEyesColumn[i];
                        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setLoopPingPong(10).setOnUpdate(
                            (float v) =>
                            {
                                tweenObj.GetComponent<Image>().color = new Color(1, 1, 1, v);
                            }
                        );
                    }
                }
                else
                {
                    ccEyesColumn[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// 黑珠路的判定
        /// </summary>
        private void CheckPearlRoad()
        {
            // Flattening the view columns in order gives back the rounds in play order, ties
            // included, because InsertViewRoad only ever appended to the last column or opened a
            // new one.
            List<string> pearlInfos = new List<string>(); // 黑色珠珠盤
            List<bool> pearlPlayerPairs = new List<bool>();
            List<bool> pearlBankerPairs = new List<bool>();
            List<List<string>> viewSplitCopyList = new List<List<string>>(viewRoadSplit); // Back up enumerates
            List<List<bool>> viewPlayerPairCopyList = new List<List<bool>>(viewPlayerPairSplit);
            List<List<bool>> viewBankerPairCopyList = new List<List<bool>>(viewBankerPairSplit);

            for (int a = 0; a < viewSplitCopyList.Count; a++)
            {
                for (int b = 0; b < viewSplitCopyList[a].Count; b++)
                {
                    pearlInfos.Add(viewSplitCopyList[a][b]);
                    pearlPlayerPairs.Add(viewPlayerPairCopyList[a][b]);
                    pearlBankerPairs.Add(viewBankerPairCopyList[a][b]);
                }
            }

            // Cell i shows round i of the trimmed view history, filling cells in array order.
            // Rounds beyond the number of cells are not drawn.
            for (int i = 0; i < pearlColumn.Length; i++)
            {
                pearlColumn[i].SetActive(false);
                // A round with a null winType leaves its cell hidden.
                if (i < pearlInfos.Count && pearlInfos[i] != null)
                {
                    pearlColumn[i].SetActive(true);
                    // Sprite index 0 is used for "B", 1 for "P", and 2 for any other result.
                    if (pearlInfos[i] == "B")
                    {
                        pearlColumn[i].GetComponent<Image>().sprite = pearlSprite[0];
                    }
                    else if (pearlInfos[i] == "P")
                    {
                        pearlColumn[i].GetComponent<Image>().sprite = pearlSprite[1];
                    }
                    else
                    {
                        pearlColumn[i].GetComponent<Image>().sprite = pearlSprite[2];
                    }

                    // The pair flags line up with pearlInfos because all three lists were
                    // flattened in the same loop.
                    if (pearlPlayerPairs[i]) // New Purple Color V2
                    {
                        pearlColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(true);
                    }
                    else
                    {
                        pearlColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(false);
                    }

                    if (pearlBankerPairs[i]) // New Yellow Color V2
                    {
                        pearlColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(true);
                    }
                    else
                    {
                        pearlColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(false);
                    }


                    // The last round pulses on every call. Unlike the eye roads, there is no
                    // last-value check, so each redraw restarts it.
                    if (i == pearlInfos.Count - 1)
                    {
                        var tweenObj = pearlColumn[i];
                        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setLoopPingPong(10).setOnUpdate(
                            (float v) =>
                            {
                                tweenObj.GetComponent<Image>().color = new Color(1, 1, 1, v);
                            }
                        );
                    }
                }
            }
        }
    }
}
