/*
 * Drives the slot machine's top bar: the lobby, setting, help, sound and jackpot buttons, the
 * username and balance texts, the total jackpot figure, and a full-screen transparent mask that
 * closes open panels when tapped. Awake finds the slot machine and jackpot managers and ties
 * Resize to screen changes. OnEnable, which Unity runs after Awake, resizes, fills in the username
 * and balance, and hooks the button clicks that OnDisable unhooks. Start sets up the jackpot
 * display, creates the mask and registers for language changes. inSetting and inHelp keep the
 * setting and help panels exclusive, and inBackLobby blocks repeated lobby requests until the
 * buttons are re-enabled.
 */
using UnityEngine;
using System.Collections;
using System;
using Shell.Stucture;
using Integrate;
public class SM_TopUIBarManager : MonoBehaviour, ValbeTia.Utils.ILanguageManager
{
    public GameObject slotMachineLobbyButton;
    public GameObject slotMachineSettingButton;
    public GameObject slotMachineHelpButton;
    public GameObject topJackpotButton;
    public GameObject textTotalBalance;
    public GameObject textUsername;
    public GameObject slotMachineSoundButton;
    public GameObject textTotalJackpot;
    public GameObject jackpotAlertBackground;
    public GameObject textSignJackpot;
    public GameObject jackpotServer;
    public GameObject titleUsername;
    public GameObject titleBalance;
    public GameObject balanceBG;
    public GameObject balanceIcon;
    public GameObject expandBtn;
    public GameObject userIcon;

    private tk2dUIItem lobbyButton;
    private tk2dUIItem settingButton;
    private tk2dUIItem helpButton;
    private tk2dUIItem soundButton;
    private tk2dUIItem jackpotButton;
    public bool inSetting;
    public bool inHelp;
    /// <summary>
    /// Set when the lobby is requested during play. Only SetButtonsAvailability(true) clears it, so
    /// further lobby presses do nothing until then.
    /// </summary>
    bool inBackLobby = false;
    bool scrollDown = false;
    float currentTotalJackpot;
    protected GameObject goTransparentMask;
    /// <summary>
    /// Value the jackpot tween last ran to. Zero means no tween has run yet, which
    /// UpdateTotalJackpot treats as the first update.
    /// </summary>
    float jackpotLastUpdatedValue;

    public const float menuAnimationDuration = 0.25f;
    public const LeanTweenType menuDisplayEaseType = LeanTweenType.easeOutBack;

    ValbeTia.SlotMachine.HelpManager helpManager;
    private static SM_TopUIBarManager instance;
    public static SM_TopUIBarManager Instance  {
        get  {
            // Unity's overloaded bool test also treats a destroyed instance as missing, so the
            // scene is searched again and the result cached.
            if (!instance) {
                instance = FindObjectOfType(typeof(SM_TopUIBarManager)) as SM_TopUIBarManager;
            }
            return instance;
        }
    }

    protected ValbeTia.SlotMachine.SlotMachineCore currentSlotMachine;
    protected SM_TopJackpotUIManager topJackpotUIManager;
    protected ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
    private SM_JackpotUIManager jackpotUIManager;
    private Coroutine canvasGroupCo;
    private DrataVik.StarterPack.IGameHelper gameHelper;

    protected virtual void OnEnable()
    {
        Resize();
        // Awake has already set currentSlotMachine, which TopInfoIntegration reads.
        TopInfoIntegration();
        lobbyButton = slotMachineLobbyButton.GetComponent<tk2dUIItem>();
        settingButton = slotMachineSettingButton.GetComponent<tk2dUIItem>();
        helpButton = slotMachineHelpButton.GetComponent<tk2dUIItem>();
        soundButton = slotMachineSoundButton.GetComponent<tk2dUIItem>();
        jackpotButton = topJackpotButton.GetComponent<tk2dUIItem>();
        // Handlers are added on every enable, and OnDisable removes the same set, so they are
        // never attached twice.
        lobbyButton.OnClick += PressLobbyButton;
        settingButton.OnClick += PressSettingButton;
        helpButton.OnClick += PressHelpButton;
        soundButton.OnClick += PressSoundButton;
        jackpotButton.OnClick += PressTopJackpot;
    }

    protected virtual void OnDisable()
    {
        lobbyButton.OnClick -= PressLobbyButton;
        settingButton.OnClick -= PressSettingButton;
        helpButton.OnClick -= PressHelpButton;
        soundButton.OnClick -= PressSoundButton;
        jackpotButton.OnClick -= PressTopJackpot;
    }

