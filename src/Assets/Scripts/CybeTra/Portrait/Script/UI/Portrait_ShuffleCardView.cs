/*
 * Shuffle animation and deck image. Element 0 of the sprite array is the empty deck and element 1
 * the full one. Filling the deck also asks the cut card view to show its cut cards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_ShuffleCardView : MonoBehaviour
    {
        [SerializeField]
        private GameObject cardDeck;
        [SerializeField]
        private Sprite[] cardDeckSprite;
        [SerializeField]
        private Portrait_CutCardView cutCardView;

        public void ShowShuffleDeck()
        {
            GetComponent<Animator>().Play("ShuffleCard01Animation");
        }

        public void EmptyDeck()
        {
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[0];
        }

        public void FillDeck()
        {
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[1];
            cutCardView.ShowMainCutCards();
        }
    }
}
