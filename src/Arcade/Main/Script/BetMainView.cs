/*
 * Runs the betting screen of an arcade round: the player picks a chip value, taps or holds bet
 * buttons to stack amounts, and can undo, clear or repeat the last bet before confirming or
 * letting the countdown run out. Confirming and timing out both copy each button's amount and
 * multiplier into mySendData and mySendDataMulitply, then send the amounts through
 * ArcadeGameController.OnRequestBetResult. OnReceiveWinGameData stores the returned result, hands
 * it to GameMainView, and after a short loading sequence hides this view and starts the game view.
 * OnDisplayResult marks the winning buttons and side numbers, then after five seconds applies the
 * new multipliers and restarts betting through StartGame. Each bet placed is logged in three
 * parallel lists so UndoBet can reverse the most recent one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.EventSystems;
using SimpleJSON;

namespace Fenrivia.Arcade
{

    public class BetMainView : MonoBehaviour
    {
        [Header("Info")]
        [SerializeField]
        private GameObject infoObj;
        [Header("BetPanel Component")]
        [SerializeField] public GameObject betPanelObj;
        /// <summary>
        /// Side number markers for the first winning number; OnDisplayResult reads element winner1
        /// - 1, so a winner1 of 1 maps to element 0. Only child 0 of each element is toggled.
        /// </summary>
        [SerializeField] private GameObject[] firstDisplayObj;
        /// <summary>
        /// Side number markers for the second winning number; OnDisplayResult reads element winner2
        /// - 2, so a winner2 of 2 maps to element 0.
        /// </summary>
        [SerializeField] private GameObject[] secondDisplayObj;
        /// <summary>
        /// Bet buttons in wire order: ConfirmBet and TimerCountDown send amounts in this order.
        /// OnDisplayResult and RebetBet treat the last three entries as the special buttons.
        /// </summary>
        public BetButtonComponent[] betButtonComponent;
        /// <summary>
        /// Index 0 marks a button holding a bet, 1 an empty normal button and 2 an empty special
        /// button, as the sprite assignments below use them.
        /// </summary>
        [SerializeField] protected Sprite[] betButtonSprite;
        public GameObject[] actionButton;
        /// <summary>
        /// Chip value added per tap. Zero switches UpdateBetAmount into erase mode. Start first
        /// reads the serialized value as an index into betAmountNum.
        /// </summary>
        [SerializeField] protected int currentBetNum;
        /// <summary>
        /// Button index that the hold-to-repeat call in UpdateBetAmount() works on; OnPointerDown
        /// and each tap set it.
        /// </summary>
        [SerializeField] protected int currentTouchNum;
        /// <summary>
        /// Running sum of all button amounts. It is kept in step with each add, erase and undo, and
        /// shown in totalBetObj.
        /// </summary>
        [SerializeField] protected int totalBetAmount;
        /// <summary>
        /// Chip selector buttons. With several entries each one selects its own value; with exactly
        /// one, each tap cycles through betAmountNum.
        /// </summary>
        public GameObject[] coinObj;
        protected int betAmountIndex = 0;
        [SerializeField] protected GameObject coinText;
        [SerializeField] protected GameObject totalBetObj;
        [SerializeField] protected GameObject totalWinObj;
        [SerializeField] private GameObject minAmountObj;
        [SerializeField] private GameObject maxAmountObj;
        [Header("Amount")]
        [SerializeField] protected int[] betAmountNum = new int[] { 50, 100, 500 };
        /// <summary>
        /// These three lists form one undo log: entry n in each list belongs to the same action, so
        /// they are always added to and removed from together.
        /// </summary>
        protected List<int> preActionSelection = new List<int>();
        /// <summary>
        /// Action type 0 is a bet added to a button; type 1 is the marker ClearBet writes.
        /// </summary>
        protected List<int> preActionType = new List<int>();
        protected List<int> preActionNumber = new List<int>();
        [Header("TimeCounter")]
        [SerializeField] protected int timeCounter;
        [SerializeField] protected GameObject timeCounterObj;
        /// <summary>
        /// Index 0 is the normal countdown background, index 1 the one used for the last ten
        /// seconds.
        /// </summary>
        [SerializeField] protected Sprite[] timeCounterBgSprite;
        [SerializeField] protected TextMeshProUGUI timeCounterTxt;
        [SerializeField] protected int totalTime;
        [Header("GameState")]
        [SerializeField] protected GameObject prepareBetObj;
        [SerializeField] protected float animationCloseTime;
        [SerializeField] protected GameObject noMoreBetObj;
        [Header("Loading")]
        [SerializeField] public GameObject loadingObj;
        [Header("Game")]
        [SerializeField] protected GameObject gameObj;
        /// <summary>
        /// Found in Start by FindObjectOfType; it checks coin balance and receives bet requests and
        /// start data.
        /// </summary>
        public ArcadeGameController controller;
        /// <summary>
        /// Last result received, kept so OnDisplayResult can read the winning numbers after the
        /// game view finishes.
        /// </summary>
        protected ArcadeBetModel winData = new ArcadeBetModel();
        /// <summary>
        /// Amounts of the last sent bet in button order. An empty array means nothing has been sent
        /// yet, which RebetBet and ClearBet check.
        /// </summary>
        protected int[] mySendData = new int[0];
        /// <summary>
        /// Multipliers each button had when the last bet was sent, used by RebetBet to find where
        /// each amount belongs now.
        /// </summary>
        protected int[] mySendDataMulitply = new int[0];

        /// <summary>
        /// Per-button bet state and UI parts; num1 and num2 are the two numbers a button pays on,
        /// checked by CheckIsValidWin.
        /// </summary>
        [Serializable] //For bet panel stuff
        public class BetButtonComponent
        {

            public GameObject buttonObj;
            public GameObject multiplyObj;
            public GameObject valueLeftObj;
            public GameObject valueRightObj;
            public int num1;
            public int num2;
            public int amount;
            public int multiplier;
            public int pre_amount;
            public bool isSpecialButton;

            public void ResetAmount()
            {
                amount = 0;
            }

        }

        public string text;

        /// <summary>
        /// Shows the timer and the prepare banner, which hides itself after animationCloseTime. The
        /// timer is then run once at once and every second after. With totalTime 30 the first call
        /// shows 29, and the zero branch fires 29 seconds later.
        /// </summary>
        public virtual void StartTimer()
        {
            Debug.Log("StartTimer : ");
            SetGameObjectStatus(timeCounterObj, true);
            SetGameObjectStatus(prepareBetObj, true);

            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.prepareBetClip);

            DisableObjectAfterAnimate(prepareBetObj, animationCloseTime, false);
            timeCounter = totalTime;
            TimerCountDown();
            InvokeRepeating("TimerCountDown", 1f, 1f);

        }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// The coin selector and bet button listeners are wired here once, so each button's
        /// EventTrigger component must exist. The closure copies i into index so each listener
        /// keeps its own button number.
        /// </summary>
        public virtual void Start()
        {
            controller = FindObjectOfType<ArcadeGameController>();
            // With the default betAmountNum and a serialized value of 1 this gives 100;
            // UpdateBetRange(0) just below then replaces it with betAmountNum[0].
            currentBetNum = betAmountNum[currentBetNum];
            EnableSideNumber(false);

            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                int index = i;
                // A normal click adds one chip; the pointer entries below add repeated chips while
                // the button is held.
                betButtonComponent[i].buttonObj.GetComponent<Button>().onClick.AddListener(() => UpdateBetAmount(index));

                EventTrigger trigger = betButtonComponent[i].buttonObj.GetComponent<EventTrigger>();

                EventTrigger.Entry entryPointerDown = new EventTrigger.Entry();
                entryPointerDown.eventID = EventTriggerType.PointerDown;
                entryPointerDown.callback.AddListener((eventData) => { OnPointerDown(index); });
                trigger.triggers.Add(entryPointerDown);

                EventTrigger.Entry entryPointerUp = new EventTrigger.Entry();
                entryPointerUp.eventID = EventTriggerType.PointerUp;
                entryPointerUp.callback.AddListener((eventData) => { OnPointerUp(); });
                trigger.triggers.Add(entryPointerUp);
            }

            for (int i = 0; i < coinObj.Length; i++)
            {
                int index = i;
                // With exactly one coin button, the parameterless overload cycles chip values
                // instead of selecting by index.
                if (coinObj.Length != 1)
                    coinObj[i].GetComponent<Button>().onClick.AddListener(() => UpdateBetRange(index));
                else
                    coinObj[i].GetComponent<Button>().onClick.AddListener(() => UpdateBetRange());

            }

            UpdateBetRange(0);
            StartGame();
        }

        /// <summary>
        /// Parses the JSON text, builds an ArcadeBetModel from its "eventData" node and forwards it
        /// to the controller.
        /// </summary>
        public virtual void OnReceiveStartGameData(string jsonResult)
        {
            JSONNode result = JSON.Parse(jsonResult);
            ArcadeBetModel betData = new ArcadeBetModel();
            betData.Init(result["eventData"]);
            controller.OnReceiveStartGameData(betData);
        }

        /// <summary>
        /// Each time this view is shown again the countdown is hidden and the bet panel is visible.
        /// </summary>
        public virtual void OnEnable()
        {
            SetGameObjectStatus(timeCounterObj, false);
            SetGameObjectStatus(betPanelObj, true);
        }

        public virtual void OnDisable()
        {
        }

        /// <summary>
        /// Marks winners on each button: child 1 is the multiplier marker, and child 2, the amount
        /// label, is only shown if the player bet on that button.
        /// </summary>
        public virtual void OnDisplayResult() //Check & Display result.
        {
            controller.OnFinishGame();

            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                // For a bonus type above zero other than 2, a button wins if any two of winner1,
                // winner2 and bonusNum are among its num1 and num2. With num1 3, num2 5, winner1
                // 7, winner2 5 and bonusNum 3, the winner2 and bonusNum pair sets Informed.
                if (winData.winningModel.bonusType > 0 && winData.winningModel.bonusType != 2)
                {
                    bool Informed = false;
                        if (CheckIsValidWin(winData.winningModel.winner1,betButtonComponent[i].num1,betButtonComponent[i].num2)&&CheckIsValidWin(winData.winningModel.winner2,betButtonComponent[i].num1, betButtonComponent[i].num2))
                    {
                        Informed = true;
                    }
                        if (CheckIsValidWin(winData.winningModel.winner1, betButtonComponent[i].num1, betButtonComponent[i].num2) && CheckIsValidWin(winData.winningModel.bonusNum, betButtonComponent[i].num1, betButtonComponent[i].num2))
                    {
                        Informed = true;
                    }
                        if (CheckIsValidWin(winData.winningModel.winner2, betButtonComponent[i].num1, betButtonComponent[i].num2) && CheckIsValidWin(winData.winningModel.bonusNum, betButtonComponent[i].num1, betButtonComponent[i].num2))
                    {
                        Informed = true;
                    }

                    // In this branch the marker is set either way, so a non-winning button gets it
                    // hidden.
                    if (betButtonComponent[i].buttonObj.transform.childCount >= 2)
                        betButtonComponent[i].buttonObj.transform.GetChild(1).gameObject.SetActive(Informed); //Multi

                    if (betButtonComponent[i].buttonObj.transform.childCount >= 3)
                        if(betButtonComponent[i].amount > 0) { betButtonComponent[i].buttonObj.transform.GetChild(2).gameObject.SetActive(Informed); } //Amount
                }
                else
                {
                        // Without that bonus, both winners must be among the button's two numbers;
                        // with num1 3 and num2 5, winners 5 and 3 match. Non-winning buttons are
                        // left as they are.
                        if (CheckIsValidWin(winData.winningModel.winner1, betButtonComponent[i].num1, betButtonComponent[i].num2) && CheckIsValidWin(winData.winningModel.winner2, betButtonComponent[i].num1, betButtonComponent[i].num2))
                        {
                        if (betButtonComponent[i].buttonObj.transform.childCount >= 2)
                            betButtonComponent[i].buttonObj.transform.GetChild(1).gameObject.SetActive(true); //Multi

                        if (betButtonComponent[i].buttonObj.transform.childCount >= 3)
                            if (betButtonComponent[i].amount > 0) { betButtonComponent[i].buttonObj.transform.GetChild(2).gameObject.SetActive(true); } //Amount
                    }
                }
            }

            // The last three buttons map to specialWin values 1, 2 and 3 in order, so specialWin 2
            // marks the button at Length - 2.
            int specialWin = 1;
            for (int i = betButtonComponent.Length - 3; i < betButtonComponent.Length; i++)
            {
                if (specialWin == winData.winningModel.specialWin)
                {
                    if (betButtonComponent[i].buttonObj.transform.childCount >= 2)
                        betButtonComponent[i].buttonObj.transform.GetChild(1).gameObject.SetActive(true); //Multi


                    if (betButtonComponent[i].buttonObj.transform.childCount >= 3)
                        if (betButtonComponent[i].amount > 0) { betButtonComponent[i].buttonObj.transform.GetChild(2).gameObject.SetActive(true); } //Amount

                }
                specialWin++;
            }

            // Shows the side markers for the two winning numbers; winner1 must be at least 1 and
            // winner2 at least 2 for these indexes.
            if (firstDisplayObj[winData.winningModel.winner1 - 1].transform.childCount >= 1)
                firstDisplayObj[winData.winningModel.winner1 - 1].transform.GetChild(0).gameObject.SetActive(true);
            if (secondDisplayObj[winData.winningModel.winner2 - 2].transform.childCount >= 1)
                secondDisplayObj[winData.winningModel.winner2 - 2].transform.GetChild(0).gameObject.SetActive(true);

            totalWinObj.GetComponent<TextMeshProUGUI>().text = (winData.winningModel.winningAmt).ToString();

            // Five seconds later, clears the win display, applies the multipliers from the result,
            // passes the model to the game view and opens a new betting round.
            LeanTween.delayedCall(gameObject, 5, () =>
            {
                totalWinObj.GetComponent<TextMeshProUGUI>().text = "0";
                EnableSideNumber(false);
                InitBetInfo(winData.multiplier);
                gameObj.GetComponent<GameMainView>().UpdateBetModel(winData);
                StartGame();

                actionButton[1].GetComponent<Button>().interactable = true;

            });
        }

        /// <summary>
        /// Shows or hides the side number markers and every button's amount label (child 2)
        /// together.
        /// </summary>
        public virtual void EnableSideNumber(bool isEnable = true)
        {
            for (int i = 0; i < firstDisplayObj.Length; i++)
            {
                if (firstDisplayObj[i].transform.childCount >= 1)
                    firstDisplayObj[i].transform.GetChild(0).gameObject.SetActive(isEnable);
            }

            for (int i = 0; i < secondDisplayObj.Length; i++)
            {
                if (secondDisplayObj[i].transform.childCount >= 1)
                    secondDisplayObj[i].transform.GetChild(0).gameObject.SetActive(isEnable);
            }

            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                if(betButtonComponent[i].buttonObj.transform.childCount >= 3)
                    betButtonComponent[i].buttonObj.transform.GetChild(2).gameObject.SetActive(isEnable); //Amount
            }
        }

        /// <summary>
        /// True when the drawn number equals either of the button's two numbers.
        /// </summary>
        public virtual bool CheckIsValidWin(int result, int firstNum, int secondNum)
        {
            if (result == firstNum || result == secondNum)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Flips the object's active state based on whether it is currently active in the
        /// hierarchy.
        /// </summary>
        public virtual void OnOffObject(GameObject obj)
        {
            obj.SetActive(!obj.activeInHierarchy);
        }

        public virtual void UpdateMinMaxAmount(double min, double max)
        {
            SetText(minAmountObj, min.ToString());
            SetText(maxAmountObj, max.ToString());
        }

        /// <summary>
        /// Starts a betting round: sets background music, zeroes all bets, hides loading and
        /// unlocks the buttons and panel.
        /// </summary>
        public virtual void StartGame()
        {
            ArcadeSoundManager.instance.SwitchBGM(0);
            ArcadeSoundManager.instance.EnableBGM(true, true);

            Reset();
            SetGameObjectStatus(loadingObj, false);
            SetBetButtonComponentInteractable(true);
            SetGameObjectStatus(betPanelObj, true);
        }

        /// <summary>
        /// Hides the countdown and zeroes amounts, labels and the total; the undo lists are not
        /// touched here.
        /// </summary>
        public virtual void Reset()
        {
            SetGameObjectStatus(timeCounterObj, false);
            ResetAllValue();
        }

        /// <summary>
        /// Only the labels are set to x10; the multiplier values RebetBet compares are left
        /// unchanged.
        /// </summary>
        public virtual void UpdateAllBetInfo()
        {
            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                betButtonComponent[i].multiplyObj.GetComponent<TextMeshProUGUI>().text = "x10";
            }

            SetBetButtonComponentInteractable(true);
        }

        /// <summary>
        /// Writes each multiplier to both label and field; data must not have more entries than
        /// there are bet buttons.
        /// </summary>
        public virtual void InitBetInfo(int[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                betButtonComponent[i].multiplyObj.GetComponent<TextMeshProUGUI>().text = "x" + data[i];
                betButtonComponent[i].multiplier = data[i];
                if (betButtonComponent[i].buttonObj.transform.childCount >= 3)
                    betButtonComponent[i].buttonObj.transform.GetChild(2).gameObject.SetActive(false); //Amount
            }
        }

        public virtual void UpdateBetAmountType()
        {
            betAmountNum = new int[] { 50, 100, 500 };
        }
        /// <summary>
        /// Steps to the next chip value and wraps around: with three values, index 2 goes to 3,
        /// which is past the end, so it becomes 0.
        /// </summary>
        public virtual void UpdateBetRange()
        {
            betAmountIndex++;
            if (betAmountIndex > (betAmountNum.Length - 1))
                betAmountIndex = 0;

            currentBetNum = betAmountNum[betAmountIndex];

            coinText.GetComponent<TextMeshProUGUI>().text = betAmountNum[betAmountIndex].ToString();
        }
        /// <summary>
        /// Plays "Start" on the chosen coin's Animator and "Stop" on the others, then sets the chip
        /// value. selected must be a valid betAmountNum index.
        /// </summary>
        public virtual void UpdateBetRange(int selected)
        {
            for (int i = 0; i < coinObj.Length; i++)
            {
                if (i == selected)
                {
                    if (coinObj[i].GetComponent<Animator>() != null)
                        coinObj[i].GetComponent<Animator>().Play("Start");
                }
                else
                {
                    if (coinObj[i].GetComponent<Animator>() != null)
                        coinObj[i].GetComponent<Animator>().Play("Stop");
                }
            }

            betAmountIndex = selected;
            currentBetNum = betAmountNum[selected];

            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.betNumBtnClip);
        }

        /// <summary>
        /// No-argument form so InvokeRepeating, which calls methods by name without arguments, can
        /// repeat bets on the held button.
        /// </summary>
        public virtual void UpdateBetAmount()
        {
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.betNumBtnClip);
            UpdateBetAmount(currentTouchNum);
        }

        public virtual void UpdateBetAmount(int i)
        {

            // Taps on locked buttons are ignored, which also stops a held repeat from betting once
            // buttons are locked.
            if (!betButtonComponent[i].buttonObj.GetComponent<Button>().IsInteractable())              
                return;

            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.betPanelBtnClip);

            currentTouchNum = i;


            // Erase mode: takes the button's whole amount back off the total and sets the amount
            // to zero. No undo entry is recorded for this.
            if (currentBetNum == 0)
            {
                totalBetAmount -= betButtonComponent[i].amount;
                SetText(totalBetObj, totalBetAmount + "");

                betButtonComponent[i].amount = currentBetNum;
                betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[1];
            }
            else //เพิ่ม
            {
                // The controller is asked about the current total before this chip is added. If it
                // refuses, the hold repeat stops and the last logged bet is undone.
                if (!controller.checkIsEnoughCoin(totalBetAmount))
                {               
                    OnPointerUp();
                    UndoBet();
                    return;
                }

                betButtonComponent[i].amount += currentBetNum;
                betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[0];

                // Logged as type 0 so UndoBet can take exactly this chip back off this button.
                UpdateAction(0, i, currentBetNum);

                totalBetAmount += currentBetNum;
                SetText(totalBetObj, totalBetAmount + "");

                SetActionButtonStatus(true);
            }

            betButtonComponent[i].valueRightObj.GetComponent<TextMeshProUGUI>().text = "" + betButtonComponent[i].amount;
        }

        /// <summary>
        /// Zeroes every button and the total and restores the empty sprite, using sprite 2 for
        /// special buttons and sprite 1 otherwise.
        /// </summary>
        public virtual void ResetAllValue()
        {
            totalBetAmount = 0;
            SetText(totalBetObj, totalBetAmount + "");



            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                betButtonComponent[i].amount = 0;
                betButtonComponent[i].valueRightObj.GetComponent<TextMeshProUGUI>().text = "" + betButtonComponent[i].amount;

                if (betButtonComponent[i].isSpecialButton)
                {
                    betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[2];
                }
                else
                {
                    betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[1];
                }

            }
        }

        /// <summary>
        /// When unlocking, each button's "HighLight" child is hidden, so every button needs one. A
        /// button without a Button component logs a warning and ends the loop, leaving later
        /// buttons and coins unchanged.
        /// </summary>
        public virtual void SetBetButtonComponentInteractable(bool isInteract = false)
        {
            for (int i = 0; i < betButtonComponent.Length; i++)
            {
                if (betButtonComponent[i].buttonObj.GetComponent<Button>() != null)
                {
                    betButtonComponent[i].buttonObj.GetComponent<Button>().interactable = isInteract;
                    if (isInteract)
                        betButtonComponent[i].buttonObj.transform.Find("HighLight").gameObject.SetActive(false);

                    if (betButtonComponent[i].isSpecialButton)
                    {
                        betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[2];
                    }
                    else
                    {
                        betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[1];
                    }
                }
                else
                {
                    Debug.LogWarning("Cannot Find Bet Panel Button!!");
                    return;
                }

            }

            if (coinObj.Length != 0)
            {
                for (int i = 0; i < coinObj.Length; i++)
                {
                    coinObj[i].GetComponent<Button>().interactable = isInteract;
                }
            }
        }

        public virtual void OnPointerUp()
        {
            CancelInvoke("UpdateBetAmount");
        }
        /// <summary>
        /// Hold to bet: after 0.3 s, and every 0.3 s after, one chip is added to button i until
        /// OnPointerUp cancels it.
        /// </summary>
        public virtual void OnPointerDown(int i)
        {
            currentTouchNum = i;
            InvokeRepeating("UpdateBetAmount", 0.3f, 0.3f);
        }

        /// <summary>
        /// Appends one undo entry to all three lists at the same position.
        /// </summary>
        public virtual void UpdateAction(int actionType, int selectionNum, int amount)
        {
            preActionType.Add(actionType);
            preActionSelection.Add(selectionNum);
            preActionNumber.Add(amount);
        }

        /// <summary>
        /// actionButton needs at least four entries. Entry 0 is shown or hidden as well as locked;
        /// entries 1 to 3 are only made interactable or not.
        /// </summary>
        public virtual void SetActionButtonStatus(bool isActive)
        {
            actionButton[0].SetActive(isActive);
            actionButton[0].GetComponent<Button>().interactable = isActive;
            if(actionButton[2] != null)
                actionButton[2].GetComponent<Button>().interactable = isActive;
            if (actionButton[1] != null)
                actionButton[1].GetComponent<Button>().interactable = isActive;
            if (actionButton[3] != null)
                actionButton[3].GetComponent<Button>().interactable = isActive;
        }

        public virtual void ClearBet()
        {

            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);

            // The type 1 entry is logged and the lists are then emptied, so no undo history
            // remains after a clear.
            UpdateAction(1, 0, 0);

            preActionType.Clear();
            preActionSelection.Clear();
            preActionNumber.Clear();

            ResetAllValue();
            SetActionButtonStatus(false);

            // While an earlier bet exists, action button 1 stays usable after the others are
            // locked.
            if(mySendData.Length != 0)
                actionButton[1].GetComponent<Button>().interactable = true;
        }

        /// <summary>
        /// Does nothing with an empty bet or when the controller says coins are short. Otherwise it
        /// locks input, shows the no more bets banner and sends the amounts.
        /// </summary>
        public virtual void ConfirmBet()
        {
            if (totalBetAmount <= 0)
                return;

            if (!controller.checkIsEnoughCoin(totalBetAmount))            
                return;
            

            Debug.Log("ConfirmBet");
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);

            SetActionButtonStatus(false);
            SetBetButtonComponentInteractable(false);


            SetGameObjectStatus(noMoreBetObj, true);
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.noMoreBetClip);
            DisableObjectAfterAnimate(noMoreBetObj, animationCloseTime, false);

            SetBetButtonComponentInteractable(false);

            // Clearing the log here means nothing sent can be undone.
            preActionType.Clear();
            preActionSelection.Clear();
            preActionNumber.Clear();

            // Button order is kept, so bet_amount[i] and mySendDataMulitply[i] describe the same
            // button; these copies feed RebetBet and the game view.
            int[] bet_amount = new int[betButtonComponent.Length];
            mySendDataMulitply = new int[betButtonComponent.Length];

            for(int i = 0; i < betButtonComponent.Length; i++) 
            {
                bet_amount[i] = betButtonComponent[i].amount;
                mySendDataMulitply[i] = betButtonComponent[i].multiplier;
            }

            mySendData = bet_amount;
            controller.OnRequestBetResult(bet_amount);

        }

        /// <summary>
        /// Repeats the last sent bet, logging each added amount as its own undo entry so it can be
        /// undone step by step.
        /// </summary>
        public virtual void RebetBet()
        {
            Debug.Log("RebetBet");
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);

            if (mySendData.Length == 0)
                return;

            // Normal buttons are matched by multiplier, not by position. If slot 2 had x5 with 100
            // and button 4 now shows x5, the 100 goes to button 4. The first button with that
            // multiplier gets it, and the inner break stops the search.
            for (int i = 0; i < mySendData.Length - 3; i++)
            {
                for (int j = 0; j < betButtonComponent.Length - 3; j++)
                {
                    // Empty slots are skipped by leaving the search at once.
                    if (mySendData[i] == 0) break;
                    if (mySendDataMulitply[i] == betButtonComponent[j].multiplier)
                    {
                        // A refused coin check stops the rebet and undoes the most recently logged
                        // entry.
                        if (!controller.checkIsEnoughCoin(totalBetAmount))
                        {                          
                            OnPointerUp();
                            UndoBet();
                            return;
                        }

                        betButtonComponent[j].amount += mySendData[i];
                        betButtonComponent[j].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[0];
                        Debug.Log(mySendData[i]);
                        totalBetAmount += mySendData[i];
                        UpdateAction(0, j, mySendData[i]);

                        SetText(totalBetObj, totalBetAmount + "");

                        SetActionButtonStatus(true);
                        betButtonComponent[j].valueRightObj.GetComponent<TextMeshProUGUI>().text = "" + betButtonComponent[j].amount;
                        break;
                    }
                }
            }

            // The last three, special, slots go back to the same button index, because their
            // position does not depend on multipliers.
            for (int i = mySendData.Length - 3; i < mySendData.Length; i++)
            {
                if (mySendData[i] != 0)
                {
                   if (!controller.checkIsEnoughCoin(totalBetAmount))
                   {                      
                       OnPointerUp();
                       UndoBet();
                       return;
                   }

                    betButtonComponent[i].amount += mySendData[i];
                    betButtonComponent[i].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[0];

                    totalBetAmount += mySendData[i];
                    UpdateAction(0, i, mySendData[i]);

                    SetText(totalBetObj, totalBetAmount + "");

                    SetActionButtonStatus(true);
                    betButtonComponent[i].valueRightObj.GetComponent<TextMeshProUGUI>().text = "" + betButtonComponent[i].amount;
                }
            }
        }

        /// <summary>
        /// Takes back the newest undo entry. With an empty log it only locks the action buttons.
        /// </summary>
        public virtual void UndoBet()
        {
            Debug.Log("UndoBet");
            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.uiBtnClip);

            if (preActionType.Count == 0)
            {
                SetActionButtonStatus(false);
                return;
            }

            int i = preActionType.Count - 1;
            int index = preActionSelection[i];
            int amount = preActionNumber[i];
            int actionType = preActionType[i];

            switch (actionType)
            {
                // Removes a single chip amount from its button and restores the empty sprite once
                // the button reaches zero.
                case 0:
                    betButtonComponent[index].amount -= amount;
                    betButtonComponent[index].valueRightObj.GetComponent<TextMeshProUGUI>().text = "" + betButtonComponent[index].amount;

                    if (betButtonComponent[index].amount == 0)
                    {
                        if (betButtonComponent[index].isSpecialButton)
                        {
                            betButtonComponent[index].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[2];
                        }
                        else
                        {
                            betButtonComponent[index].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[1];
                        }
                    }

                    totalBetAmount -= amount;
                    totalBetObj.GetComponent<TextMeshProUGUI>().text = totalBetAmount.ToString();

                    preActionType.RemoveAt(i);
                    preActionSelection.RemoveAt(i);
                    preActionNumber.RemoveAt(i);
                    break;
                // Adds back amounts from the log, walking from the first entry to Count - 2
                // exclusive, then drops the newest entry.
                case 1:
                    for (int k = 0; k < preActionType.Count - 2; k++)
                    {
                        index = preActionSelection[k];
                        amount = preActionNumber[k];

                        betButtonComponent[index].amount += amount;
                        betButtonComponent[index].valueRightObj.GetComponent<TextMeshProUGUI>().text = "" + betButtonComponent[index].amount;
                        betButtonComponent[index].buttonObj.GetComponentInChildren<Image>().sprite = betButtonSprite[0];

                        totalBetAmount += amount;
                        totalBetObj.GetComponent<TextMeshProUGUI>().text = totalBetAmount.ToString();
                    }
                    preActionType.RemoveAt(i);
                    preActionSelection.RemoveAt(i);
                    preActionNumber.RemoveAt(i);
                    break;
            }

            // When the log is empty the action buttons are locked, as nothing is left to undo.
            if (preActionType.Count == 0)
            {
                SetActionButtonStatus(false);
                return;
            }
        }

        /// <summary>
        /// Called once per second by InvokeRepeating from StartTimer. From ten downward it plays a
        /// tick and switches to the warning background.
        /// </summary>
        public virtual void TimerCountDown()
        {
            timeCounter -= 1;
            SetText(timeCounterTxt.gameObject, "" + timeCounter);

            if (timeCounter <= 10)
            {
                ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.timeCountDownClip);
                timeCounterObj.GetComponent<Image>().sprite = timeCounterBgSprite[1];
            }
            else
                timeCounterObj.GetComponent<Image>().sprite = timeCounterBgSprite[0];

            // On reaching zero the repeat is cancelled and the current amounts are sent, even if
            // all are zero. This copies the same snapshot ConfirmBet takes but does not clear the
            // undo log.
            if (timeCounter == 0)
            {
                SetActionButtonStatus(false);
                CancelInvoke("TimerCountDown");

                SetGameObjectStatus(noMoreBetObj, true);
                ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.noMoreBetClip);
                DisableObjectAfterAnimate(noMoreBetObj, animationCloseTime, false);
                SetBetButtonComponentInteractable(false);

                int[] bet_amount = new int[betButtonComponent.Length];
                mySendDataMulitply = new int[betButtonComponent.Length];
                for (int i = 0; i < betButtonComponent.Length; i++)
                {
                    mySendDataMulitply[i] = betButtonComponent[i].multiplier;
                    bet_amount[i] = betButtonComponent[i].amount;             
                }
                mySendData = bet_amount;
                controller.OnRequestBetResult(bet_amount);
            }
        }

        /// <summary>
        /// Stores the result for OnDisplayResult, passes the winning numbers to the game view, and
        /// starts the switch to it.
        /// </summary>
        public virtual void OnReceiveWinGameData(ArcadeBetModel data)

        {
            winData = data;

            gameObj.GetComponent<GameMainView>().SetGameResult(data.winningModel.winner1, data.winningModel.winner2, data.winningModel.specialWin, data.winningModel.bonusNum, data.winningModel.bonusType);
            StartCoroutine(ChangeToGame());

        }

        /// <summary>
        /// Waits 2 s, shows loading for 1.3 s, then hides the bet panel and this view and starts
        /// the game with the sent amounts. No yield follows the deactivation, so the remaining
        /// lines still run in the same step.
        /// </summary>
        IEnumerator ChangeToGame()
        {
            Debug.Log("Coroutine::ChangeToGame");
            yield return new WaitForSeconds(2f);

            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.loadingClip);
            SetGameObjectStatus(loadingObj, true);
            yield return new WaitForSeconds(1.3f);

            ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.loadingClip);
            SetGameObjectStatus(betPanelObj, false);

            SetGameObjectStatus(gameObject, false);

            ArcadeSoundManager.instance.EnableBGM(false, true);

            gameObj.GetComponent<GameMainView>().SetPlayerBet(mySendData);
            gameObj.GetComponent<GameMainView>().StartGame();
        }

        ///Utility///

        public virtual void DisableObjectAfterAnimate(GameObject gameOject, float delayTime, bool isEnable)
        {
            LeanTween.delayedCall(gameOject, delayTime, () =>
            {
                gameOject.SetActive(isEnable);
            });
        }

        /// <summary>
        /// Null-safe text setter; the object must carry a TextMeshProUGUI component.
        /// </summary>
        public virtual void SetText(GameObject textObject, string str)
        {
            if (textObject != null)
            {
                textObject.GetComponent<TextMeshProUGUI>().text = str;
            }
        }

        public virtual void SetGameObjectStatus(UnityEngine.UI.Button button, bool isVisible)
        {
            if (button != null)
            {
                button.gameObject.SetActive(isVisible);
            }
        }

        public virtual void SetGameObjectStatus(GameObject go, bool isVisible)
        {
            if (go != null)
            {
                go.SetActive(isVisible);
            }
        }

        public virtual bool CheckGameObjectExists(GameObject go)
        {
            if (go != null)
                return true;
            else
                return false;
        }

        public virtual int GetTotalBetAmount()
        {
            return totalBetAmount;
        }

        public virtual void SetTotalBetAmount(int value)
        {
            totalBetAmount = value;
        }
    }


}
