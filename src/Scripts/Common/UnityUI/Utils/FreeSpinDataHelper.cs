/*
 * Converts free-spin data, passed directly or as the first element of an object array, into an
 * event named "FreeSpinData/" plus the string form of its freeType, raised on the assigned
 * GenericUnityEventTriggerHandler.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// フリースピンデータ アクション引数→UnityEvent ヘルパー
    /// </summary>
    public class FreeSpinDataHelper : MonoBehaviour
    {
        /// <summary>
        /// 状態報告ハンドラ
        /// </summary>
        [SerializeField] private GenericUnityEventTriggerHandler stateReporter;

        public void Execute(object[] parameters)
        {
            // The first element must be a FreeSpinData, otherwise the cast throws.
            this.Execute((SlotDataController.FreeSpinData)parameters[0]);
        }

        public void Execute(SlotDataController.FreeSpinData freeSpinData)
        {
            this.stateReporter.TriggerEvent("FreeSpinData/" + freeSpinData.freeType);
        }
    }
}
