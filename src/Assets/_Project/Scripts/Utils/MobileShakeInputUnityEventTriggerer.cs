/*
 * Invokes the event on every frame the device's acceleration magnitude reaches the threshold, so a
 * sustained shake keeps firing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class MobileShakeInputUnityEventTriggerer : MonoBehaviour
	{
		[SerializeField ]
		private float triggerMagnitude;

		[SerializeField ]
		private UnityEvent triggerEvent;

		private void Update ()
		{
			if (Input.acceleration.magnitude >= this.triggerMagnitude) {
				this.triggerEvent.Invoke ();
			}
		}
	}
}
