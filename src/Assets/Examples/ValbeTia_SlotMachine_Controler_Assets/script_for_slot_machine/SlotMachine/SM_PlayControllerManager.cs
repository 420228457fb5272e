/*
 * Drives the spin and auto spin buttons and the line, bet, multiply, total bet and win texts of a
 * slot room's play bar. The static calls forward to one instance, found lazily or set in Awake,
 * and do nothing when the scene has none. Awake caches the scene's SpinManager, audio manager,
 * slot machine and control panel and makes sure each button carries a tk2dUIItem; OnEnable then
 * subscribes the clicks and SlotMachineEvent handlers that OnDisable removes. Buttons change state
 * only by swapping which object of a group is active, and the auto spin counts come from the
 * option buttons wired in Start.
 */
using System.Collections;
using UnityEngine;
using KelvinUHandler;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;

// In the global namespace: the rooms call it from ValbeTia.SlotMachine.Controller, ValbeTia.SlotMachine,
// ValbeTia.SlotMachine.Game and from no namespace at all.
/// <summary>
/// The classic play bar of a slot room: spin, stop, max bet and auto spin buttons, the line, bet and win texts.
/// SpinManager drives it through the static calls; each room's play controller changes the look through the hooks.
/// </summary>
public class SM_PlayControllerManager : PanelController, ILanguageManager
{
    /// <summary>
    /// Holds the text objects; Awake finds one if none is set, and without it UpdateDisplay and
    /// DisplayFullWinAmount write nothing.
    /// </summary>
    public SM_ControlPanel controlPanel;

    /// <summary>
    /// Start, unpressed start and stop form one group: _ShowSpinButton, _DisableSpinButton and
    /// _ShowStopButton each leave just one of them active.
    /// </summary>
    public GameObject slotMachineStartButton;
    public GameObject slotMachineUnpressStartButton;
    public GameObject slotMachineStopButton;
    public GameObject slotMachineMaxButton;
    /// <summary>
    /// Auto start, auto stop and unpressed auto form a second group, switched the same way by the
    /// auto spin methods.
    /// </summary>
    public GameObject slotMachineAutoStartButton;
    public GameObject slotMachineAutoStopButton;
    public GameObject slotMachineUnPressAutoButton;
    /// <summary>
    /// Active exactly while the panel is hidden, since ShowPanel sets it to the opposite of shown.
    /// </summary>
    public GameObject blockingObject;

    [Header("Auto Spin")]
    public GameObject autoSpinCount;
    /// <summary>
    /// Paired by index with autoSpinValues; SetupAutoSpinOptions wires only as many as both arrays
    /// have, so with four options the fifth value is never offered.
    /// </summary>
    public GameObject[] autoSpinOptions = new GameObject[0];
    public int[] autoSpinValues = new int[] { 10, 20, 50, 100, SpinManager.AUTOSPIN_COUNT_MAX };
    public float optionButtonHeight = 0.15f;

    [SerializeField] private Multiplier multiplier;

    protected tk2dUIItem startUiButton;
    protected tk2dUIItem stopUiButton;
    protected tk2dUIItem maxBetUiButton;
    protected tk2dUIItem startAutoUiButton;
    protected tk2dUIItem stopAutoUiButton;

    protected SpinManager spinManager;
    protected GameAudioManager audioManager;
    protected SlotMachineCore currentSlotMachine;
    protected float defaultPositionY;
    protected bool isOptionOpened;
    /// <summary>
    /// The chosen auto spin count; when it equals SpinManager.AUTOSPIN_COUNT_MAX,
    /// UpdateAutoSpinCount leaves it there so ChangeLanguage keeps showing the max label.
    /// </summary>
    protected int autoSpinCounter;
    /// <summary>
    /// LeanTween id that CancelCoinTween cancels.
    /// </summary>
    protected int coinTween;

    static SM_PlayControllerManager instance;
    public static SM_PlayControllerManager Instance
    {
        get
        {
            // Unity's null test is also true for a destroyed panel, so a later call looks the
            // scene up again; with none it stays null and the static calls skip.
            if (!instance)
                instance = FindObjectOfType<SM_PlayControllerManager>();
            return instance;
        }
    }

