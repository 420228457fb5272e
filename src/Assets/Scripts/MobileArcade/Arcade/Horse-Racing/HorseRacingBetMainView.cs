/*
 * Drives the horse-racing betting panel: it takes each round's multipliers and starter, finisher
 * and sprinter values from the server model, tracks chip amounts on the bet buttons, and shows or
 * hides the clear, confirm, rebet and previous-bet controls from the running total. ConfirmBet
 * stores the placed amounts and their multipliers in mySendData and mySendDataMulitply. Reset and
 * RebetBet read those stored arrays in later rounds. A new-game event from
 * HorseRacingGameController resets the panel. A held previous-bet button is polled every physics
 * step and forwarded to HorseRacingMainView.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fenrivia.Arcade
{
    public class HorseRacingBetMainView : BetMainView {

        HorseRacingMainView mainView;
        /// <summary>
        /// Indexes into actionButton; the rebet button is also addressed with the literal 1 in
        /// several places, so that slot must stay the rebet button.
        /// </summary>
        const int CLEAR_BUTTON = 0;
        const int REBET_BUTTON = 1;
        const int CONFIRM_BUTTON = 2;
        const int UNDO_BUTTON = 3;

        public GameObject isFastModeGO;

        [SerializeField]
        TextMeshProUGUI starterL;
        [SerializeField]
        TextMeshProUGUI finisherL;
        [SerializeField]
        TextMeshProUGUI sprinterL;

        /// <summary>
        /// Set on pointer down and cleared in OnPointerUp; FixedUpdate turns it into continuous
        /// down or up calls on the main view.
        /// </summary>
        bool mouseDownPreviousBetButton;
        [SerializeField] GameObject previousBetGo;
        /// <summary>
        /// The subscription is tied to enable and disable, so a disabled panel does not reset on
        /// new-game events.
        /// </summary>
        public override void OnEnable ()
        {
            HorseRacingGameController.OnStartNewGameEvent += StartNewGame;
        }

        public override void OnDisable ()
        {
            HorseRacingGameController.OnStartNewGameEvent -= StartNewGame;
        }

        protected override void Awake ()
        {
            base.Awake ();
            // The scene must hold a HorseRacingMainView, or FixedUpdate fails on the null
            // reference.
            mainView = FindObjectOfType<HorseRacingMainView>();

            isFastModeGO.GetComponent<Toggle>().onValueChanged.AddListener((value) =>
            {
                UpdateIsTurboMode(value);
            });
            actionButton [CLEAR_BUTTON].GetComponent<Button> ().onClick.AddListener (ClearBet);
            actionButton [CONFIRM_BUTTON].GetComponent<Button> ().onClick.AddListener (ConfirmBet);
            actionButton[1].GetComponent<Button>().onClick.AddListener(RebetBet);
        }

        /// <summary>
        /// Runs every physics step rather than once per press, so the main view receives the down
        /// call for as long as the button is held.
        /// </summary>
        private void FixedUpdate ()
        {
            if (mouseDownPreviousBetButton) {
                mainView.OnPointerDownPreviousBetB ();
            } else {
                mainView.OnPointerUpPreviousBetB ();
            }
        }

        public void OnPointerDownPreviousBetB ()
        {
            mouseDownPreviousBetButton = true;
        }

        public override void OnPointerUp ()
        {
            base.OnPointerUp ();
            mouseDownPreviousBetButton = false;
        }

        public override void Reset ()
        {
            SetGameObjectStatus(previousBetGo, true);
            SetGameObjectStatus(actionButton[CONFIRM_BUTTON], false);
            // This sets rebet non-interactable; the lines below set it again from the saved bet,
            // so their order matters.
            SetActionButtonStatus (false);
            SetTotalBetAmount (0);
            SetText (totalBetObj, GetTotalBetAmount ().ToString ());

            // Zeroes every stake and its label so a new round starts with no chips placed.
            for (int j = 0; j < betButtonComponent.Length; j++) {
                betButtonComponent [j].amount = 0;
                // amount show
                (betButtonComponent [j].valueRightObj.GetComponent<TextMeshProUGUI> ()).text = betButtonComponent [j].amount.ToString ();
            }

            SetBetButtonComponentInteractable (true);

            SetGameObjectStatus (betPanelObj, true);
            SetGameObjectStatus(previousBetGo, true);

            // Rebet can be used only when a previous confirmed bet exists; SetRebetBStatus then
            // hides the button if it is not interactable.
            if (mySendData.Length == 0) {
                actionButton [1].GetComponent<Button> ().interactable = false;
            } else {
                actionButton [1].GetComponent<Button> ().interactable = true;
            }
            SetRebetBStatus();
            SetGameObjectStatus (noMoreBetObj, false);
        }

        public override void StartGame ()
        {
        }

        public void OnReceiveStartGame(HorseRacingArcadeBetModel data)
        {
            Reset();
            // The server's multiplier array must not be longer than betButtonComponent; it fills
            // buttons by index, and extra buttons keep their old multiplier.
            for (int j = 0; j < data.multiplier.Length; j++)
            {
                (betButtonComponent[j].multiplyObj.GetComponent<TextMeshProUGUI>()).text = data.multiplier[j].ToString();
                betButtonComponent[j].multiplier = data.multiplier[j];
            }

            starterL.text = data.starter.ToString();
            finisherL.text = data.finisher.ToString();
            sprinterL.text = data.sprinter.ToString();

            SetGameObjectStatus(actionButton[CONFIRM_BUTTON], false);
        }

        public override void UpdateBetRange (int selected)
        {

            base.UpdateBetRange (selected);
            //default coin
            foreach (GameObject coin in coinObj) {
                coin.GetComponent<Image> ().color = Color.red;
            }
            coinObj [selected].GetComponent<Image> ().color = Color.green;
        }

        public override void UpdateBetAmount (int i)
        {
            base.UpdateBetAmount (i);
            // A positive total shows clear and confirm and hides previous-bet and rebet; a zero
            // total reverses this.
            if(GetIsBetting()) {
                SetGameObjectStatus(actionButton[CLEAR_BUTTON], true);
                SetGameObjectStatus(actionButton[CONFIRM_BUTTON], true);
                SetGameObjectStatus(previousBetGo, false);
                SetGameObjectStatus(actionButton[REBET_BUTTON], false);
            } else {
                SetGameObjectStatus(actionButton[CLEAR_BUTTON], false);
                SetGameObjectStatus(actionButton[CONFIRM_BUTTON], false);
                SetGameObjectStatus(previousBetGo, true);
                SetGameObjectStatus(actionButton[REBET_BUTTON], true);
            }
        }

        bool GetIsBetting() {
            if (GetTotalBetAmount() > 0) {
                return true;
            }
            return false;
        }

        public override void SetActionButtonStatus (bool isActive)
        {
            actionButton [CLEAR_BUTTON].SetActive(isActive);
            actionButton [CLEAR_BUTTON].GetComponent<Button> ().interactable = isActive;
            actionButton [REBET_BUTTON].GetComponent<Button>().interactable = isActive;
            actionButton [CONFIRM_BUTTON].GetComponent<Button> ().interactable = isActive;
            // Without a stored bet, rebet stays non-interactable even when the other action
            // buttons are enabled.
            if (isActive && mySendData.Length == 0) {
                actionButton [1].GetComponent<Button> ().interactable = false;
            }
            SetRebetBStatus();
        }

        public override void SetBetButtonComponentInteractable (bool isInteract = false)
        {
            for (int i = 0; i < betButtonComponent.Length; i++) {
                // Stops at the first button without a Button component: earlier buttons are
                // already changed and later ones are left as they were.
                if (betButtonComponent [i].buttonObj.GetComponent<Button> () != null) {
                    betButtonComponent [i].buttonObj.GetComponent<Button> ().interactable = isInteract;
                } else {
                    Debug.LogWarning ("Cannot Find Bet Panel Button!!");
                    return;
                }
            }
        }

        public override void StartTimer ()
        {
        }

        /// <summary>
        /// Same refresh as OnReceiveStartGame, but with no Reset and no hiding of confirm, so the
        /// current stakes stay.
        /// </summary>
        public void OnReceiveWinGameData2(HorseRacingArcadeBetModel data)
        {
            for (int j = 0; j < data.multiplier.Length; j++)
            {
                (betButtonComponent[j].multiplyObj.GetComponent<TextMeshProUGUI>()).text = data.multiplier[j].ToString();
                betButtonComponent[j].multiplier = data.multiplier[j];
            }

            starterL.text = data.starter.ToString();
            finisherL.text = data.finisher.ToString();
            sprinterL.text = data.sprinter.ToString();
        }

        private void StartNewGame()
        {
            Debug.Log("hrbetView::StartGame");
            Reset();
        }

        public void OnFinishRace()
        {
            SetBetButtonComponentInteractable(true);
        }

        public void UpdateIsTurboMode(bool isTurbo)
        {
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);

            // Looks up the controller on every toggle change rather than caching it.
            FindObjectOfType<HorseRacingGameController>().UpdateIsTurboMode(isTurbo);
        }

        public override void RebetBet() {
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);
            if (mySendData.Length == 0){
                return;
            }


            // Each saved slot is matched by multiplier, not by index, because multipliers can
            // change between rounds. For example, with saved amounts [0, 50] and saved multipliers
            // [2, 3], slot 0 is skipped and 50 goes on the first empty button whose multiplier is
            // 3. If two buttons share a multiplier, the first empty one is filled.
            for (int i = 0; i < mySendData.Length; i++)
            {

                for (int j = 0; j < betButtonComponent.Length; j++)
                {
                    if (mySendData[i] == 0)
                    {
                        break;
                    }

                    if(mySendDataMulitply[i] == betButtonComponent[j].multiplier && betButtonComponent[j].amount == 0){
                        // The coin check uses the total accumulated before this slot is added. On
                        // failure the press is released, UndoBet runs, and the method returns
                        // before the button visibility below is updated.
                        if (!controller.checkIsEnoughCoin(totalBetAmount))
                        {
                            OnPointerUp();
                            UndoBet();
                            return;
                        }

                        betButtonComponent[j].amount = mySendData[i];
                        betButtonComponent[j].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[0];

                        totalBetAmount += mySendData[i];
                        UpdateAction(0, j, mySendData[i]);
                        SetText(totalBetObj, totalBetAmount.ToString());
                        SetActionButtonStatus(true);

                        // amount show
                        (betButtonComponent [j].valueRightObj.GetComponent<TextMeshProUGUI> ()).text = betButtonComponent[j].amount.ToString ();

                        break;           
                    }
                }

            }

            // Same visibility switch as UpdateBetAmount, applied after all saved slots are placed.
            if (GetIsBetting())
            {
                SetGameObjectStatus(actionButton[CLEAR_BUTTON], true);
                SetGameObjectStatus(actionButton[CONFIRM_BUTTON], true);
                SetGameObjectStatus(previousBetGo, false);
                SetGameObjectStatus(actionButton[REBET_BUTTON], false);
            }
            else
            {
                SetGameObjectStatus(actionButton[CLEAR_BUTTON], false);
                SetGameObjectStatus(actionButton[CONFIRM_BUTTON], false);
                SetGameObjectStatus(previousBetGo, true);
                SetGameObjectStatus(actionButton[REBET_BUTTON], true);
            }
        }

        public override void ClearBet() {
            base.ClearBet();
            SetRebetBStatus();
            SetGameObjectStatus (actionButton [CONFIRM_BUTTON], false);
            SetGameObjectStatus(previousBetGo, true);
        }

        /// <summary>
        /// Mirrors the rebet button's interactable flag onto its active state, so the callers must
        /// set interactable first.
        /// </summary>
        private void SetRebetBStatus(){
            if (!actionButton[1].GetComponent<Button>().interactable)
            {
                actionButton[1].SetActive(false);
            } else {
                actionButton[1].SetActive(true);
            }
        }

        public override void ConfirmBet() {
            // Nothing is sent when no chips are placed or the controller reports too few coins.
            if (totalBetAmount <= 0)
                return;

            if (!controller.checkIsEnoughCoin(totalBetAmount)){
               return;   
            }

            Debug.Log("ConfirmBet");
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);
            SetActionButtonStatus(false);
            SetGameObjectStatus(noMoreBetObj, true);
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.noMoreBetClip);
            SetBetButtonComponentInteractable(false);
            // Snapshots each button's amount and multiplier; these arrays are what Reset and
            // RebetBet read in the next round.
            int[] betData = new int[betButtonComponent.Length];
            mySendDataMulitply = new int[betButtonComponent.Length];

            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                betData[i] = betButtonComponent[i].amount;
                mySendDataMulitply[i] = betButtonComponent[i].multiplier;
            }
            mySendData = betData;
            controller.OnRequestBetResult(betData);
        }
    }
}
