using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class Fish_GameAreaBehavior : MonoBehaviour
    {
        [SerializeField]
        private PoolView poolView;

        private Dictionary<int, int> fishTypeDic; // to store type of fish currently in game area
        private Dictionary<int, FishBehavior> fishBehaviorDic; // to store fish currently in game area

        // Use this for initialization
        void Start()
        {
            this.fishTypeDic = new Dictionary<int, int>();
            this.fishBehaviorDic = new Dictionary<int, FishBehavior>();
        }

        //To check the particular fish is available
        public bool IsValidTarget(int targetId)
        {
            return this.fishTypeDic.ContainsKey(targetId);
        }

        // to return all the type of fish is in game area
        public Dictionary<int, int> GetFishType
        {
            get
            {
                return this.fishTypeDic;
            }
        }

        // to return all the behavior of fish is in game area
        public Dictionary<int, FishBehavior> GetFishBehavior
        {
            get
            {
                return this.fishBehaviorDic;
            }
        }

        // to remove the type of fish in game area
        public void RemoveType(int targetId)
        {
            if (this.fishTypeDic.ContainsKey(targetId))
            {
                this.fishTypeDic.Remove(targetId);
            }

            if (fishBehaviorDic.ContainsKey(targetId))
            {
                this.fishBehaviorDic[targetId].NotifyFishRemoved();
                this.fishBehaviorDic.Remove(targetId);
            }
        }

        //to reset the 2 dics
        public void ResetType()
        {
            this.fishTypeDic = new Dictionary<int, int>();
            this.fishBehaviorDic = new Dictionary<int, FishBehavior>();
        }

        // To detect any fish that enter the game area and put it into the dic
        private void OnTriggerEnter2D(Collider2D other)
        {
            // to ensure that any other object without a fish script and collider will not get into this dic and break the game
            if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
            {
                int targetId = other.GetComponentInParent<FishBehavior>().fish.targetId;
                int targetType = other.GetComponentInParent<FishBehavior>().FishType;

                if (!this.fishTypeDic.ContainsKey(targetId))
                {
                    this.fishTypeDic.Add(targetId, targetType);
                }

                if (!this.fishBehaviorDic.ContainsKey(targetId))
                {
                    this.fishBehaviorDic.Add(targetId, other.GetComponentInParent<FishBehavior>());
                }
            }
        }
        
        // to detect any fish that has exited the game area and remove it from the dics
        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
            {
                int targetId = other.GetComponentInParent<FishBehavior>().fish.targetId;
                if (this.fishTypeDic.ContainsKey(targetId))
                {
                    this.fishTypeDic.Remove(targetId);
                }

                if (this.fishBehaviorDic.ContainsKey(targetId))
                {
                    this.fishBehaviorDic.Remove(targetId);
                }

                this.poolView.NotifyFishExitGameArea(other.GetComponentInParent<FishBehavior>());
            }
        }
    }
}
