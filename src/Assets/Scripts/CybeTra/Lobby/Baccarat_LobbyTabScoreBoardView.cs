/*
 * Builds a baccarat big-road scoreboard from a history of round results and returns a summary of
 * the latest run. InsertScoreBoard clears the board and the grouping lists. InsertRoad groups
 * consecutive results into column groups and writes the banker, player and tie counts to their
 * texts. CheckBigRoad then places every result on a six-row grid using a shared lock grid, shows a
 * 15-column window of it, and reads the trailing run from the visible cells. Calls must go through
 * InsertScoreBoard so the grids and lists start empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;

namespace CybeTra.Lobby{
    public class Baccarat_LobbyTabScoreBoardView : MonoBehaviour {

        /// <summary>
        /// Grid slots in column-major order: slot index = column*6 + row, so the first 90 entries
        /// cover 15 columns of six rows. Each slot needs an Image and the children
        /// PairContent/PlayerPair and PairContent/BankerPair.
        /// </summary>
        [Header("Score Board")][SerializeField]private GameObject[] bigRoadColumn;
        /// <summary>
        /// Indexed 0 for "B", 1 for "P" and 2 for any other result.
        /// </summary>
        [SerializeField]private Sprite[] bigRoadSprite;
        [SerializeField]private GameObject playerText;
        [SerializeField]private GameObject bankerText;
        [SerializeField]private GameObject tieText;

        /// <summary>
        /// Tallies filled in by InsertRoad while it walks the history.
        /// </summary>
        private int roundAmt;
        private int bankerAmt;
        private int playerAmt;
        private int tieAmt;
        private int bankerPairAmt;
        private int playerPairAmt;

        private Baccarat_CardHistoryData historyData;

        /// <summary>
        /// One inner list per column group built by InsertRoad. The two pair lists run in parallel
        /// and hold the pair flags at the same [group][index].
        /// </summary>
        private List<List<string>> roadSplit = new List<List<string>>();
        private List<List<bool>> playerPairSplit = new List<List<bool>>();
        private List<List<bool>> bankerPairSplit = new List<List<bool>>();

        /// <summary>
        /// Hides every slot and swaps in empty 5000x6 grids, so CheckBigRoad starts with no cell
        /// locked.
        /// </summary>
        private void ResetScoreBoard(){
            foreach(GameObject g in bigRoadColumn){
                g.SetActive(false);
            }
            bigRoadLockCondition = new bool[5000, 6];
            bigRoadString = new string[5000, 6];
        }
        /// <summary>
        /// Returns the list built by CheckBigRoad, or null for a null history; the board is cleared
        /// in both cases.
        /// </summary>
        public List<int> InsertScoreBoard(Baccarat_CardHistoryData historyData){

            ResetScoreBoard();
            if(historyData == null){
                return null;
            }

            // Reset here because InsertRoad only adds to these counts.
            roundAmt = 0;
            bankerAmt = 0;
            playerAmt = 0;
            tieAmt = 0;
            this.historyData = historyData;

            List<Baccarat_HistoryData> historyList = historyData.historyList;
            roadSplit = new List<List<string>>();
            playerPairSplit = new List<List<bool>>();
            bankerPairSplit = new List<List<bool>>();
            ResetScoreBoard();
            return InsertRoad(historyList);
        }

        /// <summary>
        /// Walks the history in order. Each result is appended to the last group or opens a new
        /// one, and the outcome counts are updated as it goes.
        /// </summary>
        private List<int> InsertRoad(List<Baccarat_HistoryData> historyList){
            for (int i = 0; i < historyList.Count; i++)
            {
                string input = historyList[i].winType;
                bool inputBankerPair = historyList[i].bankerPair;
                bool inputPlayerPair = historyList[i].playerPair;

                //初始化加入第一筆
                if(roadSplit.Count == 0){
                    List<string> inputNode = new List<string>();
                    List<bool> inputPlayerPairNode = new List<bool>();
                    List<bool> inputBankerPairNode = new List<bool>();
                    inputNode.Add(input);
                    inputBankerPairNode.Add(inputBankerPair);
                    inputPlayerPairNode.Add(inputPlayerPair);
                    roadSplit.Add(inputNode);
                    playerPairSplit.Add(inputPlayerPairNode);
                    bankerPairSplit.Add(inputBankerPairNode);
                }else{
                    //先看是否有match
                    int lastRoadSplit = roadSplit.Count - 1;

                    // A result joins the last group when that group already holds it, when the
                    // result is a tie, or when the group holds only ties. Example: T, B, B, P
                    // gives [T,B,B] then [P]; B, T, P gives [B,T] then [P].
                    if(roadSplit[lastRoadSplit].Contains(input)  || input == "T" || roadSplit[lastRoadSplit].All(x => x=="T")){
                        // 有
                        roadSplit[lastRoadSplit].Add(input);
                        playerPairSplit[lastRoadSplit].Add(inputPlayerPair);
                        bankerPairSplit[lastRoadSplit].Add(inputBankerPair);
                    }else{
                        // 沒有match 加入新的List

                        List<string> inputNode = new List<string>();
                        List<bool> inputPlayerPairNode = new List<bool>();
                        List<bool> inputBankerPairNode = new List<bool>();
                        inputNode.Add(input);
                        inputBankerPairNode.Add(inputBankerPair);
                        inputPlayerPairNode.Add(inputPlayerPair);
                        roadSplit.Add(inputNode);
                        playerPairSplit.Add(inputPlayerPairNode);
                        bankerPairSplit.Add(inputBankerPairNode);
                    }
                }

                // Any value other than "B" or "P" is counted as a tie.
                if (input == "B")
                {
                    bankerAmt = bankerAmt + 1;
                    bankerText.GetComponent<Text>().text = bankerAmt.ToString();
                }
                else if (input == "P")
                {
                    playerAmt = playerAmt + 1;
                    playerText.GetComponent<Text>().text = playerAmt.ToString();
                }
                else
                {
                    tieAmt = tieAmt + 1;
                    tieText.GetComponent<Text>().text = tieAmt.ToString();
                }

                if (inputBankerPair){
                    bankerPairAmt = bankerPairAmt + 1;
                }
                if (inputPlayerPair){
                    playerPairAmt = playerPairAmt + 1;
                }

                roundAmt = roundAmt + 1;
            }
            // Written again after the loop so that an empty history still shows zeros.
            bankerText.GetComponent<Text>().text = bankerAmt.ToString();
            playerText.GetComponent<Text>().text = playerAmt.ToString();
            tieText.GetComponent<Text>().text = tieAmt.ToString();
            return CheckBigRoad();
        }

        /// <summary>
        /// ResetScoreBoard replaces these with 5000x6 grids before each use. The lock grid marks
        /// cells that already hold a result.
        /// </summary>
        private bool[,] bigRoadLockCondition = new bool[200 , 6];  
        private string[,] bigRoadString = new string[200 , 6];  

        /// <summary>
        /// Returns [streak, code]. The code is 3 when four or more single alternating results end
        /// the view; otherwise it is 0, 1 or 2 for a final banker, player or tie run.
        /// </summary>
        private List<int> CheckBigRoad(){
            Dictionary<int, string> outcomes = new Dictionary<int, string>();
            Dictionary<int, bool> playerOutcomes = new Dictionary<int, bool>();
            Dictionary<int, bool> bankerOutcomes = new Dictionary<int, bool>();
            // Shallow copies: the inner lists are still shared with the fields.
            List<List<string>> roadSplit = new List<List<string>>(this.roadSplit);
            List<List<bool>> playerPairSplit = new List<List<bool>>(this.playerPairSplit);
            List<List<bool>> bankerPairSplit = new List<List<bool>>(this.bankerPairSplit);

            int max = 0;
            for (int i = 0; i < roadSplit.Count; i++)
            {
                // Each group starts at the top of column i. Groups that turned right earlier may
                // already hold cells here, and the checks below steer around them.
                int column = i;
                int row = 0;

                for (int j = 0; j < roadSplit[i].Count; j++)
                {
                    //先確定是不是在範圍內
                    if(row < 5 && bigRoadLockCondition[column , row + 1 ] && roadSplit[i][j] == bigRoadString[column, row + 1]){
                        column = column + 1;
                        //遇到旁邊非空時下一格要移動
                        row = row - 1;
                        if(row < 0 ){
                            row = 0;
                        }
                    }
                    else if(column != 0 && row < 5 && bigRoadLockCondition[column - 1 , row + 1 ] && roadSplit[i][j] == bigRoadString[column - 1, row + 1]){
                        column = column + 1;
                        //遇到旁邊非空時下一格要移動
                        row = row - 1;
                        if(row < 0 ){
                            row = 0;
                        }
                    }
                    else if(row > 5){
                        row = 5;
                        column = column + 1;
                    }
                    else if(row < 4 && bigRoadLockCondition[column , row + 1 ]){
                        column = column + 1;
                        //遇到旁邊非空時下一格要移動
                        row = row - 1;
                        if(row < 0 ){
                            row = 0;
                        }
                    }
                    else if(bigRoadLockCondition[column , row]){
                        column = column + 1;
                        //遇到旁邊非空時下一格要移動
                        row = row - 1;
                        if(row < 0 ){
                            row = 0;
                        }
                    }
                    // Dictionary.Add throws if two results get the same key. max ends as the key
                    // of the last result placed.
                    outcomes.Add(column * 6 + row , roadSplit[i][j]);
                    max = column * 6 + row;
                    bigRoadLockCondition[column , row] = true;

                    if (playerPairSplit[i][j]){
                        playerOutcomes.Add(column * 6 + row , true);
                    }
                    if (bankerPairSplit[i][j]){
                        bankerOutcomes.Add(column * 6 + row , true);
                    }
                    // The next item of the group aims one row lower.
                    row = row + 1;

                }
            }

            //填牌到走到90格時換到下一個頁面
            int columnCol = max / 6;
            // Once the last column is 15 or more, the window starts at columnCol - 14 so the last
            // result lands in the rightmost visible column. Example: max = 100 gives columnCol 16
            // and baseColumnCol 2, so columns 2 to 16 are shown.
            int pageNum = columnCol/15;
            int baseColumnCol = 0;
            if(pageNum >= 1){
                baseColumnCol = columnCol - 14;
            }

            // These flags track the visible cells in key order. streak counts cells of the current
            // kind. longChain counts single banker or player runs in a row.
            int streak = 0;
            bool bankerWsittchActivate = false;
            bool playerWsittchActivate = false;
            bool superSixSwittchActivate = false;
            int longChain = 0;

            for (int i = 0; i < 90; i++)
            {
                // Each slot is hidden first, so slots outside the window or without a result stay
                // hidden.
                bigRoadColumn[i].SetActive(false);
                if(outcomes.ContainsKey(baseColumnCol*6 + i)){
                    bigRoadColumn[i].SetActive(true);
                    if(outcomes[baseColumnCol*6 + i] == "B"){
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[0];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                        // Switching into banker starts a new streak and counts one more
                        // alternation. A second banker in a row zeroes longChain. Example: B, P,
                        // B, P gives longChain 4.
                        if(!bankerWsittchActivate){
                            
                            bankerWsittchActivate = true;
                            playerWsittchActivate = false;
                            superSixSwittchActivate = false;
                            streak = 0;
                            longChain++;
                        }
                        else{
                            longChain = 0;
                        }
                        streak ++;
                        
                    }
                    else if(outcomes[baseColumnCol*6 + i] == "P")
                    {
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[1];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                        if(!playerWsittchActivate){
                            
                            bankerWsittchActivate = false;
                            playerWsittchActivate = true;
                            superSixSwittchActivate = false;

                            streak = 0;
                            longChain++;
                        }else{
                            longChain = 0;
                        }
                        streak ++;
                    }
                    else{
                        bigRoadColumn[i].GetComponent<Image>().sprite = bigRoadSprite[2];
                        bigRoadColumn[i].GetComponent<Image>().SetNativeSize();
                        // Switching to a tie zeroes longChain, so a tie breaks any alternation
                        // count.
                        if(!superSixSwittchActivate){
                            bankerWsittchActivate = false;
                            playerWsittchActivate = false;
                            superSixSwittchActivate = true;
                            streak = 0;
                            longChain = 0;
                        }
                        streak++;
                    }

                    // The pair markers are set on or off for every shown slot, so a reused slot
                    // never keeps an old marker.
                    if(playerOutcomes.ContainsKey(baseColumnCol*6 + i)){
                        bigRoadColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(true);
                    }else{
                        bigRoadColumn[i].transform.Find("PairContent/PlayerPair").gameObject.SetActive(false);
                    }

                    if(bankerOutcomes.ContainsKey(baseColumnCol*6 + i)){
                        bigRoadColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(true);
                    }else{
                        bigRoadColumn[i].transform.Find("PairContent/BankerPair").gameObject.SetActive(false);
                    }
                    //最末位
                    if(max == baseColumnCol*6 + i){
                        GameObject tweenObj = bigRoadColumn[i];
                        Image[] chipImages = tweenObj.GetComponentsInChildren<Image>();
                        LeanTween.value(gameObject, 1f, 0f, 0.5f).setLoopPingPong(10).setOnUpdate((float v)=>{
                            tweenObj.GetComponent<Image>().color = new Color(1f, 1f, 1f, v);
                            
                            foreach(Image img in chipImages){
                                img.color = new Color(1f, 1f, 1f, v);
                            }
                        });
                    }

                }
            }
            // An empty board returns only [0], because no flag was ever set.
            List<int> returnValue = new List<int>();
            returnValue.Add(streak);
            // Alternation takes priority over the kind of the last run.
            if(longChain >= 4){
                returnValue.Add(3);
            }
            else if(bankerWsittchActivate){
                returnValue.Add(0);
            }
            else if(playerWsittchActivate){
                returnValue.Add(1);
            }
            else if(superSixSwittchActivate){
                returnValue.Add(2);
            }
            return returnValue;
        }
    }
}
