using UnityEngine;

namespace CybeTra
{
    // The baccarat art by name: a card's sprite is named by its code (rank then suit, "AS", "TD"),
    // a flag's by its currency. A name it does not hold gives no sprite.
    public class SpriteController : MonoBehaviour
    {
        [SerializeField] private Sprite[] cardSprites = new Sprite[0];
        [SerializeField] private Sprite[] smallCardSprites = new Sprite[0];
        [SerializeField] private Sprite[] flagSprites = new Sprite[0];

        public Sprite CheckCardSprite(string card)
        {
            return Find(cardSprites, card);
        }

        public Sprite CheckSmallCardSprite(string card)
        {
            return Find(smallCardSprites, card);
        }

        public Sprite CheckFlagSprite(string currency)
        {
            return Find(flagSprites, currency);
        }

        private static Sprite Find(Sprite[] sprites, string name)
        {
            foreach (Sprite sprite in sprites)
            {
                if (sprite != null && sprite.name == name)
                {
                    return sprite;
                }
            }
            return null;
        }
    }
}
