/*
 * Fills one history record from a JSON array whose elements map to fields by fixed position.
 */
namespace Fenrivia.Arcade{
	public class ArcadeHistoryModel
	{
		#region 1st Number
		public int winner1;
		public int winner2;
		public int winnerMultiply;
		public int specialWin;
		public int specialWinMultiply;
		public int bonusType;
		public int bonusNum;
		public int winningAmt;

		public int winnerPos1;
		public int winnerPos2;
		public int winnerPos3;
		public int winnerMultiply2;
		public int winnerMultiply3;
		#endregion

		public virtual void Init(SimpleJSON.JSONNode jsonResult){
			winner1 = jsonResult [0].AsInt;
			winner2 =  jsonResult [1].AsInt;
			winnerMultiply = jsonResult [2].AsInt;
			specialWin =  jsonResult [3].AsInt;
			specialWinMultiply =  jsonResult [4].AsInt;
			bonusType =  jsonResult [5].AsInt;
			// When bonusType is -1, element 6 is not read and bonusNum is zeroed rather than kept
			// from an earlier Init.
			if (bonusType != -1) {
				bonusNum =  jsonResult [6].AsInt;
			} else {
				bonusNum = 0;
			}

			// Otherwise winningAmt keeps whatever value it already held.
			if (jsonResult.Count > 6) {
				winningAmt =  jsonResult [7].AsInt;
			}
		}
	}
}