    void Awake()
    {
        topJackpotUIManager = FindObjectOfType<SM_TopJackpotUIManager>();
        jackpotUIManager = FindObjectOfType<SM_JackpotUIManager>();
        currentSlotMachine = FindObjectOfType<ValbeTia.SlotMachine.SlotMachineCore>();
        helpManager = ValbeTia.SlotMachine.HelpManager.GetInstance();
        // Resize runs again whenever the slot machine reports a screen change, not only on enable.
        currentSlotMachine.onScreenChanged += Resize;
    }

    protected virtual void Start()
    {
        CheckTotalJackpot();
        DisplayJackpotDiamondForServer();
        InitializeTransparentMask();
        ValbeTia.Utils.LanguageManager.Register(this);
        audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
        expandBtn.SetActive(false);
    }
    /// <summary>
    /// 展开按钮点击回调
    /// </summary>
    protected void ExpandBtnOnClick()
    {
        // The state is read again after toggling, so DoScreenSwitch receives the new full-screen
        // value.
        AdaptiveGameManager.Instance.SetFullScreen(!AdaptiveGameManager.Instance.GetFullScreen());
        DesktopFullScreen.DoScreenSwitch(AdaptiveGameManager.Instance.GetFullScreen());
    }

    private void DisplayJackpotDiamondForServer()
    {
        // Looks up a sprite named after the jackpot. When the name is not in the collection, -1
        // comes back, the sprite is left unchanged and an error is logged.
        int spriteId = jackpotServer.GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(currentSlotMachine.JackpotName(), -1);
        if (spriteId == -1)
        {
            Debug.LogError("Jackpot Diamond Sprite not available. Kindly Edit the JackpotName() in <SlotMachineCore>Type Class." + " " + currentSlotMachine.JackpotName());
        }
        else
        {
            jackpotServer.GetComponent<tk2dSprite>().SetSprite(spriteId);
        }
    }

    void PressLobbyButton()
    {
        // The mask is shown first; in the busy branch HideAllPopUp hides it again.
        ShowTransparentMask(true);

        if (inBackLobby == false)
        {
            StartCoroutine(PressEffect(slotMachineLobbyButton));
            // Leaving is immediate only while no spin, result check or bonus mode is in progress;
            // in that case sounds stop, the total win is zeroed and all tweens are cancelled
            // first. Otherwise the panels close, HideAllPopUp disables the top buttons, and a
            // back-to-lobby message is shown instead.
            if (currentSlotMachine.spinManager.inSpinning == false 
                && currentSlotMachine.spinManager.inChecking == false 
                && currentSlotMachine.spinManager.enterBonusMode == false) {
                StopSFX();
                currentSlotMachine.spinManager.slotdata.totalWin = 0;
                LeanTween.cancelAll();
                AdaptiveGameManager.Instance.BackToLobby();
            } else {
                ValbeTia.SlotMachine.PopUpManager.GetInstance().LoadingScreen(false);
                HideAllPopUp();
                inBackLobby = true;
                ErrorMessageManager.Instance.ShowBackLobbyMessage(ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleBackLobby);
            }
        }
    }

    void StopSFX() {
        // Prefers the scene's GameAudioManager and falls back to the SM_AudioManager singleton;
        // with neither, nothing is stopped.
        if (audioManager != null) {
            audioManager.StopAudioSourceSFX();
        } else if (SM_AudioManager.Instance != null) {
            SM_AudioManager.Instance.StopSfx();
        }
    }

    void PressSettingButton()
    {
        PlayLobbyMenuSFX();
        // Ignored while results are being checked. scrollDown is set for the rest of this call and
        // cleared before it returns.
        if (!currentSlotMachine.spinManager.inChecking && scrollDown == false)
        {
            scrollDown = true;
            StartCoroutine(PressEffect(slotMachineSettingButton));
            // Opening the setting panel closes help, hides the top jackpot UI and minimizes an
            // open jackpot list; closing it also hides the mask.
            if (!inSetting)
            {
                ShowTransparentMask(true);
                inSetting = true;
                inHelp = false;
                SM_SettingManager.Instance.Show(true);
                helpManager.Show(false);
                if (topJackpotUIManager)
                    topJackpotUIManager.ShowUI(false);
                
                if (jackpotUIManager != null && jackpotUIManager.inJackpotList == true) {
                    jackpotUIManager.MinimizeButtonSelected();
                }
            }
            else
            {
                SM_SettingManager.Instance.Show(false);
                inSetting = false;
                ShowTransparentMask(false);
                if (jackpotUIManager != null && jackpotUIManager.inJackpotList == true) {
                    jackpotUIManager.MinimizeButtonSelected();
                }
            }
            scrollDown = false;
        }
    }

