/*
 * Builds the reveal items shown before free spins. Each item pairs a multiplier label such as "x2"
 * with an added-spin label such as "+5". SplitToNumbers splits the free-spin total from the
 * SlotDataController in parameters[0] into count parts. The multiplier list holds
 * multiplierMaxAppearCount - 1 copies of the target plus fillers from multiplierBinder, and the
 * target's last copy is appended as the final item. multiplierBinder maps the free-spin type to
 * the target multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 免費旋轉前置翻開結果評估器
    /// </summary>
    public class PreFreeSpinResultRevealer : RevealResultEvaluator
    {
        /// <summary>
        /// 倍率最大出現次數
        /// </summary>
        [SerializeField]
        private int multiplierMaxAppearCount;

        /// <summary>
        /// 類型至倍率宿主
        /// </summary>
        [SerializeField]
        private SpinTypeToMultiplierBinder multiplierBinder;

        protected override ResultProperties ExecuteEvaluateResult(CountProperties countProperties, System.Random randomer,
            object[] parameters, out string resultKey)
        {
            resultKey = "";
            SlotDataController.FreeSpinData targetFreeSpin =
                ((SlotDataController) parameters[0]).GetFreeSpinDataClone;

            int totalFreeSpinCount = targetFreeSpin.freeSpinTotalCount;
            // GetMultiplier yields 0 when no entry matches freeType; in that case every configured
            // multiplier is treated as a filler.
            int targetMultiplier = multiplierBinder.GetMultiplier(targetFreeSpin.freeType);

            // For example, 15 spins over 3 items could split as 6, 4 and 5; because the last part
            // takes the remainder, the parts sum to the total.
            List<string> addSpinData =
                new List<int>(SplitToNumbers(totalFreeSpinCount, countProperties.count, randomer)).ConvertList<int, string>();
            List<string> multiplierData = ConstructMultipliersListWihoutLastElement(countProperties.count,
                targetMultiplier,
                randomer);

            // Both lists pass through Shuffle with the evaluator's randomer before the target is
            // appended. As a result, only the last item's multiplier is fixed, and its spin count
            // is whichever part ended up last.
            addSpinData = (List<string>) addSpinData.Shuffle(randomer);
            multiplierData = (List<string>) multiplierData.Shuffle(randomer);

            multiplierData.Add(targetMultiplier.ToString()); //添加結尾

            addSpinData = AddPreFix("+", addSpinData);
            multiplierData = AddPreFix("x", multiplierData);

            // Items are paired by index as {multiplier, spins}, so multiplierData must have at
            // least as many entries as addSpinData.
            return new ResultProperties(ConvertToReturnParameter(multiplierData, addSpinData), null);
        }

        private List<string> AddPreFix(string prefix, List<string> targetedList)
        {
            for (int i = 0; i < targetedList.Count; i++)
            {
                // Edits the list in place and returns the same instance; for example, "5" with
                // prefix "+" becomes "+5".
                targetedList[i] = targetedList[i].Insert(0, prefix);
            }

            return targetedList;
        }

        /// <summary>
        /// 建立倍率集合排除最後一項
        /// </summary>
        /// <param name="countRequired">需求數量</param>
        /// <param name="targetedMultiplier">目標倍率</param>
        /// <param name="randomer">亂數產生器</param>
        private List<string> ConstructMultipliersListWihoutLastElement(int countRequired, int targetedMultiplier,
            System.Random randomer)
        {
            List<string> orderList = new List<string>();
            int cr = countRequired;

            // Only multiplierMaxAppearCount - 1 target copies go in here; cr is reduced by the
            // full count below to leave room for the copy appended after shuffling.
            for (int i = 0; i < multiplierMaxAppearCount - 1; i++)
            {
                orderList.Add(targetedMultiplier.ToString());
            }

            // Example: with count 5, a max appear count of 3, target 2 and binder multipliers 2, 3
            // and 5, the list starts as [2, 2] with cr = 2.
            cr -= multiplierMaxAppearCount;

            for (int i = 0; i < multiplierBinder.propertieses.Length; i++)
            {
                SpinTypeToMultiplierBinder.Properties properties = multiplierBinder.propertieses[i];

                // Entries equal to the target are skipped, so this loop adds no target copies.
                if (properties.multiplier != targetedMultiplier)
                {
                    int total = 0;

                    // A remainder that fits under the cap is placed in full; otherwise a random 0
                    // to max - 1 copies are added. In the example, multiplier 3 takes both slots,
                    // giving [2, 2, 3, 3].
                    if (cr <= multiplierMaxAppearCount - 1)
                    {
                        total = cr;
                    }
                    else
                    {
                        total = randomer.Next(0, multiplierMaxAppearCount);
                    }

                    for (int j = 0; j < total; j++)
                    {
                        orderList.Add(properties.multiplier.ToString());
                    }

                    cr -= total;

                    if (cr <= 0)
                    {
                        break;
                    }
                }
            }

            // When the random draws left slots unfilled, each non-target multiplier is topped up
            // to max - 1 copies, counting existing copies by their string form.
            if (cr > 0)
            {
                for (int i = 0; i < multiplierBinder.propertieses.Length; i++)
                {
                    SpinTypeToMultiplierBinder.Properties properties = multiplierBinder.propertieses[i];

                    if (properties.multiplier != targetedMultiplier)
                    {
                        int count = multiplierMaxAppearCount - 1 - orderList.ListContainsCount(properties.multiplier.ToString());
                        int total = count > cr ? cr : count;
                        
                        for (int j = 0; j < total; j++)
                        {
                            orderList.Add(properties.multiplier.ToString());
                        }

                        cr -= total;

                        if (cr <= 0)
                        {
                            break;
                        }
                    }
                }
            }

            return orderList;
        }


        /// <summary>
        /// 類型至倍率宿主
        /// </summary>
        [Serializable]
        public class SpinTypeToMultiplierBinder
        {
            /// <summary>
            /// 屬性集合
            /// </summary>
            public Properties[] propertieses;

            /// <summary>
            /// 取得倍率
            /// </summary>
            /// <param name="freeType">自由旋轉類型</param>
            public int GetMultiplier(int freeType)
            {
                // Returns the first matching entry, so any later entries with the same freeType
                // are ignored.
                for (int i = 0; i < propertieses.Length; i++)
                {
                    if (propertieses[i].freeType == freeType)
                    {
                        return propertieses[i].multiplier;
                    }
                }

                return 0;
            }

            /// <summary>
            /// 屬性集合
            /// </summary>
            [Serializable]
            public class Properties
            {
                /// <summary>
                /// 自由旋轉類型
                /// </summary>
                public int freeType;
                /// <summary>
                /// 倍率
                /// </summary>
                public int multiplier;
            }
        }
    }
}
