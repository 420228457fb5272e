/*
 * Exposes two settings of the slot machine's audio handler as plain methods so they can be wired
 * from UnityEvents. The SlotMachineController is taken from the inspector or found in the scene in
 * Awake, and both methods reach the handler through its GetAudioHandler.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// オーディオハンドラー操作ヘルパー
    /// </summary>
    public class AudioHandlerHelper : MonoBehaviour
    {
        /// <summary>
        /// スロットマシンコントローラー
        /// </summary>
        [SerializeField] private SlotMachineController slotMachineController;

        private void Awake()
        {
            if (slotMachineController == null)
            {
                // FindObjectOfType returns the first active instance it finds, so a scene with
                // several controllers should assign one explicitly.
                slotMachineController = FindObjectOfType<SlotMachineController>();
            }
        }

        /// <summary>
        /// リーチ中の BGM のボリュームセットを無視する設定
        /// </summary>
        /// <param name="ignore">Ignore.</param>
        public void SetIgnoreBgmMutator(bool ignore)
        {
            slotMachineController.GetAudioHandler.SetIgnoreBgmMutator(ignore);
        }

        /// <summary>
        /// フリースピン中の BGM 停止設定
        /// </summary>
        public void SetFreeSpinBgmStop()
        {
            // Targets the spin BGM of the free-spin layout with a volume of 0.
            slotMachineController.GetAudioHandler.SetSpinBgmVolume(SlotMachineController.MainLayoutHandler.Layout.FreeSpin,
                                                                 0f,
                                                                 false,
                                                                 false,
                                                                 true);
        }
    }
}
