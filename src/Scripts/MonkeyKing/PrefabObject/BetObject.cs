/*
 * Drives one bet slot prefab. On Awake it plays the idle animation that matches its icon and
 * caches the bet button. Callers then read or change the slot through accessors that look up named
 * children (BetDimImg, BetCoin, BetAmountText, PayText) on every call. They can dim the slot,
 * toggle the button, and clear the slot with Reset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BetObject : MonoBehaviour
    {
        /// <summary>
        /// The default 11 selects the WuKong animation; 0 marks a side bet, whose animation comes
        /// from sideBetType.
        /// </summary>
        public int iconId = 11;
        public string sideBetType = "NONE";
        public bool hasBet = false;

        [SerializeField]
        private Color normalTxtColor = new Color(255, 255, 255);

        Button btnBet;

        void Awake()
        {
            AssignIcon();
            // Awake needs a child named BetBaseBtn that has a Button; ActiveButtonInteract uses
            // this cached reference.
            btnBet = transform.Find("BetBaseBtn").GetComponent<Button>();
        }

        /// <summary>
        /// Without a slash, transform.Find searches only direct children, by exact name; if the
        /// child is missing, .gameObject throws.
        /// </summary>
        public GameObject DimImage()
        {
            return transform.Find("BetDimImg").gameObject;
        }

        public GameObject BetCoin()
        {
            return transform.Find("BetCoin").gameObject;
        }

        public Text BetAmountTxt()
        {
            return transform.Find("BetAmountText").GetComponent<Text>();
        }

        public Text PayTxt()
        {
            return transform.Find("PayText").GetComponent<Text>();
        }

        public int IconID()
        {
            return this.iconId;
        }

        public string SideBetType()
        {
            return this.sideBetType;
        }

        public Animator IconAnimator()
        {
            return GetComponent<Animator>();
        }

        /// <summary>
        /// Builds the state name from a character name plus Idle. Icon 0 uses side bet B, T or P;
        /// other ids are grouped by tens, so 22 gives RedKid and plays RedKidIdle.
        /// </summary>
        public void AssignIcon()
        {
            string animName = "";

            if (iconId == 0)
            {
                if (sideBetType == "B")
                {
                    animName = "Bank";
                }
                else if (sideBetType == "T")
                {
                    animName = "Tie";
                }
                else if (sideBetType == "P")
                {
                    animName = "Player";
                }
                else
                {
                    Debug.LogError("Side bet type should not be null or blank!");
                }
            }
            else
            {
                switch (iconId)
                {
                    case 11:
                    case 12:
                    case 13:
                        animName = "WuKong";
                        break;
                    case 21:
                    case 22:
                    case 23:
                        animName = "RedKid";
                        break;
                    case 31:
                    case 32:
                    case 33:
                        animName = "ShaSheng";
                        break;
                    case 41:
                    case 42:
                    case 43:
                        animName = "BullKing";
                        break;
                    // For an unknown id or side bet, animName stays empty, so after the error the
                    // Animator is asked to play a state named just Idle.
                    default:
                        Debug.LogError("icon id cant be null");
                        break;
                }
            }

            IconAnimator().Play(animName + "Idle");
        }

        /// <summary>
        /// Only shows the dim overlay; the button stays interactable until
        /// ActiveButtonInteract(false) is called.
        /// </summary>
        public void DisableBetState()
        {
            DimImage().SetActive(true);
        }

        public void ActiveButtonInteract(bool isActive = true)
        {
            btnBet.interactable = isActive;
        }

        /// <summary>
        /// Clears the bet display and hasBet but leaves the dim overlay and the button state as
        /// they are.
        /// </summary>
        public void Reset()
        {
            BetCoin().SetActive(false);
            BetAmountTxt().text = "0";
            BetAmountTxt().color = normalTxtColor;
            hasBet = false;
        }
    }
}