    void PlayLobbyMenuSFX() {
        // Uses the GameAudioManager clip when Start found one, otherwise the lobby menu sound from
        // SoundBox.
        if (audioManager != null) {
            audioManager.UIButtonSfx(audioManager.clip.topUIBtnSfx);
        } else {
            ValbeTia.SlotMachine.Sound.AudioClipExtension.PlaySfx(ValbeTia.SlotMachine.Sound.SoundBox.Instance.lobbySound.menuSound);
        }
    }

    void PressSoundButton()
    {
       
        bool _HasMusic = AdaptiveGameManager.Instance.Sound.HasMusic;
        bool _HasSfx = AdaptiveGameManager.Instance.Sound.HasSfx;

        StartCoroutine(PressEffect(slotMachineSoundButton));
        // If either music or effects is on, volume is turned off and the sprite switches to
        // top_soundBtn01. Only when both are off is volume turned back on, with top_soundBtn02.
        if ((_HasMusic || _HasSfx))
        {

            Debug.Log("is OFFFFFFFF");
            slotMachineSoundButton.GetComponent<tk2dSprite>().SetSprite("top_soundBtn01");
            SM_SettingManager.Instance.VolumeOn(false);
        }
        else
        {
            SM_SettingManager.Instance.VolumeOn(true);
            Debug.Log("is ONNNNNNNN");
            slotMachineSoundButton.GetComponent<tk2dSprite>().SetSprite("top_soundBtn02");
        }
    }

    public void PressHelpButton()
    {
        PlayLobbyMenuSFX();
        // Mirrors PressSettingButton with help and setting swapped: opening help closes the
        // setting panel.
        if (!currentSlotMachine.spinManager.inChecking && scrollDown == false)
        {
            scrollDown = true;
            StartCoroutine(PressEffect(slotMachineHelpButton));
            if (!inHelp)
            {            
                inHelp = true;
                inSetting = false;
                ShowTransparentMask(true);
                helpManager.Show(true);
                SM_SettingManager.Instance.Show(false);
                if (topJackpotUIManager)
                    topJackpotUIManager.ShowUI(false);

                if (jackpotUIManager != null && jackpotUIManager.inJackpotList == true) {
                    jackpotUIManager.MinimizeButtonSelected();
                }
            }
            else
            {       
                helpManager.Show(false);
                inHelp = false;
                ShowTransparentMask(false);
                if (jackpotUIManager != null && jackpotUIManager.inJackpotList == true) {
                    jackpotUIManager.MinimizeButtonSelected();
                }
            }
            scrollDown = false;
        }
    }

    void PressTopJackpot()
    {
        // Unlike setting and help, this press is not blocked while results are being checked.
        if (topJackpotUIManager)
            topJackpotUIManager.TopJackpotPress();

        PlayLobbyMenuSFX();
        // Moves the jackpot alert background to (0, -3.5, 0), the same position HideAllPopUp and
        // ClearAllPopUp set.
        jackpotAlertBackground.transform.localPosition = new Vector3(0, -3.5f, 0);

        inHelp = false;
        inSetting = false;
        ShowTransparentMask(true);
    }

    public virtual void InitializeTransparentMask()
    {
        // The mask is created only once, from the TransparentMask resource, whose root must carry
        // a tk2dUIItem. Pressing it sends ClearAllPopUp to the top bar object, so a tap anywhere
        // on the mask closes every panel.
        if (!goTransparentMask)
        {
            GameObject lobbyBtn = FindObjectOfType<SM_TopUIBarManager>().gameObject;
            goTransparentMask = Instantiate(Resources.Load("TransparentMask")) as GameObject;
            goTransparentMask.GetComponent<tk2dUIItem>().sendMessageTarget = lobbyBtn;
            goTransparentMask.GetComponent<tk2dUIItem>().SendMessageOnDownMethodName = "ClearAllPopUp";
        }
        // The mask always starts hidden, including on repeated calls.
        goTransparentMask.SetActive(false);
    }

