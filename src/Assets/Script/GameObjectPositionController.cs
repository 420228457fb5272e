/*
 * Mirrors local position: takes the target's position on enable, then pushes this object's
 * position to the target every frame.
 */
using UnityEngine;

public class GameObjectPositionController : MonoBehaviour
{
	public GameObject target;

	private void OnEnable()
	{
		gameObject.transform.localPosition = target.transform.localPosition;
	}

	// Update is called once per frame
	void Update ()
	{
		target.transform.localPosition = gameObject.transform.localPosition;
	}
}
