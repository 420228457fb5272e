/*
 * Drives the slot game's control panel. Awake finds the scene's ISlotGame, SpinManager and
 * GameAudioManager, registers the main action buttons and shows base mode with the spin button.
 * Start builds the auto-spin option buttons. OnEnable subscribes to SlotMachineEvent events and
 * button clicks, and OnDisable removes them. Spin, stop and auto-spin requests go to the
 * ISlotGame, while bet and quick-spin changes are written straight to the SpinManager. Machine
 * events refresh the bet, payout, free-spin and auto-spin displays and switch panel modes. Bet
 * buttons depend on SetupGameInfo having stored mSpecData first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using Shell.Data;
using static ValbeTia.SlotMachine.SlotMachineCore;
using ValbeTia.SlotMachine.Sound;

namespace DrataVik.Slot
{
    public class SlotGameControlPanel : MonoBehaviour
    {
        #region references

        [Header ("Mode")]
        [SerializeField]
        private GameObject wholePanel;
        [SerializeField]
        private GameObject baseSpinGroup;
        [SerializeField]
        private GameObject freeSpinGroup;
        [SerializeField]
        private GameObject targetControlContainer;
        /// <summary>
        /// Y position that wholePanel slides to in Hide mode; the other modes slide it back to 0.
        /// </summary>
        [SerializeField]
        private float targetHidePosY;

        [Header ("References")]

        private GameObject targetISlotGame;
        /* Actions */
        [SerializeField]
        private Text txtTotalBet;
        [SerializeField]
        private Text txtPayout;
        [SerializeField]
        private Text txtTotalFreeSpinPayout;
        [SerializeField]
        private Text txtFreeSpinCount;
        [SerializeField]
        private Text txtAutoSpinCount;
        [SerializeField]
        private Image imgAutoSpinInfinity;

        [SerializeField]
        private Toggle tglQuickMode;

        [SerializeField]
        private Button btnSpin;
        [SerializeField]
        private Button btnStop;
        [SerializeField]
        private Button btnStart;

        [SerializeField]
        private Button btnAutoSpin;
        [SerializeField]
        private Button btnAutoStop;
        /// <summary>
        /// Filled by SetupActionButtons with spin, stop and start; SwitchButtonTo keeps exactly one
        /// of them active.
        /// </summary>
        private List<Button> actionButtonList = new List<Button>();

        [Header ("Bet Control")]
        [SerializeField]
        private Button btnPlus;
        [SerializeField]
        private Button btnMinus;
        [SerializeField]
        private Button btnMaxBet;

        [Header ("AutoSpin Option")]
        [SerializeField]
        private Button PrefabBtnAutoSpin;
        [SerializeField]
        private GameObject AutoSpinContainer;
        /// <summary>
        /// Each entry becomes one generated option button in list order. The last entry,
        /// infinityCount, shows the infinity image instead of a number and is sent to the game as
        /// -1.
        /// </summary>
        private List<int> listAutoSpinCount = new List<int> { 10, 25, 50, 100, 200, 500, infinityCount };
        private List<Button> listGeneratedBtnAutoSpin = new List<Button>();
        private const int infinityCount = 999;
        [SerializeField]
        private float autoSpinGroupStartPoint;
        [SerializeField]
        private float autoSpinGroupSpacing;

        private ISlotGame mSlotGame;
        ValbeTia.SlotMachine.SpinManager spinManager;
        GameAudioManager audioManager;

        /// <summary>
        /// Stays null until OnGameInfoReadyEvent delivers it through SetupGameInfo, and
        /// AdjustTotalBet reads it.
        /// </summary>
        ValbeTia.SlotMachine.Model.SlotData.Specification mSpecData;

        ButtonMode mButtonMode;

        enum ButtonMode
        {
            Spin = 0,
            Stop = 1,
            Start = 2,
        }

        Mode mMode;

        enum Mode
        {
            BaseSpin = 0,
            FreeSpin = 1,
            Hide = 2,
        }

        #endregion

        #region Unity lifecycle

        /// <summary>
        /// Set to true whenever a looping coin sound starts. The next coin tween to complete only
        /// clears it and leaves the sound running; a later completion stops the coin source.
        /// </summary>
        private bool counterForCoinCollectedSfx = true;
        void Awake()
        {
            // If no SlotMachineGame is in the scene, FindObjectOfType returns null and
            // GetComponent throws. The exception is logged here and mSlotGame stays null.
            try
            {
                mSlotGame = FindObjectOfType<SlotMachineGame>().GetComponent<ISlotGame>();
            }
            catch
            {
                Debug.LogError("unable to look for ISlotGame implementation in this scene, Do check the SlotMachine class?");
            }

            spinManager = FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
            // audioManager may be null; every sound call below checks it first.
            audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();

            // Must run before SwitchButtonTo. That method searches actionButtonList, and on an
            // empty list Find returns null and .gameObject throws.
            SetupActionButtons();
            ShowMode();
            SwitchButtonTo(btnSpin);

            defaultPositionOfControlContainer = targetControlContainer.GetComponent<RectTransform>().anchoredPosition;
        }

        void Start()
        {
            // Runs once only, because GenerateAutoSpinButton destroys the prefab it clones.
            GenerateAutoSpinButton();
            ResetDisplay();
        }

        private void SetupActionButtons()
        {
            actionButtonList.Add(btnSpin);
            actionButtonList.Add(btnStop);
            actionButtonList.Add(btnStart);
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable. Ready and UpdateDisplay
        /// share the same handler.
        /// </summary>
        void OnEnable()
        {
            // Event subcription
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.UpdateDisplay += UpdateDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.UpdateFreeSpinDisplay += UpdateFreeSpinDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.Ready += UpdateDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnGameInfoReadyEvent += SetupGameInfo;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnQuickSpinEvent += HandleQuickSpinToggleState;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnWinningEvent += HandleOnWinningEvent;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnResetDisplayEvent += ResetDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnInputDisabledEvent += PreventInteraction;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnBigWinEvent += PreventInteraction;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnJackpotEvent += PreventInteraction;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnGameModeChange += HandleGameModeChanged;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnFreeSpinCountChanged += UpdateFreeSpinCount;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnAutoSpinCountChanged += UpdateAutoSpinCount;

            // Button onClick subscription
            btnSpin.onClick.AddListener(Spin);
            btnStop.onClick.AddListener(Stop);
            btnAutoSpin.onClick.AddListener(ToggleAutoSpin);
            btnAutoStop.onClick.AddListener(StopAutoSpin);
            tglQuickMode.onValueChanged.AddListener(ToggleQuickSpin);
            // The bet buttons use lambdas, which cannot be removed by reference, so OnDisable
            // clears these three with RemoveAllListeners.
            btnPlus.onClick.AddListener(() => { AdjustTotalBet(+1); });
            btnMinus.onClick.AddListener(() => { AdjustTotalBet(-1); });
            // 99 acts as "jump to max": the clamp in AdjustTotalBet cuts it to the last index, and
            // direction >= 99 picks the max-bet sound.
            btnMaxBet.onClick.AddListener(() => {AdjustTotalBet(99);});
        }

        void OnDisable()
        {
            // Event unsubcription
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.UpdateDisplay -= UpdateDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.UpdateFreeSpinDisplay -= UpdateFreeSpinDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.Ready -= UpdateDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnGameInfoReadyEvent -= SetupGameInfo;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnQuickSpinEvent -= HandleQuickSpinToggleState;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnWinningEvent -= HandleOnWinningEvent;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnResetDisplayEvent -= ResetDisplay;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnInputDisabledEvent -= PreventInteraction;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnBigWinEvent -= PreventInteraction;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnJackpotEvent -= PreventInteraction;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnGameModeChange -= HandleGameModeChanged;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnFreeSpinCountChanged -= UpdateFreeSpinCount;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnAutoSpinCountChanged -= UpdateAutoSpinCount;

            // Button onClick Unsubscription
            btnSpin.onClick.RemoveListener(Spin);
            btnStop.onClick.RemoveListener(Stop);
            btnAutoSpin.onClick.RemoveListener(ToggleAutoSpin);
            btnAutoStop.onClick.RemoveListener(StopAutoSpin);
            tglQuickMode.onValueChanged.RemoveListener(ToggleQuickSpin);
            btnPlus.onClick.RemoveAllListeners();
            btnMinus.onClick.RemoveAllListeners();
            btnMaxBet.onClick.RemoveAllListeners();
        }
        #endregion

        #region Action functions
        int currentTotalBetIndex;
        /// <summary>
        /// Steps an index through mSpecData.lineBetValuesArray, writes the chosen value as the line
        /// bet and lets SpinManager.CalTotalBet recompute the total. With a 5-entry array: index 3
        /// plus 1 gives 4 and disables plus; 99 from index 0 clamps to 4; minus at index 0 stays at
        /// 0 and disables minus.
        /// </summary>
        private void AdjustTotalBet(int direction)
        {
            currentTotalBetIndex = Mathf.Clamp(currentTotalBetIndex + direction, 0, mSpecData.lineBetValuesArray.Length - 1);

            spinManager.slotdata.lineBet = mSpecData.lineBetValuesArray[currentTotalBetIndex];

            spinManager.CalTotalBet();

            // Both buttons are re-enabled first, so moving away from one end restores the button
            // that end had disabled.
            btnMinus.interactable = true;
            btnPlus.interactable = true;
            if (direction <= -1 && currentTotalBetIndex <= 0)
            {
                btnMinus.interactable = false;
            }
            if (direction >= +1 && currentTotalBetIndex >= mSpecData.lineBetValuesArray.Length - 1)
            {
                btnPlus.interactable = false;
            }

            if (audioManager != null)
            {
                if (direction >= 99)
                {
                    audioManager.UIButtonSfx(audioManager.clip.maxBetSfx);
                }
                else
                {
                    // Without per-step line-bet clips, IncreaseBetSfx plays for both plus and
                    // minus. Otherwise the clip is chosen by the new index.
                    if (audioManager.clip.lineBetSfx.Length == 0)
                    {
                        audioManager.UIButtonSfx(audioManager.clip.IncreaseBetSfx);
                    }
                    else
                    {
                        audioManager.LineBetSfx(currentTotalBetIndex);
                    }
                }
            }
        }

        

        /// <summary>
        /// Shows the stop button before the request, and collapses the auto-spin options if they
        /// are open. ResetDisplay later switches back to the spin button.
        /// </summary>
        public void Spin()
        {
            SwitchButtonTo(btnStop);
            if (isAutoOptionsShown) { ToggleAutoSpin(); }
            mSlotGame.DoSpin();
            
            
        }

        public void Stop()
        {

            mSlotGame.DoStop();
            

        }

        /// <summary>
        /// Writes the value to SpinManager, then mirrors the stored value back onto the toggle so
        /// both agree.
        /// </summary>
        public void ToggleQuickSpin(bool isOn)
        {
            spinManager.IsQuickSpin = isOn;
            tglQuickMode.isOn = spinManager.IsQuickSpin;
        }


        /// <summary>
        /// Clones the prefab once per listAutoSpinCount entry. Each clone is parked at the
        /// container origin, so it starts hidden behind the collapsed group until ToggleAutoSpin
        /// flies it out.
        /// </summary>
        private void GenerateAutoSpinButton()
        {
            listAutoSpinCount.ForEach((int number) =>
            {
                GameObject objBtnAutoSpin = Instantiate(PrefabBtnAutoSpin.gameObject, AutoSpinContainer.transform);
                objBtnAutoSpin.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                // number is the ForEach parameter, so each click listener captures its own count.
                objBtnAutoSpin.GetComponent<Button>().onClick.AddListener(() => { AutoSpin(number); });
                Text txtNumber = objBtnAutoSpin.GetComponentInChildren<Text>();
                txtNumber.text = number.ToString();
                // The last Image among the clone's children is used as the infinity icon. It is
                // hidden on every clone except the infinityCount one, where the number text is
                // hidden instead.
                int lastChildImageIndex = objBtnAutoSpin.GetComponentsInChildren<Image>().Length -1;
                Image imgInfinity = objBtnAutoSpin.GetComponentsInChildren<Image>()[lastChildImageIndex];
                imgInfinity.enabled = false;
                if (number == infinityCount)
                {
                    txtNumber.enabled = false;
                    imgInfinity.enabled = true;
                }

                listGeneratedBtnAutoSpin.Add(objBtnAutoSpin.GetComponent<Button>());
            });

            // The template is destroyed after cloning so it does not stay on screen among the
            // generated buttons.
            DestroyImmediate(PrefabBtnAutoSpin.gameObject);
        }

        /// <summary>
        /// Collapses the options (they are open, since this is called from one of them) and hides
        /// the auto-spin button. 999 becomes -1, the same value UpdateAutoSpinCount treats as
        /// endless.
        /// </summary>
        private void AutoSpin(int number)
        {
            ToggleAutoSpin();

            btnAutoSpin.gameObject.SetActive(false);
            Debug.Log("click autospin: " + number);
            if (number == infinityCount)
            {
                number = -1;
            }
            mSlotGame.DoAutoSpin(number);
        }

        bool isAutoOptionsShown;
        /// <summary>
        /// Opening stacks the generated buttons upward: each target Y is the previous one plus the
        /// button height and spacing. With a start of 80, height 60 and spacing 10, the buttons go
        /// to 80, 150, 220 and so on. Closing eases every button back to the origin.
        /// </summary>
        private void ToggleAutoSpin() // Display auto spin option.
        {
            if (isAutoOptionsShown) // Just close at first tabs
            {
                listGeneratedBtnAutoSpin.ForEach((Button obj) =>
                {
                    // Cancelling first lets a toggle during a running animation reverse it instead
                    // of stacking two tweens.
                    LeanTween.cancel(obj.gameObject);
                    LeanTween.move(obj.GetComponent<RectTransform>(), Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack);
                });
                isAutoOptionsShown = false;
            }
            else // Fly to give chance to choose the AutoSpin Round
            {
                float newY = autoSpinGroupStartPoint;
                foreach (Button obj in listGeneratedBtnAutoSpin)
                {
                    LeanTween.cancel(obj.gameObject);
                    Vector3 targetPos = Vector3.zero + new Vector3(0f, newY, 0f);
                    LeanTween.move(obj.GetComponent<RectTransform>(), targetPos, 0.5f).setEase(LeanTweenType.easeOutBack);
                    newY += obj.GetComponent<RectTransform>().rect.height + autoSpinGroupSpacing;
                }

                isAutoOptionsShown = true;
            }

        }

        /// <summary>
        /// Brings the auto-spin button back, which UpdateAutoSpinCount hides while a run is
        /// counting.
        /// </summary>
        private void StopAutoSpin()
        {
            btnAutoSpin.gameObject.SetActive(true);
            mSlotGame.DoStopAutoSpin();
        }

        /// <summary>
        /// -1 means endless, so the infinity image replaces the number text. Any other count is
        /// shown as text.
        /// </summary>
        private void UpdateAutoSpinCount(int count)
        {
            btnAutoSpin.gameObject.SetActive(false);
            if (count != -1)
            {
                txtAutoSpinCount.text = count.ToString();
                txtAutoSpinCount.enabled = true;
                imgAutoSpinInfinity.enabled = false;
            }
            else
            {
                imgAutoSpinInfinity.enabled = true;
                txtAutoSpinCount.enabled = false;
            }
        }

        #endregion

        #region UI Handling functions
        Vector2 defaultPositionOfControlContainer;
        /// <summary>
        /// Always starts by sliding the panel back to Y 0. BaseSpin and FreeSpin show their own
        /// group and re-enable input. Hide shows neither group, leaves interactable as it is and
        /// then slides to targetHidePosY.
        /// </summary>
        private void ShowMode(Mode mode = Mode.BaseSpin) // Switch display mode. Use to change between normal spin and free spin.
        {
            LeanTween.cancel(wholePanel.GetComponent<RectTransform>());
            LeanTween.moveY(wholePanel.GetComponent<RectTransform>(), 0f, 0.5f);

            if (mode == Mode.BaseSpin)
            {
                baseSpinGroup.SetActive(true);
                freeSpinGroup.SetActive(false);
                targetControlContainer.GetComponent<CanvasGroup>().interactable = true;
            }
            else if (mode == Mode.FreeSpin)
            {
                baseSpinGroup.SetActive(false);
                freeSpinGroup.SetActive(true);
                targetControlContainer.GetComponent<CanvasGroup>().interactable = true;
            }
            else
            {
                baseSpinGroup.SetActive(false);
                freeSpinGroup.SetActive(false); 
                LeanTween.moveY(wholePanel.GetComponent<RectTransform>(), targetHidePosY, 0.5f);
            }
        }

        /// <summary>
        /// Hides all action buttons, then activates the match. btnAction must be in
        /// actionButtonList, or Find returns null.
        /// </summary>
        private void SwitchButtonTo(Button btnAction) // switch between spin and stop at main buttons
        {
            actionButtonList.ForEach((Button obj) =>
            {
                obj.gameObject.SetActive(false);
            });

            actionButtonList.Find((Button obj) =>
            {
                return obj == btnAction;
            }).gameObject.SetActive(true);
        }

        private void ResetDisplay()
        {
            // Clears the payout text to 0 and restores the spin button after a spin.
            txtPayout.GetComponent<Text>().text = "0";

            SwitchButtonTo(btnSpin);
        }

        /// <summary>
        /// Shared by the input-disabled, big-win and jackpot events. true blocks the whole control
        /// container through its CanvasGroup.
        /// </summary>
        private void PreventInteraction(bool isInputDisabled)
        {
            targetControlContainer.GetComponent<CanvasGroup>().interactable = !isInputDisabled;
        }

        /// <summary>
        /// The three checks are independent. Any switch to BASE restores the base panel. BASE to
        /// FREE resets the free-spin payout total and shows the free-spin group. BASE to JACKPOT
        /// hides the panel. Other transitions, such as FREE to JACKPOT, leave the panel as it is.
        /// </summary>
        private void HandleGameModeChanged(GameMode from, GameMode to)
        {
            // switch back to base spin when jackpot is gone / free spin ended.
            if (to == GameMode.BASE)
            {
                ShowMode(Mode.BaseSpin);
            }

            // base game -> free spin
            if (from == GameMode.BASE && to == GameMode.FREE)
            {
                // totalFreeSpinPayout is only reset here, so it sums wins from the start of each
                // free-spin round.
                totalFreeSpinPayout = 0;
                txtTotalFreeSpinPayout.text = totalFreeSpinPayout.ToString(POINT_DISPLAY_FORMAT);
                UpdateFreeSpinCount(spinManager.slotdata.FreeSpinRemains);
                ShowMode(Mode.FreeSpin);
            }

            // base game -> jackpot
            if (from == GameMode.BASE && to == GameMode.JACKPOT)
            {
                ShowMode(Mode.Hide);
            }
        }

        /// <summary>
        /// Whole-number format without decimals or group separators, so 1234.6 is shown as "1235".
        /// </summary>
        private const string POINT_DISPLAY_FORMAT = "##0";

        private void HandleQuickSpinToggleState()
        {
            tglQuickMode.isOn = spinManager.IsQuickSpin;
        }

        /// <summary>
        /// Runs on both UpdateDisplay and Ready, and also from UpdateFreeSpinDisplay. Each call
        /// adds data.totalWin to the running free-spin total, whatever the mode.
        /// </summary>
        private void UpdateDisplay(ValbeTia.SlotMachine.Model.SlotData data)
        {
            txtTotalBet.GetComponent<Text>().text = data.totalBet.ToString(POINT_DISPLAY_FORMAT);
            totalFreeSpinPayout += data.totalWin;
            txtTotalFreeSpinPayout.text = totalFreeSpinPayout.ToString(POINT_DISPLAY_FORMAT);
        }

        private void UpdateFreeSpinCount(int count)
        {
            // Shown as remaining/total, for example 3/10.
            txtFreeSpinCount.text = count + "/" + spinManager.slotdata.freeSpinTotalCount;
        }

        private void UpdateFreeSpinDisplay(ValbeTia.SlotMachine.Model.SlotData data)
        {
            UpdateDisplay(data);
            HandleOnWinningEvent(data);
        }

        long totalFreeSpinPayout;
        int coinTween;
        /// <summary>
        /// Cancels any running payout count, chooses a duration from CoinLoopTime and starts the
        /// coin sound. It then counts the payout text up from 0 to data.totalWin: with totalWin
        /// 200, a modifier of 0.5 shows "100". The coin sound loops on asCoinSfx when that source
        /// exists; otherwise it plays once on the multi source.
        /// </summary>
        private void HandleOnWinningEvent(ValbeTia.SlotMachine.Model.SlotData data)
        {
            Debug.Log("Going to update the winning for this:" + data);


            LeanTween.cancel(txtPayout.gameObject);

            float loopTime = 0;
            loopTime = CoinLoopTime();

            // play coin sound loop
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }
            Debug.LogWarning("totalWin: " + data.totalWin);
            // coinTween keeps the LeanTween id of the running count-up.
            coinTween = LeanTween.value(txtPayout.gameObject, 0, 1, loopTime)
                .setOnUpdate((float modifier) =>
                {
                    txtPayout.GetComponent<Text>().text = (modifier * (double)data.totalWin).ToString(POINT_DISPLAY_FORMAT);
                })
                .setOnComplete(() =>
                {
                    if (audioManager != null)
                    {
                        if (audioManager.asCoinSfx != null)
                        {
                            // The first completion after a looping start only clears the flag. The
                            // sound is stopped on a later completion.
                            if (counterForCoinCollectedSfx)
                            {
                                counterForCoinCollectedSfx = false;
                                return;
                            }
                            else
                            {
                                audioManager.StopCoinSourceSfx();
                            }
                        }
                        else
                        {
                            audioManager.StopMultiSourceSfx();
                        }
                    }
                }).id;
        }

        /// <summary>
        /// Stores the specification that AdjustTotalBet reads and syncs the quick-spin toggle with
        /// SpinManager.
        /// </summary>
        private void SetupGameInfo( ValbeTia.SlotMachine.Model.SlotData.Specification specData)
        {
            Debug.Log("specdata" + specData.totalLines);

            mSpecData = specData;
            tglQuickMode.isOn = spinManager.IsQuickSpin;
        }
        /// <summary>
        /// Returns the count-up duration in seconds. It is 2 whenever the machine is in free-spin
        /// or cascade mode, has free spins recorded or can auto spin. Otherwise it is banded by
        /// SpinManager's totalWin, not the event's data: 300 gives 1, 5000 gives 4, 60000 gives 10,
        /// and above 100000 gives 15.
        /// </summary>
        public float CoinLoopTime()
        {
            if (spinManager.currentMode == GameMode.FREE || spinManager.currentMode == GameMode.BONUS_CASCADE || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable())
            {
                return 2;
            }

            if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100)
            {
                return 0.5f;
            }
            else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500)
            {
                return 1f;
            }
            else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000)
            {
                return 2f;
            }
            else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000)
            {
                return 4f;
            }
            else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000)
            {
                return 7f;
            }
            else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000)
            {
                return 10f;
            }
            else
            {
                return 15f;
            }
        }


        #endregion

    }
}