    public void HideAllPopUp()
    {
        // Unlike ClearAllPopUp, this also disables the top buttons, which stay off until
        // EnableSettingButtonAndHelpButton is called.
        DisableSettingButtonAndHelpButton();
        ShowTransparentMask(false);
        inHelp = false;
        inSetting = false;
        SM_SettingManager.Instance.Show(false);
        helpManager.Show(false);
        if (topJackpotUIManager)
            topJackpotUIManager.ShowUI(false);
     
        jackpotAlertBackground.transform.localPosition = new Vector3(0, -3.5f, 0);
        if (jackpotUIManager != null && jackpotUIManager.inJackpotList == true) {
            jackpotUIManager.MinimizeButtonSelected();
        }
    }

    public void ClearAllPopUp()
    {
        // Reached through the mask's press message; the top buttons stay enabled.
        ShowTransparentMask(false);
        inHelp = false;
        inSetting = false;
        SM_SettingManager.Instance.Show(false);
        helpManager.Show(false);
        if (topJackpotUIManager)
            topJackpotUIManager.ShowUI(false);

        jackpotAlertBackground.transform.localPosition = new Vector3(0, -3.5f, 0);
        if (jackpotUIManager != null && jackpotUIManager.inJackpotList == true) {
            jackpotUIManager.MinimizeButtonSelected();
        }
    }

    public void ShowTransparentMask(bool isShow)
    {
        if(goTransparentMask != null) {
            goTransparentMask.SetActive(isShow);
        }

        // Stops any pending delayed call before starting a new one, so only the latest toggle's
        // delay is pending: no delay when showing, 0.2 seconds when hiding.
        if(canvasGroupCo != null) {
            StopCoroutine(canvasGroupCo);
        }

        canvasGroupCo = ValbeTia.Utils.CommonFunction.DelayCall(this, isShow ? 0f : 0.2f, () => {
        });
    }

    public static void EnableSettingButtonAndHelpButton() {
        // Static entry point for other code; it does nothing when no top bar exists in the scene.
        if (Instance != null) { 
            Instance.SetButtonsAvailability(true);
        }
    }

    protected virtual void SetButtonsAvailability(bool isEnabled) {
        // Enabling also clears inBackLobby so the lobby button works again. Both paths set the
        // jackpot manager's maximize button to match.
        if (isEnabled)
        {
            settingButton.enabled = isEnabled;
            helpButton.enabled = isEnabled;
            jackpotButton.enabled = isEnabled;
            lobbyButton.enabled = isEnabled;
            inBackLobby = false;
            if (jackpotUIManager != null) {
                jackpotUIManager.enableMaximizeButton();
            }
        }
        else
        {
            settingButton.enabled = false;
            helpButton.enabled = false;
            jackpotButton.enabled = false;
            lobbyButton.enabled = false;
            if (jackpotUIManager != null) {
                jackpotUIManager.disableMaximizeButton();
            }
        }
    }

    public void DisableSettingButtonAndHelpButton() {
        SetButtonsAvailability(false);
    }