    #region Static calls of the spin flow
    /// <summary>
    /// Each static call goes through Instance and does nothing without a panel in the scene.
    /// </summary>
    public static void Show(bool boolean = true)
    {
        if (Instance != null)
            Instance.ShowPanel(boolean);
    }

    /// <summary>The spin and auto spin buttons come back after the delay, unless an auto spin runs on.</summary>
    public static void ShowSpinButton(float delay = 0f)
    {
        // The coroutine runs on the panel, so it stops if the panel's GameObject is deactivated
        // before the delay ends.
        if (Instance != null)
            Instance.StartCoroutine(Instance.ShowSpinButtonAfter(delay));
    }

    public static void OnlyShowSpinButton()
    {
        if (Instance != null)
            Instance._ShowSpinButton();
    }

    public static void DisableSpinButton()
    {
        if (Instance != null)
            Instance._DisableSpinButton();
    }

    public static void ShowStopButton()
    {
        if (Instance != null)
            Instance._ShowStopButton();
    }

    public static void ShowAutoSpinButton()
    {
        if (Instance != null)
            Instance._ShowAutoSpinButton();
    }

    public static void ShowAutoStopButton()
    {
        if (Instance != null)
            Instance._ShowAutoStopButton();
    }

    public static void DisableAutoSpinButton()
    {
        if (Instance != null)
            Instance._DisableAutoSpinButton();
    }

    public static Multiplier GetMultiplier()
    {
        // Unlike the calls above it reads Instance unchecked, so a panel must exist in the scene.
        return Instance.multiplier;
    }
    #endregion

    #region LifeCycle
    protected override void Awake()
    {
        base.Awake();
        // Replaces whatever the lazy lookup may have cached, so the last panel to wake is the one
        // the static calls use.
        instance = this;
        // Recorded before any ShowPanel call moves the panel, so showing it again restores this
        // height.
        defaultPositionY = transform.localPosition.y;
        spinManager = FindObjectOfType<SpinManager>();
        audioManager = FindObjectOfType<GameAudioManager>();
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        if (controlPanel == null)
            controlPanel = FindObjectOfType<SM_ControlPanel>();
        // Runs before OnEnable, which Unity calls after Awake, so the click subscriptions there
        // find these items.
        startUiButton = UiButton(slotMachineStartButton);
        stopUiButton = UiButton(slotMachineStopButton);
        maxBetUiButton = UiButton(slotMachineMaxButton);
        startAutoUiButton = UiButton(slotMachineAutoStartButton);
        stopAutoUiButton = UiButton(slotMachineAutoStopButton);
    }

    static tk2dUIItem UiButton(GameObject button)
    {
        if (button == null)
            return null;
        tk2dUIItem item = button.GetComponent<tk2dUIItem>();
        // A button without a tk2dUIItem gets one added, so every non-null button can be clicked.
        return item != null ? item : button.AddComponent<tk2dUIItem>();
    }

    protected virtual void Start()
    {
        SetupAutoSpinOptions();
        LanguageManager.Register(this);
    }

    protected virtual void OnEnable()
    {
        // Every subscription here is removed in OnDisable; keeping the two lists equal stops
        // handlers from doubling when the panel is enabled again.
        if (startUiButton != null) startUiButton.OnClick += StartSpinning;
        if (stopUiButton != null) stopUiButton.OnClick += InstantStopNormalSpin;
        if (maxBetUiButton != null) maxBetUiButton.OnClick += MaximumBet;
        if (startAutoUiButton != null) startAutoUiButton.OnClick += ToggleAutoSpinSelection;
        if (stopAutoUiButton != null) stopAutoUiButton.OnClick += StopAutoSpin;
        SlotMachineEvent.UpdateDisplay += UpdateDisplay;
        SlotMachineEvent.AllowInstantStop += _ShowStopButton;
        SlotMachineEvent.OnAutoSpinCountChanged += UpdateAutoSpinCount;
    }

