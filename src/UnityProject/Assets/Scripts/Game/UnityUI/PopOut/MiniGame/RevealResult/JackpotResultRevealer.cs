/*
 * Adapts the generic reveal evaluation to jackpot results. It reads the JackpotData passed as
 * parameters[0], reports the jackpot category name as the result key, and leaves building the item
 * list to the subclass's ExecuteEvaluateJackpotResult.
 */
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// Jackpot杰克彭翻開結果評估器
    /// </summary>
    public abstract class JackpotResultRevealer : RevealResultEvaluator
    {
        /// <summary>
        /// 執行Jackpot評估結果
        /// </summary>
        /// <param name="countProperties">數量屬性</param>
        /// <param name="jackpotData">Jackpot資料</param>
        /// <param name="randomer">亂數產生器</param>
        protected abstract ResultProperties ExecuteEvaluateJackpotResult(CountProperties countProperties, SlotDataController.JackpotData jackpotData,
            System.Random randomer);

        protected override ResultProperties ExecuteEvaluateResult(CountProperties countProperties,
            System.Random randomer, object[] parameters, out string resultKey)
        {
            resultKey = "";
            SlotDataController.JackpotData jackpotData = (SlotDataController.JackpotData) parameters[0];
            // The numeric type is cast to JackpotCategory, so resultKey is the enum member's name,
            // or the number as text when no member has that value.
            resultKey = ((JackpotCategory)jackpotData.type).ToString();
            
            //this is jackpotdata
            return ExecuteEvaluateJackpotResult(countProperties, jackpotData, randomer);
        }
    }
}
