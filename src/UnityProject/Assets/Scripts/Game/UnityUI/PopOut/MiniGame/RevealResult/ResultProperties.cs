/*
 * Carries the output of one evaluation. result holds the parameter arrays for the revealed items
 * in order, and unSelectedResult holds those for the remaining items, which evaluators may leave
 * null.
 */
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// 結果屬性
    /// </summary>
    public class ResultProperties
    {
        /// <summary>
        /// 結果集合
        /// </summary>
        public List<object[]> result;
        /// <summary>
        /// 未選擇的結果集合
        /// </summary>
        public List<object[]> unSelectedResult;

        public ResultProperties(List<object[]> result, List<object[]> unSelectedResult)
        {
            this.result = result;
            this.unSelectedResult = unSelectedResult;
        }
    }
}
