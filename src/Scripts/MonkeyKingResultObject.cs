/*
 * Fills one result card from a two-digit icon code, a payout, a bonus number and a win flag. The
 * first digit of the code picks the character sprite and the second picks the frame and
 * backgrounds. When a winning result carries a bonus, AssignBonusAsset swaps in that bonus's word
 * sprites and effect. The word overlay starts hidden in Awake and is shown by
 * PlayBonusWordAnimation when the game controller raises its bonus-wording event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing {
    public class MonkeyKingResultObject : MonoBehaviour {

        private MonkeyKingGameController gameController;

        //Object
        public GameObject currentResultPanel;
        public GameObject bonusResultObject;
        public GameObject resultBonus;
        public GameObject resultBG;
        public GameObject iconFrame;
        public GameObject iconBG;
        public GameObject characterIcon;
        public GameObject[] framePayText;
        public Sprite[] resultBGSprite;
        public Sprite[] bonusImgs;
        public Sprite[] frames;
        public Sprite[] iconBGS;
        public Sprite[] icons;

        [Header("Bonus Result")]
        public GameObject bonusWordResult;
        public GameObject effectTree;
        public GameObject effectWater;
        public GameObject effectThunder;
        public GameObject effect;
        public GameObject[] words;

        //Bonus Sprites
        public Sprite[] bonus1;
        public Sprite[] bonus2;
        public Sprite[] bonus3;
        public Sprite[] bonus4;

        // -- Start of Methhods
        private void Awake()
        {
            // The overlay is hidden with alpha 0, so its object stays active;
            // PlayBonusWordAnimation sets the alpha back to 1.
            bonusWordResult.GetComponent<CanvasGroup>().alpha = 0;

            gameController = FindObjectOfType<MonkeyKingGameController>();
            gameController.onShowBonusWording += PlayBonusWordAnimation;
        }

        public void SetResultData(int icon, int iconPayout, int bonus, int win)
        {
            // For icon 31, this picks icons[2] for the character and index 0 of frames,
            // resultBGSprite and iconBGS. Both digits must be 1 or more, since a 0 digit gives
            // index -1.
            characterIcon.GetComponent<Image>().sprite = icons[icon / 10 - 1];
            iconFrame.GetComponent<Image>().sprite = frames[icon % 10 - 1];
            resultBG.GetComponent<Image>().sprite = resultBGSprite[icon % 10 - 1];
            iconBG.GetComponent<Image>().sprite = iconBGS[icon % 10 - 1];

            for (int i = 0; i < framePayText.Length; i++) {
                framePayText[i].GetComponent<Text>().text = iconPayout.ToString();
            }

            // The bonus panel shows only when bonus is nonzero and win equals 1. With bonus 2,
            // bonusImgs[1] is used for both the result icon and the effect before
            // AssignBonusAsset(2) runs.
            if (bonus != 0 && win == 1) {
                bonusResultObject.SetActive(true);
                resultBonus.GetComponent<Image>().sprite = bonusImgs[bonus - 1];
                effect.GetComponent<Image>().sprite = bonusImgs[bonus - 1];
                AssignBonusAsset(bonus);
            } else {
                bonusResultObject.SetActive(false);
            }
        }

        //Show result if current roulette matches result
        public void ActiveCurrentResult(bool isActive)
        {
            if (isActive) {
                // Only the CanvasGroup alpha changes, so when isActive is false the panel stays
                // active but cannot be seen.
                currentResultPanel.GetComponent<CanvasGroup>().alpha = 1;
                return;
            }

            currentResultPanel.GetComponent<CanvasGroup>().alpha = 0;
        }

        public void PlayBonusWordAnimation()
        {
            bonusWordResult.GetComponent<CanvasGroup>().alpha = 1;
            // The overlay becomes visible at once, and the Animator on this same object then plays
            // its ActivateBonus state.
            GetComponent<Animator>().Play("ActivateBonus");
        }

        public void HideBonusResult()
        {
            bonusWordResult.GetComponent<CanvasGroup>().alpha = 0;
        }

        private void AssignBonusAsset(int bonusType)
        {
            // Each case copies words.Length sprites from its bonus array, so bonus1 to bonus4 each
            // need at least that many entries. Cases 1 to 3 turn on only the tree, thunder or
            // water effect, and case 4 turns all three off.
            switch (bonusType) {
                case 1:
                    for (int i = 0; i < words.Length; i++) {
                        words[i].GetComponent<Image>().sprite = bonus1[i];
                    }
                    effectThunder.SetActive(false);
                    effectWater.SetActive(false);
                    effectTree.SetActive(true);
                    break;
                case 2:
                    for (int i = 0; i < words.Length; i++) {
                        words[i].GetComponent<Image>().sprite = bonus2[i];
                    }
                    effectThunder.SetActive(true);
                    effectWater.SetActive(false);
                    effectTree.SetActive(false);
                    break;
                case 3:
                    for (int i = 0; i < words.Length; i++) {
                        words[i].GetComponent<Image>().sprite = bonus3[i];
                    }
                    effectWater.SetActive(true);
                    effectThunder.SetActive(false);
                    effectTree.SetActive(false);
                    break;
                case 4:
                    for (int i = 0; i < words.Length; i++) {
                        words[i].GetComponent<Image>().sprite = bonus4[i];
                    }
                    effectThunder.SetActive(false);
                    effectWater.SetActive(false);
                    effectTree.SetActive(false);
                    break;
                default:
                    // Unknown types only log a warning; the word sprites and effect toggles keep
                    // whatever the previous result set.
                    Debug.LogWarning("No such Bonus type :" + bonusType);
                    break;
            }
        }
    }
}
