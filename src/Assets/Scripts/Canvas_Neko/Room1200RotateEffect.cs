/*
 * While enabled, spins the object one full turn every five seconds in a loop and pulses its scale;
 * disabling cancels both tweens.
 */
using UnityEngine;

public class Room1200RotateEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable () {

		LeanTween.rotateAround (gameObject, Vector3.back, 360, 5).setLoopClamp();

		IsScale (false);
	}

	void OnDisable () {

		LeanTween.cancel (gameObject);
	}

	/// <summary>
	/// Each one-second scale tween calls this again with the opposite flag when it completes, so
	/// the scale alternates between 1.2 and 1.0 until the tweens are cancelled.
	/// </summary>
	void IsScale (bool isScale) {

		if (isScale == false) {

			LeanTween.scale (gameObject, new Vector2(1.2f, 1.2f), 1).setOnComplete (() => {

				IsScale(true);

			});

		} else {


			LeanTween.scale (gameObject, new Vector2(1.0f, 1.0f), 1).setOnComplete (() => {

				IsScale(false);

			});

		}

	}
}
