/*
 * Once per Awake, either immediately or after the configured delay, invokes the event of every
 * entry whose platform list contains the client platform from Configuration.Instance.
 */
using System;
using Shell.Data;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class PlatformUnityEventHelper : MonoBehaviour
	{
		[Serializable]
		public class PlatformProperties
		{
			public GameClientPlatform[] platforms;
			public UnityEvent unityEvent;
		}

		[SerializeField]
		private float executeDelay;
		[SerializeField ]
		private PlatformProperties[] platformPropertieses;

		private void Awake ()
		{
			// A zero delay runs Execute inside Awake. Otherwise Invoke finds the method by its
			// name string, so renaming Execute stops the delayed call.
			if (this.executeDelay == 0F) {
				this.Execute ();
				return;
			}
			this.Invoke ("Execute", this.executeDelay);
		}

		private void Execute ()
		{
			for (var i = 0; i < this.platformPropertieses.Length; i++) {
				for (var j = 0; j < this.platformPropertieses [i].platforms.Length; j++) {
					if (Configuration.Instance.ClientPlatform == this.platformPropertieses [i].platforms [j]) {
						this.platformPropertieses [i].unityEvent.Invoke ();
						// Stops scanning this entry's platforms, so a platform listed twice in one
						// entry still fires that event once.
						break;
					}
				}
			}
		}
	}


}
