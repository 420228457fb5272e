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
			SimpleJSON.JSONArray array = new SimpleJSON.JSONArray ();
			array = jsonResult [0].AsArray;
			playerName = (string)array [0];
			playerAmount = array [1].AsDouble;
			if (array.Count > 2) { // 3 when get init data. 
				betAmount = array [2].AsDouble;
				payOut = array [3].AsDouble;
			}

			//data
			SimpleJSON.JSONArray array2 = new SimpleJSON.JSONArray();
			array2 = jsonResult [1][0].AsArray;
			minBet = array2 [0] [0].AsDouble;
			maxBet = array2 [0] [1].AsDouble;
			SimpleJSON.JSONArray array31 = new SimpleJSON.JSONArray ();
			array31 = array2 [1].AsArray;
			multiplier = new int[array31.Count];
			for(int i=0; i<array31.Count; i++){
				multiplier [array31 [i] [0].AsInt-1] = array31 [i] [1].AsInt;
			}

			SimpleJSON.JSONArray array32 = new SimpleJSON.JSONArray ();
			array32 = array2 [2].AsArray;
			historyModel = new ArcadeHistoryModel[array32.Count];
			for (int i = 0; i < array32.Count; i++) {
				historyModel [i] = new ArcadeHistoryModel ();
				historyModel [i].Init (array32 [i].AsArray);
			}
		}

		public virtual void InitWinning(SimpleJSON.JSONNode jsonResult){
			//player data
			SimpleJSON.JSONArray array = new SimpleJSON.JSONArray ();
			array = jsonResult [0].AsArray;
			playerName = (string)array [0];
			playerAmount = array [1].AsDouble;
			betAmount = array [2].AsDouble;
			payOut = array [3].AsDouble;

			//data
			SimpleJSON.JSONArray array2 = new SimpleJSON.JSONArray();
			array2 = jsonResult [1][0].AsArray;
			betString = array2.ToString ();
			winningModel = new ArcadeHistoryModel ();
			winningModel.Init (array2.AsArray);

			//data
			SimpleJSON.JSONArray array3 = new SimpleJSON.JSONArray();
			array3 = jsonResult [2][0].AsArray;
			minBet = array3 [0] [0].AsDouble;
			maxBet = array3 [0] [1].AsDouble;
			SimpleJSON.JSONArray array31 = new SimpleJSON.JSONArray ();
			array31 = array3 [1].AsArray;
			multiplier = new int[array31.Count];
			for(int i=0; i<array31.Count; i++){
				multiplier [array31 [i] [0].AsInt-1] = array31 [i] [1].AsInt;
			}

			SimpleJSON.JSONArray array32 = new SimpleJSON.JSONArray ();
			array32 = array3 [2].AsArray;
			historyModel = new ArcadeHistoryModel[array32.Count];
			for (int i = 0; i < array32.Count; i++) {
				historyModel [i] = new ArcadeHistoryModel ();
				historyModel [i].Init (array32 [i].AsArray);
			}
		}
	}
}
