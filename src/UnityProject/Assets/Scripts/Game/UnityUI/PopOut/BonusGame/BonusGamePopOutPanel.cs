/*
 * Holds the bonus result and total bet handed to the panel before it becomes active, gives
 * subclasses read access to both, and closes the panel when the bonus game ends.
 * ExecutePreActiveSetup must run before GetBonusWinAmount or GetTotalBetAmount, because both read
 * the fields it fills.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.BonusGame
{
    /// <summary>
    /// BonusGame彈出面板
    /// </summary>
    public class BonusGamePopOutPanel : PopOutPanel
    {
        /// <summary>
        /// Bonus資料
        /// </summary>
        private SlotDataController.BonusData bonusData;
        /// <summary>
        /// 總押注數量
        /// </summary>
        private long totalBet;
        
        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
            
            // Expects parameters[0] to be a BonusData and parameters[1] to be a boxed long;
            // unboxing a boxed int through the (long) cast throws InvalidCastException.
            this.bonusData = (SlotDataController.BonusData)parameters[0];
            this.totalBet = (long)parameters[1];
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
        }
        
        /// <summary>
        /// 取得Bonus贏得數量
        /// </summary>
        protected long GetBonusWinAmount()
        {
            return bonusData.bonusAmount;
        }

        /// <summary>
        /// 取得總押注數量
        /// </summary>
        protected long GetTotalBetAmount()
        {
            return totalBet;
        }
        
        /// <summary>
        /// Bonus Game完成
        /// </summary>
        protected void BonusGameCompleted()
        {
            // The base custom function fires before Hide runs, so its listeners are notified
            // first.
            FireBlankCustomFunction();

            Hide();
        }
        
        /// <summary>
        /// 鍵值屬性
        /// </summary>
        [Serializable]
        public class KeyProperties
        {
            /// <summary>
            /// 鍵值
            /// </summary>
            public string key;
            /// <summary>
            /// 贏得比例
            /// </summary>
            public float winRatio;
            /// <summary>
            /// 觸發事件
            /// </summary>
            public UnityEvent triggerEvent;
        }
    }
}
