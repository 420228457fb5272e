/*
 * Holds up to six chain behaviours in fixed slots, along with a count of filled slots, and maps
 * each reel to a pair of adjacent chains. Add fills slots by count, and the Remove overloads empty
 * them. Sort rebuilds the slot order from a digit in each chain's name. SetupReelAssociate reads
 * the slots as they stand, so the pairs follow whatever order Sort left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    [Serializable]
    public class ChainHolder
    {
        private const int MagicNumberArraySize = 6;
        [SerializeField]
        private bool bIsFreeSpin;

        [SerializeField]
        public ChainBehaviour[] ListOfChains = new ChainBehaviour[MagicNumberArraySize];

        private int m_Count = 0;
        /// <summary>
        /// The count is kept by Add, Remove and Clear, not recomputed from the array.
        /// </summary>
        public int Count { get { return m_Count; } }

        private Dictionary<ReelObject, Pair<ChainBehaviour, ChainBehaviour>> m_ReelAssociate = new Dictionary<ReelObject, Pair<ChainBehaviour, ChainBehaviour>>();
        public Dictionary<ReelObject, Pair<ChainBehaviour, ChainBehaviour>> ReelAssociate { get { return m_ReelAssociate; } }

        public ChainHolder() {}

        public ChainHolder(bool bIsFreeSpin)
        {
            this.bIsFreeSpin = bIsFreeSpin;
        }

        /// <summary>
        /// Writes at index m_Count and returns the new count. After Remove(1) on three filled
        /// slots, Count is 2 and the next Add writes slot 2. With six slots filled, a further Add
        /// indexes past the array.
        /// </summary>
        public int Add(ChainBehaviour NewBehaviour)
        {
            ListOfChains[m_Count] = NewBehaviour;
            m_Count++;

            return m_Count;
        }

        public int Remove(ChainBehaviour NewBehaviour)
        {
            // Every slot holding the same reference is emptied and counted down, so a chain added
            // twice lowers Count by two.
            for(int i = 0; i < ListOfChains.Length; i++)
            {
                if (ListOfChains[i] == null || ListOfChains[i] != NewBehaviour)
                {
                    continue;
                }

                ListOfChains[i] = null;
                m_Count--;
            }
            return m_Count;
        }

        public int Remove(int Index)
        {
            if (ListOfChains[Index] == null)
            {
                return m_Count;
            }

            ListOfChains[Index] = null;
            m_Count--;
            return m_Count;
        }

        public void Clear()
        {
            for(int i = 0; i < ListOfChains.Length; i++)
            {
                ListOfChains[i] = null;
            }
            m_Count = 0;
        }

        public void Sort()
        {
            if (m_Count <= 0)
            {
                return;
            }

            // Each chain's slot comes from its name. For "Reel (3)", '(' is at index 5 and the
            // next char '3' minus '0' gives slot 3. A name with no bracket, or one that starts
            // with it, goes to slot 0. Only the first m_Count slots are read, and only one digit
            // is used.
            ChainBehaviour[] ListOfChainCopy = new ChainBehaviour[MagicNumberArraySize];

            for(int i = 0; i < m_Count; i++)
            {
                string behaviorName = ListOfChains[i].name;
                int bracket = behaviorName.IndexOf('(');

                if(bracket <= 0)
                {
                    ListOfChainCopy[0] = ListOfChains[i];
                }
                else
                {
                    char tempNum = behaviorName.ToCharArray()[bracket + 1];
                    int newSpot = tempNum - '0';

                    ListOfChainCopy[newSpot] = ListOfChains[i];
                }
            }

            // Slots that no name targets stay null in the new array.
            ListOfChains = ListOfChainCopy;
        }

        public bool GetIsFreeSpin()
        {
            return bIsFreeSpin;
        }

        public void SetupReelAssociate(ReelObject[] ReelObjectCopy)
        {
            // Reel i takes slots i and i + 1, so the six slots can pair at most five reels. A reel
            // already present makes Dictionary.Add throw.
            for (int i = 0; i < ReelObjectCopy.Length; i++)
            {
                ReelObject TemporaryReelObject = ReelObjectCopy[i];
                m_ReelAssociate.Add(TemporaryReelObject, new Pair<ChainBehaviour, ChainBehaviour>());

                Pair<ChainBehaviour, ChainBehaviour> ChainPairs = new Pair<ChainBehaviour, ChainBehaviour>(ListOfChains[i], ListOfChains[i + 1]);
                m_ReelAssociate[TemporaryReelObject] = ChainPairs;
            }
        }

    }
}
