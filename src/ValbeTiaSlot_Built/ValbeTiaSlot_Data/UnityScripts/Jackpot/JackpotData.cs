/*
 * Holds the jackpot value for each category along with the current and maximum bet. It scales each
 * value by the ratio of the current bet to the maximum bet.
 */
using System.Collections.Generic;
using DrataVik.Slot;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class JackpotData
    {
        public class TypeData
        {
            public JackpotCategory type;
            public long value;
            public List<JackpotWinnerData> winnerData;

            public TypeData(JackpotCategory type, long value, List<JackpotWinnerData> winnerData)
            {
                this.type = type;
                this.value = value;
                this.winnerData = winnerData;
            }
        }

        public TypeData[] typeDatas;
        public long maxBetAmount;
        public long currentBetAmount;

        /// <summary>
        /// Sums the unscaled values and needs typeDatas to be non-null.
        /// </summary>
        public long TotalJackpot
        {
            get
            {
                long value = 0;
                for (int i = 0; i < typeDatas.Length; i++)
                {
                    value += typeDatas[i].value;
                }
                return value;
            }
        }

        public float BetAmountMultiplier
        {
            get {
                // The division is done in float, so a maxBetAmount of zero gives Infinity or NaN
                // rather than throwing.
                return (float)currentBetAmount / maxBetAmount;
            }
        }

        /// <summary>
        /// Returns the first entry that matches, or null when no entry matches.
        /// </summary>
        public TypeData GetData(JackpotCategory type)
        {
            for (int i = 0; i < typeDatas.Length; i++)
            {
                if (typeDatas[i].type == type)
                {
                    return typeDatas[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The category must be present, or data.value throws. Example: with a bet of 500, a
        /// maximum of 1000 and a value of 2000, the result is 0.5 × 2000 = 1000. The cast to long
        /// truncates toward zero.
        /// </summary>
        public long GetBetAppliedJackpotValue(JackpotCategory type)
        {
            TypeData data = GetData(type);
            return (long)((float)currentBetAmount / maxBetAmount * data.value);
        }
    }
}
