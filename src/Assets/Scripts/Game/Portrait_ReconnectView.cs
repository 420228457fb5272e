/*
 * Reconnect overlay whose bar spins 5 degrees about the negative z axis on each fixed step while
 * it is active. With a 0.02 s step, that is 250 degrees per second.
 */
using UnityEngine;

namespace CybeTra.Game
{
	public class Portrait_ReconnectView : MonoBehaviour
	{
		[SerializeField]
		private GameObject loadingBar;

		private void FixedUpdate()
		{
			loadingBar.transform.Rotate(Vector3.back * 5f);
		}

		public void Show()
		{
			// SetActive is only called when the overlay is not already active.
			if (!base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(value: true);
			}
		}

		public void Hide()
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
