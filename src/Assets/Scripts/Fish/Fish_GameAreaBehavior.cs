/*
 * Keeps, for the targets currently in the area, a map from targetId to fish type plus one behavior
 * map per kind of target. Ordinary fish come and go through 2D trigger events on colliders tagged
 * "Fish"; dragons, tacos, crabs, bulb fish and crocodiles are added by SetType and taken out by
 * RemoveType. IsValidTarget answers from the type map alone, so a target counts as soon as either
 * path has added it. All maps are made in Start, so calls before Start find null maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_GameAreaBehavior : MonoBehaviour
    {
        /// <summary>
        /// targetId to fish type; the key set behind IsValidTarget, shared by every kind of target.
        /// </summary>
        private Dictionary<int, int> fishTypeDic;
        private Dictionary<int, FishBehavior> fishBehaviorDic;
        private Dictionary<int, DragonBehavior> dragonBehaviorDic;
        private Dictionary<int, TacoBehavior> tacoBehaviorDic;
        private Dictionary<int, CrabBehavior> crabBehaviorDic;
        private Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        private Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;

        /// <summary>
        /// The maps are made in Start rather than Awake, so another component's Awake or OnEnable
        /// calling SetType or IsValidTarget would meet null maps.
        /// </summary>
        void Start()
        {
            fishTypeDic = new Dictionary<int, int>();
            fishBehaviorDic = new Dictionary<int, FishBehavior>();
            dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
            tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
    }

        public bool IsValidTarget(int targetId)
        {
            return fishTypeDic.ContainsKey(targetId);
        }

        /// <summary>
        /// The getters return the live maps; a reference kept from before ResetType still points to
        /// the replaced map, not the new one.
        /// </summary>
        public Dictionary<int, int> GetFishType { get { return fishTypeDic; } }
        public Dictionary<int, FishBehavior> GetFishBehavior { get { return fishBehaviorDic; } }
        public Dictionary<int, DragonBehavior> GetDragonBehavior { get { return dragonBehaviorDic; } }
        public Dictionary<int, TacoBehavior> GetTacoBehavior { get { return tacoBehaviorDic; } }
        public Dictionary<int, CrabBehavior> GetCrabBehavior { get { return crabBehaviorDic; } }
        public Dictionary<int, BulbFishBehavior> GetBulbFishBehavior { get { return bulbFishBehaviorDic; } }
        public Dictionary<int, CrocodileBehavior> GetCrocodileBehavior { get { return crocodileBehaviorDic; } }

        /// <summary>
        /// A key already present keeps its first value in each map separately: re-registering an id
        /// that is already an ordinary fish leaves its type as it was, but this kind's map still
        /// gains the id if it lacks it; each SetType overload works the same way.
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
        /// Clears the id from all seven maps, whichever kind it was registered as; an unknown id
        /// changes nothing.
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
        /// Replaces the maps with new empty ones rather than clearing the existing ones.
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

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                // GetComponentInParent lets the collider sit on a child of the fish object; a
                // tagged collider with no FishBehavior above it is ignored.
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    // The key is fish.targetId and the value FishType; a fish that enters again
                    // before leaving keeps its first entry.
                    int keyMap = other.GetComponentInParent<FishBehavior>().fish.targetId;
                    int valueMap = other.GetComponentInParent<FishBehavior>().FishType;

                    if (!fishTypeDic.ContainsKey(keyMap))
                    {
                        fishTypeDic.Add(keyMap, valueMap);
                    }

                    if (!fishBehaviorDic.ContainsKey(keyMap))
                    {
                        fishBehaviorDic.Add(keyMap, other.GetComponentInParent<FishBehavior>());
                    }
                }
            }

        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    // Leaving touches only the type map and the ordinary fish map; the per-kind
                    // maps filled by SetType are left as they are.
                    int keyMap = other.GetComponentInParent<FishBehavior>().fish.targetId;


                    if (fishTypeDic.ContainsKey(keyMap))
                    {
                        fishTypeDic.Remove(keyMap);
                    }

                    if (fishBehaviorDic.ContainsKey(keyMap))
                    {
                        fishBehaviorDic.Remove(keyMap);
                    }
                }
            }
        }
    }
} 
