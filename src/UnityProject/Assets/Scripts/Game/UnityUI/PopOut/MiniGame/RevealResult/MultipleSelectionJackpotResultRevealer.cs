/*
 * Builds a jackpot reveal sequence of category names in which no other category appears countToWin
 * times and the target's countToWin-th copy is the last element. Other categories first receive
 * random counts below countToWin and are then topped up if items are still missing. Separately,
 * UnSelectedPropertiesHandler produces the categories for items that are not picked, following
 * configured proportions. Awake must run its Setup before any evaluation, because
 * ConstructUnSelectedCategories reads the ratios that Setup computes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 多選杰克彭翻開結果評估器
    /// </summary>
    public class MultipleSelectionJackpotResultRevealer : JackpotResultRevealer
    {
        /// <summary>
        /// 勝出項目數量
        /// </summary>
        [SerializeField] private int countToWin;

        /// <summary>
        /// 未選擇屬性處理器
        /// </summary>
        [SerializeField] private UnSelectedPropertiesHandler unSelectedPropertiesHandler;

        private void Awake()
        {
            // Normalizes the configured proportions once; until this runs, proportionRatios stays
            // null.
            unSelectedPropertiesHandler.Setup();
        }

        protected override ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties,
            SlotDataController.JackpotData jackpotData,
            System.Random randomer)
        {
            JackpotCategory targetCategory = (JackpotCategory) jackpotData.type;
            int countRequired = countProperties.count;
            List<JackpotCategory> orderList = new List<JackpotCategory>();

            // Only countToWin - 1 copies of the target go into the part that gets shuffled; the
            // final copy is appended after shuffling.
            for (int i = 0; i < countToWin - 1; i++)
            {
                orderList.Add(targetCategory);
            }

            // Subtracts the full countToWin to reserve the slot for that final copy. For example,
            // count 6 with countToWin 3 leaves 3 items for other categories after [T, T].
            countRequired -= countToWin;

            // Walks the categories by integer index, which assumes the JackpotCategory values run
            // from 0 to N-1.
            for (int i = 0; i < Enum.GetValues(typeof(JackpotCategory)).Length; i++)
            {
                //exclude target category because that is already done.
                if (i != (int) targetCategory)
                {
                    int total = 0;

                    // A remainder that fits under the per-category cap is placed in full;
                    // otherwise a random 0 to countToWin - 1 copies are added. Continuing the
                    // example, a first other category might draw 1, leaving 2, and the next
                    // category takes both.
                    if (countRequired <= countToWin - 1)
                    {
                        total = countRequired;
                    }
                    else
                    {
                        total = randomer.Next(0, countToWin);
                    }

                    for (int j = 0; j < total; j++)
                    {
                        orderList.Add((JackpotCategory) i);
                    }

                    countRequired -= total;

                    if (countRequired <= 0)
                    {
                        break;
                    }
                }
            }

            // Reached when the random draws left items unassigned. Each other category is topped
            // up to countToWin - 1 copies, taking no more than the remainder.
            if (countRequired > 0)
            {
                //still need more item to fulfill the request

                for (int i = 0; i < Enum.GetValues(typeof(JackpotCategory)).Length; i++)
                {
                    //exclude target category because that is already done.
                    if (i != (int) targetCategory)
                    {
                        // Subtracts the copies that ListContainsCount reports for this category,
                        // keeping it below countToWin.
                        int count = countToWin - 1 - orderList.ListContainsCount((JackpotCategory) i);
                        int total = count > countRequired  ? countRequired : count;
                        
                        for (int j = 0; j < total; j++)
                        {
                            orderList.Add((JackpotCategory) i);
                        }

                        countRequired -= total;

                        if (countRequired <= 0)
                        {
                            break;
                        }
                    }
                }
            }

            // Shuffling before the append keeps the target's final copy last; the example might
            // become [A, T, B, B, T] followed by T.
            orderList = ShuffleList(orderList);
            //add target category to the last element.
            orderList.Add(targetCategory);
            
            List<object[]> unselectedList = null;

            if (unSelectedPropertiesHandler != null)
            {
                // The number of unpicked items is totalItemCount - count. A null category list
                // becomes a null unselected result.
                unselectedList =
                    ConstructResult(
                        unSelectedPropertiesHandler.ConstructUnSelectedCategories(countProperties.totalItemCount - countProperties.count));
            }
            
            return new ResultProperties(ConstructResult(orderList), unselectedList);
        }

        private List<object[]> ConstructResult(List<JackpotCategory> jackpotCategoryList)
        {
            // Returns null instead of an empty list, so an unconfigured handler yields a null
            // unSelectedResult.
            if (jackpotCategoryList == null || jackpotCategoryList.Count == 0)
            {
                return null;
            }

            List<object[]> result = new List<object[]>();

            for (int i = 0; i < jackpotCategoryList.Count; i++)
            {
                result.Add(new object[] {jackpotCategoryList[i].ToString()});
            }

            return result;
        }

        /// <summary>
        /// 類別屬性
        /// </summary>
        [Serializable]
        public class CategoryProperties
        {
            /// <summary>
            /// 類別
            /// </summary>
            public JackpotCategory category;
            /// <summary>
            /// 鍵值
            /// </summary>
            public string[] keys;
        }

        /// <summary>
        /// 未選擇屬性諍理器
        /// </summary>
        [Serializable]
        public class UnSelectedPropertiesHandler
        {
            /// <summary>
            /// 比例屬性集合
            /// </summary>
            [SerializeField] private CategoryProperties[] proportionPropertieses;
            /// <summary>
            /// 比例相對位置集合
            /// </summary>
            private CategoryProperties[] proportionRatios;

            /// <summary>
            /// 建立器
            /// </summary>
            public void Setup()
            {
                // Sums the raw weights so each ratio can be stored as a fraction of 1. For
                // example, weights 1, 1 and 2 become 0.25, 0.25 and 0.5.
                float total = 0;

                for (int i = 0; i < proportionPropertieses.Length; i++)
                {
                    total += proportionPropertieses[i].proportion;
                }

                proportionRatios = new CategoryProperties[proportionPropertieses.Length];

                for (int i = 0; i < proportionPropertieses.Length; i++)
                {
                    proportionRatios[i] = new CategoryProperties();
                    proportionRatios[i].category = proportionPropertieses[i].category;
                    proportionRatios[i].proportion = proportionPropertieses[i].proportion / total;
                }
            }

            /// <summary>
            /// 建立未選擇類別
            /// </summary>
            /// <param name="countRequired">需求數量</param>
            public List<JackpotCategory> ConstructUnSelectedCategories(int countRequired)
            {
                if (proportionPropertieses == null ||
                    proportionPropertieses.Length == 0)
                {
                    return null;
                }

                List<JackpotCategory> tempList = new List<JackpotCategory>();

                // Each category gets its ratio times the required count, rounded with
                // Mathf.RoundToInt. With ratios 0.25, 0.25 and 0.5 and 4 items required, the
                // counts are 1, 1 and 2.
                for (int i = 0; i < proportionRatios.Length; i++)
                {
                    CategoryProperties properties = proportionRatios[i];
                    int total = Mathf.RoundToInt(properties.proportion * countRequired);

                    for (int j = 0; j < total; j++)
                    {
                        tempList.Add(properties.category);
                    }
                }

                // Rounding can change the total: for example, three equal ratios with 2 items
                // required give 1 each, 3 in all. The mismatch is only logged, and the list is
                // returned as built after passing through Shuffle.
                if (tempList.Count != countRequired)
                {
                    Debug.LogError("MultipleSelectionJackpotResultRevealer -> UnSelectedPropertiesHandler -> ConstructUnSelectedCategories : unselected result calculation error, count mismatch!");
                }
                
                tempList.Shuffle();

                return tempList;
            }

            /// <summary>
            /// 類別屬性
            /// </summary>
            [Serializable]
            public class CategoryProperties
            {
                /// <summary>
                /// 類別
                /// </summary>
                public JackpotCategory category;
                /// <summary>
                /// 比例
                /// </summary>
                public float proportion;
            }
        }
    }
}
