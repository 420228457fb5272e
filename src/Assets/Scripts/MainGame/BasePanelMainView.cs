/*
 * Drives a slot machine's bottom control panel: it builds the auto-spin and bet-value menus, wires
 * each button to spin, stop, bet and speed actions, and keeps their enabled state in step with the
 * spin cycle. A spin starts in StartSpin, which checks coins, fires the spin event, locks the
 * buttons and asks the controller for spin data. The buttons are unlocked again when the reel-stop
 * event reaches ReelCompleteStop. Update runs a shared countdown, currentTime, that starts the
 * next spin on its own during autoplay or free spins once the spin button is usable again. The
 * controller is told about free-spin mode through EnableFreeSpinMode and ExitFreeSpinMode, which
 * swap the normal and free-spin panels and switch which branch of Update runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fenrivia.Slot
{
    public class BasePanelMainView : MonoBehaviour
    {
        /// <summary>
        /// Found in Start with FindObjectOfType, so it is null until Start has run; the button
        /// lambdas added in OnEnable only read it when clicked.
        /// </summary>
        [Header("Controller")]
        protected BaseController controller;
        [Header("DifferentPanel")]
        [SerializeField] GameObject normalPanel;
        [SerializeField] GameObject freespinPanel;
        [Header("Normal Button")]
        [SerializeField] GameObject spinBtn;
        [SerializeField] GameObject stopBtn;
        [SerializeField] GameObject maxBetBtn;
        [SerializeField] GameObject fastSpinBtn;
        [SerializeField] GameObject lineBtn;
        [SerializeField] GameObject autoSpinBtn;
        [SerializeField] GameObject betValueBtn;
        [SerializeField] GameObject betValueParent;
        [SerializeField] GameObject autoSpinComponentParent;
        /// <summary>
        /// A single prefab used for both menus: every auto-spin choice and every bet-value choice
        /// is an instance of it, holding a TextMeshProUGUI label and a Button.
        /// </summary>
        [SerializeField] GameObject autoSpinComponentPrefab;
        [SerializeField] GameObject autoSpinStopBtn;
        [SerializeField] GameObject lineBtnIncrease;
        [SerializeField] GameObject lineBtnDecrease;
        [SerializeField] GameObject betBtnIncrease;
        [SerializeField] GameObject betBtnDecrease;
        [SerializeField] GameObject[] betValueBtns;
        /// <summary>
        /// Y offset of the first generated menu entry; each later entry adds the matching
        /// ChildYDiff, so a start of 60 and a diff of 40 place entries at 60, 100, 140 and so on.
        /// </summary>
        [SerializeField] float autoSpinChildStart = 60f;
        [SerializeField] float betValueChildStart = 60f;
        [Header("FreeSpin Button")]
        [SerializeField] protected GameObject fs_spinBtn;
        [SerializeField] GameObject fs_stopBtn;
        [Header("Pattern")]
        [SerializeField] bool maxBetWithSpin = false;
        /// <summary>
        /// When set, autoplay does not end after its count reaches zero: Update refills the count
        /// to defaultSpinNum and keeps isAutoSpin on, so another 10 spins follow.
        /// </summary>
        [SerializeField] bool resetDefaultAutoSpin = false;
        /// <summary>
        /// Chooses between animated LeanTween count-ups and direct text updates in
        /// WinPanelUpdateValue and UpdateTotalFreeSpinWin.
        /// </summary>
        [SerializeField] private bool isLoopTotalWin;
        [SerializeField] bool isDisableBtnTxtColorChange = false;
        [Header("UI Display")]
        [SerializeField] GameObject maxBetText;
        [SerializeField] GameObject autoSpinText;
        [SerializeField] GameObject betValueText;
        [SerializeField] GameObject lineText;
        [SerializeField] GameObject totalBetText;
        [SerializeField] GameObject betLineText;
        [SerializeField] GameObject winPanelText;
        [SerializeField] GameObject betDefinitionTxt;
        [SerializeField] GameObject[] fastBtnUI;
        /// <summary>
        /// Auto-spin counts offered in the menu. UpdateAutoSpin compares against the last entry, so
        /// the largest value is expected to come last.
        /// </summary>
        [SerializeField] int[] autoSpinTotal;
        [SerializeField] float autoSpinChildYDiff;
        [SerializeField] int[] betValue;
        [SerializeField] float betValueChildYDiff;
        [Header("FreeSpinComponent")]
        [SerializeField] GameObject spinsLeftObj;
        [SerializeField] GameObject multiplierObj;
        [SerializeField] GameObject freeSpinWinObj;
        bool isAutoSpin;
        public float timerStartAutoSpin = 2f;
        /// <summary>
        /// Seconds elapsed toward timerStartAutoSpin. The value is shared by normal autoplay and
        /// free spins; ResetBtnAfterSpin and the free-spin setters rewind it to set the pause
        /// before the next automatic spin.
        /// </summary>
        float currentTime;
        int autoSpinNum = 10;
        protected int betValueNum = 1;
        int defaultSpinNum = 10;
        /// <summary>
        /// Count given by the extra "@" menu entry; any count above the last autoSpinTotal entry is
        /// shown as "@".
        /// </summary>
        int maxAutoSpinNum = 9999;
        protected bool enterFreeSpin;
        int currentFreeSpin;
        double currentFreeSpinTotalWin;
        int currentBet;
        /// <summary>
        /// Set from outside through SetWinLine; when it is non-zero, ResetBtnAfterSpin gives the
        /// full wait before the next automatic spin.
        /// </summary>
        int winLine;
        [SerializeField] float fastSpeedOn = 0.2f;
        [SerializeField] float fastSpeedOff = 0.4f;
        bool isLoopingWinText;
        /// <summary>
        /// The target of the count-up in progress, shown at once if a zero-time update cuts the
        /// tween short.
        /// </summary>
        double _tempTotal;
        /// <summary>
        /// Toggle state for fast spin: 1 means fast (fastSpeedOn) and 0 means normal
        /// (fastSpeedOff). UpdateFastSpinBtn flips it before applying the new speed.
        /// </summary>
        int fastSpinStatus;
        bool isPauseFreeSpin;
        [Header("Control Spin")]
        public bool isStartPlay = false;

        /// <summary>
        /// Runs after OnEnable, so the button listeners already exist by then. The panels and stop
        /// buttons are put into their idle state before the menus are built and the bet, line and
        /// speed displays are first filled.
        /// </summary>
        protected void Start()
        {
            controller = FindObjectOfType<BaseController>();

            if (normalPanel != null)
            {
                normalPanel.SetActive(true);
            }
            if (freespinPanel != null)
            {
                freespinPanel.SetActive(false);
            }
            if (CheckObjectAvailable(autoSpinStopBtn))
            {
                autoSpinStopBtn.SetActive(false);
            }
            if (CheckObjectAvailable(stopBtn))
            {
                stopBtn.SetActive(false);
            }
            if (CheckObjectAvailable(fs_stopBtn))
            {
                fs_stopBtn.SetActive(false);
            }

            //Auto
            if (autoSpinTotal.Length > 0)
            {
                // Builds one more entry than autoSpinTotal holds. The extra last entry is labelled
                // "@" and starts autoplay with maxAutoSpinNum, so {10, 20, 50} yields four
                // buttons.
                for (int i = 0; i < autoSpinTotal.Length + 1; i++)
                {
                    GameObject prefab = Instantiate(autoSpinComponentPrefab, autoSpinComponentParent.transform);
                    if (i == autoSpinTotal.Length)
                    {
                        prefab.transform.GetComponentInChildren<TextMeshProUGUI>().text = "@";
                        prefab.transform.GetComponentInChildren<Button>().onClick.AddListener(() => AutoSpin(maxAutoSpinNum));
                    }
                    else
                    {
                        // Copying the element into a variable declared inside the loop body gives
                        // each lambda its own value, because the loop counter i is a single
                        // variable shared by every iteration.
                        int j = autoSpinTotal[i];
                        prefab.transform.GetComponentInChildren<TextMeshProUGUI>().text = autoSpinTotal[i].ToString();
                        prefab.transform.GetComponentInChildren<Button>().onClick.AddListener(() => AutoSpin(j));
                    }
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = new Vector3(0, autoSpinChildStart + autoSpinChildYDiff * i, 0);
                }
            }

            //BetValue
            if (betValue.Length > 0)
            {
                for (int i = 0; i < betValue.Length; i++)
                {
                    int j = betValue[i];
                    if (betValueParent != null)
                    {
                        // Bet-value entries reuse the auto-spin prefab and are placed with their
                        // own start and spacing.
                        GameObject prefab = Instantiate(autoSpinComponentPrefab, betValueParent.transform);
                        prefab.transform.GetComponentInChildren<TextMeshProUGUI>().text = betValue[i].ToString();
                        prefab.transform.GetComponentInChildren<Button>().onClick.AddListener(() => BetValue(j));
                        prefab.transform.localScale = Vector3.one;
                        prefab.transform.localPosition = new Vector3(0, betValueChildStart + betValueChildYDiff * i, 0);
                    }
                    // When betValueBtns is not empty it is indexed with the betValue index, so it
                    // needs at least as many entries as betValue.
                    if (betValueBtns.Length > 0)
                    {
                        betValueBtns[i].GetComponentInChildren<Button>().onClick.AddListener(() => BetValue(j));
                    }
                }
            }

            // currentBet starts at 0, so decreasing clamps straight back to 0. This disables the
            // decrease button and fills the total-bet and bet-line texts without changing the bet.
            Bet(false);
            Line(true);
            // Preset to 1 so that the flip in UpdateFastSpinBtn leaves the game at normal speed
            // (status 0, fastSpeedOff) on start.
            fastSpinStatus = 1;
            UpdateFastSpinBtn();
        }

        /// <summary>
        /// Called from a bet-value menu entry. It stores the multiplier, broadcasts it, passes it
        /// to the controller and then calls OpenBetValue, which toggles the menu closed and
        /// recomputes the total bet with the new multiplier.
        /// </summary>
        protected void BetValue(int i)
        {
            betValueNum = i;
            SlotEvent.DoBetValueEvent(i);
            if (betValueText != null)
            {
                betValueText.GetComponent<TextMeshProUGUI>().text = betValueNum.ToString();
            }
            controller.SetBetValue(betValueNum);
            OpenBetValue();
        }

        /// <summary>
        /// Also used as the bet-value button handler. The total shown is bet per line times the
        /// number of lines times the bet value; for example 5 × 20 × 2 = 200, and 1234567 is shown
        /// with group separators such as "1,234,567".
        /// </summary>
        void OpenBetValue()
        {
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.buttonTotalBetClip);
            if (betValueParent != null)
            {
                betValueParent.SetActive(!betValueParent.activeInHierarchy);
            }
            if (totalBetText != null)
            {
                totalBetText.GetComponentInChildren<TextMeshProUGUI>().text =
                    ((controller.BetDefinition()[currentBet] * controller.LineDefinition().Length) * controller.GetBetValue()).ToString("###,###,###,##0");
            }
        }

        /// <summary>
        /// Two exclusive loops share currentTime. Outside free spins, and only when an auto-spin
        /// button is assigned, autoplay waits for the timer and an interactable spin button. In
        /// free spins that are not paused, the remaining free spins are played the same way.
        /// </summary>
        protected void Update()
        {
            if (autoSpinBtn != null && !enterFreeSpin)
            {
                // Clamping at timerStartAutoSpin means the timer stays "ready" until something
                // rewinds it; with the default 2 the wait is at most 2 seconds after a rewind to
                // 0.
                if (currentTime < timerStartAutoSpin)
                {
                    currentTime += Time.deltaTime;
                }
                if (currentTime >= timerStartAutoSpin)
                {
                    currentTime = timerStartAutoSpin;
                    // The spin button counts as interactable only after ResetBtnAfterSpin
                    // re-enables it, so a new spin cannot start while the reels are still running.
                    if (isAutoSpin && spinBtn.GetComponent<Button>().IsInteractable() && autoSpinNum > 0)
                    {
                        StartSpin();
                    }
                    else if (isAutoSpin && spinBtn.GetComponent<Button>().IsInteractable() && autoSpinNum == 0)
                    {
                        // Count exhausted: by default autoplay ends and the controls are unlocked.
                        // The count display is then reset to defaultSpinNum in either case.
                        if (!resetDefaultAutoSpin)
                        {
                            isAutoSpin = false;
                            autoSpinStopBtn.SetActive(false);
                            EnableAllButton();
                        }
                        autoSpinNum = defaultSpinNum;
                        UpdateAutoSpin();
                    }
                }

            }
            else if (enterFreeSpin && !isPauseFreeSpin)
            {
                if (currentTime < timerStartAutoSpin)
                {
                    currentTime += Time.deltaTime;
                }
                // Unlike the normal branch, the interactable check is part of the timer test here,
                // so the timer is clamped only once the spin button is usable.
                if ((currentTime >= timerStartAutoSpin) && spinBtn.GetComponent<Button>().IsInteractable())
                {
                    currentTime = timerStartAutoSpin;
                    // With no free spins left nothing starts; ReelCompleteStop has already asked
                    // the controller to leave free-spin mode.
                    if (currentFreeSpin > 0)
                    {
                        StartSpin();
                    }
                }

            }
        }

        /// <summary>
        /// Subscribes to the reel-stop event and adds the runtime click listeners. OnDisable undoes
        /// each of them, so disabling and re-enabling the object does not stack duplicate handlers.
        /// </summary>
        protected void OnEnable()
        {
            SlotEvent.OnFinishReelStopEvent += ReelCompleteStop;
            if (CheckObjectAvailable(spinBtn))
            {
                spinBtn.GetComponent<Button>().onClick.AddListener(() => StartSpin());
            }
            if (CheckObjectAvailable(stopBtn))
            {
                stopBtn.GetComponent<Button>().onClick.AddListener(() => StopSpin());
            }
            if (CheckObjectAvailable(fs_spinBtn))
            {
                fs_spinBtn.GetComponent<Button>().onClick.AddListener(() => StartSpin());
            }
            if (CheckObjectAvailable(fs_stopBtn))
            {
                fs_stopBtn.GetComponent<Button>().onClick.AddListener(() => StopSpin());
            }
            if (CheckObjectAvailable(maxBetBtn))
            {
                maxBetBtn.GetComponent<Button>().onClick.AddListener(() => MaxBet());
            }
            if (CheckObjectAvailable(autoSpinBtn))
            {
                autoSpinBtn.GetComponent<Button>().onClick.AddListener(() => OpenAutoSpin());
            }
            if (CheckObjectAvailable(autoSpinStopBtn))
            {
                autoSpinStopBtn.GetComponent<Button>().onClick.AddListener(() => StopAutoSpin());
            }
            if (CheckObjectAvailable(betBtnIncrease))
            {
                betBtnIncrease.GetComponent<Button>().onClick.AddListener(() => Bet(true));
            }
            if (CheckObjectAvailable(betBtnDecrease))
            {
                betBtnDecrease.GetComponent<Button>().onClick.AddListener(() => Bet(false));
            }
            if (CheckObjectAvailable(fastSpinBtn))
            {
                fastSpinBtn.GetComponent<Button>().onClick.AddListener(() => UpdateFastSpinBtn());
            }
            if (CheckObjectAvailable(betValueBtn))
            {
                betValueBtn.GetComponent<Button>().onClick.AddListener(() => OpenBetValue());
            }
        }

        /// <summary>
        /// RemoveAllListeners drops every runtime listener on these buttons, including any added by
        /// other code, not only the ones added in OnEnable.
        /// </summary>
        protected void OnDisable()
        {
            SlotEvent.OnFinishReelStopEvent -= ReelCompleteStop;
            if (CheckObjectAvailable(spinBtn))
            {
                spinBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(stopBtn))
            {
                stopBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(fs_spinBtn))
            {
                fs_spinBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(fs_stopBtn))
            {
                fs_stopBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(maxBetBtn))
            {
                maxBetBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(autoSpinBtn))
            {
                autoSpinBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(autoSpinStopBtn))
            {
                autoSpinStopBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(betBtnIncrease))
            {
                betBtnIncrease.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(betBtnDecrease))
            {
                betBtnDecrease.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(fastSpinBtn))
            {
                fastSpinBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (CheckObjectAvailable(betValueBtn))
            {
                betValueBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }

        public void IsEnableStartPlay(bool _isEnable)
        {
            isStartPlay = _isEnable;
        }

        /// <summary>
        /// Virtual so a game can add behaviour. The base order is: gate, coin check, spin event,
        /// counter bookkeeping, sound, button lock, then the data request to the controller.
        /// </summary>
        protected virtual void StartSpin()
        {
            if (!isStartPlay)
            {
                return;
            }

            // Free spins cost nothing, so the coin check only runs in normal play. If coins run
            // short, autoplay is cancelled so Update stops retrying.
            if (!enterFreeSpin)
            {
                if (!controller.checkIsEnoughCoin((controller.BetDefinition()[currentBet] * controller.LineDefinition().Length) * controller.GetBetValue()))
                {
                    StopAutoSpin();
                    return;
                }
            }
            SlotEvent.DoSpinEvent();
            if (autoSpinBtn != null && !enterFreeSpin)
            {
                // A spin started by hand during autoplay also uses one count. Setting currentTime
                // to the full value does not start a spin at once, because the spin button stays
                // locked until the reels stop.
                if (isAutoSpin && autoSpinNum > 0)
                {
                    autoSpinNum--;
                    currentTime = timerStartAutoSpin;
                    UpdateAutoSpin();
                }
                if (autoSpinComponentParent != null)
                {
                    autoSpinComponentParent.SetActive(false);
                }
            }
            else if (enterFreeSpin)
            {
                // No lower bound is checked here; Update only calls this while currentFreeSpin is
                // above 0.
                currentFreeSpin--;
                currentTime = timerStartAutoSpin;
                if (spinsLeftObj != null)
                {
                    spinsLeftObj.GetComponentInChildren<TextMeshProUGUI>().text = currentFreeSpin.ToString();
                }
            }
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.buttonClickClip);

            // Locks every control, including the spin buttons, until ReelCompleteStop calls
            // ResetBtnAfterSpin.
            EnableAllButton(false);
            controller.RequestSpinData();
        }

        /// <summary>
        /// If the last auto spin is being stopped early, autoplay is switched off first, so the
        /// zero-count branch in Update does not run on a stopped session.
        /// </summary>
        protected virtual void StopSpin()
        {
            if (autoSpinNum == 0 && isAutoSpin)
            {
                StopAutoSpin();
            }
            SlotEvent.DoStopEvent();
            stopBtn.SetActive(false);
            if (CheckObjectAvailable(fs_stopBtn))
            {
                fs_stopBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Jumps to the last bet index and reuses Bet(true). Its increment clamps back to the same
        /// index, and it refreshes the texts, disables the increase button and informs the
        /// controller.
        /// </summary>
        protected void MaxBet()
        {
            currentBet = controller.BetDefinition().Length - 1;
            Bet(true);
            if (maxBetWithSpin)
            {
                StartSpin();
            }
        }

        /// <summary>
        /// The controller owns the line count; this only writes the value it returns after the
        /// change.
        /// </summary>
        protected void Line(bool isIncrease)
        {
            if (lineText != null && controller != null)
            {
                lineText.GetComponent<TextMeshProUGUI>().text = controller.UpdateLine(isIncrease).ToString();
            }
        }

        /// <summary>
        /// Keeps currentBet within 0 to BetDefinition().Length - 1 and turns off the button that
        /// would move past either end. With a single bet level, both buttons end up disabled.
        /// </summary>
        protected void Bet(bool isIncrease)
        {
            if (isIncrease)
            {
                currentBet++;
                if (currentBet > controller.BetDefinition().Length - 1)
                {
                    currentBet = controller.BetDefinition().Length - 1;
                }
            }
            else
            {
                currentBet--;
                if (currentBet < 0)
                {
                    currentBet = 0;
                }
            }
            if (currentBet == 0)
            {
                if (betBtnDecrease != null)
                {
                    betBtnDecrease.GetComponentInChildren<Button>().interactable = false;
                }
            }
            else
            {
                if (betBtnDecrease != null)
                {
                    betBtnDecrease.GetComponentInChildren<Button>().interactable = true;
                }
            }
            if (currentBet == controller.BetDefinition().Length - 1)
            {
                if (betBtnIncrease != null)
                {
                    betBtnIncrease.GetComponentInChildren<Button>().interactable = false;
                }
            }
            else
            {
                if (betBtnIncrease != null)
                {
                    betBtnIncrease.GetComponentInChildren<Button>().interactable = true;
                }
            }


            if (totalBetText != null)
            {
                totalBetText.GetComponentInChildren<TextMeshProUGUI>().text =
                    ((controller.BetDefinition()[currentBet] * controller.LineDefinition().Length) * controller.GetBetValue()).ToString("###,###,###,##0");
            }
            if (betLineText != null)
            {
                betLineText.GetComponentInChildren<TextMeshProUGUI>().text =
                    controller.BetDefinition()[currentBet].ToString();
            }
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.buttonTotalBetClip);
            controller.UpdateBetLine(currentBet);
        }

        /// <summary>
        /// Sets the index as given, with no clamping, no sound and no controller.UpdateBetLine
        /// call, and only the total-bet text is refreshed. Callers pass an index that is valid for
        /// BetDefinition.
        /// </summary>
        public void SetBet(int i)
        {
            currentBet = i;
            if (currentBet == 0)
            {
                if (betBtnDecrease != null)
                {
                    betBtnDecrease.GetComponentInChildren<Button>().interactable = false;
                }
            }
            else
            {
                if (betBtnDecrease != null)
                {
                    betBtnDecrease.GetComponentInChildren<Button>().interactable = true;
                }
            }
            if (currentBet == controller.BetDefinition().Length - 1)
            {
                if (betBtnIncrease != null)
                {
                    betBtnIncrease.GetComponentInChildren<Button>().interactable = false;
                }
            }
            else
            {
                if (betBtnIncrease != null)
                {
                    betBtnIncrease.GetComponentInChildren<Button>().interactable = true;
                }
            }


            if (totalBetText != null)
            {
                totalBetText.GetComponentInChildren<TextMeshProUGUI>().text =
                    ((controller.BetDefinition()[currentBet] * controller.LineDefinition().Length) * controller.GetBetValue()).ToString("###,###,###,##0");
            }
        }

        /// <summary>
        /// Starts autoplay with the chosen count. Filling the timer lets the next Update start a
        /// spin as soon as the spin button is interactable.
        /// </summary>
        protected void AutoSpin(int number)
        {
            if (number == maxAutoSpinNum)
            {
                autoSpinNum = maxAutoSpinNum;
            }
            else
            {
                autoSpinNum = number;
            }
            isAutoSpin = true;
            currentTime = timerStartAutoSpin;
            autoSpinStopBtn.SetActive(true);
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.autoSpinBtnStartClip);
        }

        /// <summary>
        /// Toggles the auto-spin menu. StartSpin hides it again when a spin begins.
        /// </summary>
        protected void OpenAutoSpin()
        {
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.buttonTotalBetClip);
            autoSpinComponentParent.SetActive(!autoSpinComponentParent.activeInHierarchy);
        }

        /// <summary>
        /// Only turns the autoplay flag and its stop button off; buttons that are locked stay
        /// locked until the reels stop.
        /// </summary>
        protected void StopAutoSpin()
        {
            isAutoSpin = false;
            autoSpinStopBtn.SetActive(false);
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.autoSpinBtnStopClip);
        }

        /// <summary>
        /// Needs a non-empty autoSpinTotal. A count above its last entry, such as 9999 against {10,
        /// 20, 50}, is shown as "@", and any other count is shown as its number.
        /// </summary>
        protected void UpdateAutoSpin()
        {
            if (autoSpinNum > autoSpinTotal[autoSpinTotal.Length - 1])
            {
                autoSpinText.GetComponent<TextMeshProUGUI>().text = "@";
            }
            else
            {
                autoSpinText.GetComponent<TextMeshProUGUI>().text = autoSpinNum.ToString();
            }
        }

        /// <summary>
        /// Setting enterFreeSpin first moves Update to its free-spin branch. The spin buttons are
        /// re-enabled so that branch can fire, and the win display is redrawn at once from the
        /// stored free-spin total.
        /// </summary>
        public void EnableFreeSpinMode()
        {
            enterFreeSpin = true;
            if (CheckObjectAvailable(spinBtn))
            {
                spinBtn.GetComponent<Button>().interactable = true;
                EnableAllButtonChild(true, spinBtn);
            }
            if (CheckObjectAvailable(fs_spinBtn))
            {
                fs_spinBtn.GetComponent<Button>().interactable = true;
                EnableAllButtonChild(true, fs_spinBtn);
            }
            UpdateTotalFreeSpinWin(currentFreeSpinTotalWin, 0);

            if (normalPanel != null)
            {
                normalPanel.SetActive(false);
            }
            if (freespinPanel != null)
            {
                freespinPanel.SetActive(true);
            }
        }

        /// <summary>
        /// Starts a free-spin round: it also clears the visible free-spin win, and rewinding the
        /// timer gives a full wait before the first automatic free spin.
        /// </summary>
        public void SetFreeSpinNumber(int num)
        {
            currentFreeSpin = num;
            if (freeSpinWinObj != null)
            {
                freeSpinWinObj.GetComponentInChildren<TextMeshProUGUI>().text = "0";
            }
            if (spinsLeftObj != null)
            {
                spinsLeftObj.GetComponentInChildren<TextMeshProUGUI>().text = currentFreeSpin.ToString();
            }
            currentTime = 0;
        }

        /// <summary>
        /// Like SetFreeSpinNumber but keeps the win text, for changing the count in the middle of a
        /// round, such as during a retrigger.
        /// </summary>
        public void UpdateFreeSpinNumber(int num)
        {
            currentFreeSpin = num;
            if (spinsLeftObj != null)
            {
                spinsLeftObj.GetComponentInChildren<TextMeshProUGUI>().text = currentFreeSpin.ToString();
            }
            currentTime = 0;
        }

        public void SetMultiplierNumber(int num)
        {
            if (multiplierObj != null)
            {
                multiplierObj.GetComponentInChildren<TextMeshProUGUI>().text = "x" + num.ToString();
            }
        }

        /// <summary>
        /// The flag is cleared before ResetBtnAfterSpin runs so it takes the normal-play path and
        /// sets the button state for normal play.
        /// </summary>
        public void ExitFreeSpinMode()
        {
            enterFreeSpin = false;
            EnableAllButton();
            ResetBtnAfterSpin();

            if (normalPanel != null)
            {
                normalPanel.SetActive(true);
            }
            if (freespinPanel != null)
            {
                freespinPanel.SetActive(false);
            }
        }

        public void ExitBonusMode()
        {
            EnableAllButton();
            ResetBtnAfterSpin();
        }

        /// <summary>
        /// While paused, Update does not play free spins and ReelCompleteStop ignores reel stops.
        /// </summary>
        public void IsPauseFreeSpin(bool isPause = true)
        {
            isPauseFreeSpin = isPause;
        }

        public void EnableStopBtn()
        {
            stopBtn.SetActive(true);
            if (CheckObjectAvailable(fs_stopBtn))
            {
                fs_stopBtn.SetActive(true);
            }
        }

        /// <summary>
        /// Passing false locks the controls for a spin. The bet increase and decrease buttons are
        /// skipped at their range ends, so enabling never re-enables a button that Bet turned off
        /// at a limit.
        /// </summary>
        public void EnableAllButton(bool state = true)
        {
            if (CheckObjectAvailable(spinBtn))
            {
                spinBtn.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, spinBtn);
            }
            if (CheckObjectAvailable(fs_spinBtn))
            {
                fs_spinBtn.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, fs_spinBtn);
            }
            if (CheckObjectAvailable(maxBetBtn))
            {
                maxBetBtn.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, maxBetBtn);
            }
            if (CheckObjectAvailable(lineBtn))
            {
                lineBtn.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, lineBtn);
            }
            if (CheckObjectAvailable(autoSpinBtn))
            {
                autoSpinBtn.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, autoSpinBtn);
            }
            if (CheckObjectAvailable(lineBtnIncrease))
            {
                lineBtnIncrease.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, lineBtnIncrease);
            }
            if (CheckObjectAvailable(lineBtnDecrease))
            {
                lineBtnDecrease.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, lineBtnDecrease);
            }
            if (CheckObjectAvailable(betBtnIncrease) && currentBet != controller.BetDefinition().Length - 1)
            {
                betBtnIncrease.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, betBtnIncrease);
            }
            if (CheckObjectAvailable(betBtnDecrease) && currentBet != 0)
            {
                betBtnDecrease.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, betBtnDecrease);
            }
            if (CheckObjectAvailable(maxBetBtn))
            {
                maxBetBtn.GetComponent<Button>().interactable = state;
                EnableAllButtonChild(state, maxBetBtn);
            }
        }

        /// <summary>
        /// Tints the first TextMeshProUGUI under each direct child grey when disabled and white
        /// when enabled. The tint is skipped entirely when isDisableBtnTxtColorChange is set.
        /// </summary>
        protected void EnableAllButtonChild(bool state, GameObject obj)
        {
            if (isDisableBtnTxtColorChange)
            {
                return;
            }
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                if (!state)
                {
                    if (obj.transform.GetChild(i).GetComponentInChildren<TextMeshProUGUI>() != null)
                    {
                        obj.transform.GetChild(i).GetComponentInChildren<TextMeshProUGUI>().color = Color.grey;
                    }
                }
                else
                {
                    if (obj.transform.GetChild(i).GetComponentInChildren<TextMeshProUGUI>() != null)
                    {
                        obj.transform.GetChild(i).GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the reels stop. It unlocks everything in plain play, only the spin button
        /// during autoplay, and the spin button during free spins only while spins remain, so a
        /// finished round cannot be spun again.
        /// </summary>
        protected void ResetBtnAfterSpin()
        {
            if (!isAutoSpin && !enterFreeSpin)
            {
                EnableAllButton();
            }
            else if (enterFreeSpin)
            {
                if (CheckObjectAvailable(spinBtn) && currentFreeSpin != 0)
                {
                    spinBtn.GetComponent<Button>().interactable = true;
                    EnableAllButtonChild(true, spinBtn);
                }
            }
            else
            {
                if (CheckObjectAvailable(spinBtn))
                {
                    spinBtn.GetComponent<Button>().interactable = true;
                    EnableAllButtonChild(true, spinBtn);
                }
            }
            if (CheckObjectAvailable(autoSpinBtn) && !enterFreeSpin)
            {
                EnableAllButtonChild(true, autoSpinBtn);
                autoSpinBtn.GetComponent<Button>().interactable = true;
            }
            // Sets the pause before the next automatic spin: a full timerStartAutoSpin after a
            // win, or only the last quarter otherwise; with the default 2 that is 2 s versus 0.5
            // s.
            if (winLine != 0)
            {
                currentTime = 0;
            }
            else
            {
                currentTime = timerStartAutoSpin * 0.75f;
            }
        }

        /// <summary>
        /// Handler for the reel-stop event. Buttons are reset before the controller is told to end
        /// a finished free-spin round, so ExitFreeSpinMode, if the controller calls it, runs last.
        /// </summary>
        public virtual void ReelCompleteStop()
        {
            if (isPauseFreeSpin)
            {
                return;
            }
            stopBtn.SetActive(false);
            if (CheckObjectAvailable(fs_stopBtn))
            {
                fs_stopBtn.SetActive(false);
            }

            ResetBtnAfterSpin();

            if (enterFreeSpin && currentFreeSpin == 0)
            {
                controller.ExitFreeSpin();
            }
        }

        /// <summary>
        /// Hides the stop button and cancels autoplay so no automatic spin starts while a special
        /// event runs.
        /// </summary>
        public void DoingSpecialEvent()
        {
            stopBtn.SetActive(false);
            StopAutoSpin();
        }

        /// <summary>
        /// Returns true only for an assigned object that has a Button on itself, not only on its
        /// children.
        /// </summary>
        bool CheckObjectAvailable(GameObject obj)
        {
            if (obj != null)
            {
                if (obj.GetComponent<Button>())
                {
                    return true;
                }
            }
            return false;
        }

        public void SetWinLine(int num)
        {
            winLine = num;
        }

        /// <summary>
        /// With looping on, a non-zero timer counts the text up from 0 to total. A zero timer
        /// during a running count-up cancels it, shows the earlier target (_tempTotal) and returns
        /// without showing the new total.
        /// </summary>
        public void WinPanelUpdateValue(double total, float timer)
        {
            if (winPanelText != null && isLoopTotalWin)
            {
                if (timer == 0)
                {
                    if (isLoopingWinText)
                    {
                        LeanTween.cancel(winPanelText);
                        isLoopingWinText = false;
                        winPanelText.GetComponentInChildren<TextMeshProUGUI>().text = _tempTotal.ToString("###,###,###,##0");
                        return;
                    }
                    // On a zero timer with no count-up running, execution falls through and also
                    // starts a zero-length tween whose completion writes the same total and clears
                    // the flag.
                    winPanelText.GetComponentInChildren<TextMeshProUGUI>().text = total.ToString("###,###,###,##0");
                }

                isLoopingWinText = true;
                _tempTotal = total;
                LeanTween.value(winPanelText, 0, (float)total, timer).setOnUpdate(
                    (float value) =>
                    {
                        // Tween values are floats and are truncated to whole numbers for display,
                        // so 1234.9 shows as 1,234.
                        int newValue = (int)value;
                        winPanelText.GetComponentInChildren<TextMeshProUGUI>().text = newValue.ToString("###,###,###,##0");
                    }
                    ).setOnComplete(
                    () =>
                    {
                        isLoopingWinText = false;
                        winPanelText.GetComponentInChildren<TextMeshProUGUI>().text = total.ToString("###,###,###,##0");
                    }
                    );
            }
            else if (winPanelText != null && !isLoopTotalWin)
            {
                winPanelText.GetComponentInChildren<TextMeshProUGUI>().text = total.ToString("###,###,###,##0");
            }
        }

        /// <summary>
        /// Cancels any running count-up and animates from the stored total to the new one. The
        /// stored total is set to the target on each update tick, so the next call starts from it.
        /// Unlike the win panel, these texts are written without group separators.
        /// </summary>
        public void UpdateTotalFreeSpinWin(double total, float timer)
        {
            if (freeSpinWinObj != null && isLoopTotalWin)
            {
                LeanTween.cancel(freeSpinWinObj);
                LeanTween.value(freeSpinWinObj, (float)currentFreeSpinTotalWin, (float)total, timer).setOnUpdate(
                    (float value) =>
                    {
                        int newValue = (int)value;
                        currentFreeSpinTotalWin = total;
                        freeSpinWinObj.GetComponentInChildren<TextMeshProUGUI>().text = newValue.ToString();
                    }
                    ).setOnComplete(
                    () =>
                    {
                        freeSpinWinObj.GetComponentInChildren<TextMeshProUGUI>().text = total.ToString();
                    }
                    );
            }
            else if (freeSpinWinObj != null && !isLoopTotalWin)
            {
                currentFreeSpinTotalWin = total;
                freeSpinWinObj.GetComponentInChildren<TextMeshProUGUI>().text = total.ToString();
            }
        }

        /// <summary>
        /// Does nothing when no fast-spin button is assigned, so the controller then never receives
        /// a speed from here. It needs fastBtnUI to hold two entries: index 1 is shown while fast
        /// and index 0 while normal.
        /// </summary>
        public void UpdateFastSpinBtn()
        {
            if (fastSpinBtn == null)
            {
                return;
            }
            if (fastSpinStatus == 0)
            {
                fastSpinStatus = 1;
                fastBtnUI[1].SetActive(true);
                fastBtnUI[0].SetActive(false);
                controller.UpdateFastSpinValue(fastSpeedOn);
            }
            else
            {
                fastSpinStatus = 0;
                fastBtnUI[0].SetActive(true);
                fastBtnUI[1].SetActive(false);
                controller.UpdateFastSpinValue(fastSpeedOff);
            }
            BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.buttonTotalBetClip);
        }
    }
}
