/*
 * Opens and closes a scoreboard panel. The scoreboard button opens it and the background button
 * closes it, each with its own sound effect.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
	public class Portrait_MiniScoreBoardView : MonoBehaviour
	{
		[SerializeField]
		private GameObject scoreBoardBtn;

		[SerializeField]
		private GameObject scoreBoardBackgroundBtn;

		[SerializeField]
		private GameObject scoreBoardContent;

		[SerializeField]
		private Landscape_MiniScoreBoardView scoreBoardView;

		private void Awake()
		{
			scoreBoardBtn.GetComponent<Button>().onClick.AddListener(ShowScoreBoardContent);
			scoreBoardBackgroundBtn.GetComponent<Button>().onClick.AddListener(HideScoreBoardContent);
		}

		public void ShowScoreBoardContent()
		{
			scoreBoardContent.SetActive(value: true);
			Object.FindObjectOfType<Baccarat_SfxController>().PlayScoreboardUp();
		}

		/// <summary>
		/// Same visibility change as ShowScoreBoardContent but without the sound. It suits opening
		/// the panel from code rather than from a button press.
		/// </summary>
		public void ShowOtherScoreBoard()
		{
			scoreBoardContent.SetActive(value: true);
		}

		public void HideScoreBoardContent()
		{
			scoreBoardContent.SetActive(value: false);
			Object.FindObjectOfType<Baccarat_SfxController>().PlayScoreboardDown();
		}

		/// <summary>
		/// Closes the panel without playing the scoreboard-down sound.
		/// </summary>
		public void HideOtherScoreBoardContent()
		{
			scoreBoardContent.SetActive(value: false);
		}
	}
}
