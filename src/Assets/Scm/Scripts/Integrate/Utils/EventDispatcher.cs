/*
 * Keeps one UnityEvent per key of type T so code can subscribe, unsubscribe and fire parameterless
 * callbacks by key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BriveMex
{
	namespace Utils
	{
		public class EventDispatcher<T>
		{
			private Dictionary<T,UnityEvent> eventDict = new Dictionary<T, UnityEvent>();

			#region Externals
			public void RegisterEvent(T _eventType , UnityAction _listener)
			{
				UnityEvent uEvent = null;
				// The UnityEvent for a key is created on first registration; later registrations
				// add to it.
				if(eventDict.TryGetValue(_eventType, out uEvent))
				{
					uEvent.AddListener(_listener);
					return;
				}
				uEvent = new UnityEvent();
				uEvent.AddListener(_listener);
				eventDict.Add(_eventType,uEvent);
			}

			public void RemoveEventListener(T _eventType , UnityAction _listener)
			{
				UnityEvent uEvent = null;
				if(eventDict.TryGetValue(_eventType, out uEvent))
				{
					uEvent.RemoveListener(_listener);
				}
			}

			public void RemoveAllEventListerner(T _eventType)
			{
				UnityEvent uEvent = null;
				// The emptied UnityEvent stays in the dictionary, so later registrations reuse it.
				if(eventDict.TryGetValue(_eventType, out uEvent))
				{
					uEvent.RemoveAllListeners();
				}
			}

			/// <summary>
			/// Dispatching a key with no registrations is silently ignored, as is removal for such
			/// a key.
			/// </summary>
			public void Dispatch(T _eventType)
			{
				UnityEvent uEvent = null;
				if(eventDict.TryGetValue(_eventType, out uEvent))
				{
					uEvent.Invoke();
				}
			}
			#endregion
		}
	}
}
