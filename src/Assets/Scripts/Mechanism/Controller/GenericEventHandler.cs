/*
 * Maps any key object to a list of Action<object[]> callbacks, and when a key is fired runs its
 * callbacks in registration order.
 */
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI
{
	public class GenericEventHandler
	{
		Dictionary<object, List<System.Action<object[]>>> eventCallbackDictionary = new Dictionary<object, List<System.Action<object[]>>>();

		public void RegisterEvent(object eventIdentifier, System.Action<object[]> callback)
		{
			if (eventCallbackDictionary.ContainsKey(eventIdentifier))
			{
				// Registering the same delegate twice for one key keeps a single entry.
				if (!eventCallbackDictionary[eventIdentifier].Contains(callback))
					eventCallbackDictionary[eventIdentifier].Add(callback);
			}
			else
			{
				eventCallbackDictionary.Add(eventIdentifier, new List<System.Action<object[]>>() { callback });
			}
		}

		public void FireEvent(object eventIdentifier, params object[] parameters)
		{
			if (eventCallbackDictionary.ContainsKey(eventIdentifier))
			{
				var callbacks = eventCallbackDictionary[eventIdentifier];
				for (int i = 0; i < callbacks.Count; i++)
				{
					if (callbacks[i] != null)
					{
						callbacks[i](parameters);
					}
					else
					{
						// Null entries are removed during the loop, and decrementing i keeps the
						// next callback from being skipped.
						callbacks.RemoveAt(i);
						i--;
					}
				}
			}
		}
	}
}
