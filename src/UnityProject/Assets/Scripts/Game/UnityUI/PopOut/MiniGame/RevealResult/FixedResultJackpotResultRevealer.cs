/*
 * Builds a fixed jackpot mini-game outcome. The jackpot type becomes the target category, and a
 * configured pool of categories is split into a revealed list, which starts with up to countToWin
 * target entries, and an unrevealed list. The handler expands its serialized category counts into
 * a pool once. Each evaluation works on a copy of that pool, and the two lists are converted to
 * category-name arrays inside ResultProperties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 固定結果翻開結果評估器
    /// </summary>
    public class FixedResultJackpotResultRevealer : JackpotResultRevealer
    {
        /// <summary>
        /// 中獎項目數量
        /// </summary>
        [SerializeField]
        private int countToWin = 1;

        /// <summary>
        /// 結果屬性處理器
        /// </summary>
        [SerializeField]
        private ResultPropertiesHandler resultPropertiesHandler;

        /// <summary>
        /// Builds the handler's pool early; ConstructWinResult calls Setup too, so evaluation still
        /// works if this has not run.
        /// </summary>
        private void Awake()
        {
            resultPropertiesHandler.Setup();
        }

        protected override ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties, SlotDataController.JackpotData jackpotData,
            System.Random randomer)
        {
            List<JackpotCategory> revealResult;
            List<JackpotCategory> nonRevealResult;

            // The jackpot type is cast to JackpotCategory as the target, and countProperties.count
            // is the size the revealed list is filled toward.
            resultPropertiesHandler.ConstructWinResult((JackpotCategory) jackpotData.type, countProperties.count,
                countToWin, out revealResult, out nonRevealResult);

            return new ResultProperties(ConstructResult(revealResult), ConstructResult(nonRevealResult));
        }

        private List<object[]> ConstructResult(List<JackpotCategory> jackpotCategoryList)
        {
            // Gives null rather than an empty list, so an empty unrevealed list reaches
            // ResultProperties as null.
            if (jackpotCategoryList == null || jackpotCategoryList.Count == 0)
            {
                return null;
            }

            List<object[]> result = new List<object[]>();

            for (int i = 0; i < jackpotCategoryList.Count; i++)
            {
                // Each entry becomes a one-element array holding the category's enum name.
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
        /// 固定結果組成處理器
        /// </summary>
        [Serializable]
        public class ResultPropertiesHandler
        {
            /// <summary>
            /// 類別數量屬性集合
            /// </summary>
            [SerializeField]
            private CategoryProperties[] categoryCountPropertieses;

            /// <summary>
            /// 類別池
            /// </summary>
            private List<JackpotCategory> categoryPool;
            
            /// <summary>
            /// 是否已建立
            /// </summary>
            private bool setuped = false;
            
            /// <summary>
            /// 執行建立
            /// </summary>
            public void Setup()
            {
                // The flag stops the pool from being built twice when Setup is called from both
                // Awake and ConstructWinResult.
                if (setuped)
                {
                    return;
                }

                setuped = true;
                
                categoryPool = new List<JackpotCategory>();
                
                // Each entry here is the nested CategoryProperties that has a count, and its
                // category is repeated count times; for example {A,2} and {B,3} give the pool
                // A,A,B,B,B.
                for (int i = 0; i < categoryCountPropertieses.Length; i++)
                {
                    for (int j = 0; j < categoryCountPropertieses[i].count; j++)
                    {
                        categoryPool.Add(categoryCountPropertieses[i].category);
                    }
                }
            }

            /// <summary>
            /// 建立贏得結果
            /// </summary>
            /// <param name="targetCategory">目標類別</param>
            /// <param name="totalCount">組成總項目數量</param>
            /// <param name="countToWin">中獎項目數量</param>
            /// <param name="revealResult">翻開結果</param>
            /// <param name="nonRevealResult">未翻開結果</param>
            public void ConstructWinResult(JackpotCategory targetCategory, int totalCount, int countToWin, out List<JackpotCategory> revealResult, out List<JackpotCategory> nonRevealResult)
            {
                //確認已初始化
                Setup();
                
                // Working copy, so the removals below leave categoryPool intact for later calls.
                List<JackpotCategory> pool =
                    new List<JackpotCategory>(categoryPool);

                revealResult = new List<JackpotCategory>();
                nonRevealResult = new List<JackpotCategory>();

                // Walking backward means RemoveAt only shifts entries already visited. The last
                // target entries are taken first, and there are fewer than countToWin if the pool
                // holds fewer.
                for (int i = pool.Count - 1; i >= 0; i--)
                {
                    if (pool[i] == targetCategory)
                    {
                        if (revealResult.Count < countToWin)
                        {
                            revealResult.Add(pool[i]);
                            pool.RemoveAt(i);
                        }
                    }
                }

                // Only the entries left after the target removals are shuffled, so the target
                // entries stay at the front of revealResult.
                pool.Shuffle();

                int revealedCount = 0;

                // Example: pool A,A,B,B,B, target A, countToWin 1, totalCount 3; revealResult
                // starts as [A], two of the four shuffled entries are added, and revealedCount
                // ends at 2.
                for (int i = 0; i < pool.Count; i++)
                {
                    revealResult.Add(pool[i]);
                    // Marks where the unrevealed part of the pool begins; if the pool runs out
                    // first, it equals pool.Count.
                    revealedCount = i + 1;

                    if (revealResult.Count >= totalCount)
                    {
                        break;
                    }
                }

                // In the example, the two pool entries not added go here; if the pool was used up,
                // this list stays empty.
                for (int i = revealedCount; i < pool.Count; i++)
                {
                    nonRevealResult.Add(pool[i]);
                }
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
                /// 組成數量
                /// </summary>
                public int count;
            }
        }
    }
}
