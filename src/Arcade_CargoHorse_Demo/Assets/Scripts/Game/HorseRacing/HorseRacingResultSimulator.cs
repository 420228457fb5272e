/*
 * Builds fake server results from inspector values and feeds them to HorseRacingGameController
 * through the same three entry points HorseRacingDataManager uses: connected, start game and win
 * data. Each Generate method creates its own data and looks up the controller with
 * FindObjectOfType, so a controller must exist in the scene.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class HorseRacingResultSimulator : MonoBehaviour
    {
        public bool isRandomResult;

        /// <summary>
        /// Overwritten by GenerateRunResults on each call.
        /// </summary>
        public int winner1 = 1;

        public int winner2 = 2;
        
        public int[] oddsArr;

        [SerializeField]
        public HistoryDetails[] historyArr;

        public void GenerateSystemConnected()
        {
            var username = "simulation";
            double balance = 10f;

            FindObjectOfType<HorseRacingGameController>().OnReceiveSystemConnected(username, balance);
        }

        /// <summary>
        /// The multiplier has 15 slots; the loop needs oddsArr to hold at most 15 values, while
        /// Array.Copy clamps its count to 15. historyArr must hold at least five entries for the
        /// history loop.
        /// </summary>
        public void GenerateStartGame()
        {
            var model = new HorseRacingArcadeBetModel();
            model.playerName = "local";
            model.playerAmount = 1000;
            model.multiplier = new int[15];
            for (var i = 0; i < oddsArr.Length; i++)
            {
                model.multiplier[i] = oddsArr[i];
            }
            
            System.Array.Copy(oddsArr, model.multiplier, Mathf.Min(oddsArr.Length, 15));
            
            
            model.historyModel = new ArcadeHistoryModel[5];
            for (var i = 0; i < model.historyModel.Length; i++)
            {
                var history = new ArcadeHistoryModel();
                history.winner1 = historyArr[i].winner1;
                history.winner2 = historyArr[i].winner2;
                history.winnerMultiply = historyArr[i].odds;
                model.historyModel[i] = history;
            }

            FindObjectOfType<HorseRacingGameController>().OnReceiveStartGameData(model);
        }

        /// <summary>
        /// Random.Range with int arguments gives 1 to 6, and winner2 is the next horse, wrapping 6
        /// around to 1. For example, r=3 gives winners 3 and 4, and r=6 gives 6 and 1. Payout, bet
        /// and bonus values are fixed, and winnerPos1 to winnerPos3 and bonusNum are all -1.
        /// </summary>
        public void GenerateRunResults()
        {
            Debug.Log("GenerateRunResults");
            var r = Random.Range(1, 7);
            winner1 = r;
            winner2 = winner1 + 1;
            if (winner2 > 6) winner2 = 1;

            var model = new HorseRacingArcadeBetModel();

            model.winningModel = new ArcadeHistoryModel();
            model.winningModel.winner1 = winner1;
            model.winningModel.winner2 = winner2;
            model.winningModel.winnerMultiply = 400;
            model.winningModel.winnerPos1 = model.winningModel.winnerPos2 = model.winningModel.winnerPos3 = model.winningModel.bonusNum = -1;
            model.payOut = 10000;
            model.betAmount = 500;
            model.bonusMultiplier = 3;
            
            
            model.multiplier = new int[15];
            for (var i = 0; i < oddsArr.Length; i++)
            {
                model.multiplier[i] = oddsArr[i];
            }

           

            model.historyModel = new ArcadeHistoryModel[5];
            for (var i = 0; i < model.historyModel.Length; i++)
            {
                var history = new ArcadeHistoryModel();
                history.winner1 = historyArr[i].winner1;
                history.winner2 = historyArr[i].winner2;
                history.winnerMultiply = historyArr[i].odds;
                model.historyModel[i] = history;
            }

            FindObjectOfType<HorseRacingGameController>().OnReceiveWinGameData(model);
        }
        
        /// <summary>
        /// Serializable so entries can be edited in the inspector. Each entry's odds becomes a
        /// history model's winnerMultiply.
        /// </summary>
        [System.Serializable]
        public class HistoryDetails
        {
            public int winner1;
            public int winner2;
            public int odds;
        }
    }
}
