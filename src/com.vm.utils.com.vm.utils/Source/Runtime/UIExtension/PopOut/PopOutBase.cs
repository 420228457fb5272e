/*
 * Base lifecycle for pop-outs. Setup stores the callbacks and runs ExecuteSetup, and
 * PreActiveSetup runs its hook and then the inspector event. Active runs ExecutePreActive, then
 * ExecuteActive either at once or after triggerDelay. Subclasses call Completed, which runs
 * ExecuteCompleted, then the code callback, then the inspector completedEvent. The Fire methods
 * forward custom messages to the callback given at Setup.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public abstract class PopOutBase : MonoBehaviour
    {
        /// <summary>
        /// Each instance has its own generator until SetRandomer swaps in a shared one.
        /// </summary>
        protected System.Random randomer = new System.Random();

        [SerializeField]
        Event events = null;

        [SerializeField]
        float triggerDelay = 0f;

        System.Action<object[]> customMessageFiredCallback;
        System.Action completedCallback;

        public void Setup(System.Action<object[]> customMessageFiredCallback, System.Action completedCallback, object[] parameters)
        {
            // Assignment discards any handlers registered earlier, so RegisterCompletedCallback
            // must be called after Setup.
            this.completedCallback = completedCallback;
            this.customMessageFiredCallback = customMessageFiredCallback;
            ExecuteSetup(parameters);
        }

        public void PreActiveSetup(params object[] parameters)
        {
            ExecutePreActiveSetup(parameters);

            if (events.preActiveSetupEvent != null)
                events.preActiveSetupEvent.Invoke(parameters);
        }

        public void Active()
        {
            ExecutePreActive();

            // Only an exact zero runs ExecuteActive synchronously; any other value defers it
            // through Unity's Invoke.
            if (triggerDelay == 0f)
            {
                ExecuteActive();
            }
            else
            {
                // Clearing the pending call means that calling Active again within the delay
                // restarts the timer instead of queuing a second ExecuteActive. Invoke finds the
                // method by its name string.
                CancelInvoke("ExecuteActive");
                Invoke("ExecuteActive", triggerDelay);
            }
        }

        public void NotifyStop()
        {
            ExecuteNotifyStop();
        }

        public void RegisterCompletedCallback(System.Action action)
        {
            // This is a multicast add, so registering the same handler twice makes it run twice.
            completedCallback += action;
        }

        public void UnRegisterCompletedCallback(System.Action action)
        {
            completedCallback -= action;
        }

        public void NotifyPopOut(object[] parameters)
        {
            ExecuteNotifyPopOut(parameters);
        }

        /// <summary>
        /// ExecuteCompleted runs first, so subclass cleanup happens before any listener reacts.
        /// </summary>
        protected void Completed()
        {
            ExecuteCompleted();

            if (completedCallback != null)
            {
                completedCallback();
            }

            if (events.completedEvent != null)
                events.completedEvent.Invoke();
        }

        public void FireBlankCustomFunction()
        {
            // This passes null, not an empty array, so listeners must handle a null argument.
            if (customMessageFiredCallback != null)
                customMessageFiredCallback(null);
        }

        public void FireCustomIntFunction(int parameter)
        {
            if (customMessageFiredCallback != null)
                customMessageFiredCallback(new object[] { parameter });
        }

        public void FireCustomStringFunction(string parameter)
        {
            if (customMessageFiredCallback != null)
                customMessageFiredCallback(new object[] { parameter });
        }

        public void FireCustomMessage(object[] parameter)
        {
            if (customMessageFiredCallback != null)
                customMessageFiredCallback(parameter);
        }

        protected virtual void ExecuteSetup(object[] parameters)
        {

        }

        protected virtual void ExecutePreActive()
        {

        }

        protected virtual void ExecuteActive()
        {

        }

        protected virtual void ExecutePreActiveSetup(object[] parameters)
        {

        }

        protected virtual void ExecuteNotifyStop()
        {

        }

        protected virtual void ExecuteCompleted()
        {

        }

        protected virtual void ExecuteNotifyPopOut(object[] parameters)
        {

        }

        public void SetRandomer(System.Random randomer)
        {
            // The field is set before the hook runs, so overrides can already use this.randomer.
            this.randomer = randomer;
            OnRandomerSetted(randomer);
        }

        protected virtual void OnRandomerSetted(System.Random randomer)
        {
        }

        /// <summary>
        /// Inspector-facing events: preActiveSetupEvent receives the pre-active parameters, and
        /// completedEvent fires at the end of Completed.
        /// </summary>
        [Serializable]
        public class Event
        {
            public CustomParametersEvent preActiveSetupEvent;
            public UnityEvent completedEvent;
        }
    }
}
