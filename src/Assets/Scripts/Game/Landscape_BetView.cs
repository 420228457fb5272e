/*
 * Runs a baccarat betting panel: five bet-area buttons add the selected chip's value to a
 * five-slot bet after credit and table-maximum checks, and the bottom buttons rebet, confirm or
 * clear. Slot order is banker, player, tie, player pair, banker pair, matching the arrays each
 * placement sends to Landscape_GameMainView.OnReceiveMyBet. betList holds the unconfirmed stake
 * and confirmBetList the per-slot total shown for the round; checkBetAmount and confirmBetAmount
 * are the unconfirmed and confirmed sums. StartBet opens a round and turns last round's totals
 * into the rebet list. ConfirmBet sends betList to Baccarat_DataManager and sets lockBet, which
 * stops chip selection and the five placement methods until EnableNextBet or the next StartBet.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BetView : MonoBehaviour
    {
        /// <summary>
        /// Last chosen chip, 1-based. It survives DisableBetButton zeroing betType, so StartBet can
        /// reselect the same chip.
        /// </summary>
        int resetBetType = 1;

        [SerializeField]
        private GameObject pPBetGameObject = null;
        [SerializeField]
        private GameObject bPBetGameObject = null;
        [SerializeField]
        private GameObject playerBetGameObject = null;
        [SerializeField]
        private GameObject bankerBetGameObject = null;
        [SerializeField]
        private GameObject tieBetGameObject = null;

        [SerializeField]
        private GameObject[] betChipGameObject = null;
        [SerializeField]
        private GameObject betGlowObject = null;

        [Header("Bottom Bet Content")]
        [SerializeField]
        private GameObject rebetGameObject = null;
        [SerializeField]
        private GameObject confirmGameObject = null;
        [SerializeField]
        private GameObject clearGameObject = null;

        /// <summary>
        /// Unconfirmed stake per slot. ConfirmBet passes it to OnRequestBet and then assigns a
        /// fresh array, so the array already sent is never written again here.
        /// </summary>
        private int[] betList = new int[5];
        /// <summary>
        /// Per-slot total shown for the round, confirmed plus unconfirmed. ClearBet and VoidBet
        /// subtract from it, and StartBet copies it into rebetBetList before resetting it.
        /// </summary>
        private int[] confirmBetList = new int[5];
        /// <summary>
        /// Previous round's per-slot totals, replayed by ReBet.
        /// </summary>
        private int[] rebetBetList = new int[5];

        /// <summary>
        /// 1-based index into betValue; 0 after DisableBetButton until a chip is selected again.
        /// </summary>
        private int betType;
        private GameObject displayObject;
        private int checkBetAmount;

        /// <summary>
        /// Set on confirm and by DisableBetButton; every placement method and ChipBetTypeSelected
        /// return at once while it is true.
        /// </summary>
        private bool lockBet;
        /// <summary>
        /// Short debounce so one chip press is handled once per 0.1 s window.
        /// </summary>
        private bool lockChip = false;

        /// <summary>
        /// Chip n (1 to 5 from Awake) stakes betValue[n - 1], e.g. chip 3 stakes 1000.
        /// </summary>
        private int[] betValue = new int[]
        {
            100, 500, 1000, 5000, 10000, 50000
        };

        /// <summary>
        /// Banker and player are mutually exclusive per round: once either flag is set the other
        /// placement shows the invalid-bet notice.
        /// </summary>
        private bool bankerBet;
        private bool playerBet;
        /// <summary>
        /// Table limit given to StartBet; checked against pending plus confirmed stake.
        /// </summary>
        private int maxBet;
        private bool betCondition = false;
        /// <summary>
        /// Sum already confirmed this round; reset only by StartBet.
        /// </summary>
        private int confirmBetAmount;
        
        [SerializeField]
        private Landscape_PopUpNoticeView popUpNoticeView = null;
        [SerializeField]
        private Landscape_GameMainView gameMainView = null;
        /// <summary>
        /// Balance compared in every check; callers must refresh it through UpdateBalance.
        /// </summary>
        private double credit;

        private void Awake()
        {
            pPBetGameObject.GetComponent<Button>().onClick.AddListener(() => PPBetPress());
            bPBetGameObject.GetComponent<Button>().onClick.AddListener(() => BPBetPress());
            playerBetGameObject.GetComponent<Button>().onClick.AddListener(() => PlayerBetPress());
            bankerBetGameObject.GetComponent<Button>().onClick.AddListener(() => BankerBetPress());
            tieBetGameObject.GetComponent<Button>().onClick.AddListener(() => TieBetPress());

            // Listeners pass 1-based indices, so betChipGameObject needs at least five entries,
            // each with a Button and an Animator.
            betChipGameObject[0].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(1));
            betChipGameObject[1].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(2));
            betChipGameObject[2].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(3));
            betChipGameObject[3].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(4));
            betChipGameObject[4].GetComponent<Button>().onClick.AddListener(() => ChipBetTypeSelected(5));

            rebetGameObject.GetComponent<Button>().onClick.AddListener(() => ReBet());
            confirmGameObject.GetComponent<Button>().onClick.AddListener(() => ConfirmBet());
            clearGameObject.GetComponent<Button>().onClick.AddListener(() => ClearBet());
        }

        private void Start()
        {
            // Default chip is the first one (100).
            ChipBetTypeSelected(1);
        }

        public void UpdateBalance(double credit)
        {
            this.credit = credit;
        }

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

        public void ChipBetTypeSelected(int i)
        {
            if (lockBet) return;
            if (lockChip) return;

            // Cleared by UnlockChip after 0.1 s, so presses in between are ignored.
            lockChip = true;

            betType = i;
            resetBetType = i;
            // All chips go back to Normal first so only the chosen chip shows Pressed.
            ResetChipBetObject();
            betChipGameObject[resetBetType - 1].GetComponent<Animator>().SetTrigger("Pressed");
            FindObjectOfType<Baccarat_SfxController>().PlayBetSize();

            StartCoroutine(UnlockChip());
        }

        public System.Collections.IEnumerator UnlockChip()
        {
            yield return new WaitForSeconds(0.1f);
            lockChip = false;
        }

        public void PlayerBet()
        {
            if (lockBet) return;

            // Exclusivity with banker; see bankerBet.
            if (bankerBet)
            {
                popUpNoticeView.ShowInvalidBet();
                return;
            }

            int tempbet = betValue[betType - 1];

            // Fails when the new chip plus pending and confirmed stake exceeds credit, e.g. credit
            // 3000, chip 1000, pending 2500 gives 3500 and the insufficient notice.
            if (tempbet > credit || (tempbet + checkBetAmount + confirmBetAmount > credit))
            {
                popUpNoticeView.ShowInsufficient();
                return;
            }

            // With credit 5000, maxBet 2000, pending 1500 and chip 1000, the total 2500 passes the
            // credit test but exceeds maxBet, so the max-bet notice shows.
            if (checkBetAmount >= maxBet || confirmBetAmount >= maxBet || checkBetAmount >= credit || confirmBetAmount >= credit || (tempbet + checkBetAmount + confirmBetAmount > maxBet))
            {
                popUpNoticeView.ShowMaxBet();
                return;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayPlaceBetBtn();
            playerBet = true;
            betCondition = true;
            // newValue carries only this placement's amount in the player slot, while
            // confirmBetList carries the running totals.
            int[] newValue = new int[] { 0, tempbet, 0, 0, 0 };
            betList[1] += tempbet;
            confirmBetList[1] += tempbet;
            gameMainView.OnReceiveMyBet(newValue, 0, confirmBetList);
            checkBetAmount += tempbet;
            // Any successful placement hides rebet and enables confirm and clear.
            DisableRebetButton();
        }

        /// <summary>
        /// Same steps as PlayerBet, using slot 0 and rejecting when a player bet exists.
        /// </summary>
        public void BankerBet()
        {
            if (lockBet) return;

            if (playerBet)
            {
                popUpNoticeView.ShowInvalidBet();
                return;
            }

            int tempbet = betValue[betType - 1];

            if (tempbet > credit || (tempbet + checkBetAmount + confirmBetAmount > credit))
            {
                popUpNoticeView.ShowInsufficient();
                return;
            }

            if (checkBetAmount >= maxBet || confirmBetAmount >= maxBet || checkBetAmount >= credit || confirmBetAmount >= credit || (tempbet + checkBetAmount + confirmBetAmount > maxBet))
            {
                popUpNoticeView.ShowMaxBet();
                return;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayPlaceBetBtn();
            bankerBet = true;
            betCondition = true;
            int[] newValue = new int[] { tempbet, 0, 0, 0, 0 };
            betList[0] += tempbet;
            confirmBetList[0] += tempbet;
            gameMainView.OnReceiveMyBet(newValue, 0, confirmBetList);
            checkBetAmount += tempbet;
            DisableRebetButton();
        }

        /// <summary>
        /// Same checks as PlayerBet without banker/player exclusivity; stakes slot 2.
        /// </summary>
        public void TieBet()
        {
            if (lockBet) return;

            int tempbet = betValue[betType - 1];

            if (tempbet > credit || (tempbet + checkBetAmount + confirmBetAmount > credit))
            {
                popUpNoticeView.ShowInsufficient();
                return;
            }


            if (checkBetAmount >= maxBet || confirmBetAmount >= maxBet || checkBetAmount >= credit || confirmBetAmount >= credit || (tempbet + checkBetAmount + confirmBetAmount > maxBet))
            {
                popUpNoticeView.ShowMaxBet();
                return;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayPlaceBetBtn();
            betCondition = true;
            int[] newValue = new int[] { 0, 0, tempbet, 0, 0 };
            betList[2] += tempbet;
            confirmBetList[2] += tempbet;
            gameMainView.OnReceiveMyBet(newValue, 0, confirmBetList);
            checkBetAmount += tempbet;
            DisableRebetButton();
        }

        /// <summary>
        /// Same as TieBet but stakes slot 3.
        /// </summary>
        public void PlayerPairBet()
        {
            if (lockBet) return;

            int tempbet = betValue[betType - 1];

            if (tempbet > credit || (tempbet + checkBetAmount + confirmBetAmount > credit))
            {
                popUpNoticeView.ShowInsufficient();
                return;
            }


            if (checkBetAmount >= maxBet || confirmBetAmount >= maxBet || checkBetAmount >= credit || confirmBetAmount >= credit || (tempbet + checkBetAmount + confirmBetAmount > maxBet))
            {
                popUpNoticeView.ShowMaxBet();
                return;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayPlaceBetBtn();
            betCondition = true;
            int[] newValue = new int[] { 0, 0, 0, tempbet, 0 };
            betList[3] += tempbet;
            confirmBetList[3] += tempbet;
            gameMainView.OnReceiveMyBet(newValue, 0, confirmBetList);
            checkBetAmount += tempbet;
            DisableRebetButton();
        }

        /// <summary>
        /// Same as TieBet but stakes slot 4.
        /// </summary>
        public void BankerPairBet()
        {
            if (lockBet) return;

            int tempbet = betValue[betType - 1];

            if (tempbet > credit || (tempbet + checkBetAmount + confirmBetAmount > credit))
            {
                popUpNoticeView.ShowInsufficient();
                return;
            }


            if (checkBetAmount >= maxBet || confirmBetAmount >= maxBet || checkBetAmount >= credit || confirmBetAmount >= credit || (tempbet + checkBetAmount + confirmBetAmount > maxBet))
            {
                popUpNoticeView.ShowMaxBet();
                return;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayPlaceBetBtn();
            betCondition = true;
            int[] newValue = new int[] { 0, 0, 0, 0, tempbet };
            betList[4] += tempbet;
            confirmBetList[4] += tempbet;
            gameMainView.OnReceiveMyBet(newValue, 0, confirmBetList);
            checkBetAmount += tempbet;
            DisableRebetButton();
        }

        private void ResetChipBetObject()
        {
            // Every chip returns to Normal; ChipBetTypeSelected then presses one.
            for (int i = 0; i < betChipGameObject.Length; i++)
            {
                betChipGameObject[i].GetComponent<Animator>().SetTrigger("Normal");
            }
        }

        /// <summary>
        /// Replays rebetBetList slot by slot, each slot checked against the totals built so far; it
        /// does not consult lockBet.
        /// </summary>
        public void ReBet()
        {
            FindObjectOfType<Baccarat_SfxController>().PlayRebetBtn();
            DisableRebetButton();
            // Example: rebet [1000, 0, 500, 0, 0] with credit 1200 and nothing placed; slot 0
            // makes pending 1000, slot 2 gives 1500 > 1200, so the insufficient branch clears all
            // per-round state, including slot 0's addition.
            for (int i = 0; i < rebetBetList.Length; i++)
            {
                if (rebetBetList[i] > credit || (rebetBetList[i] + checkBetAmount + confirmBetAmount > credit))
                {
                    bankerBet = false;
                    playerBet = false;
                    betCondition = false;
                    popUpNoticeView.ShowInsufficient();
                    // Confirm and clear are disabled again after DisableRebetButton enabled them
                    // above.
                    ClearBtnCondition(false);
                    confirmBetAmount = 0;
                    checkBetAmount = 0;
                    betList = new int[5];
                    confirmBetList = new int[5];
                    return;
                }

                if (checkBetAmount >= maxBet || confirmBetAmount >= maxBet || checkBetAmount >= credit || confirmBetAmount >= credit || (rebetBetList[i] + checkBetAmount + confirmBetAmount > maxBet))
                {
                    bankerBet = false;
                    playerBet = false;
                    betCondition = false;
                    popUpNoticeView.ShowMaxBet();
                    ClearBtnCondition(false);
                    checkBetAmount = 0;
                    betList = new int[5];
                    confirmBetList = new int[5];
                    return;
                }

                betList[i] += rebetBetList[i];
                confirmBetList[i] += rebetBetList[i];
                checkBetAmount += rebetBetList[i];
                // Replayed banker or player stakes set the exclusivity flags just as a manual
                // placement would.
                if (i == 0 && rebetBetList[i] != 0) bankerBet = true;
                if (i == 1 && rebetBetList[i] != 0) playerBet = true;
                betCondition = true;

            }
            // Unlike single placements, the whole betList is sent, since every slot may have
            // changed.
            gameMainView.OnReceiveMyBet(betList, 0, confirmBetList);
        }

        public void ConfirmBet()
        {
            // Nothing pending means nothing to send; no sound and no lock.
            if (checkBetAmount == 0) return;
            FindObjectOfType<Baccarat_DataManager>().OnRequestBet(betList);
            // Pending stake becomes confirmed, so later checks still count it through
            // confirmBetAmount.
            confirmBetAmount += checkBetAmount;
            betList = new int[5];
            checkBetAmount = 0;
            ClearBtnCondition(false);
            FindObjectOfType<Baccarat_SfxController>().PlayConfirmBtn();
            // Further placements wait for EnableNextBet or StartBet.
            ConfirmBetLock();
        }

        public void ClearBet()
        {
            // Only acts on unconfirmed stake; confirmed amounts stay in confirmBetList.
            if (checkBetAmount != 0)
            {
                FindObjectOfType<Baccarat_SfxController>().PlayClearBtn();
                checkBetAmount = 0;
                betCondition = false;
                ClearBtnCondition(false);
                // Removes the pending amounts from the shown totals, e.g. totals [1500, 0, 0, 0,
                // 0] with pending [1000, 0, 0, 0, 0] leave [500, 0, 0, 0, 0].
                confirmBetList[0] -= betList[0];
                confirmBetList[1] -= betList[1];
                confirmBetList[2] -= betList[2];
                confirmBetList[3] -= betList[3];
                confirmBetList[4] -= betList[4];
                int totalConfirmBet = confirmBetList[0] + confirmBetList[1] + confirmBetList[2] + confirmBetList[3] + confirmBetList[4];
                // betList is passed before it is replaced, with 1 in the second argument where
                // placements pass 0.
                gameMainView.OnReceiveMyBet(betList, 1, confirmBetList);
                betList = new int[5];
                // Exclusivity is released only when no confirmed stake remains; in the example
                // above 500 is left, so bankerBet stays set.
                if (totalConfirmBet == 0)
                {
                    bankerBet = false;
                    playerBet = false;
                }
            }
        }

        public void ConfirmBetLock()
        {
            lockBet = true;
        }

        public void EnableNextBet()
        {
            lockBet = false;
        }

        /// <summary>
        /// Locks betting and greys out the bottom buttons and every chip; betType 0 is harmless
        /// while lockBet blocks the placement methods.
        /// </summary>
        public void DisableBetButton()
        {
            lockBet = true;
            rebetGameObject.GetComponent<Button>().interactable = false;
            clearGameObject.GetComponent<Button>().interactable = false;
            confirmGameObject.GetComponent<Button>().interactable = false;

            foreach (GameObject chipBtn in betChipGameObject)
            {
                chipBtn.GetComponent<Animator>().SetTrigger("Disabled");
            }

            betType = 0;
        }

        /// <summary>
        /// Called after each successful placement or at the start of ReBet.
        /// </summary>
        private void DisableRebetButton()
        {
            rebetGameObject.SetActive(false);
            confirmGameObject.SetActive(true);
            confirmGameObject.GetComponent<Button>().interactable = true;
            clearGameObject.GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// Only hides the glow; locking is done by DisableBetButton or ConfirmBetLock.
        /// </summary>
        public void StopBet()
        {
            betGlowObject.SetActive(false);
        }

        /// <summary>
        /// Sets both confirm and clear together; rebet is untouched.
        /// </summary>
        public void ClearBtnCondition(bool condition)
        {
            confirmGameObject.GetComponent<Button>().interactable = condition;
            clearGameObject.GetComponent<Button>().interactable = condition;
        }

        /// <summary>
        /// Resets per-round state and opens betting with tableMax as the limit; call UpdateBalance
        /// first, since the rebet choice below compares against credit.
        /// </summary>
        public void StartBet(int tableMax)
        {

            lockBet = false;
            lockChip = false;
            bankerBet = false;
            playerBet = false;
            betCondition = false;
            maxBet = tableMax;
            confirmBetAmount = 0;
            betList = new int[5];
            // Last round's shown totals become the rebet list before confirmBetList is reset
            // below, so that order matters.
            rebetBetList = new int[confirmBetList.Length];
            for (int i = 0; i < rebetBetList.Length; i++)
                rebetBetList[i] = confirmBetList[i];

            int totalConfirmBet = confirmBetList[0] + confirmBetList[1] + confirmBetList[2] + confirmBetList[3] + confirmBetList[4];
            confirmBetList = new int[5];

            if (totalConfirmBet != 0)
            {
                // Rebet is offered only when last round's total is nonzero and does not exceed
                // credit; otherwise confirm shows, disabled, until a placement enables it.
                if (totalConfirmBet > credit)
                {
                    rebetGameObject.SetActive(false);
                    confirmGameObject.SetActive(true);
                    rebetGameObject.GetComponent<Button>().interactable = false;
                    clearGameObject.GetComponent<Button>().interactable = false;
                    confirmGameObject.GetComponent<Button>().interactable = false;
                }
                else
                {
                    rebetGameObject.SetActive(true);
                    confirmGameObject.SetActive(false);
                    rebetGameObject.GetComponent<Button>().interactable = true;
                    clearGameObject.GetComponent<Button>().interactable = false;
                    confirmGameObject.GetComponent<Button>().interactable = false;

                }
            }
            else
            {
                rebetGameObject.SetActive(false);
                confirmGameObject.SetActive(true);
                rebetGameObject.GetComponent<Button>().interactable = false;
                clearGameObject.GetComponent<Button>().interactable = false;
                confirmGameObject.GetComponent<Button>().interactable = false;

            }

            betGlowObject.SetActive(true);
            // Runs after lockBet and lockChip are cleared above, so the remembered chip is
            // reselected and betType restored.
            ChipBetTypeSelected(resetBetType);

            foreach (GameObject chipBet in betChipGameObject)
            {
                // The glow animation restarts only on chips whose first child is active.
                GameObject chipBetGlow = chipBet.transform.GetChild(0).gameObject;
                if (chipBetGlow.activeSelf)
                {
                    chipBetGlow.GetComponentInChildren<Animator>().Play("ChipGlowAnimation");
                }
            }
        }

        /// <summary>
        /// Removes the given per-slot amounts from the shown totals; the argument may have at most
        /// five entries and shadows the betList field.
        /// </summary>
        public void VoidBet(int[] betList)
        {
            for (int i = 0; i < betList.Length; i++)
            {
                confirmBetList[i] -= betList[i];
            }
        }
    }
}
