/*
 * Destroys every 2D collider that leaves this trigger, whatever its tag.
 */
using UnityEngine;

public class FishDestroyByContact : MonoBehaviour
{
	void Start ()
    {

	}
	
	void Update ()
    {

	}

	void OnTriggerExit2D (Collider2D other)
    {
		Destroy(other.gameObject);
	}
}
