/*
 * Splits a jackpot amount into count random shares for the reveal items, and can reserve the final
 * item as "0". GetValues divides the amount into segmentSamplingSize equal blocks and gives each
 * share one block. It then hands out the remaining blocks one at a time to randomly chosen shares
 * and turns each share into a string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 已分割累積數值杰克彭翻開結果
    /// </summary>
    public class JackpotAmountSpliterResultRevealer : JackpotResultRevealer
    {
        /// <summary>
        /// 分段取樣數量
        /// </summary>
        [SerializeField]
        private int segmentSamplingSize = 20;

        /// <summary>
        /// 讓最後一項結果為0
        /// </summary>
        [SerializeField]
        private bool leftLastResultForZero = false;
        
        protected override ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties,
            SlotDataController.JackpotData jackpotData, System.Random randomer)
        {
            // When leftLastResultForZero is set, one fewer share is drawn, so the appended "0"
            // keeps the item count at countProperties.count.
            List<string> result = this.GetValues(jackpotData.amount,
                leftLastResultForZero ? countProperties.count - 1 : countProperties.count, randomer);

            if (leftLastResultForZero)
            {
                result.Add("0");
            }
            
            return new ResultProperties(ConvertToReturnParameter(result), null);
        }

        /// <summary>
        /// 取得數值
        /// </summary>
        /// <param name="totalValue">總數值</param>
        /// <param name="countRequired">需求數量</param>
        /// <param name="randomer">亂數產生器</param>
        private List<string> GetValues(long totalValue, int countRequired, System.Random randomer)
        {
            int totalSegment = segmentSamplingSize;
            // Integer division drops the remainder: an amount of 1000 with 20 segments gives 50
            // per block, and 1005 also gives 50, so the shares sum to 1000.
            long valuePerSegmentBlock = totalValue/totalSegment;
            long[] valueArray = new long[countRequired];
            
            for (int i = 0; i < valueArray.Length; i++)
            {
                valueArray[i] = 1;
            }

            // Each share already holds one block. For example, with count 4, 16 blocks remain and
            // might land as [5,3,7,5], which becomes 250,150,350,250. If count exceeds the segment
            // size, this value is negative and every share keeps one block.
            totalSegment = totalSegment - countRequired;

            for (int i = 0; i < totalSegment; i++)
            {
                int ri = randomer.Next(0, countRequired);
                valueArray[ri]++;
            }

            for (int i = 0; i < valueArray.Length; i++)
            {
                valueArray[i] = valueArray[i] * valuePerSegmentBlock;
            }

            List<string> resultList = new List<string>();

            for (int i = 0; i < valueArray.Length; i++)
            {
                resultList.Add(valueArray[i].ToString());
            }

            return resultList;
        }
    }
}
