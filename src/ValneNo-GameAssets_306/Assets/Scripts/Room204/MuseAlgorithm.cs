/*
 * Simulates coin draws for the three-muse bonus. Each coin code is turned by Muses.GetMuseType
 * into flags for the left, middle and right muse, and each flag that is set raises that muse's
 * count. Drawing stops once any muse reaches 5, or after 15 coins. The algorithm type picks the
 * coins: Normal draws random codes, and each other type repeats one fixed code to force an
 * outcome. The counts, totalWins and winningMuses are read through TotalWinningMuses and
 * WinningMuses after GenerateCoins. The counts and totalWins carry over between calls on the same
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.Room204Muse
{
    public class MuseAlgorithm
    {
        private int leftMuseCount;
        private int middleMuseCount;
        private int rightMuseCount;
        private int totalWins;
        /// <summary>
        /// Caps the draws. If no muse reaches 5 within 15 coins, all 15 are returned and no muse is
        /// recorded as a winner.
        /// </summary>
        private int totalIterationNeeded = 15;

        private List<int> coinResults;
        private List<int> winningMuses;
        private AlgorithmType algoType;

        public enum AlgorithmType
        {
            Normal,
            AllWin,
            TwoWinA,
            TwoWinB,
            TwoWinC
        }

        public MuseAlgorithm(AlgorithmType type = AlgorithmType.Normal)
        {
            this.algoType = type;
        }

        public List<int> GenerateCoins()
        {
            winningMuses = new List<int>();
            coinResults = new List<int>();

            for (int i = 0; i < totalIterationNeeded; i++)
            {
                int returnedInt = 0;
                switch (algoType)
                {
                    case AlgorithmType.Normal:
                        // The int overload of Random.Range excludes its upper bound, so Normal
                        // draws codes 1 to 6.
                        returnedInt = UnityEngine.Random.Range(1, 7);
                        break;
                    case AlgorithmType.AllWin:
                        returnedInt = 7;
                        break;
                    case AlgorithmType.TwoWinA:
                        returnedInt = 6;
                        break;
                    case AlgorithmType.TwoWinB:
                        returnedInt = 5;
                        break;
                    case AlgorithmType.TwoWinC:
                        returnedInt = 3;
                        break;
                }
               
                CountMuseCoinAllocation(returnedInt);
                coinResults.Add(returnedInt);
                // A single coin can push several muses to 5 at once. All of them are recorded
                // before the loop stops, so up to three winners are possible.
                if (CheckWinningConditionMet() == true) break;
            }
            return coinResults;
        }

        /// <summary>
        /// Records indexes 0 for left, 1 for middle and 2 for right for every muse whose count has
        /// reached 5. It reports a win when at least one muse is recorded.
        /// </summary>
        private bool CheckWinningConditionMet()
        {
            if (leftMuseCount >= 5)
            {
                winningMuses.Add(0);
                totalWins++;
            }

            if (middleMuseCount >= 5)
            {
                winningMuses.Add(1);
                totalWins++;
            }

            if (rightMuseCount >= 5)
            {
                winningMuses.Add(2);
                totalWins++;
            }

            if (totalWins > 0) return true;
            return false;
        }

        public int TotalWinningMuses()
        {
            return totalWins;
        }

        public List<int> WinningMuses()
        {
            return winningMuses;
        }

        private void CountMuseCoinAllocation(int coinType)
        {
            Muses.MuseType museType = Muses.GetMuseType(coinType);
            // Each flag is tested on its own, so one coin can count toward more than one muse.
            if ((museType & Muses.MuseType.LEFT_PURPLE) == Muses.MuseType.LEFT_PURPLE) this.leftMuseCount++;
            if ((museType & Muses.MuseType.MIDDLE_GOLD) == Muses.MuseType.MIDDLE_GOLD) this.middleMuseCount++;
            if ((museType & Muses.MuseType.RIGHT_GREEN) == Muses.MuseType.RIGHT_GREEN) this.rightMuseCount++;
        }
    }
}
