/*
 * Receives events from an EventDispatcher and invokes the UnityEvent set in the inspector for that
 * event id. A reactor is registered either by the dispatcher's scene scan in its Setup or by
 * ManualRegisterReceiver, which Start calls when registerOnAwake is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class EventDispatcherReactor : MonoBehaviour
	{
		[Serializable]
		public class EventListener : UnityEvent<object[]> { }

		[Serializable]
		public class ListenerHandler
		{
			[Serializable]
			public class Properties
			{
				public SlotMachineEvent eventId;
				public EventListener eventListener;
			}

			[SerializeField]
			Properties[] listenerPropertieses;

			/// <summary>
			/// The first matching entry wins, and null means the event is ignored.
			/// </summary>
			public EventListener GetListener(SlotMachineEvent eventId)
			{
				for (int i = 0; i < listenerPropertieses.Length; i++)
				{
					if (listenerPropertieses[i].eventId == eventId)
						return listenerPropertieses[i].eventListener;
				}

				return null;
			}
		}

		public EventDispatcher eventDispatcher;

		[SerializeField]
		bool registerOnAwake;
		[SerializeField]
		bool preventAutoRegister;

		[SerializeField]
		ListenerHandler listenerHandler;

		[SerializeField]
		bool bindToObjectActivation;

		public bool PreventAutoRegister
		{
			get { return this.preventAutoRegister; }
		}

		// Use this for initialization
		void Start()
		{
			if (registerOnAwake)
				ManualRegisterReceiver();
		}

		public void ManualRegisterReceiver()
		{
			if (eventDispatcher == null)
			{
				// When no dispatcher was assigned, this falls back to the first one Unity finds.
				this.eventDispatcher = FindObjectOfType<EventDispatcher>();
			}

			eventDispatcher.RegisterReceiver(this);
		}

		public void ReactToEvent(SlotMachineEvent eventId, object[] parameters)
		{
			// When set, events that arrive while the object is inactive in the hierarchy are
			// dropped, not queued.
			if (bindToObjectActivation)
			{
				if (!this.gameObject.activeInHierarchy)
					return;
			}

			var eventListener = listenerHandler.GetListener(eventId);
			if (eventListener != null)
				eventListener.Invoke(parameters);
		}
	}
}
