/*
 * Holds table and player state parsed from JSON arrays. Init expects [player, [table]], while
 * InitWinning expects [player, [winning result], [table]]. In both, table is [[minBet, maxBet],
 * multiplier pairs, history rows].
 */
namespace Fenrivia.Arcade{
	public class ArcadeBetModel
	{
		public int[] multiplier;
		public ArcadeHistoryModel[] historyModel;

		public double minBet;
		public double maxBet;
		public int numPlayer;
		public string playerName;
		public double playerAmount;
		public double betAmount;
		public double payOut;
		public string betString;
		public ArcadeHistoryModel winningModel;

		public virtual void Init(SimpleJSON.JSONNode jsonResult){
			//player data
			SimpleJSON.JSONArray playerData = new SimpleJSON.JSONArray ();
			playerData = jsonResult [0].AsArray;
			playerName = (string)playerData [0];
			playerAmount = playerData [1].AsDouble;
			// Index 3 is read along with index 2, so a third entry must come with a fourth.
			if (playerData.Count > 2) { // 3 when get init data. 
				betAmount = playerData [2].AsDouble;
				payOut = playerData [3].AsDouble;
			}

			//data
			SimpleJSON.JSONArray tableData = new SimpleJSON.JSONArray();
			tableData = jsonResult [1][0].AsArray;
			minBet = tableData [0] [0].AsDouble;
			maxBet = tableData [0] [1].AsDouble;
			SimpleJSON.JSONArray multiplierData = new SimpleJSON.JSONArray ();
			multiplierData = tableData [1].AsArray;
			// Each pair is [slot, multiplier] with a 1-based slot, so the order of pairs does not
			// matter: [[2,5],[1,3]] gives {3, 5}. Slot numbers must run from 1 to the number of
			// pairs.
			multiplier = new int[multiplierData.Count];
			for(int i=0; i<multiplierData.Count; i++){
				multiplier [multiplierData [i] [0].AsInt-1] = multiplierData [i] [1].AsInt;
			}

			SimpleJSON.JSONArray historyData = new SimpleJSON.JSONArray ();
			historyData = tableData [2].AsArray;
			// Each history row is parsed by ArcadeHistoryModel.Init, in the order received.
			historyModel = new ArcadeHistoryModel[historyData.Count];
			for (int i = 0; i < historyData.Count; i++) {
				historyModel [i] = new ArcadeHistoryModel ();
				historyModel [i].Init (historyData [i].AsArray);
			}
		}

		/// <summary>
		/// Unlike Init, the player data here must always include bet amount and payout at indices 2
		/// and 3.
		/// </summary>
		public virtual void InitWinning(SimpleJSON.JSONNode jsonResult){
			//player data
			SimpleJSON.JSONArray playerData = new SimpleJSON.JSONArray ();
			playerData = jsonResult [0].AsArray;
			playerName = (string)playerData [0];
			playerAmount = playerData [1].AsDouble;
			betAmount = playerData [2].AsDouble;
			payOut = playerData [3].AsDouble;

			//data
			SimpleJSON.JSONArray winningData = new SimpleJSON.JSONArray();
			winningData = jsonResult [1][0].AsArray;
			// betString keeps the JSON text of the winning result.
			betString = winningData.ToString ();
			winningModel = new ArcadeHistoryModel ();
			winningModel.Init (winningData.AsArray);

			//data
			SimpleJSON.JSONArray tableData = new SimpleJSON.JSONArray();
			// The table sits at index 2 here and is parsed the same way as in Init.
			tableData = jsonResult [2][0].AsArray;
			minBet = tableData [0] [0].AsDouble;
			maxBet = tableData [0] [1].AsDouble;
			SimpleJSON.JSONArray multiplierData = new SimpleJSON.JSONArray ();
			multiplierData = tableData [1].AsArray;
			multiplier = new int[multiplierData.Count];
			for(int i=0; i<multiplierData.Count; i++){
				multiplier [multiplierData [i] [0].AsInt-1] = multiplierData [i] [1].AsInt;
			}

			SimpleJSON.JSONArray historyData = new SimpleJSON.JSONArray ();
			historyData = tableData [2].AsArray;
			historyModel = new ArcadeHistoryModel[historyData.Count];
			for (int i = 0; i < historyData.Count; i++) {
				historyModel [i] = new ArcadeHistoryModel ();
				historyModel [i].Init (historyData [i].AsArray);
			}
		}
	}
}
