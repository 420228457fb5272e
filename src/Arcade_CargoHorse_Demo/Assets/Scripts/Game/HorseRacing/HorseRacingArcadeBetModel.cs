/*
 * Fills the bet model from a server JSON reply in one of two layouts. Both methods read the
 * player's name and balance from jsonResult[0]. They then read the starter, finisher and sprinter
 * values, the multiplier table and the history rows from one details block. Init finds that block
 * at jsonResult[1][0]; InitWinning finds it at jsonResult[2][0] and also parses jsonResult[1][0]
 * into winningModel. Each call replaces multiplier and historyModel with new arrays.
 */
using SimpleJSON;

namespace Fenrivia.Arcade
{
    public class HorseRacingArcadeBetModel : ArcadeBetModel
    {
        public int starter;
        public int finisher;
        public int sprinter;

        public int bonusMultiplier = 1;
        public int freeHorse = -1;

        public override void Init(JSONNode jsonResult)
        {
            JSONArray userData = new JSONArray();
            userData = jsonResult[0].AsArray;

            playerName = userData[0];
            playerAmount = userData[1].AsDouble;

            // Entries 2 and 3 are read only when the array has more than two entries; otherwise
            // betAmount and payOut keep their previous values.
            if (userData.Count > 2)
            {
                betAmount = userData[2].AsDouble;
                payOut = userData[3].AsDouble;
            }
            
            JSONArray multiplierDetails = new JSONArray();
            multiplierDetails = jsonResult[1][0].AsArray;

            // multiplierDetails[0] holds three ints in order starter, finisher, sprinter; [1]
            // holds the multiplier pairs; [2] holds the history rows.
            starter = multiplierDetails[0][0].AsInt;
            finisher = multiplierDetails[0][1].AsInt;
            sprinter = multiplierDetails[0][2].AsInt;

            JSONArray multiplierArr = new JSONArray();
            multiplierArr = multiplierDetails[1].AsArray;
            multiplier = new int[multiplierArr.Count];
            for (int i = 0; i < multiplierArr.Count; i++)
            {
                // Each pair is [1-based slot, value]: [3, 5] stores 5 in multiplier[2]. The array
                // size comes from the pair count, and the pairs need not arrive in slot order.
                multiplier[multiplierArr[i][0].AsInt - 1] = multiplierArr[i][1].AsInt;
            }


            JSONArray historyArr = new JSONArray();
            historyArr = multiplierDetails[2].AsArray;
            historyModel = new HorseRacingArcadeHistoryModel[historyArr.Count];
            for (int i = 0; i < historyArr.Count; i++)
            {
                historyModel[i] = new HorseRacingArcadeHistoryModel();
                historyModel[i].Init(historyArr[i].AsArray);
            }
        }

        public override void InitWinning(JSONNode jsonResult)
        {
            
            JSONArray userData = new JSONArray();
            userData = jsonResult[0].AsArray;
            playerName = userData[0];
            playerAmount = userData[1].AsDouble;

            if (userData.Count > 2)
            {
                betAmount = userData[2].AsDouble;
                payOut = userData[3].AsDouble;
            }

            // Here the three values come from jsonResult[2][0][0], the same block that
            // multiplierDetails points to below, rather than from jsonResult[1].
            starter = jsonResult[2][0][0][0].AsInt;
            finisher = jsonResult[2][0][0][1].AsInt;
            sprinter = jsonResult[2][0][0][2].AsInt;
            
            JSONArray winningArr = new JSONArray();
            // jsonResult[1][0] is a single row in the history layout, parsed the same way as each
            // history entry.
            winningArr = jsonResult[1][0].AsArray;
            winningModel = new HorseRacingArcadeHistoryModel();
            winningModel.Init(winningArr.AsArray);

            JSONArray multiplierDetails = new JSONArray();
            multiplierDetails = jsonResult[2][0].AsArray;

            JSONArray multiplierArr = new JSONArray();
            multiplierArr = multiplierDetails[1].AsArray;
            multiplier = new int[multiplierArr.Count];
            for (int i = 0; i < multiplierArr.Count; i++)
            {
                multiplier[multiplierArr[i][0].AsInt - 1] = multiplierArr[i][1].AsInt;
            }


            JSONArray historyArr = new JSONArray();
            historyArr = multiplierDetails[2].AsArray;
            historyModel = new HorseRacingArcadeHistoryModel[historyArr.Count];
            for (int i = 0; i < historyArr.Count; i++)
            {
                historyModel[i] = new HorseRacingArcadeHistoryModel();
                historyModel[i].Init(historyArr[i].AsArray);
            }
        }
    }
}
