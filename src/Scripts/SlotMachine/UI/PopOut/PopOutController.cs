/*
 * Queues pop-out panels and shows them one at a time, each after its configured delay, reporting
 * every completion to the owner. Setup stores the owner's callbacks and deactivates every
 * configured panel. RegisterCallback then wires each panel's finish to a type-keyed event that
 * runs PopOutCompleted and the caller's callback. TriggerPopOut appends a request and starts
 * showing only if the queue was empty; PopOutCompleted removes the head and starts the next
 * request, or reports that all are done. A requested type with no configured entry is completed at
 * once as a blank completion, without showing anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    [System.Serializable]
    public class PopOutController : SlotMachineController.FlowExecutor
    {
        public enum PopOutType
        {
            FreeSpinStarter,
            FreeSpinFinal,
            PreFreeSpinStarter,
            MiniGame_PreFreeSpin,
            PreFreeSpinFinal,
            FiveOfAKind,
            BigWin,
            MiniGame_Jackpot,
            JackpotStarter,
            JackpotFinal,
            FreeSpin_Retrigger,
            BonusGame,
            BonusGameStarter,
            None = 9999
        }

        /// <summary>
        /// One inspector entry per panel. GetProperties returns the first entry with a matching
        /// type, so a later entry with the same type is never used.
        /// </summary>
        [System.Serializable]
        public class PopOutProperties
        {
            public PopOutType popOutType;
            public float preTriggerDelay;
            public PopOutBase popOutBase;

        }

        public class PendingPopoutProperties
        {
            public PopOutType popOutType;
            public object[] parameters;

            public PendingPopoutProperties(PopOutType popOutType, object[] parameters)
            {
                this.popOutType = popOutType;
                this.parameters = parameters;
            }
        }

        [SerializeField]
        private PopOutProperties[] popOutPropertieses;

        private MonoBehaviour monoAuthority;

        private System.Action<PopOutType, bool> onPopOutCompletedCallback;
        private System.Action allPopOutsCompletedCallback;
        private GenericEventHandler popOutFinishedHandler;

        /// <summary>
        /// The head entry is the request being shown or waiting out its delay. It stays in the list
        /// until its completion, which lets TriggerPopOut tell from Count whether anything is in
        /// progress.
        /// </summary>
        private List<PendingPopoutProperties> pendingPopoutProperties;
        private PopOutProperties currentTriggeredPopOut;
        public PopOutProperties CurrentTriggeredPopOut
        {
            get { return currentTriggeredPopOut; }
        }

        #region Public Methods

        /// <summary>
        /// Must run before RegisterCallback and TriggerPopOut, because it creates the event handler
        /// and the queue. An entry without a panel is logged and left as it is.
        /// </summary>
        public void Setup(MonoBehaviour monoAuthority, System.Action<PopOutType, bool> onPopOutCompletedCallback, System.Action allPopOutsCompletedCallback)
        {
            this.monoAuthority = monoAuthority;
            this.onPopOutCompletedCallback = onPopOutCompletedCallback;
            this.allPopOutsCompletedCallback = allPopOutsCompletedCallback;
            this.currentTriggeredPopOut = null;

            popOutFinishedHandler = new GenericEventHandler();
            this.pendingPopoutProperties = new List<PendingPopoutProperties>();

            for (int i = 0; i < popOutPropertieses.Length; i++)
            {
                if (popOutPropertieses[i].popOutBase == null)
                {
                    Debug.LogError(string.Format("PopOutController -> Setup: reference of popout {0} is missing, please check it", popOutPropertieses[i].popOutType));
                }
                else
                {
                    popOutPropertieses[i].popOutBase.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The handler is registered even for a type with no entry, so a blank completion still
        /// reaches PopOutCompleted; blankComplete is true exactly when no entry exists. The panel's
        /// finish delegate fires the event with the type as its only parameter, which the lambda
        /// casts back from eventParam[0].
        /// </summary>
        public void RegisterCallback(PopOutType popOutType, System.Action<object[]> customMessageCallback, System.Action completedCallback)
        {
            PopOutProperties targetedProperties = GetProperties(popOutType);
            popOutFinishedHandler.RegisterEvent(popOutType, (eventParam) =>
            {
                PopOutCompleted((PopOutType)eventParam[0], targetedProperties == null);
                if (completedCallback != null)
                {
                    completedCallback.Invoke();
                }
            });

            if (targetedProperties != null)
            {
                if(targetedProperties.popOutBase == null)
                {
                    return;
                }

                targetedProperties.popOutBase.Setup(customMessageCallback, delegate
                {
                    popOutFinishedHandler.FireEvent(popOutType, popOutType);
                }, null);
            }
        }

        /// <summary>
        /// Count reaching 1 means the queue was empty, so this request starts now. For example,
        /// triggering BigWin while FreeSpinStarter is showing only queues BigWin until
        /// FreeSpinStarter completes.
        /// </summary>
        public void TriggerPopOut(PopOutType popOutType, params object[] parameters)
        {
            pendingPopoutProperties.Add(new PendingPopoutProperties(popOutType, parameters));
            if (pendingPopoutProperties.Count == 1)
            {
                RequestExecuteTriggerPanel(pendingPopoutProperties[0]);
            }
        }

        /// <summary>
        /// Every configured panel receives the same Random instance.
        /// </summary>
        public void SetAllPopOutRandomer(System.Random randomer)
        {
            for (int i = 0; i < popOutPropertieses.Length; i++)
            {
                popOutPropertieses[i].popOutBase.SetRandomer(randomer);
            }
        }
        #endregion
        
        #region Messages

        /// <summary>
        /// The type must have a configured entry, or GetProperties returns null and the call
        /// throws.
        /// </summary>
        public void NotifyPopOut(PopOutType popOutType, params object[] parameters)
        {
            GetProperties(popOutType).popOutBase.NotifyPopOut(parameters);
        }

        public void NotifyStop(PopOutType popOutType)
        {
            GetProperties(popOutType).popOutBase.NotifyStop();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// For an unconfigured type, the completion event fires synchronously, so PopOutCompleted
        /// can run and advance the queue before this method returns.
        /// </summary>
        private void RequestExecuteTriggerPanel(PendingPopoutProperties triggerProperties)
        {
            PopOutProperties triggeredProperties = GetProperties(triggerProperties.popOutType);
            if (triggeredProperties != null)
            {
                monoAuthority.StartCoroutine(ExecuteTriggerPanel(triggeredProperties, triggerProperties.parameters));
            }
            else
            {
                popOutFinishedHandler.FireEvent(triggerProperties.popOutType, triggerProperties.popOutType);
            }
        }

        private IEnumerator ExecuteTriggerPanel(PopOutProperties properties, object[] parameters)
        {
            yield return new WaitForSeconds(properties.preTriggerDelay);
            ExecuteShowPanel(properties, parameters);
        }

        /// <summary>
        /// The object is activated before PreActiveSetup and Active, so the panel runs its setup
        /// while active. currentTriggeredPopOut is set only once the panel is shown, not during the
        /// delay.
        /// </summary>
        private void ExecuteShowPanel(PopOutProperties popOutProperties, object[] parameters)
        {
            Debug.Log("PopOutController -> ExecuteShowPanel, Type: " + popOutProperties.popOutType);
            popOutProperties.popOutBase.gameObject.SetActive(true);
            popOutProperties.popOutBase.PreActiveSetup(parameters);
            popOutProperties.popOutBase.Active();
            this.currentTriggeredPopOut = popOutProperties;
        }

        /// <summary>
        /// The owner's callback runs first, then a real panel is deactivated. A blank completion
        /// has no panel to deactivate. For example, with [FreeSpinStarter, BigWin] queued,
        /// finishing FreeSpinStarter removes it and requests BigWin; finishing BigWin leaves the
        /// list empty, and allPopOutsCompletedCallback runs.
        /// </summary>
        private void PopOutCompleted(PopOutType popOutType, bool blankComplete)
        {
            onPopOutCompletedCallback(popOutType, blankComplete);

            if (blankComplete == false)
            {
                GetProperties(popOutType).popOutBase.gameObject.SetActive(false);
                this.currentTriggeredPopOut = null;
                Debug.Log("PopOutController -> PopOutCompleted, Type: " + popOutType);
            }
            
            pendingPopoutProperties.RemoveAt(0);
            if (pendingPopoutProperties.Count != 0)
            {
                RequestExecuteTriggerPanel(pendingPopoutProperties[0]);
            }
            else if (allPopOutsCompletedCallback != null)
            {
                allPopOutsCompletedCallback();
            }
        }

        private PopOutProperties GetProperties(PopOutType popOutType)
        {
            for (int i = 0; i < popOutPropertieses.Length; i++)
            {
                if (popOutPropertieses[i].popOutType == popOutType)
                {
                    return popOutPropertieses[i];
                }
            }

            return null;
        }
        #endregion
    }
}
