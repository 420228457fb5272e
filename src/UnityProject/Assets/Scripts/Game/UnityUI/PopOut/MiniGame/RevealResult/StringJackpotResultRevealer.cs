/*
 * Produces key lists for a text-based jackpot reveal. The won category becomes the single result
 * item, and every category in fixedResultPool except the won one becomes an unselected item. Each
 * item is a one-element array holding a List<string> of every key configured for its category,
 * gathered by ConstructKeys from categoryPropertieses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 文字型Jackpot翻開結果評估器
    /// </summary>
    public class StringJackpotResultRevealer : JackpotResultRevealer
    {
        /// <summary>
        /// 類別屬性集合
        /// </summary>
        [SerializeField] private CategoryProperties[] categoryPropertieses;
        /// <summary>
        /// 固定結果池
        /// </summary>
        [SerializeField] private JackpotCategory[] fixedResultPool;

        protected override ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties,
            SlotDataController.JackpotData jackpotData,
            System.Random randomer)
        {
            // Each item's array holds the key list itself rather than a string, so consumers must
            // read element 0 as a List<string>.
            List<object[]> result = new List<object[]>();
            List<object[]> fleftResult = null;
            JackpotCategory targetCategory = (JackpotCategory) jackpotData.type;
            // Null when the pool is unassigned or empty, which leaves the unselected result null.
            // A pool holding only the won category gives an empty but non-null list instead.
            List<JackpotCategory> fixedResult = GetFixedResultExclude(targetCategory);
            
            //target result.
            result.Add(new object[] {ConstructKeys(targetCategory)});
            
            //fixed result
            if (fixedResult != null)
            {
                fleftResult = new List<object[]>();

                for (int i = 0; i < fixedResult.Count; i++)
                {
                    fleftResult.Add(new object[] {ConstructKeys(fixedResult[i])});
                }
            }

            return new ResultProperties(result, fleftResult);
        }

        private List<string> ConstructKeys(JackpotCategory targetCategory)
        {
            List<string> tempList = new List<string>();

            for (int i = 0; i < categoryPropertieses.Length; i++)
            {
                CategoryProperties properties = categoryPropertieses[i];

                // Keys from every entry with this category are joined in array order; a category
                // with no matching entry gets an empty list.
                if (properties.category == targetCategory)
                {
                    for (int j = 0; j < properties.keys.Length; j++)
                    {
                        tempList.Add(properties.keys[j]);
                    }
                }
            }

            return tempList;
        }

        /// <summary>
        /// 取得固定結果排除
        /// </summary>
        /// <param name="excluder">要排除的</param>
        private List<JackpotCategory> GetFixedResultExclude(JackpotCategory excluder)
        {
            if (fixedResultPool == null || fixedResultPool.Length == 0)
            {
                return null;
            }

            List<JackpotCategory> tempList = new List<JackpotCategory>();

            for (int i = 0; i < fixedResultPool.Length; i++)
            {
                // Removes every copy of the won category. Other duplicates in the pool are kept,
                // and each one becomes its own unselected item.
                if (fixedResultPool[i] != excluder)
                {
                    tempList.Add(fixedResultPool[i]);
                }
            }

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
            /// 鍵值
            /// </summary>
            public string[] keys;
        }

    }
}
