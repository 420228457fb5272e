/*
 * Describes one spawned group of targets: which path it follows, its offset on that path, when it
 * spawns and how long it lasts, plus an array of TargetInfo entries for the individual targets.
 * The group's fields are fixed at construction, while the target list is filled later through one
 * of the SetTargetInfo overloads. Each TargetInfo tracks its own life, alive flag and payout.
 */
using UnityEngine;
using SimpleJSON;

namespace MinoDex.MicroFish
{
	public class TargetObject
	{
		public int groupId { get; private set; }
		public string pathId { get; private set; }
		public Vector2 pathOffset { get; private set; }
		public double spawnTime { get; private set; }
		public double sustainTime { get; private set; }
		/// <summary>
		/// Null until a SetTargetInfo overload runs.
		/// </summary>
		public TargetInfo[] targetInfo { get; private set; }

		public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, double _spawnTime, double _sustainTime)
		{
			groupId = _groupId;
			pathId = _pathId;
			pathOffset = _pathOffset;
			spawnTime = _spawnTime;
			sustainTime = _sustainTime;
		}

		public void SetTargetInfo(TargetInfo[] _targetInfo)
		{
			targetInfo = _targetInfo;
		}

		/// <summary>
		/// Each element must be an array of [id, type, lifePoint]; for example [[5,2,30.5]] gives
		/// one alive target with id 5, type 2, life 30.5 and payout 0. An empty node gives an empty
		/// array, and any previous list is replaced.
		/// </summary>
		public void SetTargetInfo(JSONNode _targetInfo)
		{
			targetInfo = new TargetInfo[_targetInfo.Count];

			for (int i = 0; i < _targetInfo.Count; i++)
			{
				targetInfo[i] = new TargetInfo(
					_targetInfo[i].AsArray[0].AsInt,
					_targetInfo[i].AsArray[1].AsInt,
					_targetInfo[i].AsArray[2].AsDouble
				);
			}
		}

		public class TargetInfo
		{
			public int targetId { get; private set; }
			public int targetType { get; private set; }
			public double lifePoint { get; private set; }
			public bool isAlive { get; private set; }
			public double payout { get; private set; }
			public int specialType { get; private set; }
			public JSONArray specialParam { get; private set; }

			/// <summary>
			/// Constructors that omit specialType or specialParam leave them at 0 and null.
			/// </summary>
			public TargetInfo(int _targetId, int _targetType, double _lifePoint)
			{
				targetId = _targetId;
				targetType = _targetType;
				lifePoint = _lifePoint;
				isAlive = true;
				payout = 0;
			}

			public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout, int _specialType)
			{
				targetId = _targetId;
				targetType = _targetType;
				lifePoint = _lifePoint;
				isAlive = true;
				payout = _payout;
				specialType = _specialType;
			}

			public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout)
			{
				targetId = _targetId;
				targetType = _targetType;
				lifePoint = _lifePoint;
				isAlive = _isAlive;
				payout = _payout;
			}
			public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout, JSONArray _specialParam)
			{
				targetId = _targetId;
				targetType = _targetType;
				lifePoint = _lifePoint;
				isAlive = _isAlive;
				payout = _payout;
				specialParam = _specialParam;
			}

			/// <summary>
			/// One-way: no member sets isAlive back to true.
			/// </summary>
			public void thisFishDeath()
			{
				isAlive = false;
			}

			public void setPayout(double payOut)
			{
				this.payout = payOut;
			}
		}
	}
}