    IEnumerator PressEffect(GameObject PressObject)
    {
        // Dims the sprite to half grey for 0.1 seconds as press feedback, then restores white; the
        // object needs a tk2dSprite.
        PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        yield return new WaitForSeconds(0.1f);
        PressObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1);
    }

    public virtual void TopInfoIntegration(string username = null, long totalCoins = -9223372036854775807L)
    {
        // A null username and the long.MinValue + 1 default both mark an omitted argument, and
        // each is then read from the login data. The balance text is left alone during free-spin
        // mode.
        if(username==null) 
            username = AdaptiveGameManager.Instance.loginData.playerName;

        if (totalCoins == -9223372036854775807L)
            totalCoins = (long)AdaptiveGameManager.Instance.loginData.coinBalance;

        textUsername.GetComponent<EasyFontTextMesh>().Text = username;
        if (!currentSlotMachine.spinManager.enterFreeSpinMode)
            UpdateUserBalance(totalCoins);
    }
    public virtual void UpdateUserBalance(long totalCoins = -9223372036854775807L){
        if (totalCoins == -9223372036854775807L)
            totalCoins = (long)AdaptiveGameManager.Instance.loginData.coinBalance;
        // The balance is written without digit grouping, so 1234567 shows as "1234567".
        textTotalBalance.GetComponent<EasyFontTextMesh>().Text = totalCoins.ToString();
    }

    protected virtual void Resize()
    {
        // Aspect ratios of 1.7 and wider, such as 16:9 at about 1.78, leave the transform as it
        // is, while narrower screens shrink the bar. For 16:10 (1.6) the scale is 0.9 and the bar
        // moves to (0, 1.01, -3); for 4:3 (about 1.33) it is 0.75 at (0, 1.025, -3).
        float aspect = Camera.main.aspect;

        if (aspect < 1.7)
        { 
            if (aspect >= 1.67) {
                gameObject.transform.localScale = new Vector3(0.93f, 0.93f, 1f);
            }
            else if (aspect >= 1.59) {
                gameObject.transform.localScale   = new Vector3(0.9f, 0.9f, 1f);
                gameObject.transform.position     = new Vector3(0f, 1.01f, -3f);
            }
            else if (aspect >= 1.5) {
                gameObject.transform.localScale   = new Vector3(0.85f, 0.85f, 1f);
            }
            else {
                gameObject.transform.localScale   = new Vector3(0.75f, 0.75f, 1);   
                gameObject.transform.position     = new Vector3(0f, 1.025f, -3f);
            }
        }
    }
    /// <summary>
    /// Called by the language manager after Start registers this object; unassigned title objects
    /// are skipped.
    /// </summary>
    public void ChangeLanguage(ValbeTia.Utils.LanguageData manager)
    {
        if (titleUsername != null)
        {
            titleUsername.GetComponent<EasyFontTextMesh>().Text = manager.titleUsername;
        }
        if (titleBalance != null)
        {
            titleBalance.GetComponent<EasyFontTextMesh>().Text = manager.titleBalance;
        }
    }

    protected void CheckTotalJackpot()
    {
        // Without a jackpot manager, the jackpot button and server diamond are hidden. Otherwise
        // their visibility follows whether the total jackpot is non-zero.
        if (SM_JackpotUIManager.Instance == null)
        {
            topJackpotButton.SetActive(false);
            jackpotServer.SetActive(false);
        }
        else
        {
            DisableTopJackpotInfo();
            float tempTJ = SM_JackpotUIManager.Instance.TotalJackpot;
            currentTotalJackpot = tempTJ;
            textTotalJackpot.GetComponent<EasyFontTextMesh>().Text = currentTotalJackpot.ToString("###,###,###,##0");
        }
    }

    protected void DisableTopJackpotInfo()
    {
        // Requires SM_JackpotUIManager.Instance to exist; a total of zero hides both objects.
        if (SM_JackpotUIManager.Instance.TotalJackpot != 0)
        {
            topJackpotButton.SetActive(true);
            jackpotServer.SetActive(true);
        }
        else
        {
            topJackpotButton.SetActive(false);
            jackpotServer.SetActive(false);
        }
    }

    public virtual void UpdateTotalJackpot(float jackpotUpdateInterval = 10f)
    {
        long tempTJ = SM_JackpotUIManager.Instance.TotalJackpot;
        float newTotalJackpot = tempTJ;
        // Cancelling the running tween on this text first keeps an older tween from writing stale
        // values over the new one.
        LeanTween.cancel(textTotalJackpot);
        DisableTopJackpotInfo();
        textTotalJackpot.GetComponent<EasyFontTextMesh>().Text = newTotalJackpot.ToString("###,###,###,##0");

        float t = 18f;
        float val = tempTJ;
        // The first update uses a short tween of at most two seconds: with the default interval of
        // 10 it lasts min(2, 5) = 2 seconds, and with an interval of 3 it lasts 1.5. Later updates
        // run for 18 seconds from the previous value.
        if (jackpotLastUpdatedValue == 0)
        {
            t = Mathf.Min(2, jackpotUpdateInterval * 0.5f);
        }
        LeanTween.value(textTotalJackpot, UpdateJackpotValue, jackpotLastUpdatedValue, val, t);
        // Stored so the next call tweens from this value.
        jackpotLastUpdatedValue = val;
    }

    private void UpdateJackpotValue(float n)
    {
        // Truncates the tweened float to whole coins before formatting, so 1234.9 shows as
        // "1,234".
        long jackpotValue = (long)n;
        textTotalJackpot.GetComponent<EasyFontTextMesh>().Text = jackpotValue.ToString("###,###,###,##0");
    }
}
