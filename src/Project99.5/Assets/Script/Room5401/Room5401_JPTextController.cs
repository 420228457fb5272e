/*
 * Returns the jpEnterTransition Animator to its Idle state on request.
 */
using UnityEngine;

public class Room5401_JPTextController : MonoBehaviour
{
    public GameObject jpEnterTransition;

	public void ResetAnimation()
    {
        jpEnterTransition.GetComponent<Animator>().Play("Idle");
    }
}
