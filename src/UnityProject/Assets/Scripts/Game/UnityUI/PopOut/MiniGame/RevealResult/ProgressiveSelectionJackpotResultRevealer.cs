/*
 * Maps the won jackpot category to a fixed sequence of result keys for a step-by-step reveal: a
 * hitKey entry for each step passed, followed by the category name. No randomness is used, and no
 * unselected results are produced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 漸進式點選杰克彭翻開結果評估器
    /// </summary>
    public class ProgressiveSelectionJackpotResultRevealer : JackpotResultRevealer
    {
        /// <summary>
        /// 未中獎鍵
        /// </summary>
        [SerializeField] private string missKey = "Miss";
        /// <summary>
        /// 中獎鍵
        /// </summary>
        [SerializeField] private string hitKey = "Hit";

        protected override ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties,
            SlotDataController.JackpotData jackpotData,
            System.Random randomer)
        {
            JackpotCategory targetCategory = (JackpotCategory) jackpotData.type;
            List<object[]> resultList = new List<object[]>();

            // Grand and Major both give hitKey, hitKey, then the name; Minor gives hitKey and then
            // the name; Mini gives only the name. Any other category leaves the list empty.
            if (targetCategory == JackpotCategory.Grand)
            {
                resultList.Add(new object[] { hitKey });
                resultList.Add(new object[] { hitKey });
                resultList.Add(new object[] { targetCategory.ToString() });
            }
            else if (targetCategory == JackpotCategory.Major)
            {
                resultList.Add(new object[] { hitKey });
                resultList.Add(new object[] { hitKey });
                resultList.Add(new object[] { targetCategory.ToString() });
            }
            else if (targetCategory == JackpotCategory.Minor)
            {
                resultList.Add(new object[] { hitKey });
                resultList.Add(new object[] {targetCategory.ToString()});
            }
            else if (targetCategory == JackpotCategory.Mini)
            {
                resultList.Add(new object[] {targetCategory.ToString()});
            }

            return new ResultProperties(resultList, null);
        }
    }
}