    protected virtual void OnDisable()
    {
        if (startUiButton != null) startUiButton.OnClick -= StartSpinning;
        if (stopUiButton != null) stopUiButton.OnClick -= InstantStopNormalSpin;
        if (maxBetUiButton != null) maxBetUiButton.OnClick -= MaximumBet;
        if (startAutoUiButton != null) startAutoUiButton.OnClick -= ToggleAutoSpinSelection;
        if (stopAutoUiButton != null) stopAutoUiButton.OnClick -= StopAutoSpin;
        SlotMachineEvent.UpdateDisplay -= UpdateDisplay;
        SlotMachineEvent.AllowInstantStop -= _ShowStopButton;
        SlotMachineEvent.OnAutoSpinCountChanged -= UpdateAutoSpinCount;
    }
    #endregion

    #region Spin
    protected virtual void StartSpinning()
    {
        // Clicks during a spin or while results are checked are ignored.
        if (spinManager.inSpinning || spinManager.inChecking)
            return;
        // Closes an open count list before the spin starts.
        CloseAutoSpinOptions();
        StartCoroutine(PressEffect(slotMachineStartButton));
        spinManager.StartSpining();
    }

    protected virtual void InstantStopNormalSpin()
    {
        if (!spinManager.inSpinning)
            return;
        PlayStopButtonSFX();
        // After the instant stop the unpressed start shows, so neither start nor stop can be
        // clicked until the spin button comes back.
        spinManager.PrepareInstantStop(SpinManager.Type.Spin);
        _DisableSpinButton();
    }

    /// <summary>The bet goes to the room's highest line bet, every line and the highest multiply level.</summary>
    public virtual void MaximumBet()
    {
        // Also refused during a respin or while auto spin is still available, so the bet does not
        // change under a running spin.
        if (spinManager.inSpinning || spinManager.inChecking || spinManager.inRespin || spinManager.IsAutoSpinAvailable())
            return;
        StartCoroutine(PressEffect(slotMachineMaxButton));
        if (audioManager != null)
            audioManager.UIButtonSfx(audioManager.clip.maxBetSfx);
        int[] lineBets = currentSlotMachine.LineBetValues();
        int[] multiplyAmount = currentSlotMachine.customOption.multiplyAmount;
        // Takes the last entry of each array: line bets {100, 200, 500}, 25 lines and multiply {1,
        // 2, 5} give 500 × 25 × 5 = 62,500 for UpdateTotalBetIndex.
        spinManager.slotdata.lineBet = lineBets[lineBets.Length - 1];
        spinManager.slotdata.totalLines = currentSlotMachine.TotalLines();
        spinManager.slotdata.betValue = multiplyAmount[multiplyAmount.Length - 1];
        SM_BetManager.Instance.UpdateTotalBetIndex(spinManager.slotdata.lineBet * spinManager.slotdata.totalLines * spinManager.slotdata.betValue);
        spinManager.CalTotalBet();
    }

    public virtual void UpdateDisplay(SlotData data)
    {
        if (controlPanel == null)
            return;
        SetText(controlPanel.textLine, data.totalLines.ToString());
        SetText(controlPanel.textBet, data.lineBet.ToString());
        SetText(controlPanel.textMultiply, data.betValue.ToString());
        // Groups thousands and keeps a single 0: 1234567 shows as 1,234,567, zero as 0.
        SetText(controlPanel.textTotalBet, data.totalBet.ToString("###,###,###,##0"));
    }

    static void SetText(GameObject textObject, string text)
    {
        // Objects without an EasyFontTextMesh are skipped rather than failing.
        if (textObject != null && textObject.GetComponent<EasyFontTextMesh>() != null)
            textObject.GetComponent<EasyFontTextMesh>().Text = text;
    }

    /// <summary>Greys the stop button while a feature starts, so that it is not pressed.</summary>
    public virtual IEnumerator TempPressEffect()
    {
        tk2dSprite sprite = slotMachineStopButton != null ? slotMachineStopButton.GetComponent<tk2dSprite>() : null;
        if (sprite != null)
            sprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
        yield return new WaitForSeconds(5.0f);
        if (sprite != null)
            sprite.color = Color.white;
    }

