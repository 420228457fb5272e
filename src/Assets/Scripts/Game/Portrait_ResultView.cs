/*
 * Shows one round-result banner. Type 1 shows the banker win, type 2 the player win, and any other
 * value the tie banner.
 */
using UnityEngine;

namespace CybeTra.Game
{
	public class Portrait_ResultView : MonoBehaviour
	{
		[SerializeField]
		private GameObject bankerWinObj;

		[SerializeField]
		private GameObject playerWinObj;

		[SerializeField]
		private GameObject tieObj;

		public void ShowResultMode(int type)
		{
			HideResultMode();
			if (type == 1)
			{
				bankerWinObj.SetActive(value: true);
				playerWinObj.SetActive(value: false);
				tieObj.SetActive(value: false);
			}
			else if (type == 2)
			{
				bankerWinObj.SetActive(value: false);
				playerWinObj.SetActive(value: true);
				tieObj.SetActive(value: false);
			}
			else
			{
				bankerWinObj.SetActive(value: false);
				playerWinObj.SetActive(value: false);
				tieObj.SetActive(value: true);
			}
		}

		public void HideResultMode()
		{
			bankerWinObj.SetActive(value: false);
			playerWinObj.SetActive(value: false);
			tieObj.SetActive(value: false);
		}
	}
}
