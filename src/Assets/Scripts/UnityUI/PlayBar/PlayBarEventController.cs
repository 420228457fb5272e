/*
 * Sends play bar events to a set of executors, each tagged with an id. Setup builds a table that
 * says, for each event type, whether only the active executor gets it, stores the executors, and
 * makes the one with id 0 current. FireEvent delivers active-only events to the current executor
 * and every other event to every executor, so login, layout switch, pop-out, special-spin, crucial
 * and bet events reach both bars. UpdateCurrentActivePlaybarId changes which executor is current.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar {
	public class PlayBarEventController : MonoBehaviour {
		public class PlayBarEventProperties {
			public bool onlyTriggerWhenPlaybarActive;

			public PlayBarEventProperties(bool onlyTriggerWhenPlaybarActive) {
				this.onlyTriggerWhenPlaybarActive = onlyTriggerWhenPlaybarActive;
			}
		}

		public class EventExecutorProperties {
			/// <summary>
			/// The id is matched by a linear search in GetEventExecutor, and the first executor
			/// with that id is used.
			/// </summary>
			public int id;
			public PlayBarEventExecutor executor;

			public EventExecutorProperties(int id, PlayBarEventExecutor executor) {
				this.id = id;
				this.executor = executor;
			}
		}

		private Dictionary<EventType, PlayBarEventProperties> eventProperties;

		private EventExecutorProperties[] executorPropertieses;
		private PlayBarEventExecutor[] allExecutors;
		private PlayBarEventExecutor currentExecutor;
		
		/// <summary>
		/// Must run before FireEvent; each call builds a new event table.
		/// </summary>
		public void Setup(EventExecutorProperties[] eventExecutorPropertieses) {
			SetupEventProperties();
			this.executorPropertieses = eventExecutorPropertieses;
			allExecutors = new PlayBarEventExecutor[executorPropertieses.Length];
			for (int i = 0; i < executorPropertieses.Length; i++) {
				allExecutors[i] = executorPropertieses[i].executor;
			}
			// With no executor of id 0 the current executor is null, so FireEvent dereferences
			// null for active-only events until another id is selected.
			UpdateCurrentActivePlaybarId(0);
		}

		public void UpdateCurrentActivePlaybarId(int id) {
			this.currentExecutor = GetEventExecutor(id);
		}

		private PlayBarEventExecutor GetEventExecutor(int id) {
			for (int i = 0; i < executorPropertieses.Length; i++) {
				if (executorPropertieses[i].id == id) {
					return executorPropertieses[i].executor;
				}
			}
			return null;
		}
		
		public void FireEvent(EventType eventType, params object[] parameters) {
			// An event type missing from the table makes the dictionary indexer throw
			// KeyNotFoundException.
			if (eventProperties[eventType].onlyTriggerWhenPlaybarActive) {
				currentExecutor.ExecuteEvent(eventType, parameters);
			}
			else {
				for (int i = 0; i < allExecutors.Length; i++) {
					allExecutors[i].ExecuteEvent(eventType, parameters);
				}
			}
		}

		private void SetupEventProperties() {
			// Add throws on a repeated key, so each type appears once, and every type fired must
			// be listed here.
			eventProperties = new Dictionary<EventType, PlayBarEventProperties>();
			eventProperties.Add(EventType.LoginSucced, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.ApplyDefaultSpec, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.SwitchLayoutRequested, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.LayoutSwitched, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.SpinRequestSent, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.AutoSpinStarted, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.AutoSpinCountUpdated, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.AutoSpinStopRequested, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.AutoSpinEnded, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.ReceivedSpinResult, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.ReelReusltDisplayFinished, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.ReelResultDisplayMatured, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.LineStartedShowing, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.PopOutConfirmedToTrigger, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.PopOutCompleted, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.SpecialSpinSpinSetup, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.SpecialSpinCleanUp, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.CrucialEventDetected, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.ReelResultSkipRequested, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.BetAmountUpdated, new PlayBarEventProperties(false));
			eventProperties.Add(EventType.ReelSpinStarted, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.ReelStartedToPresentResult, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.SpecialSpinRetrigger, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.ReelResultDisplayStateChanged, new PlayBarEventProperties(true));
			eventProperties.Add(EventType.ResultPresentationSkipEnabilitySetted, new PlayBarEventProperties(true));
		}
	}
}
