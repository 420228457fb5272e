/*
 * Builds a baccarat big-road score board from a round history and reports the current run.
 * InsertScoreBoard clears the display and counters; InsertRoad groups results into columns and
 * tallies wins; CheckBigRoad places the columns on a grid of six slots per grid column.
 * CheckBigRoad then shows the last 15 grid columns in 90 cells, makes the newest cell blink and
 * returns the streak length with a code for its kind. The lock grid marks cells filled during
 * placement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using CybeTra.Lobby;
using CybeTra.Util;

namespace CybeTra.Game
{
    public class Baccarat_GameLobbyTabScoreBoardView : MonoBehaviour
    {
        /// <summary>
        /// One inner list per road column holding win types in order; the two pair lists mirror its
        /// shape with one flag per entry.
        /// </summary>
        List<List<string>> roadSplit = new List<List<string>>();
        List<List<bool>> playerPairSplit = new List<List<bool>>();
        List<List<bool>> bankerPairSplit = new List<List<bool>>();

        [Header("Score Board")]
        [SerializeField]
        private GameObject[] bigRoadColumn;
        [SerializeField]
        private Sprite[] bigRoadSprite;

        [SerializeField]
        private GameObject playerText;
        [SerializeField]
        private GameObject bankerText;
        [SerializeField]
        private GameObject tieText;

        /// <summary>
        /// First index is the grid column and second the slot 0–5; ResetScoreBoard swaps in a fresh
        /// 5000-column grid before each build.
        /// </summary>
        bool[,] bigRoadLockCondition = new bool[200, 6]; //[column,row]
        string[,] bigRoadString = new string[200, 6]; //[column,row]
        int roundAmt;
        /// <summary>
        /// Tallies restart at zero on each InsertScoreBoard call that has history.
        /// </summary>
        int bankerAmt, playerAmt, tieAmt;
        int bankerPairAmt, playerPairAmt;

        Baccarat_CardHistoryData historyData;

        /// <summary>
        /// Fresh grids keep cells locked in an earlier build from blocking placement in this one.
        /// </summary>
        private void ResetScoreBoard()
        {
            foreach (GameObject btn in bigRoadColumn)
                btn.SetActive(false);
            bigRoadLockCondition = new bool[5000, 6];
            bigRoadString = new string[5000, 6];
        }

        /// <summary>
        /// Null history still clears the display but returns null; otherwise the road is rebuilt
        /// from scratch and CheckBigRoad's result is returned.
        /// </summary>
        public List<int> InsertScoreBoard(Baccarat_CardHistoryData historyData)
        {
            ResetScoreBoard();

            if (historyData != null)
            {
                roundAmt = 0;
                bankerAmt = 0;
                playerAmt = 0;
                tieAmt = 0;

                this.historyData = historyData;

                List<Baccarat_HistoryData> allHistory = historyData.historyList;

                roadSplit = new List<List<string>>();
                playerPairSplit = new List<List<bool>>();
                bankerPairSplit = new List<List<bool>>();

                return InsertRoad(allHistory);
            }

            return null;
        }

        /// <summary>
        /// A result joins the last column when that column already holds the same type, the result
        /// is a tie "T", or the column holds only ties; otherwise it opens a new column. E.g.
        /// B,B,T,P,P,B gives [B,B,T], [P,P], [B], and T,B,P gives [T,B], [P].
        /// </summary>
        private List<int> InsertRoad(List<Baccarat_HistoryData> historyList)
        {
            for (int i = 0; i < historyList.Count; i++)
            {
                string winType = historyList[i].winType;
                string point = historyList[i].winPoint.ToString();
                bool bankerPair = historyList[i].bankerPair;
                bool playerPair = historyList[i].playerPair;

                if (roadSplit.Count == 0)
                {
                    List<string> roadList = new List<string>();
                    List<string> allList = new List<string>();
                    List<string> pointList = new List<string>();
                    List<bool> bankerPairList = new List<bool>();
                    List<bool> playerPairList = new List<bool>();
                    roadList.Add(winType);
                    allList.Add(winType);
                    pointList.Add(point);
                    bankerPairList.Add(bankerPair);
                    playerPairList.Add(playerPair);
                    roadSplit.Add(roadList);
                    playerPairSplit.Add(playerPairList);
                    bankerPairSplit.Add(bankerPairList);
                }
                else
                {
                    //Check History List End Road
                    int index = roadSplit.Count - 1;
                    if (roadSplit[index].Contains(winType) || winType == "T" || roadSplit[index].All(x => x == "T"))
                    {
                        roadSplit[index].Add(winType);
                        playerPairSplit[index].Add(playerPair);
                        bankerPairSplit[index].Add(bankerPair);
                    }
                    else
                    {
                        List<string> roadList = new List<string>();
                        List<string> allList = new List<string>();
                        List<string> pointList = new List<string>();
                        List<bool> bankerPairList = new List<bool>();
                        List<bool> playerPairList = new List<bool>();
                        roadList.Add(winType);
                        allList.Add(winType);
                        pointList.Add(point);
                        bankerPairList.Add(bankerPair);
                        playerPairList.Add(playerPair);
                        roadSplit.Add(roadList);
                        playerPairSplit.Add(playerPairList);
                        bankerPairSplit.Add(bankerPairList);
                    }
                }

                // Any winType other than B or P is tallied as a tie.
                if (winType == "B")
                {
                    bankerAmt++;
                    bankerText.GetComponent<Text>().text = bankerAmt.ToString();
                }
                else if (winType == "P")
                {
                    playerAmt++;
                    playerText.GetComponent<Text>().text = playerAmt.ToString();
                }
                else
                {
                    tieAmt++;
                    tieText.GetComponent<Text>().text = tieAmt.ToString();
                }
                if (bankerPair)
                    bankerPairAmt++;
                if (playerPair)
                    playerPairAmt++;
                roundAmt++;
            }
            // Written again after the loop so an empty history still shows zeros.
            bankerText.GetComponent<Text>().text = bankerAmt.ToString();
            playerText.GetComponent<Text>().text = playerAmt.ToString();
            tieText.GetComponent<Text>().text = tieAmt.ToString();

            return CheckBigRoad();
        }

        /// <summary>
        /// Keys are gridColumn*6+slot. It returns [streak, code], where code is 3 after four or
        /// more alternations and otherwise 0 for banker, 1 for player or 2 for tie; with no visible
        /// cells only the streak 0 is returned.
        /// </summary>
        private List<int> CheckBigRoad()
        {
            Dictionary<int, string> bigRoadDictionary = new Dictionary<int, string>();
            Dictionary<int, bool> playerPairDictionary = new Dictionary<int, bool>();
            Dictionary<int, bool> bankerPairDictionary = new Dictionary<int, bool>();
            List<List<string>> tempRoad = new List<List<string>>(roadSplit);
            List<List<bool>> tempPPair = new List<List<bool>>(playerPairSplit);
            List<List<bool>> tempBPair = new List<List<bool>>(bankerPairSplit);

            int latestResult = 0;

            for (int i = 0; i < tempRoad.Count; i++)
            {
                // Road column i starts at grid column i, slot 0; here row is the grid column and
                // col the slot.
                int row = i;
                int col = 0;

                for (int j = 0; j < tempRoad[i].Count; j++)
                {
                    // This branch and the next, which find the same result in the next slot of
                    // this or the previous grid column, move placement one grid column right and
                    // one slot up, clamped at slot 0. The fourth and fifth branches do the same
                    // when the next or the current slot is already taken.
                    if (col < 5 && bigRoadLockCondition[row, col + 1] && tempRoad[i][j] == bigRoadString[row, col + 1])
                    {
                        row = row + 1;
                        col = col - 1;
                        if (col < 0) col = 0;
                    }
                    else if (row != 0 && col < 5 && bigRoadLockCondition[row - 1, col + 1] && tempRoad[i][j] == bigRoadString[row - 1, col + 1])
                    {
                        row = row + 1;
                        col = col - 1;
                        if (col < 0) col = 0;
                    }
                    else if (col > 5)
                    {
                        // After slot 5 is filled col becomes 6, so a column longer than six runs
                        // sideways along slot 5: eight banker wins fill slots 0–5 of grid column
                        // 0, then slot 5 of grid columns 1 and 2.
                        col = 5;
                        row = row + 1;
                    }
                    else if (col < 4 && bigRoadLockCondition[row, col + 1] == true)
                    {
                        row = row + 1;
                        col = col - 1;
                        if (col < 0) col = 0;
                    }
                    else if (bigRoadLockCondition[row, col] == true)
                    {
                        row = row + 1;
                        col = col - 1;
                        if (col < 0) col = 0;
                    }
                    // Dictionary.Add throws on a repeated key, so every entry must land on a
                    // distinct cell; latestResult ends as the key of the last entry placed.
                    bigRoadDictionary.Add(row * 6 + col, tempRoad[i][j]);
                    latestResult = row * 6 + col;
                    bigRoadLockCondition[row, col] = true;
                    if (tempPPair[i][j])
                        playerPairDictionary.Add(row * 6 + col, true);
                    if (tempBPair[i][j])
                        bankerPairDictionary.Add(row * 6 + col, true);

                    col = col + 1;
                }
            }

            // Shows 15 grid columns: key 100 is grid column 16, so columns 2–16 are shown, while
            // key 84 is column 14, so columns 0–14 are shown.
            int latestColumn = latestResult / 6;
            int divide = latestColumn / 15;
            int startColumn = 0;
            if (divide >= 1)
            {
                startColumn = latestColumn - 14;
            }

            int streak = 0;
            bool isBanker = false, isPlayer = false, isTie = false;
            int checkStreak = 0;

            // Cell i shows key startColumn*6+i, so bigRoadColumn needs at least 90 entries, and an
            // empty key leaves its cell hidden.
            for (int i = 0; i < 90; i++)
            {
                bigRoadColumn[i].SetActive(false);
                if (bigRoadDictionary.ContainsKey(startColumn * 6 + i))
                {
                    bigRoadColumn[i].SetActive(true);
                    if (bigRoadDictionary[startColumn * 6 + i] == "B")
                    {
                        // bigRoadSprite index 0 is for B, 1 for P and 2 for anything else.
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[0];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                        // streak counts consecutive shown cells of one kind in key order, skipping
                        // empty cells; checkStreak counts switches between B and P and drops to 0
                        // on a repeat or a tie, so B,P,B,P reaches 4.
                        if (!isBanker)
                        {
                            isBanker = true;
                            isPlayer = false;
                            isTie = false;
                            streak = 0;
                            checkStreak++;
                        }
                        else
                        {
                            checkStreak = 0;
                        }
                        streak++;
                    }
                    else if (bigRoadDictionary[startColumn * 6 + i] == "P")
                    {
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[1];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                        if (!isPlayer)
                        {
                            isBanker = false;
                            isPlayer = true;
                            isTie = false;
                            streak = 0;
                            checkStreak++;
                        }
                        else
                        {
                            checkStreak = 0;
                        }
                        streak++;
                    }
                    else
                    {
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[2];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                        if (!isTie)
                        {
                            isBanker = false;
                            isPlayer = false;
                            isTie = true;
                            streak = 0;
                            checkStreak = 0;
                        }
                        streak++;
                    }

                    // Markers are set on or off every time so marker state from an earlier build
                    // does not stay on the cell.
                    if (playerPairDictionary.ContainsKey(startColumn * 6 + i))
                        bigRoadColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(true);
                    else
                        bigRoadColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(false);
                    if (bankerPairDictionary.ContainsKey(startColumn * 6 + i))
                        bigRoadColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(true);
                    else
                        bigRoadColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(false);

                    // The newest cell fades alpha from 1 to 0 over half a second, ping-ponging 10
                    // times, on its own Image and every Image under it, with the colour forced to
                    // white.
                    if(latestResult == (startColumn * 6 + i))
                    {
                        GameObject tweenObj = bigRoadColumn[i];
                        var chipImages = tweenObj.GetComponentsInChildren<Image>();

                        LeanTween.value(gameObject, 1, 0, .5f).setLoopPingPong(10).setOnUpdate((float v) => {
                            tweenObj.GetComponent<Image>().color = new Color(1, 1, 1, v);
                            foreach (Image image in chipImages)
                                image.color = new Color(1, 1, 1, v);
                        });
                    }
                }
            }

            List<int> retResult = new List<int>();
            retResult.Add(streak);
            // Code 3 takes priority over the banker, player and tie codes.
            if (checkStreak >= 4)
                retResult.Add(3);
            else if (isBanker)
                retResult.Add(0);
            else if (isPlayer)
                retResult.Add(1);
            else if (isTie)
                retResult.Add(2);

            return retResult;
        }
    }
}
