/*
 * Sets up the cut-card display from a card code. GenerateCutValue stores the count and picks an
 * animation, which the Show methods later play or pass on, so it must run before them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
	public class Portrait_CutCardView : MonoBehaviour
	{
		[SerializeField]
		private GameObject shuffleCards;

		[SerializeField]
		private SpriteController spriteController;

		[SerializeField]
		private Portrait_CardView cardView;

		/// <summary>
		/// Stays empty until a card with a known rank arrives; a card that matches no rank keeps
		/// the previous name.
		/// </summary>
		private string animation = "";

		private int remaining;

		public void GenerateCutValue(string card, int remaining)
		{
			this.remaining = remaining;
			shuffleCards.GetComponent<Image>().sprite = spriteController.CheckCardSprite(card);
			string[] cardRanks = new string[13]
			{
				"A",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9",
				"T",
				"J",
				"Q",
				"K"
			};
			// Matches cardRanks by index; T, J, Q and K all reuse the ten animation, so "QH" plays
			// CutCard10Animation.
			string[] animationNames = new string[13]
			{
				"CutCard01Animation",
				"CutCard02Animation",
				"CutCard03Animation",
				"CutCard04Animation",
				"CutCard05Animation",
				"CutCard06Animation",
				"CutCard07Animation",
				"CutCard08Animation",
				"CutCard09Animation",
				"CutCard10Animation",
				"CutCard10Animation",
				"CutCard10Animation",
				"CutCard10Animation"
			};
			for (int i = 0; i < cardRanks.Length; i++)
			{
				if (card.StartsWith(cardRanks[i]))
				{
					animation = animationNames[i];
				}
			}
		}

		public void ShowMainCutCards()
		{
			GetComponent<Animator>().Play("MainCutCardAnimation");
		}

		public void ShowSubCutCards()
		{
			GetComponent<Animator>().Play(animation);
		}

		public void ShowCurrentCardValue()
		{
			// Uses the count saved by the latest GenerateCutValue call.
			cardView.InitCardCount(remaining);
		}
	}
}
