using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing {
    /// <summary>
    /// One history row, filled from an icon code, a side-bet type and a bonus type.
    /// </summary>
    public class MonkeyKingHistoryObject : MonoBehaviour {
        // START ATTRIB OBJECTS
        [Header("Object")]
        public Image    background;
        public Image    characterIcon;
        public Image    bonusType;
        public Image    sideBet;
        /// <summary>
        /// Both icon digits must be 1 or more, since each is used minus one as an index.
        /// </summary>
        public Sprite[] betColorSprite;
        public Sprite[] betCharacterSprite;
        public Sprite[] betTypeSideBetSprite;
        public Sprite[] betBonusTypeSprite;
        // END ATTRIB OBJECTS

        // HOW TO GET THE VALUE OF EACH ICONS
        // EACH ICONS HAVE 2 DIGIT the first digit determines the icon and the second is their BG colour
        // For example: 31 => 3rd character icon, 1 => background colour 1
        // START METHODS
        public void SetHistoryData(int icon, string type, int bonus) {
            // set up history characterIcon
            characterIcon.sprite = betCharacterSprite[icon / 10 - 1];

            // SET UP BG FOR HISTORY
            background.sprite = betColorSprite[icon % 10 - 1];

            // HANDLE TYPE SIDE BET, BONUS SIDE BET START

            // HANDLE BONUS TYPE
            bonusType.gameObject.SetActive(bonus == 0 ? false : true);
            // Bonus 0 means no bonus and hides the icon; other values are 1-based indexes into
            // betBonusTypeSprite.
            if (bonus != 0) {
                bonusType.sprite = betBonusTypeSprite[bonus - 1];
            }

            // HANDLE SIDE BET - the first letter of the type determines the side bet
            if (type.StartsWith("B")) {
                // Matching is case-sensitive; a type starting with any other letter keeps the
                // previous side-bet sprite.
                sideBet.sprite = betTypeSideBetSprite[0];
            } else if (type.StartsWith("T")) {
                sideBet.sprite = betTypeSideBetSprite[1];
            } else if (type.StartsWith("P")) {
                sideBet.sprite = betTypeSideBetSprite[2];
            }
            // HANDLE TYPE SIDE BET, BONUS SIDE BET END
        }
        // END METHODS
    }
}
