/*
 * Controls the shuffle animation and the deck image. The deck sprite swaps between index 0 and
 * index 1 of cardDeckSprite, so the array needs at least two entries. Filling the deck also tells
 * the cut-card view to show its main cut cards.
 */
namespace CybeTra.Game
{
    using UnityEngine;
    using UnityEngine.UI;

    public class Landscape_ShuffleCardView : MonoBehaviour
    {
        [SerializeField]
        private GameObject cardDeck;
        [SerializeField]
        private Sprite[] cardDeckSprite;
        [SerializeField]
        private Landscape_CutCardView cutCardView;

        public void ShowShuffleDeck()
        {
            GetComponent<Animator>().Play("ShuffleCard01Animation");
        }

        /*Set empty deck*/
        public void EmptyDeck()
        {
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[0];
        }

        /*Show full deck when finish shuffle*/
        public void FillDeck()
        {
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[1];
            cutCardView.ShowMainCutCards();
        }
    }
}
