/*
 * Broadcasts slot machine events to registered EventDispatcherReactor components, and only the
 * MonoBehaviour handed to Setup may fire them. Setup must run first. It creates the receiver list
 * and registers the reactors Unity finds in the scene, and after that reactors may also register
 * themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class EventDispatcher : MonoBehaviour
	{
		MonoBehaviour eventUpdator;
		List<EventDispatcherReactor> eventReceviers;

		GenericEventHandler genericEventHandler;

		public void Setup(MonoBehaviour eventUpdator)
		{
			this.eventUpdator = eventUpdator;

			genericEventHandler = new GenericEventHandler();

			eventReceviers = new List<EventDispatcherReactor>();
			CaptureAllReceivers();
		}

		public void RegisterReceiver(EventDispatcherReactor receiver)
		{
			// The list is created only in Setup, so a call made before Setup is logged and
			// dropped.
			if (eventReceviers == null)
			{
				Debug.LogError("Trying to register while event dispatcher is not being setup! from : " + receiver.name + " " + this.gameObject.name);
				return;
			}

			if (!receiver.PreventAutoRegister && !eventReceviers.Contains(receiver))
				eventReceviers.Add(receiver);
		}

		public void UpdateEvent (MonoBehaviour authorityChecker, SlotMachineEvent eventId, params object[] parameters)
		{
			// Calls from any other MonoBehaviour are ignored without a message.
			if (authorityChecker == eventUpdator)
				FireEvent(eventId, parameters);
		}

		void CaptureAllReceivers()
		{
			var dispatcherReactors = FindObjectsOfType<EventDispatcherReactor>();
			for(int i = 0; i < dispatcherReactors.Length; i++)
			{
				RegisterReceiver(dispatcherReactors[i]);
			}
		}

		void FireEvent(SlotMachineEvent eventId, object[] parameters)
		{
			for (int i = 0; i < eventReceviers.Count; i++)
			{
				// In Unity a destroyed reactor compares equal to null, so it is skipped here but
				// stays in the list.
				if (eventReceviers[i] != null)
					eventReceviers[i].ReactToEvent(eventId, parameters);
			}
		}
	}
}
