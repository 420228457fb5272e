/*
 * Runs a list of UnityEvent actions one after another, each followed by its own delay, and fires
 * onAllActionsCompleted after the last delay ends. ExecuteAction runs the first action and
 * schedules NextActionHandler with Invoke, and each handler call runs the next action and
 * schedules itself again. The executing flag marks a run in progress for CancelExecution and for
 * ignoring overlapping starts. Example: durations 1, 2 and 0.5 run the actions at 0, 1 and 3
 * seconds and complete at 3.5.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// 時間ベースのアクションを管理するクラス
    /// </summary>
    public class GenericTimeBasedUnityEventActionExecutor : MonoBehaviour
    {
        /// <summary>
        /// 実行時にアクションをスタートさせるかどうか
        /// </summary>
        [SerializeField] private bool playOnEnable;

        /// <summary>
        /// アクションプロパティ
        /// </summary>
        [SerializeField] private ActionProperties[] actionPropertieses;

        /// <summary>
        /// アクションの実行が完了した場合の処理
        /// </summary>
        [SerializeField] private UnityEvent onAllActionsCompleted;

        /// <summary>
        /// アクション実行中は処理を無視する
        /// </summary>
        [SerializeField] private bool ignoreIfUnderExecution;

        /// <summary>
        /// アクションナンバー
        /// </summary>
        private int currentIndex;

        private bool executing;

        /// <summary>
        /// アクションの実行開始
        /// </summary>
        public void ExecuteAction()
        {
            // Without ignoreIfUnderExecution, a new call restarts from the first action.
            // Cancelling the pending handler below keeps the old run from advancing alongside the
            // new one.
            if (ignoreIfUnderExecution && executing)
            {
                return;
            }

            this.currentIndex = 0;

            this.DoAction(this.currentIndex);
            this.CancelInvoke("NextActionHandler");
            this.Invoke("NextActionHandler", this.actionPropertieses[this.currentIndex].duration);

            executing = true;
        }

        /// <summary>
        /// 実行キャンセル
        /// </summary>
        public void CancelExecution()
        {
            if (executing)
            {
                this.CancelInvoke("NextActionHandler");

                executing = false;
            }
        }

        /// <summary>
        /// アクションの Duration を動的に変更するためのヘルパー
        /// </summary>
        /// <param name="format">Format.</param>
        public void UpdateActionDuration(string format)
        {
            // Expects "index:seconds"; for example, "2:0.5" sets the third action's delay to half
            // a second. float.Parse follows the current culture. A delay that is already scheduled
            // keeps its old value, and the change applies the next time that action is scheduled.
            string[] tComponents = format.Split(':');
            int tIndex = int.Parse(tComponents[0]);

            this.actionPropertieses[tIndex].duration = float.Parse(tComponents[1]);
        }

        private void DoAction(int index)
        {
            this.actionPropertieses[index].action.Invoke();
        }

        private void NextActionHandler()
        {
            this.currentIndex++;

            if (this.currentIndex < this.actionPropertieses.Length)
            {
                this.actionPropertieses[this.currentIndex].action.Invoke();
                // Scheduled by method name, so NextActionHandler must keep this name.
                this.Invoke("NextActionHandler", this.actionPropertieses[this.currentIndex].duration);
            }
            else
            {
                // The last action's duration still elapses before completion, because this branch
                // runs on the handler call scheduled after that action.
                executing = false;
                this.onAllActionsCompleted.Invoke();
            }
        }

        private void OnEnable()
        {
            if (playOnEnable && this.gameObject.activeInHierarchy)
            {
                this.CancelInvoke("ExecuteAction");
                // A zero delay still defers the call to a later frame rather than running it
                // inside OnEnable.
                this.Invoke("ExecuteAction", 0f); // DataSource を参照している UI コンポーネントの準備が整っていない可能性があるため
            }
        }

        /// <summary>
        /// アクションプロパティクラス
        /// </summary>
        [Serializable]
        public class ActionProperties
        {
            /// <summary>
            /// 標的のアクション
            /// </summary>
            public UnityEvent action;

            /// <summary>
            /// アクションの実行間隔
            /// </summary>
            public float duration;
        }
    }
}
