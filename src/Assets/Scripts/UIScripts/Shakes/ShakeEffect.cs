/*
 * Shakes a target object by tweening it to a small offset on a repeating clamp loop, and vibrates
 * the device when the shake starts. Stop cancels the stored tween id and returns the object to its
 * local origin, and disabling this component also stops the shake.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
	public class ShakeEffect : MonoBehaviour
	{
		[Header("Shake Effect")]
		public float shakeX = -0.01f;
		public float shakeY = 0.01f;
		public float shakeTime = 0.2f;
		public GameObject objectToShake;
		int shaketween;

		void OnDisable()
		{
			Stop();
		}

		public void Play()
		{
			// The target is computed from world position; setLoopClamp restarts the move from the
			// start each cycle, which makes the jitter.
			shaketween = LeanTween.move(objectToShake, new Vector3(objectToShake.transform.position.x + shakeX, objectToShake.transform.position.y + shakeY, objectToShake.transform.position.z), shakeTime).setLoopClamp().id;
			Handheld.Vibrate();
		}

		public void Stop()
		{
			LeanTween.cancel(shaketween);
			if (objectToShake != null)
			{
				// Resets to the local origin, not the position held before Play.
				objectToShake.transform.localPosition = Vector3.zero;
			}
		}

	}
}
