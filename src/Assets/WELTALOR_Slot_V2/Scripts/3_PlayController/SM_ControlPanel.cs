/*
 * Fills the control panel's text meshes with bet and win figures, and its titles with localized
 * strings. At Start, ResetDisplay seeds the figures from SpinManager's slot data. After that,
 * UpdateDisplay repaints them whenever SlotMachineEvent raises UpdateDisplay or Ready, and also
 * pushes the username and coin total to the top bar. ChangeLanguage, reached through the
 * LanguageManager registration, rewrites the titles and the auto-spin labels owned by
 * SM_PlayControllerManager.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

/// <summary>
/// Attach to {game}_control_panel
/// </summary>
public class SM_ControlPanel : MonoBehaviour, ILanguageManager {

    /// <summary>
    ///  The logic methods
    /// </summary>
    #region For Base logic

    public GameObject textLine;

    public GameObject textBet;
    public GameObject textMultiply;
    public GameObject textTotalWin;
    public GameObject textTotalBet;

    public GameObject titleBetValue;
    public GameObject titleLine;
    public GameObject titleLineBet;
    public GameObject titleTotalBet;
    public GameObject titleWin;
    public GameObject titleMaxBet;
    public GameObject[] titleAutoSpin;
    public GameObject titleStopAuto;
    public GameObject[] titleSpin;
    public GameObject titleStop;

    // Content
    GameObject[] autoSpinOptions;
    SpinManager spinManager;

    public bool isTranslateUnlimited = true;

    private static SM_ControlPanel instance;
    /// <summary>
    /// Found lazily on first access and then cached.
    /// </summary>
    public static SM_ControlPanel Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType(typeof(SM_ControlPanel)) as SM_ControlPanel;
            }
            return instance;
        }
    }

    void Start() {
        // setup the language
        LanguageManager.Register(this);

        // Must come before ResetDisplay, which reads spinManager.slotdata.
        spinManager = FindObjectOfType<SpinManager>();
        ResetDisplay();
    }
    #endregion Base logic

    #region  Listeners

    void OnEnable() {
        SlotMachineEvent.UpdateDisplay += UpdateDisplay;
        SlotMachineEvent.Ready += UpdateDisplay;
    }

    void OnDisable() {
        SlotMachineEvent.UpdateDisplay -= UpdateDisplay;
        SlotMachineEvent.Ready -= UpdateDisplay;
    }
    #endregion

    /// <summary>
    /// Uses the event's totals as given, including totalBet, whereas ResetDisplay derives the total
    /// bet itself.
    /// </summary>
    public void UpdateDisplay(SlotData data) {
        // data should be the line here (as in the demo, it ussing the static value)
        int lines = data.totalLines;
        int linesBet = data.lineBet;
        int multiply = data.betValue;
        int totalBet = data.totalBet;
        // Held as a long and formatted with thousands grouping, so a win such as 1234567 shows as
        // 1,234,567.
        long totalWin = data.totalWin;
        textLine.GetComponent<EasyFontTextMesh>().Text = lines.ToString();
        textBet.GetComponent<EasyFontTextMesh>().Text = linesBet.ToString();
        textMultiply.GetComponent<EasyFontTextMesh>().Text = multiply.ToString();
        textTotalWin.GetComponent<EasyFontTextMesh>().Text = totalWin.ToString("###,###,###,##0");
        textTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");

        SM_TopUIBarManager.Instance.TopInfoIntegration(data.username, data.totalCoins);
    }

    public void ResetDisplay() {
        int lines = spinManager.slotdata.totalLines;
        int linesBet = spinManager.slotdata.lineBet;
        int multiply = spinManager.slotdata.betValue;
        // Computed here rather than read from slot data; for example, 20 lines × line bet 5 × bet
        // value 2 gives 200.
        int totalBet = linesBet * lines * multiply;

        textLine.GetComponent<EasyFontTextMesh>().Text = lines.ToString();
        textBet.GetComponent<EasyFontTextMesh>().Text = linesBet.ToString();
        textMultiply.GetComponent<EasyFontTextMesh>().Text = multiply.ToString();
        // A reset shows zero win regardless of slotdata.totalWin.
        textTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        textTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");
    }

    public void ChangeLanguage(LanguageData manager) {
        // Each single title is optional and skipped when null, but the titleAutoSpin and titleSpin
        // arrays must themselves be assigned, since their Length is read.
        if (titleBetValue != null) {
            titleBetValue.GetComponent<EasyFontTextMesh>().Text = manager.titleBetValue;
        }

        if (titleLine != null) {
            titleLine.GetComponent<EasyFontTextMesh>().Text = manager.titleLine;
        }

        if (titleLineBet != null) {
            titleLineBet.GetComponent<EasyFontTextMesh>().Text = manager.titleLineBet;
        }

        if (titleTotalBet != null) {
            titleTotalBet.GetComponent<EasyFontTextMesh>().Text = manager.titleTotalBet;
        }

        if (titleWin != null) {
            titleWin.GetComponent<EasyFontTextMesh>().Text = manager.titleWin;
        }

        if (titleMaxBet != null) {
            titleMaxBet.GetComponent<EasyFontTextMesh>().Text = manager.titleMaxBet;
        }

        // Every auto-spin label copy gets the same string.
        for (int i = 0; i < titleAutoSpin.Length; i++) {
            if (titleAutoSpin[i] != null) {
                titleAutoSpin[i].GetComponent<EasyFontTextMesh>().Text = manager.titleAutoSpin;
            }
        }

        if (titleStopAuto != null) {
            titleStopAuto.GetComponent<EasyFontTextMesh>().Text = manager.titleStopAuto;
        }

        for (int i = 0; i < titleSpin.Length; i++) {
            if (titleSpin[i] != null) {
                titleSpin[i].GetComponent<EasyFontTextMesh>().Text = manager.titleSpin;
            }
        }

        if (titleStop != null) {
            titleStop.GetComponent<EasyFontTextMesh>().Text = manager.titleStop;
        }
        // [Unlimited] - the text for autospin [unlimited] option
        GameObject[] autoSpin = SM_PlayControllerManager.Instance.GetAutoSpinOptions();
        if (isTranslateUnlimited) {
            // Only the last auto-spin option is relabelled, and only when isTranslateUnlimited is
            // set.
            autoSpin[autoSpin.Length - 1].transform.Find("TitleSpin").GetComponent<EasyFontTextMesh>().Text = manager.autoSpinMax;
        }

        // Current text when playing canbe translated
        SM_PlayControllerManager.Instance.autoSpinCount.GetComponent<EasyFontTextMesh>().Text = manager.autoSpinMax;
    }
}
