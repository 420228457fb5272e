/*
 * Destroys objects tagged as the banana bonus when they enter this 3D trigger.
 */
using UnityEngine;

public class DestroyByContact : MonoBehaviour
{
	void Start ()
	{
		
	}

	void Update ()
	{

	}

	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Bonus/Room300Banana") {
			Destroy (other.gameObject);
		}
	}
}
