/*
 * Endlessly rocks the object about Z to rotateAngle, with a random 1–3 s period per instance.
 */
using UnityEngine;

public class RotateManager : MonoBehaviour {
	public int rotateAngle = 5;
	public float rotateTime = 1f;
	// Use this for initialization
	void Start () {
		rotateTime = Random.Range(1f, 3f);
		LeanTween.rotateZ(this.gameObject, rotateAngle, rotateTime).setLoopPingPong();
	}
}
