/*
 * Keeps a registry, keyed by target id, of the targets currently inside the game area, with each
 * target's type and behaviour component. Plain fish are added and removed by this object's trigger
 * enter and exit. The other kinds are added through the SetType overloads. fishTypeDic is shared
 * by all kinds, so it decides whether an id counts as valid. RemoveType, ResetType and
 * OnFishBehaviorCleanup remove entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Fish_GameAreaBehavior : MonoBehaviour
    {
        /// <summary>
        /// Maps each registered id to its type value, whatever kind of behaviour registered it.
        /// </summary>
        Dictionary<int, int> fishTypeDic;
        Dictionary<int, FishBehavior> fishBehaviorDic;
        Dictionary<int, DragonBehavior> dragonBehaviorDic;
        Dictionary<int, TacoBehavior> tacoBehaviorDic;
        Dictionary<int, CrabBehavior> crabBehaviorDic;
        Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;

        // Start is called before the first frame update
        void Start()
        {
            // The dictionaries are only created here, so any call before Start would find them
            // null.
            fishTypeDic = new Dictionary<int, int>();
            fishBehaviorDic = new Dictionary<int, FishBehavior>();
            dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
            tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
        }

        /// <summary>
        /// An id is valid only while it is in fishTypeDic.
        /// </summary>
        public bool IsValidTarget(int targetId)
        {
            return fishTypeDic.ContainsKey(targetId);
        }

        /// <summary>
        /// These getters return the live dictionaries, not copies. After ResetType, a reference
        /// taken earlier still points to the old dictionary.
        /// </summary>
        public Dictionary<int, int> GetFishType
        {
            get
            {
                return fishTypeDic;
            }
        }
        public Dictionary<int, FishBehavior> GetFishBehavior
        {
            get
            {
                return fishBehaviorDic;
            }
        }
        public Dictionary<int, DragonBehavior> GetDragonBehavior
        {
            get
            {
                return dragonBehaviorDic;
            }
        }
        public Dictionary<int, TacoBehavior> GetTacoBehavior
        {
            get
            {
                return tacoBehaviorDic;
            }
        }
        public Dictionary<int, CrabBehavior> GetCrabBehavior
        {
            get
            {
                return crabBehaviorDic;
            }
        }
        public Dictionary<int, BulbFishBehavior> GetBulbFishBehavior
        {
            get
            {
                return bulbFishBehaviorDic;
            }
        }
        public Dictionary<int, CrocodileBehavior> GetCrocodileBehavior
        {
            get
            {
                return crocodileBehaviorDic;
            }
        }

        /// <summary>
        /// The first registration wins. A duplicate key is ignored in both dictionaries, so an id
        /// keeps the type value it was first given.
        /// </summary>
        public void SetType(int key, int value, DragonBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!dragonBehaviorDic.ContainsKey(key))
            {
                dragonBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, TacoBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!tacoBehaviorDic.ContainsKey(key))
            {
                tacoBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, CrabBehavior bh)
        {
            Debug.Log("<color=red>set crab " + key + "</color>");
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!crabBehaviorDic.ContainsKey(key))
            {
                crabBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, BulbFishBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!bulbFishBehaviorDic.ContainsKey(key))
            {
                bulbFishBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, CrocodileBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!crocodileBehaviorDic.ContainsKey(key))
            {
                crocodileBehaviorDic.Add(key, bh);
            }
        }

        /// <summary>
        /// Removes the id from every dictionary, so it works whatever kind registered it. An
        /// unknown id does nothing.
        /// </summary>
        public void RemoveType(int targetId)
        {
            if (fishTypeDic.ContainsKey(targetId))
            {
                fishTypeDic.Remove(targetId);
            }
            if (fishBehaviorDic.ContainsKey(targetId))
            {
                fishBehaviorDic.Remove(targetId);
            }
            if (dragonBehaviorDic.ContainsKey(targetId))
            {
                dragonBehaviorDic.Remove(targetId);
            }
            if (tacoBehaviorDic.ContainsKey(targetId))
            {
                tacoBehaviorDic.Remove(targetId);
            }
            if (crabBehaviorDic.ContainsKey(targetId))
            {
                crabBehaviorDic.Remove(targetId);
            }
            if (bulbFishBehaviorDic.ContainsKey(targetId))
            {
                bulbFishBehaviorDic.Remove(targetId);
            }
            if (crocodileBehaviorDic.ContainsKey(targetId))
            {
                crocodileBehaviorDic.Remove(targetId);
            }
        }

        /// <summary>
        /// Replaces the dictionaries with new empty ones instead of clearing the existing ones.
        /// </summary>
        public void ResetType()
        {
            fishTypeDic = new Dictionary<int, int>();
            fishBehaviorDic = new Dictionary<int, FishBehavior>();
            dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
            tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
        }

        /// <summary>
        /// Only colliders tagged Fish with a FishBehavior above them are registered here.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
            {
                int targetId = other.GetComponentInParent<FishBehavior>().fish.targetId;
                int fishType = other.GetComponentInParent<FishBehavior>().FishType;
                if (!fishTypeDic.ContainsKey(targetId))
                {
                    fishTypeDic.Add(targetId, fishType);
                }
                if (!fishBehaviorDic.ContainsKey(targetId))
                {
                    fishBehaviorDic.Add(targetId, other.GetComponentInParent<FishBehavior>());
                }
            }
        }

        /// <summary>
        /// Leaving the area removes only the plain-fish entries. The other kinds stay until
        /// RemoveType or ResetType.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
            {
                int targetId = other.GetComponentInParent<FishBehavior>().fish.targetId;
                if (fishTypeDic.ContainsKey(targetId))
                {
                    fishTypeDic.Remove(targetId);
                }
                if (fishBehaviorDic.ContainsKey(targetId))
                {
                    fishBehaviorDic.Remove(targetId);
                }
            }
        }

        /// <summary>
        /// Drops plain-fish entries whose behaviour object has been destroyed; Unity's overloaded
        /// == makes a destroyed object equal null.
        /// </summary>
        public void OnFishBehaviorCleanup()
        {
            List<int> list = new List<int>();
            // The keys are collected first and removed afterwards, because removing from a
            // Dictionary during foreach throws.
            foreach (KeyValuePair<int, FishBehavior> item in fishBehaviorDic)
            {
                if (item.Value == null)
                {
                    list.Add(item.Key);
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                RemoveType(list[i]);
            }

            list = new List<int>();
        }
    }
}
