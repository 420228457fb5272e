/*
 * Gives this object's Canvas the first Camera found when AttachCam runs; before Start caches the
 * Canvas, the call does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	public class AttachMainCam : MonoBehaviour
	{
		Camera cam;
		Canvas canvasLoading;

		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
			canvasLoading = GetComponent<Canvas>();
		}

		public void AttachCam()
		{
			cam = FindObjectOfType<Camera>();

			if (cam != null && canvasLoading != null)
			{
				canvasLoading.worldCamera = cam;
			}
		}
	}
}
