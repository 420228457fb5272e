using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
	public float delay = 0;
	private float timer = 0;

	private void OnEnable()
	{
		timer = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;
		if (timer >= delay)
		{
			gameObject.SetActive(false);
			timer = 0;
		}
	}
}
