/*
 * Base component for reveal-result evaluators. Callers use EvaluateResult, which passes straight
 * to the subclass's ExecuteEvaluateResult and returns its ResultProperties together with a result
 * key. The protected helpers package strings into per-item object arrays, split a number into
 * random parts and shuffle lists. CountProperties carries how many items are revealed and, for
 * some evaluators, how many items exist in total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 翻開結果評估器
    /// </summary>
    public abstract class RevealResultEvaluator : MonoBehaviour
    {
        /// <summary>
        /// 執行評估結果
        /// </summary>
        /// <param name="countProperties">數量屬性</param>
        /// <param name="randomer">亂數產生器</param>
        /// <param name="parameters">參數集合</param>
        /// <param name="resultKey">結果鍵</param>
        protected abstract ResultProperties ExecuteEvaluateResult(CountProperties countProperties, System.Random randomer,
            object[] parameters, out string resultKey);

        /// <summary>
        /// 評估結果
        /// </summary>
        /// <param name="countProperties">數量屬性</param>
        /// <param name="randomer">亂數產生器</param>
        /// <param name="parameters">參數集合</param>
        /// <param name="resultKey">結果鍵</param>
        public ResultProperties EvaluateResult(CountProperties countProperties, System.Random randomer,
            object[] parameters, out string resultKey)
        {
            return ExecuteEvaluateResult(countProperties, randomer, parameters, out resultKey);
        }

        /// <summary>
        /// 轉換為返還式參數
        /// </summary>
        /// <param name="data">資料或集合</param>
        protected List<object[]> ConvertToReturnParameter(List<string> data)
        {
            List<object[]> returnList = new List<object[]>();

            for (int i = 0; i < data.Count; i++)
            {
                returnList.Add(new object[] {data[i]});
            }

            return returnList;
        }

        /// <summary>
        /// 轉換為返還式參數
        /// </summary>
        /// <param name="data1">資料或集合</param>
        /// <param name="data2">資料或集合</param>
        protected List<object[]> ConvertToReturnParameter(List<int> data1, List<int> data2)
        {
            List<object[]> returnList = new List<object[]>();

            // Pairs items by index and reads data2 at every index of data1. data2 must therefore
            // be at least as long as data1, or ArgumentOutOfRangeException is thrown, and any
            // extra data2 entries are ignored.
            for (int i = 0; i < data1.Count; i++)
            {
                returnList.Add(new object[] { data1[i], data2[i] });
            }

            return returnList;
        }

        /// <summary>
        /// 轉換為返還式參數
        /// </summary>
        /// <param name="data1">資料或集合</param>
        /// <param name="data2">資料或集合</param>
        protected List<object[]> ConvertToReturnParameter(List<string> data1, List<string> data2)
        {
            List<object[]> returnList = new List<object[]>();

            // Same pairing rule as the int overload: the count of data1 decides the number of
            // items.
            for (int i = 0; i < data1.Count; i++)
            {
                returnList.Add(new object[] { data1[i], data2[i] });
            }

            return returnList;
        }

        /// <summary>
        /// 將數字平分
        /// </summary>
        /// <param name="number">數字</param>
        /// <param name="count">切割數量</param>
        /// <param name="randomer">亂數產生器</param>
        protected int[] SplitToNumbers(int number, int count, System.Random randomer)
        {
            // Builds count parts that sum to number. Each part is drawn from the range left after
            // reserving a value of 1 for every later part, so all parts are at least 1 when number
            // is at least count.
            int[] resultArray = new int[count];
            
            int value = 1;    //初始
            int useIndex = 0; //已使用

            for (int i = 0; i < count; i++)
            {
                // unuseIndex is one past the largest value this part may take. For number 15 and
                // count 3, the first bound is 15 - 0 - 2 + 1 = 14, so Next(1, 14) picks 1 to 13,
                // say 6. The next bound is 15 - 6 - 1 + 1 = 9, giving say 4.
                int unuseIndex = number - useIndex - (count - 1 - i) * value + 1; //剩餘-最後未使用 * 1 + 1  (補為成起始值)

                if (i == count - 1)
                {
                    // The final part takes whatever remains, so the sum equals number: in the
                    // example, 15 - 10 = 5. With count 1, the single part is number itself.
                    resultArray[i] = unuseIndex - 1;
                }
                else
                {
                    resultArray[i] = randomer.Next(value, unuseIndex); //1 ~ 剩餘 = 結果
                }

                useIndex += resultArray[i];
            }

            return resultArray;
        }

        /// <summary>
        /// 重新排序集合
        /// </summary>
        /// <param name="list">集合</param>
        protected List<T> ShuffleList<T>(List<T> list)
        {
            // Creates its own System.Random, so the resulting order does not follow the randomer
            // passed to the evaluator.
            System.Random rnd = new System.Random();

            int n = list.Count;

            // Fisher-Yates shuffle: each step swaps position n with a random index from 0 to n,
            // shuffling in place and returning the same list instance.
            while (n > 1)
            {
                n--;

                int rIndex = rnd.Next(n + 1);

                T value = list[rIndex];
                list[rIndex] = list[n];
                list[n] = value;
            }

            return list;
        }

        /// <summary>
        /// 數量屬性
        /// </summary>
        public class CountProperties
        {
            /// <summary>
            /// 數量
            /// </summary>
            public int count;
            /// <summary>
            /// 最小值
            /// </summary>
            public int min;
            /// <summary>
            /// 最大值
            /// </summary>
            public int max;

            /// <summary>
            /// 選項產生數量
            /// </summary>
            public int totalItemCount;
            
            /// <summary>
            /// 數量屬性
            /// </summary>
            /// <param name="count">數量</param>
            public CountProperties(int count)
            {
                // Fixed count: min and max both equal count, and totalItemCount stays 0.
                this.count = count;
                this.min = count;
                this.max = count;
            }

            /// <summary>
            /// 數量屬性(範圍版)
            /// </summary>
            /// <param name="min">最小納入範圍</param>
            /// <param name="max">最大不納入範圍</param>
            public CountProperties(int min, int max)
            {
                this.min = min;
                this.max = max;
                // The integer UnityEngine.Random.Range excludes max, so count falls between min
                // and max - 1. It draws from Unity's global generator, and totalItemCount stays 0.
                this.count = UnityEngine.Random.Range(min, max);
            }

            /// <summary>
            /// 數量屬性
            /// </summary>
            /// <param name="count">數量屬性</param>
            /// <param name="min">最小值</param>
            /// <param name="max">最大值</param>
            /// <param name="totalItemCount">總選項數量</param>
            public CountProperties(int count, int min, int max, int totalItemCount)
            {
                // Only this constructor sets totalItemCount, which
                // MultipleSelectionJackpotResultRevealer uses to size its unselected results.
                this.count = count;
                this.min = min;
                this.max = max;
                this.totalItemCount = totalItemCount;
            }
        }
    }
}
