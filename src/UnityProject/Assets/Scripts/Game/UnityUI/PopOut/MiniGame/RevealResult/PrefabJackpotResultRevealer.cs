/*
 * Reveals a single prefab for the won jackpot. It looks up the GameObject configured for the
 * jackpot's category and returns it as the only result item, with no unselected results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 預置件UI類型杰克彭翻開結果評估器
    /// </summary>
    public class PrefabJackpotResultRevealer : JackpotResultRevealer
    {
        /// <summary>
        /// 預置件參考集合
        /// </summary>
        [SerializeField] private PrefabReference[] prefabReferences;

        protected override ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties,
            SlotDataController.JackpotData jackpotData,
            System.Random randomer)
        {
            GameObject targetPrefab = null;

            for (int i = 0; i < prefabReferences.Length; i++)
            {
                // Takes the first reference whose category value equals the numeric jackpot type;
                // later duplicates are ignored.
                if ((int) prefabReferences[i].category == jackpotData.type)
                {
                    targetPrefab = prefabReferences[i].objectReference;
                    break;
                }
            }

            // A missing match is only logged, and the returned item then holds a null prefab, so
            // consumers receive null instead of an exception here.
            if (targetPrefab == null)
            {
                Debug.LogError(
                    $"on {gameObject.name} -> {nameof(JackpotResultRevealer)}, unable to get prefab reference");
            }

            List<object[]> returnData = new List<object[]>();
            returnData.Add(new object[] { targetPrefab });

            return new ResultProperties(returnData, null);
        }

        /// <summary>
        /// 預置件參考
        /// </summary>
        [Serializable]
        public class PrefabReference
        {
            /// <summary>
            /// 類別
            /// </summary>
            public JackpotCategory category;
            /// <summary>
            /// 物件參考
            /// </summary>
            public GameObject objectReference;
        }
    }
}
