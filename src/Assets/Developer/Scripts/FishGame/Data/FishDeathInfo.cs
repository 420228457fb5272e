using UnityEngine;

namespace MinoDex.BranoNex{
	/// <summary>
	/// a handler to list of fish the player killed
	/// </summary>
	public class FishDeathInfo {

		public int playerId {get;private set;}
		public int fishId {get;private set;}
		public double winAmount{get;private set;}

		public FishDeathInfo (int _playerId , int _fishId , double _winAmount)	{
			this.playerId = _playerId;
			this.fishId = _fishId;
			this.winAmount = _winAmount;
		}
	}
}
