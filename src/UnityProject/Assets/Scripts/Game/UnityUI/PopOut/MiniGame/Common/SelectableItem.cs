/*
 * Wraps one clickable UI element: it toggles the Unity Selectable's interactable flag, forwards
 * event registration to a SelectableEventReactor, and turns result strings into feedback.
 * HandleResultParameters first sends every result string to the state reporter through FireState.
 * It then scans the same strings for the configured prefixes and passes any integer left after
 * stripping a prefix to the matching int event. The serialized references are set in the
 * Inspector. selectableComponent and selectableEventReactor are used without null checks, while a
 * missing stateReporter only turns FireState into a no-op.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    /// <summary>
    /// 遊戲點選產生器
    /// </summary>
    public class SelectableItem : MonoBehaviour
    {
        /// <summary>
        /// 可選項目
        /// </summary>
        [SerializeField] private Selectable selectableComponent;
        /// <summary>
        /// 事件回送器
        /// </summary>
        [SerializeField] private SelectableEventReactor selectableEventReactor;
        /// <summary>
        /// 狀態報告器
        /// </summary>
        [SerializeField] private GenericUnityEventTriggerHandler stateReporter;
        /// <summary>
        /// 參數事件屬性集合
        /// </summary>
        [SerializeField] private ParameterEventProperties[] parameterEventProperties;

        /// <summary>
        /// 事件反應器
        /// </summary>
        public SelectableEventReactor EventReactor
        {
            get { return selectableEventReactor; }
        }

        /// <summary>
        /// 登錄事件觸發方法
        /// </summary>
        /// <param name="eventType">觸發事件類型</param>
        /// <param name="callback">觸發時回報方法</param>
        public void RegisterEventCallback(SelectableEventReactor.EventType eventType,
            Action<SelectableEventReactor> callback)
        {
            // Adapts the caller's one-argument callback to the reactor's two-argument signature by
            // wrapping it in a delegate that drops the parameters array.
            selectableEventReactor.RegisterEventCallback(eventType, delegate(SelectableEventReactor reactor, object[] parameters)
            {
                callback(reactor);
            });
        }

        /// <summary>
        /// 處理結果參數
        /// </summary>
        /// <param name="resultParameter">結果參數集合</param>
        /// <param name="preKey">預設鍵值(有設定該值會將所有KEY加上前綴後進行觸發)</param>
        public void HandleResultParameters(object[] resultParameter, string preKey = "")
        {
            // Every element must be a string, or the cast throws InvalidCastException. preKey is
            // prepended only in this loop and not in the prefix matching below.
            for (int i = 0; i < resultParameter.Length; i++)
            {
                FireState(preKey + ((string)resultParameter[i]));
            }

            for (int i = 0; i < parameterEventProperties.Length; i++)
            {
                ParameterEventProperties parameterEventProperty = parameterEventProperties[i];

                for (int j = 0; j < resultParameter.Length; j++)
                {
                    string key = (string)resultParameter[j];

                    // Contains matches the prefix anywhere in the key. An empty prefixIdentifier
                    // matches every key, so each result is tried as a plain integer, and
                    // non-numeric ones such as "Hit" are skipped by TryParse.
                    if (key.Contains(parameterEventProperty.prefixIdentifier) &&
                        parameterEventProperty.eventType ==
                        ParameterEventProperties.EventType.Integer)
                    {
                        //int type
                        int value;
                        string resultKey;

                        // String.Replace throws ArgumentException for an empty search string, so
                        // the empty-prefix case keeps the key unchanged.
                        if (parameterEventProperty.prefixIdentifier == "")
                        {
                            resultKey = key;
                        }
                        else
                        {
                            // Removes every occurrence of the prefix, not only the leading one.
                            // For example, with prefix "x" the key "x3" becomes "3", and
                            // intEventTrigger receives 3.
                            resultKey = key.Replace(parameterEventProperty.prefixIdentifier,
                                "");
                        }

                        if (int.TryParse(resultKey,
                            out value))
                        {
                            parameterEventProperty.intEventTrigger.Invoke(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 執行狀態回報
        /// </summary>
        /// <param name="key">鍵值</param>
        public void FireState(string key)
        {
            if (stateReporter == null)
            {
                return;
            }

            stateReporter.TriggerEvent(key);
        }

        /// <summary>
        /// 設定可操作性
        /// </summary>
        /// <param name="interactable">可操作性</param>
        public void SetInteractable(bool interactable)
        {
            selectableComponent.interactable = interactable;
        }

        /// <summary>
        /// 確認是否可操作
        /// </summary>
        public bool IsInteractable()
        {
            return selectableComponent.interactable;
        }

        /// <summary>
        /// 參數可以跟隨事件
        /// </summary>
        [Serializable]
        public class ParameterEventProperties
        {
            /// <summary>
            /// 前置識別詞
            /// </summary>
            public string prefixIdentifier;
            /// <summary>
            /// 事件型別
            /// </summary>
            public EventType eventType;
            /// <summary>
            /// 整數型事件
            /// </summary>
            public IntEvent intEventTrigger;

            /// <summary>
            /// 事件類型
            /// </summary>
            public enum EventType
            {
                /// <summary>
                /// The only kind HandleResultParameters acts on, since its check compares against
                /// Integer.
                /// </summary>
                Integer, //int event
            }
        }
    }
}
