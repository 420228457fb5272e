/*
 * Turns a bool, a boxed bool in an object array, or an int into one of two UnityEvents, so a value
 * from code or from another event can choose between a true branch and a false branch.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// ブール値処理ヘルパー
    /// </summary>
    public class BooleanHelper : MonoBehaviour
    {
        /// <summary>
        /// true の場合の処理
        /// </summary>
        [SerializeField] private UnityEvent trueEvent;

        /// <summary>
        /// false の場合の処理
        /// </summary>
        [SerializeField] private UnityEvent falseEvent;

        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="value">ブール値</param>
        public void Execute(bool value)
        {
            if (value)
            {
                this.trueEvent.Invoke();
            }
            else
            {
                this.falseEvent.Invoke();
            }
        }

        public void Execute(object[] parameter)
        {
            // Only the first element is read. It must be a boxed bool, because the unboxing cast
            // throws otherwise.
            if ((bool)parameter[0])
            {
                this.trueEvent.Invoke();
            }
            else
            {
                this.falseEvent.Invoke();
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <param name="value">整数値</param>
        public void Execute(int value)
        {
            // An int counts as true only when it is positive: 3 fires trueEvent, while 0 and -1
            // fire falseEvent.
            if (value <= 0)
            {
                this.falseEvent.Invoke();
            }
            else
            {
                this.trueEvent.Invoke();
            }
        }
    }
}
