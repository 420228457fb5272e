/*
 * Describes a group of targets spawned together on a path: the group id, path id, offset from the
 * path, spawn time and how long it lasts, plus an array of per-target entries. The constructor
 * fixes the group data; the entries come later through SetTargetInfo, either as a ready array or
 * parsed from a JSON list. Each TargetInfo holds an id, type, life points, alive flag, payout and
 * optional special data; only the alive flag and payout change after creation.
 */
using SimpleJSON;
using UnityEngine;

namespace MinoDex.Fish
{
    public class TargetObject
    {
        public int groupId { get; private set; }
        public string pathId { get; private set; }
        public Vector2 pathOffset { get; private set; }
        public double spawnTime { get; private set; }
        public double sustainTime { get; private set; }
        /// <summary>
        /// Null until one of the SetTargetInfo overloads runs.
        /// </summary>
        public TargetInfo[] targetInfo { get; private set; }

        public TargetObject(int _groupId, string _pathId, Vector2 _pathOffset, 
            double _spawnTime, double _sustainTime)
        {
            groupId = _groupId;
            pathId = _pathId;
            pathOffset = _pathOffset;
            spawnTime = _spawnTime;
            sustainTime = _sustainTime;
        }

        public void SetTargetInfo(TargetInfo[] _targetInfo)
        {
            // Keeps the caller's array reference, so later changes to that array show through
            // here.
            targetInfo = _targetInfo;
        }

        public void SetTargetInfo(JSONNode _targetInfo)
        {
            // Expects a JSON list of three-element arrays [id, type, lifePoint]; for example
            // [[5,2,30.0]] yields one entry with id 5, type 2 and 30 life points, alive and with
            // zero payout. An empty list gives an empty array, and any earlier array is replaced.
            targetInfo = new TargetInfo[_targetInfo.Count];
            for (int i = 0; i < _targetInfo.Count; i++)
            {
                targetInfo[i] = new TargetInfo(_targetInfo[i].AsArray[0].AsInt, _targetInfo[i].AsArray[1].AsInt, _targetInfo[i].AsArray[2].AsDouble);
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

            //Create - When Target Pool Create
            public TargetInfo(int _targetId, int _targetType, double _lifePoint)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                // New targets start alive with no payout; specialType keeps its default 0 and
                // specialParam stays null.
                this.isAlive = true;
                this.payout = 0;
            }

            //Create - When Target Is Death
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, double _payout, int _specialType)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = true;
                this.payout = _payout;
                // specialParam stays null here; only the last overload sets it.
                this.specialType = _specialType;
            }

            //Create - When Player Joining
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                // The alive state comes from the argument instead of defaulting to true;
                // specialType stays 0 and specialParam null.
                this.isAlive = _isAlive;
                this.payout = _payout;
            }

            //Create - When Player Joining
            public TargetInfo(int _targetId, int _targetType, double _lifePoint, bool _isAlive, double _payout, JSONArray _specialParam)
            {
                this.targetId = _targetId;
                this.targetType = _targetType;
                this.lifePoint = _lifePoint;
                this.isAlive = _isAlive;
                this.payout = _payout;
                // Holds the passed JSON array reference as given; specialType is left at 0.
                this.specialParam = _specialParam;
            }

            #region Function
            public void thisFishDeath()
            {
                // One-way: no method in this class sets isAlive back to true.
                isAlive = false;
            }

            public void setPayout(double payOut)
            {
                // Overwrites any earlier payout instead of adding to it.
                payout = payOut;
            }
            #endregion
        }
    }
}
