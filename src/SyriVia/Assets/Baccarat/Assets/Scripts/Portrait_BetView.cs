/*
 * Turns taps on the five betting areas into bet requests for Baccarat_DataManager, using the chip
 * selected in the chip row. Selecting a chip stores a 1-based betType that indexes both the amount
 * table and the outline highlights. Each bet method checks the chip amount against the credit last
 * passed to UpdateBalance, then sends a five-slot amount array with one slot filled. The view also
 * fades in per-area glow highlights, clears them, and shows or hides the chip row and the
 * rebet/undo/clear row together.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_BetView : MonoBehaviour
    {
        /// <summary>
        /// Chip amounts are indexed by betType - 1, so betType 1 is 100 and betType 4 is 5000.
        /// </summary>
        private int[] betValue = new int[] { 100, 500, 1000, 5000, 10000, 50000 };
        [SerializeField]
        private GameObject pPGlowGameObject;
        [SerializeField]
        private GameObject bPGlowGameObject;
        [SerializeField]
        private GameObject playerGlowGameObject;
        [SerializeField]
        private GameObject bankerGlowGameObject;
        [SerializeField]
        private GameObject tieGlowGameObject;

        [SerializeField]
        private GameObject pPBetGameObject;
        [SerializeField]
        private GameObject bPBetGameObject;
        [SerializeField]
        private GameObject playerBetGameObject;
        [SerializeField]
        private GameObject bankerBetGameObject;
        [SerializeField]
        private GameObject tieBetGameObject;

        [SerializeField]
        private GameObject betChipContent;
        [SerializeField]
        private GameObject[] betChipGameObject;
        [SerializeField]
        private GameObject[] betChipOutline;

        /// <summary>
        /// Must be 1 or more before any bet method runs, because they read betValue[betType - 1];
        /// Start sets it to 1.
        /// </summary>
        private int betType = 0;

        [Header("Bottom Bet Content")]
        [SerializeField]
        private GameObject betContent;
        [SerializeField]
        private GameObject rebetGameObject;
        [SerializeField]
        private GameObject undoGameObject;
        [SerializeField]
        private GameObject clearGameObject;

        private GameObject displayObject;

        /// <summary>
        /// Last balance passed to UpdateBalance. It starts at 0, so every bet is refused until a
        /// balance is supplied, and nothing here subtracts placed bets from it.
        /// </summary>
        private double credit;

        private void Awake()
        {
            pPBetGameObject.GetComponent<Button>().onClick.AddListener(PPBetPress);
            bPBetGameObject.GetComponent<Button>().onClick.AddListener(BPBetPress);
            playerBetGameObject.GetComponent<Button>().onClick.AddListener(PlayerBetPress);
            bankerBetGameObject.GetComponent<Button>().onClick.AddListener(BankerBetPress);
            tieBetGameObject.GetComponent<Button>().onClick.AddListener(TieBetPress);

            // The five chip buttons map to betTypes 1 to 5, that is 100 through 10000.
            betChipGameObject[0].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(1));
            betChipGameObject[1].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(2));
            betChipGameObject[2].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(3));
            betChipGameObject[3].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(4));
            betChipGameObject[4].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(5));

            rebetGameObject.GetComponent<Button>().onClick.AddListener(ReBet);
            clearGameObject.GetComponent<Button>().onClick.AddListener(ClearBet);

            undoGameObject.GetComponent<Button>().onClick.AddListener(UndoBet);
        }

        void Start()
        {
            // Selects the 100 chip on start, which also plays the chip sound.
            ChipBetTypeSelected(1);
        }

        public void UpdateBalance(double credit)
        {
            this.credit = credit;
        }

        /// <summary>
        /// The Press methods are the button handlers; each only forwards to the bet method for the
        /// same area.
        /// </summary>
        public void PPBetPress()
        {
            PlayerPairBet();
        }

        public void BPBetPress()
        {
            BankerPairBet();
        }

        public void PlayerBetPress()
        {
            PlayerBet();
        }

        public void BankerBetPress()
        {
            BankerBet();
        }

        public void TieBetPress()
        {
            TieBet();
        }

        /// <summary>
        /// i must lie between 1 and the outline count; all outlines are cleared first, so only the
        /// chosen chip stays highlighted.
        /// </summary>
        public void ChipBetTypeSelected(int i)
        {
            betType = i;

            ResetChipBetObject();
            betChipOutline[betType - 1].SetActive(true);

            FindObjectOfType<Baccarat_SfxController>().PlayBetSize();
        }

        public void PlayerBet()
        {

            // A chip worth more than the balance is refused silently, while an equal amount
            // passes. For example, with the 1000 chip and credit 800 nothing is sent; with credit
            // 1000 the request goes out.
            if (this.betValue[this.betType - 1] > this.credit)
            {
                return;
            }

            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            // Slot order is banker, player, tie, player pair, banker pair, so a player bet with
            // the 1000 chip sends {0, 1000, 0, 0, 0}.
            game.OnRequestBet(new int[5] {
                0,
                this.betValue[this.betType - 1],
                0,
                0,
                0 });
        }

        public void BankerBet()
        {
            if (this.betValue[this.betType - 1] > this.credit)
            {
                return;
            }

            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            // A banker bet fills slot 0.
            game.OnRequestBet(new int[5] {
                this.betValue[this.betType - 1],
                0,
                0,
                0,
                0 });
        }

        public void TieBet()
        {
            if (this.betValue[this.betType - 1] > this.credit)
            {
                return;
            }

            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            // A tie bet fills slot 2.
            game.OnRequestBet(new int[5] {
                0,
                0,
                this.betValue[this.betType - 1],
                0,
                0 });
        }

        public void PlayerPairBet()
        {
            if (this.betValue[this.betType - 1] > this.credit)
            {
                return;
            }

            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            // A player pair bet fills slot 3.
            game.OnRequestBet(new int[5] {
                0,
                0,
                0,
                this.betValue[this.betType - 1],
                0 });
        }

        public void BankerPairBet()
        {
            if (this.betValue[this.betType - 1] > this.credit)
            {
                return;
            }

            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            // A banker pair bet fills slot 4.
            game.OnRequestBet(new int[5] {
                0,
                0,
                0,
                0,
                this.betValue[this.betType - 1] });
        }

        private void ResetChipBetObject()
        {
            for (int i = 0; i < betChipOutline.Length; i++)
            {
                betChipOutline[i].SetActive(false);
            }
        }

        /// <summary>
        /// The rebet logic lives in Baccarat_DataManager; this view only forwards the request and
        /// plays the button sound.
        /// </summary>
        public void ReBet()
        {
            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            game.OnRequestReBet();

            FindObjectOfType<Baccarat_SfxController>().PlayRebetBtn();
        }

        public void UndoBet()
        {
            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();

            FindObjectOfType<Baccarat_SfxController>().PlayUndoBtn();
        }

        public void ClearBet()
        {
            Baccarat_DataManager game = FindObjectOfType<Baccarat_DataManager>();
            game.OnRequestClearBet();

            FindObjectOfType<Baccarat_SfxController>().PlayClearBtn();
        }

        public void BankerGlow()
        {
            // Cancelling first stops an earlier fade on the same glow from writing alpha alongside
            // the new one, so repeated calls restart from transparent.
            LeanTween.cancel(bankerGlowGameObject);

            // Fades the glow image's alpha from 0 to 1 over 0.3 seconds with a white tint.
            LeanTween.value(this.bankerGlowGameObject, 0, 1, 0.3f).setOnUpdate((t) => {
                bankerGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, t);
            });
        }

        public void PlayerGlow()
        {
            LeanTween.cancel(playerGlowGameObject);

            LeanTween.value(this.playerGlowGameObject, 0, 1, 0.3f).setOnUpdate((t) => {
                playerGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, t);
            });
        }

        public void TieGlow()
        {
            LeanTween.cancel(tieGlowGameObject);

            LeanTween.value(this.tieGlowGameObject, 0, 1, 0.3f).setOnUpdate((t) => {
                tieGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, t);
            });
        }

        public void PPGlow()
        {
            LeanTween.cancel(pPGlowGameObject);

            LeanTween.value(this.pPGlowGameObject, 0, 1, 0.3f).setOnUpdate((t) => {
                pPGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, t);
            });
        }

        public void BPGlow()
        {
            LeanTween.cancel(bPGlowGameObject);

            LeanTween.value(this.bPGlowGameObject, 0, 1, 0.3f).setOnUpdate((t) => {
                bPGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, t);
            });
        }

        public void ResetAllGlow()
        {
            // Tweens are cancelled before alpha is zeroed; otherwise a running fade would make the
            // glow visible again on its next update.
            LeanTween.cancel(bankerGlowGameObject);
            LeanTween.cancel(tieGlowGameObject);
            LeanTween.cancel(playerGlowGameObject);
            LeanTween.cancel(pPGlowGameObject);
            LeanTween.cancel(bPGlowGameObject);

            pPGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            bPGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            playerGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            bankerGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            tieGlowGameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }

        /// <summary>
        /// The chip row and the rebet/undo/clear row always appear and disappear together.
        /// </summary>
        public void ShowBetContent()
        {
            betChipContent.SetActive(true);
            betContent.SetActive(true);
        }

        public void HideBetContent()
        {
            betChipContent.SetActive(false);
            betContent.SetActive(false);
        }
    }
}
