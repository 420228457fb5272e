/*
 * Each frame, checks every configured key and invokes its UnityEvent on the frame that key is
 * released; a key listed twice invokes both entries.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class KeyboardInputUnityEventTriggerer : MonoBehaviour
	{
		[Serializable]
		public class InputEventProperties
		{
            public KeyCode keyCode;
            public UnityEvent unityEvent;
		}

		public InputEventProperties[] propertieses;

		public void Update ()
		{
			for (int i = 0; i < this.propertieses.Length; i++) {
				if (Input.GetKeyUp (this.propertieses [i].keyCode))
					this.propertieses [i].unityEvent.Invoke ();
			}
		}
	}
}