    protected IEnumerator PressEffect(GameObject button)
    {
        if (button == null)
            yield break;
        // Shrinks the button to 90% for 0.1 s and puts back the scale saved here.
        Vector3 scale = button.transform.localScale;
        button.transform.localScale = scale * 0.9f;
        yield return new WaitForSeconds(0.1f);
        button.transform.localScale = scale;
    }

    protected virtual void PlayStopButtonSFX()
    {
        if (audioManager != null)
            audioManager.UIButtonSfx(audioManager.clip.stopBtnSfx);
    }

    protected virtual void PlayAutoSpinSelectedSFX()
    {
        if (audioManager != null)
            audioManager.UIButtonSfx(audioManager.clip.autoSpinSelectedSfx);
    }
    #endregion

    #region Buttons
    IEnumerator ShowSpinButtonAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Checked after the wait: if auto spin is still available the buttons and input are left
        // as they are.
        if (spinManager != null && spinManager.IsAutoSpinAvailable())
            yield break;
        _ShowSpinButton();
        _ShowAutoSpinButton();
        // Input comes back only together with the buttons, through SlotMachineEvent.
        SlotMachineEvent.DoInputDisabled(false);
    }

    protected virtual void _ShowSpinButton()
    {
        SetActive(slotMachineStartButton, true);
        SetActive(slotMachineStopButton, false);
        SetActive(slotMachineUnpressStartButton, false);
    }

    protected virtual void _DisableSpinButton()
    {
        SetActive(slotMachineStartButton, false);
        SetActive(slotMachineStopButton, false);
        SetActive(slotMachineUnpressStartButton, true);
    }

    protected virtual void _ShowStopButton()
    {
        SetActive(slotMachineStartButton, false);
        SetActive(slotMachineUnpressStartButton, false);
        SetActive(slotMachineStopButton, true);
    }

    protected virtual void _ShowAutoSpinButton()
    {
        SetActive(slotMachineAutoStartButton, true);
        SetActive(slotMachineAutoStopButton, false);
        SetActive(slotMachineUnPressAutoButton, false);
    }

    protected virtual void _ShowAutoStopButton()
    {
        SetActive(slotMachineAutoStartButton, false);
        SetActive(slotMachineUnPressAutoButton, false);
        SetActive(slotMachineAutoStopButton, true);
        // Goes through the static call, so the start group on Instance is greyed too while auto
        // spin runs.
        DisableSpinButton();
    }

    protected virtual void _DisableAutoSpinButton()
    {
        SetActive(slotMachineAutoStartButton, false);
        SetActive(slotMachineAutoStopButton, false);
        SetActive(slotMachineUnPressAutoButton, true);
    }

    /// <summary>Greys out the spin and auto spin buttons while the room plays a feature, or gives them back.</summary>
    public virtual void DoDisablePlayControlPanel(bool isDisabled)
    {
        if (isDisabled)
        {
            _DisableSpinButton();
            _DisableAutoSpinButton();
        }
        else
        {
            _ShowSpinButton();
            _ShowAutoSpinButton();
        }
    }

    static void SetActive(GameObject button, bool active)
    {
        if (button != null)
            button.SetActive(active);
    }

    public override void ShowPanel(bool boolean)
    {
        SetCurrentActivePanelController(this, boolean);
        if (blockingObject != null)
            blockingObject.SetActive(!boolean);
        Vector3 position = transform.localPosition;
        // Hiding moves the panel to local y -3 rather than deactivating it, so its coroutines and
        // event handlers keep running.
        transform.localPosition = new Vector3(position.x, boolean ? defaultPositionY : -3f, position.z);
    }

    public override void SpaceBarTrigger()
    {
        // The space bar only spins while the start button is active in the hierarchy, so a greyed
        // or stop state ignores it.
        if (slotMachineStartButton != null && slotMachineStartButton.activeInHierarchy)
            StartSpinning();
    }
    #endregion

    #region Auto Spin
    public GameObject[] GetAutoSpinOptions()
    {
        return autoSpinOptions;
    }

    protected virtual void SetupAutoSpinOptions()
    {
        for (int i = 0; i < autoSpinOptions.Length && i < autoSpinValues.Length; i++)
        {
            // A copy per iteration: the lambda captures this local, so each option starts its own
            // count rather than the loop's final index.
            int index = i;
            UiButton(autoSpinOptions[i]).OnClick += () => AutoSpinStart(index);
            // Options start hidden; ToggleAutoSpinSelection shows them.
            autoSpinOptions[i].SetActive(false);
        }
        SetCustomUnlimitedAutoSpinLabel();
    }

    protected virtual void SetCustomUnlimitedAutoSpinLabel()
    {
    }

    /// <summary>Opens or closes the list of auto spin counts.</summary>
    protected virtual void ToggleAutoSpinSelection()
    {
        StartCoroutine(PressEffect(slotMachineAutoStartButton));
        // Toggles every option in the array, including any beyond the wired ones.
        isOptionOpened = !isOptionOpened;
        foreach (GameObject option in autoSpinOptions)
            option.SetActive(isOptionOpened);
    }

    protected void CloseAutoSpinOptions()
    {
        // Only acts when open, so it never opens a closed list.
        if (!isOptionOpened)
            return;
        CancelAutoSpinOptionTween();
        ToggleAutoSpinSelection();
    }

    public virtual void CancelAutoSpinOptionTween()
    {
    }

    /// <summary>An auto spin count is chosen: the spins start and run on by themselves.</summary>
    protected void AutoSpinStart(int index)
    {
        if (spinManager.inSpinning || spinManager.inChecking)
            return;
        PlayAutoSpinSelectedSFX();
        CloseAutoSpinOptions();
        // With the default values, index 2 gives 50 spins.
        autoSpinCounter = autoSpinValues[index];
        _ShowAutoStopButton();
        spinManager.StartSpining(autoSpinCounter);
    }

    public virtual void StopAutoSpin()
    {
        spinManager.StopAutoSpin();
        autoSpinCounter = 0;
        _ShowAutoSpinButton();
        // During a spin or check the start group is left as it is.
        if (!spinManager.inSpinning && !spinManager.inChecking)
            _ShowSpinButton();
    }

    void UpdateAutoSpinCount(int count)
    {
        // AUTOSPIN_COUNT_MAX is kept rather than replaced, so the max label stays; any other value
        // takes the event's count.
        if (autoSpinCounter != SpinManager.AUTOSPIN_COUNT_MAX)
            autoSpinCounter = count;
        // At 0 the text keeps its last number.
        if (autoSpinCount != null && autoSpinCount.GetComponent<EasyFontTextMesh>() != null && count > 0)
            autoSpinCount.GetComponent<EasyFontTextMesh>().Text = count.ToString();
    }
    #endregion

    #region Coins
    /// <summary>Shows the coins won in the win text, then the new balance in the top bar.</summary>
    public virtual void UpdateTotalWinTxt(long totalWin)
    {
        DisplayFullWinAmount(totalWin);
        if (SM_TopUIBarManager.Instance != null)
            SM_TopUIBarManager.Instance.TopInfoIntegration(null, long.MinValue);
    }

    public void CancelCoinTweenAnimation(long amount)
    {
        CancelCoinTween(amount);
    }

    protected virtual void CancelCoinTween(long amount)
    {
        // Stops the running count-up and shows the final amount at once.
        LeanTween.cancel(coinTween);
        DisplayFullWinAmount(amount);
        ResetCoinTxtSize();
    }

    public virtual void ResetCoinTxtSize()
    {
    }

    protected virtual void DisplayFullWinAmount(long amount)
    {
        if (controlPanel != null)
            SetText(controlPanel.textTotalWin, amount.ToString("###,###,###,##0"));
    }
    #endregion

    public virtual void ChangeLanguage(LanguageData data)
    {
        // Only the max count has a localized label; numeric counts need no change.
        if (autoSpinCount != null && autoSpinCounter == SpinManager.AUTOSPIN_COUNT_MAX)
            SetText(autoSpinCount, data.autoSpinMax);
    }
}
