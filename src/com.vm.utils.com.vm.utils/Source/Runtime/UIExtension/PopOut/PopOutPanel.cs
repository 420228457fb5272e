/*
 * Adds show and hide transitions to the pop-out lifecycle. ExecuteActive starts the show
 * transition, and its callback OnRevealed reports "Reveal" and calls DoReveal. Hide plays an out
 * transition, then HideCompleted runs Completed and reports "Completed". Each state goes both to
 * the string-keyed stateTriggerHandler and to the inspector EventTrigger. A single transiting flag
 * makes any Active or Hide request that arrives mid-transition do nothing.
 */
using UnityEngine.Events;
using ValbeTia.Utils.UI;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class PopOutPanel : PopOutBase
    {
		public EventTrigger EventTriggerReference {
			get {
				return eventTrigger;
			}
		}

		[SerializeField]
		PropertiesSetter propertiesSetter;
        [SerializeField]
        UITransitionHandler transitionHandler;
        /// <summary>
        /// When set, its Show plays the exit animation and takes priority over
        /// transitionHandler.Hide.
        /// </summary>
        [SerializeField]
        UITransitionHandler outTransitionHandler;
        [SerializeField]
        protected GenericUnityEventTriggerHandler stateTriggerHandler;
		[SerializeField]
		EventTrigger eventTrigger;

        /// <summary>
        /// The flag is true from the start of a show until OnRevealed, and from the start of a hide
        /// until its transition callback. A Hide call during the show transition is therefore
        /// dropped, not queued.
        /// </summary>
        bool transiting;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
			if (propertiesSetter != null) {
				propertiesSetter.SetProperties (this, parameters);
			}
        }

        protected override void ExecutePreActive()
        {
			base.ExecutePreActive();
			// "PreActive" is reported on every Active, even when the show itself is later skipped
			// because a transition is running.
			ReportState("PreActive");
			if (eventTrigger != null && eventTrigger.preActive != null) {
				eventTrigger.preActive.Invoke();
			}
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if (!transiting)
            {
                transiting = true;
                if (stateTriggerHandler != null)
                {
                    stateTriggerHandler.TriggerEvent("Show");
                }               

				if (eventTrigger != null && eventTrigger.show != null)
					eventTrigger.show.Invoke();

                // With no transition handler, OnRevealed runs synchronously inside this call.
                if (transitionHandler != null)
                    transitionHandler.Show(OnRevealed);
                else
                    OnRevealed();
            }           
        }

        protected override void ExecuteNotifyStop()
        {
            base.ExecuteNotifyStop();
            // Stopping a panel is the same as hiding it, so the usual hide path and completion
            // follow.
            Hide();
        }

        public void Hide()
        {
            if (!transiting)
            {
                transiting = true;
                if (stateTriggerHandler != null)
                {
                    stateTriggerHandler.TriggerEvent("Hide");
                }

				if (eventTrigger != null && eventTrigger.hide != null)
					eventTrigger.hide.Invoke(); 

                if (outTransitionHandler != null) {
                    outTransitionHandler.Show(delegate {
                        transiting = false;
                        HideCompleted();
                    });
                }
                else if (transitionHandler != null) {
                    transitionHandler.Hide(delegate {
                        transiting = false;
                        HideCompleted();
                    });
                }
                else {
                    transiting = false;
                    HideCompleted();   
                }

                // DoHide runs right after the hide transition starts, not after it finishes.
                DoHide();
            }     
        }

        protected void ReportState(string key)
        {
            if (stateTriggerHandler != null)
            {
                stateTriggerHandler.TriggerEvent(key);
            }
        }

        void HideCompleted()
        {
            // Completed fires the code callbacks and completedEvent before the "Completed" state
            // and eventTrigger.completed.
            Completed();

            if (stateTriggerHandler != null) {
                stateTriggerHandler.TriggerEvent("Completed");
            }

			if (eventTrigger != null && eventTrigger.completed != null)
				eventTrigger.completed.Invoke();
        }

        void OnRevealed()
        {
            // The flag is cleared before DoReveal, so DoReveal overrides may call Hide right away.
            transiting = false;

            if (stateTriggerHandler != null)
            {
                stateTriggerHandler.TriggerEvent("Reveal");
            }

			if (eventTrigger != null && eventTrigger.reveal != null)
				eventTrigger.reveal.Invoke();          

            DoReveal();
        }

        protected virtual void DoReveal()
        {

        }

        protected virtual void DoHide()
        {

        }

		/// <summary>
		/// These inspector hooks mirror the state keys sent to stateTriggerHandler.
		/// </summary>
		[System.Serializable]
		public class EventTrigger {
			public UnityEvent preActive;
			public UnityEvent show;
			public UnityEvent reveal;
			public UnityEvent hide;
			public UnityEvent completed;
		}
    }
}
