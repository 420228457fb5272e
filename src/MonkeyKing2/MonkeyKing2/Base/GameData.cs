/*
 * Holds the client-side state of one game round as a serializable Unity object: session and round
 * fields, the payout and side-bet tables, history, and result lists. GetPayoutForIcon looks up an
 * icon's payout in payoutList, and GetTotalWin adds the player wins to resultPlayerSideBet. Reset
 * clears only the win data and ResetResultData only the session and round fields, so neither
 * touches the other's state.
 */
namespace ValbeTia.Arcade.MonkeyKing
{
	using UnityEngine;
	using System.Collections.Generic;
	using System;

	[Serializable]
	public class GameData
	{ 
		#region API information
		public string tokenId;
		public long playerTime;
		
		public string playerName;
		public string currency;
		
		public string exchangeRate;
		
		public long totalBet;
		
		public long playerOldBalance;
		
		public long serverTime;
		public int serverResponseStatus;
		public int status;
		public int roundId;
		public long betEndTime;
		public int betRemainTime;
		
		//what user's bet on
		public long stake;
		public int resultBonusType;
		public string resultSideBet; //player, bank, tie
		
		//Update when game finished
		public double balance;
		
		//luck-bag calculate
		public int resultPlayerSideBet; //Totalwin - side bet = (probably - multiplier) * bonus amount
		
		public int[] resultBonusIcon;
		public int resultBonusWin;
		
		#endregion
		
		#region Game Object
		[Header("Server Response")]
		public List<BetIconData> payoutList;
		public List<SideBetData> sideBetList;
		
		#endregion
		
		//List wel be show in history panel
		public List<HistoryData> historyList;

		public List<ResultIconListData> resultIconList;
		public List<ResultPlayerWinData> resultPlayerWin;
		
		/// <summary>
		/// A roundId of -1 marks that no round is loaded; payoutList, the result lists and
		/// resultPlayerSideBet are left as they are.
		/// </summary>
		public void ResetResultData()
		{
			//result 
			tokenId = "";
			roundId = -1;
			status = 0;
			balance = 0;
		}

		/// <summary>
		/// The loop never stops early, so when two entries share an icon the last one wins; an icon
		/// that is not in the list gives 0.
		/// </summary>
		public int GetPayoutForIcon(int icon)
		{
			int payout = 0;
			foreach (BetIconData data in payoutList) {
				if (data.Icon == icon) {
					payout = data.Payout;
				}
			}
			return payout;
		}
		
		/// <summary>
		/// The total is recomputed on every read, so it follows later changes to resultPlayerWin.
		/// For example, wins of 100 and 50 with a side bet of 20 give 170.
		/// </summary>
		public double GetTotalWin
		{
			get {
				double totalWin = 0;

				foreach (ResultPlayerWinData win in resultPlayerWin) {
					totalWin += win.Win;
				}

				totalWin += resultPlayerSideBet;

				return totalWin;
			}
		}
		
		/// <summary>
		/// Clear empties the existing list instance, so any other holder of that reference sees it
		/// empty too.
		/// </summary>
		public void Reset()
		{
			resultPlayerWin.Clear ();
			resultPlayerSideBet = 0;
		}
		
		[Serializable]
		public class BetIconData : ICloneable{
			public int Icon; //不要改變icon位置，icon順序會影響計算
			public int Value;
			public int Payout;
			
			/// <summary>
			/// Payout keeps its default of 0 until it is set.
			/// </summary>
			public BetIconData() : this(0,0) {}

			public BetIconData(int _icon, int _value) {
				Icon = _icon;
				Value = _value; 
			}
			
			/// <summary>
			/// This is a field-by-field copy, so changing the copy's numbers leaves the original
			/// unchanged.
			/// </summary>
			public object Clone()
			{
				var copy = new BetIconData ();
				copy.Icon = Icon;
				copy.Value = Value;
				copy.Payout = Payout;
				return copy;
			}
		}

		[Serializable]
		public class SideBetData:ICloneable{
			public string Type;
			public int Value;
			public int Payout;
			
			public SideBetData(string _type, int _value) {
				Type = _type;
				Value = _value;
			}
			
			public object Clone()
			{
				var copy = new SideBetData (Type, Value);
				copy.Type = Type;
				copy.Value = Value;
				copy.Payout = Payout;
				return copy;
			}
		}

		//History
		[Serializable]
		public class HistoryData
		{
			public int Icon;
			public string Type;
			public int BonusType;
			
			public override string ToString ()
			{
				return string.Format ("[HistoryData: Icon={0}, Type={1}, BonusType={2}]", Icon, Type, BonusType);
			}
		}
		
		[Serializable]
		public class BetHistoryData
		{
			public string BetDateTime;
			public string BetID;
			public int TotalBet;
			public int TotalWin;
			public int Icon;
			public string SideBet;
			public int BonusType;
			public int IconPayout;
		}

		//ResultIconData
		[Serializable]
		public class ResultIconListData
		{
			public int Icon;
			public int Position;

			public ResultIconListData(int _icon, int _position) {
				Icon = _icon;
				Position = _position;
			}

			public override string ToString ()
			{
				return string.Format ("[ResultIconListData: Icon={0}, Position={1}", Icon, Position);
			}

		}

		//Player Bonus Win
		[Serializable]
		public class ResultPlayerWinData
		{
			public int Icon;
			/// <summary>
			/// Because this is a sum over all of the player's icons, GetTotalWin adds it directly
			/// without scaling it.
			/// </summary>
			public int Win; //all player icon total. not a per-spin amount!!
			
			public override string ToString ()
			{
				return string.Format ("[ResultPlayerWinData: Icon={0}, Win={1}", Icon, Win);
			}
		}
	}
}
