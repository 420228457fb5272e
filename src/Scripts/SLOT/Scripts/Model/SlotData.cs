/*
 * A serializable record of spin state: bet setup, win totals, jackpot and free-spin counters, plus
 * a nested Specification of the allowed line bets. CopyFromDataManager fills in coins, player name
 * and currency from loginData and returns the same instance for chaining. totalBet and
 * FreeSpinRemains are computed each time they are read.
 */
using System;
using Integrate;

namespace ValbeTia.SlotMachine.Model
{
    [Serializable]
    public class SlotData
    {
        public int totalLines;
        public int winLineCount;
        public int lineBet;
        public int betValue;
        public long totalWin;
        public long totalCoins;
        public float currencyRate;
        public string username;
        public string currencyName;
        public Specification specData;

        public int bonusAmount;
        public long jackpotAmount;
        public int totalWinOfAKind;

        public int jackpotType = -1;


        public long freeSpinsTotalCoinsWin;
        public int freeSpinAdd;
        public int freeSpinTotalCount;
        public int freeSpinCurrentCount;
        public int multiplier = 1;
        public int totalBet
        {
            get
            {
                // For example, lineBet 2, 25 lines and betValue 1 give 50. The product is int
                // arithmetic, so very large values overflow.
                return lineBet * totalLines * betValue;
            }
        }

        public int FreeSpinRemains {
            get
            {
                // The current count is 1-based and includes the spin in progress: a total of 10
                // with current 1 gives 10, and current 10 gives 1.
                return freeSpinTotalCount - freeSpinCurrentCount + 1;
            }
        }

        public SlotData CopyFromDataManager(AdaptiveGameManager dataManager)
        {
            totalCoins = (long)dataManager.loginData.coinBalance;
            username = dataManager.loginData.playerName;
            currencyRate = dataManager.loginData.coinRate;
            currencyName = dataManager.loginData.currency;
            return this;
        }

        public override string ToString()
        {
            return $"[SlotData: totalLines={totalLines}, lineBet={lineBet}, betValue={betValue}, totalWin={totalWin}, totalCoins={totalCoins}, currencyRate={currencyRate}, username={username}, currencyName={currencyName}, specData={specData}, totalBet={totalBet}]";
        }

        public class Specification
        {
            public int totalLines;
            public int betValue;
            public int[] lineBetValuesArray;

            public int LargestLineBet
            {
                get
                {
                    // This treats the last element as the largest, so the array must be sorted in
                    // ascending order and not be empty; an empty array throws.
                    return lineBetValuesArray[lineBetValuesArray.Length - 1];
                }
            }
        }
    }
}
