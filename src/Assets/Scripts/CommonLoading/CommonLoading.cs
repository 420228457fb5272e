/*
 * Drives a loading-screen slot animation. Each RandomSlotIcon call fills the reel images with
 * random sprites and, depending on the presentation mode, sets the result images to the winning
 * sprite. Start caches the canvas that ReassignCanvasCamera later switches to camera-space
 * rendering with the main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace ValbeTia.SlotMachine {
	public class CommonLoading : MonoBehaviour 
	{
		Canvas canvas;
		private enum Display { alwaysHit, alternateHit };

		[SerializeField]
		private Sprite winningSprite;
		[SerializeField]
		private Sprite[] randomImage;

		[SerializeField]
		private Image[] reelsImage;
		[SerializeField]
		private Image[] resultImages;

		[SerializeField]
		private Display presentation;

		int counter = 0;
		bool doSymbolsHit = false;
		void Start()
		{
			canvas = this.gameObject.GetComponent<Canvas>();
		}

		
		void ReassignCanvasCamera(Scene current, Scene next)
		{
			// Canvas is null when this object has no Canvas component, and then nothing changes.
			if (canvas != null)
			{
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = Camera.main;
			}
		}

		void RandomSlotIcon()
		{
			for (int i = 0; i < reelsImage.Length; i++)
			{
				// The upper bound is exclusive, so indices 0 to 4 are drawn and randomImage needs
				// at least five sprites.
				int randomIndex = Random.Range(0, 5);
				reelsImage[i].sprite = randomImage[randomIndex];
			}

			if (presentation == Display.alwaysHit)
			{
				doSymbolsHit = true;
			}
			else
			{
				// The counter toggles 1, 0, 1, 0, so the first call misses and every second call
				// hits; on a miss the result images keep their previous sprites.
				counter = (counter + 1) % 2;
				doSymbolsHit = (counter == 0) ? true : false;
			}

			if (doSymbolsHit)
			{
				foreach (var resultImage in resultImages)
				{
					resultImage.sprite = winningSprite;
				}
			}
		}
	}
}
