/*
 * Runs the lobby's top bar: it shows the player name and balances, opens a drop-down menu, and
 * switches between the currency, statement, setting and about pop-ups and a logout prompt. Each
 * pop-up is shown or hidden by moving it between a shown position and a parked position at (0, 2,
 * -1). The in* flags record which pop-up is open, so a second press on the same button closes it.
 * Opening a pop-up turns off lobby scrolling, blurs the main camera and sets
 * SMGameLobbyManager.Instance.inPopUp. CloseAllPopUp undoes all of that and is the shared exit,
 * including for a click on the transparent mask.
 */
using UnityEngine;
using ValbeTia.Lobby;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityStandardAssets.ImageEffects;

// This is the top bar menu manager.
public class LobbyTopManager : MonoBehaviour, ILanguageManager
{
    public GameObject textPlayerName;
    public GameObject textBalance;
	public GameObject textCurrencyBalance;
	public GameObject topMenuButton;
    public GameObject topMenuContent;
    public GameObject topMenuCurrencyButton;
    public GameObject topMenuStatementButton;
    public GameObject topMenuSettingButton;
    public GameObject topMenuAboutButton;
    public GameObject topMenuQuitGameButton;
    public GameObject popUpCurrency;
    public GameObject popUpStatement;
    public GameObject popUpSetting;
    public GameObject popUpAbout;
    public GameObject scrollView;

	public GameObject titleCurrency;
	public GameObject titleStatement;
	public GameObject titleSetting;
	public GameObject titleAbout;
	public GameObject titleLogout;

    private tk2dUIItem menuButton;
    private tk2dUIItem currencyButton;
    private tk2dUIItem statementButton;
    private tk2dUIItem settingButton;
    private tk2dUIItem aboutButton;
    private tk2dUIItem logoutButton;

    public GameObject btnAnnouncement;
    private tk2dUIItem buttonAnnouncement;
    public GameObject buttonCurrency;

    /// <summary>
    /// Toggle flags for the menu and each pop-up; every opening branch clears the other three
    /// pop-up flags, so at most one of them is set at a time.
    /// </summary>
    private bool inMenu;
    private bool inCurrency;
    private bool inStatement;
    private bool inSetting;
    private bool inAbout;
	public GameObject transparentMask;
	/// <summary>
	/// The mask sits behind open menus and pop-ups; clicking it closes everything and then hides
	/// the mask itself.
	/// </summary>
	void transparentMaskClicked() {
		CloseAllPopUp ();
		transparentMask.SetActive (false);
	}

    private static LobbyTopManager instance;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached. If no LobbyTopManager exists
    /// in the scene it returns null and searches again on the next access.
    /// </summary>
    public static LobbyTopManager Instance
    {
        get
        {
            if (!instance)
            {
                if (!instance)
                {
                    instance = FindObjectOfType<LobbyTopManager>();
                }
            }
            return instance;
        }
    }

    private LobbyStatementManager statementManager;

    UnityStandardAssets.ImageEffects.BlurOptimized mainCameraBlur;
    void Awake()
    {
        statementManager = FindObjectOfType<LobbyStatementManager>();

        // The components are cached here because OnEnable, which Unity calls after Awake,
        // subscribes to them. Every topMenu* object, btnAnnouncement and transparentMask must
        // carry a tk2dUIItem.
        menuButton = topMenuButton.GetComponent<tk2dUIItem>();
        currencyButton = topMenuCurrencyButton.GetComponent<tk2dUIItem>();
        statementButton = topMenuStatementButton.GetComponent<tk2dUIItem>();
        settingButton = topMenuSettingButton.GetComponent<tk2dUIItem>();
        aboutButton = topMenuAboutButton.GetComponent<tk2dUIItem>();
        logoutButton = topMenuQuitGameButton.GetComponent<tk2dUIItem>();
        buttonAnnouncement = btnAnnouncement.GetComponent<tk2dUIItem>();

		transparentMask.GetComponent<tk2dUIItem> ().OnClick += transparentMaskClicked;

		ValidateManager ();
	}

	void OnEnable()
	{
		menuButton.OnClick += TopMenuSelection;
		currencyButton.OnClick += CurrencyGame;
        statementButton.OnClick += StatementGame;
		settingButton.OnClick += SettingGame;
        aboutButton.OnClick += AboutGame;
		logoutButton.OnClick += LogoutGame;
        buttonAnnouncement.OnClick += AnnouncementClicked;
        // The currency button reacts on press (OnDown), not on click, and shares the same toggle
        // as the menu's currency entry.
        buttonCurrency.GetComponent<tk2dUIItem>().OnDown += CurrencyGame;
    }

	void OnDisable()
	{
		menuButton.OnClick -= TopMenuSelection;
		currencyButton.OnClick -= CurrencyGame;
		statementButton.OnClick -= StatementGame;
		settingButton.OnClick -= SettingGame;
		aboutButton.OnClick -= AboutGame;
		logoutButton.OnClick -= LogoutGame;
        buttonAnnouncement.OnClick -= AnnouncementClicked;
        buttonCurrency.GetComponent<tk2dUIItem>().OnDown -= CurrencyGame;
        buttonCurrency.GetComponent<tk2dUIItem>().OnUp -= CloseAllPopUp;
    }

	void Start()
	{
        // The blur component is fetched in Start, so EnableBlur must not run before Start.
        // Camera.main must carry a BlurOptimized component.
        mainCameraBlur = Camera.main.GetComponent<BlurOptimized>();

        SetData(DataManager.Instance.playerName, DataManager.Instance.totalCoins, (float)DataManager.Instance.currencyBalance);



		LanguageManager.Register(this);

		// hide things in custer content
		topMenuContent.SetActive(false);
		transparentMask.SetActive(false);
	}

    void EnableBlur(bool blur)
    {
        mainCameraBlur.enabled = blur;
    }

    void AnnouncementClicked()
    {
        Debug.Log("btnAnnouncementClicked");
        SM_GamePopUpManager.Instance.playGeneralSound();
        CloseAllPopUp();
    }

    public void SetData(string username, double coinBalance, double currencyBalance)
	{
        string currency = DataManager.Instance.currencyName;

		// DataManager keeps "-" in place of a null or empty name; the label is set from the
		// argument directly.
		DataManager.Instance.playerName = string.IsNullOrEmpty(username) ? "-" : username;
		textPlayerName.GetComponent<EasyFontTextMesh> ().Text = username;
		// Coins use group separators and no decimals, so 1234567 becomes "1,234,567" and 0 becomes
		// "0", with the separator taken from the current culture. The currency balance keeps two
		// decimals: 12.5 is shown as the currency name, a space, then "12.50".
		textBalance.GetComponent<EasyFontTextMesh>().Text = coinBalance.ToString("###,###,###,##0");
		textCurrencyBalance.GetComponent<EasyFontTextMesh>().Text = currency + " " + currencyBalance.ToString("###,###,###,##0.00");
	}

	private void TopMenuSelection()
	{
		SM_GamePopUpManager.Instance.playGeneralSound();

        // If the lobby pop-up flag is set, everything is closed first, and that resets inMenu to
        // false through ShowMenu(false), so the next check reopens the menu. With the menu open
        // and no in-game pop-up, the menu is closed instead. With an in-game pop-up open, the menu
        // is only hidden.
        bool condition = SMGameLobbyManager.Instance.inGamePopUp;

		if (SMGameLobbyManager.Instance.inPopUp)
		{
			CloseAllPopUp();
			SMGameLobbyManager.Instance.inPopUp = false;
		}

		if (condition == false && inMenu == false)
		{
			ShowMenu (true);

		}
		else if (condition == false && inMenu == true)
		{
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;

            transparentMask.SetActive (false);
			CloseAllPopUp ();
		}
		else
		{
            CloseAllPopUp();
            topMenuContent.SetActive(false);
            inMenu = false;
		}
	}

    void ShowMenu(bool isShown = true)
    {
        EnableBlur(isShown);

        topMenuContent.SetActive(isShown);
        transparentMask.SetActive(true);
        inMenu = isShown;
    }

    private void CurrencyGame()
	{
        // Closing the menu first also turns the blur off; the opening branch below turns it back
        // on after the pop-up is placed.
        ShowMenu(false);
        SM_GamePopUpManager.Instance.playGeneralSound();

        if (inCurrency == false)
		{
			inCurrency = true;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = false;
             ShowCurrencyRatePopup(true);
			// The other pop-ups go back to the parked position so that only the currency pop-up is
			// in view.
			popUpStatement.transform.position  = new Vector3 (0f, 2f, -1f);
			popUpSetting.transform.position = new Vector3 (0f, 2f, -1f);
			popUpAbout.transform.position  = new Vector3 (0f, 2f, -1f);

			inSetting = false;
			inAbout = false;
			inStatement = false;

			SMGameLobbyManager.Instance.inPopUp = true;
		
        //  Add blur
        EnableBlur(true);

        }
		else if (inCurrency == true)
		{
			inCurrency = false;
			transparentMask.SetActive (false);
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;

			CloseAllPopUp ();
		}
	}

    /// <summary>
    /// The currency pop-up is shown at y -0.08, a little lower than the 0.06 the other pop-ups use.
    /// </summary>
    void ShowCurrencyRatePopup(bool show = true)
    {
        if (show)
        {
            popUpCurrency.transform.position = new Vector3(0f, -0.08f, -1f);
        }
        else
        {
            popUpCurrency.transform.position = new Vector3(0f, 2f, -1f);
        }
    }
    private void StatementGame()
	{
        ShowMenu(false);
        SM_GamePopUpManager.Instance.playGeneralSound();

        if (inStatement == false)
		{
			inStatement = true;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = false;
			popUpStatement.transform.position = new Vector3 (0f, 0.06f, -1f);
            ShowCurrencyRatePopup(false);
			popUpSetting.transform.position = new Vector3 (0f, 2f, -1f);
			popUpAbout.transform.position = new Vector3 (0f, 2f, -1f);

			inCurrency = false;
			inSetting = false;
			inAbout = false;

			SMGameLobbyManager.Instance.inPopUp = true;

			// The rows show whatever list LobbyStatementManager last stored; no data is fetched
			// here.
			statementManager.ShowStatement(true);

            //  Add blur
            EnableBlur(true);
        }
		else if (inStatement == true)
		{
			inStatement = false;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;
			
            CloseAllPopUp();
        }
	}

	private void SettingGame()
	{
        ShowMenu(false);
        SM_GamePopUpManager.Instance.playGeneralSound();

        if (inSetting == false)
		{
			inSetting = true;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = false;

			popUpSetting.transform.position = new Vector3 (0f, 0.06f, -1f);
            ShowCurrencyRatePopup(false);
            popUpStatement.transform.position = new Vector3 (0f, 2f, -1f);
			popUpAbout.transform.position = new Vector3 (0f, 2f, -1f);

			inCurrency = false;
            inStatement = false;
            inAbout = false;

			SMGameLobbyManager.Instance.inPopUp = true;

            //  Add blur
            EnableBlur(true);

        }
		else if (inSetting == true)
		{
			inSetting = false;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;

			CloseAllPopUp ();

		}
	}

	private void AboutGame()
	{
        ShowMenu(false);
        SM_GamePopUpManager.Instance.playGeneralSound();

        if (inAbout == false)
		{
			inAbout = true;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = false;
			popUpAbout.transform.position = new Vector3 (0f, 0.06f, -1f);
            ShowCurrencyRatePopup(false);
			popUpSetting.transform.position = new Vector3 (0f, 2f, -1f);
			popUpStatement.transform.position = new Vector3 (0f, 2f, -1f);

            inCurrency = false;
            inStatement = false;
            inSetting = false;

            SMGameLobbyManager.Instance.inPopUp = true;

            //  Add blur
        	EnableBlur(true);

        }
		else if (inAbout == true)
		{
			inAbout = false;
			scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;

            EnableBlur(false);
            CloseAllPopUp();
		}
	}

	private void LogoutGame()
	{
        ShowMenu(false);
        // The quit sound plays without ducking other audio. The exit prompt takes its title from
        // the current locale, and the menu and pop-ups are closed behind it.
        ValbeTia.SlotMachine.Sound.AudioClipExtension.PlaySfx(UtilityBox.Singleton<SoundBox>.Instance.lobbySound.quitSfx, null, SoundDuckingSetting.DoNotDuck);

        UtilityBox.Singleton<ErrorMessageManager>.Instance.ShowExitMessage (LanguageManager.CurrentLocaleData ().titleLogout);
		CloseAllPopUp ();
	}

	/// <summary>
	/// The shared reset path. The order matters because ShowMenu(false) switches the mask on, so
	/// the mask has to be hidden after that call. Scrolling comes back, every pop-up returns to its
	/// parked position and all four pop-up flags are cleared.
	/// </summary>
	public void CloseAllPopUp()
	{
        ShowMenu(false);

        SMGameLobbyManager.Instance.inPopUp = false;
        transparentMask.SetActive(false);
        scrollView.GetComponent<tk2dUIScrollableArea>().enabled = true;

        ShowCurrencyRatePopup(false);
        popUpSetting.transform.position = new Vector3(0f, 2f, -1f);
		popUpStatement.transform.position = new Vector3 (0f, 2f, -1f);
		popUpAbout.transform.position = new Vector3 (0f, 2f, -1f);

        inCurrency = false;
        inStatement = false;
        inSetting = false;
        inAbout = false;
    }

	/// <summary>
	/// Titles left unassigned in the inspector are skipped; the others take their text from the
	/// given LanguageData.
	/// </summary>
	public void ChangeLanguage(LanguageData manager) {

		// update title currency
		if (titleCurrency != null)
			titleCurrency.GetComponent<EasyFontTextMesh>().Text =  manager.titleCurrency;

		// update statement Title
		if (titleStatement != null)
			titleStatement.GetComponent<EasyFontTextMesh>().Text =  manager.titleStatement;

		// update title setting
		if (titleSetting != null)
			titleSetting.GetComponent<EasyFontTextMesh>().Text =  manager.titleSettings;

		// update title about
		if (titleAbout != null)
			titleAbout.GetComponent<EasyFontTextMesh>().Text =  manager.titleAbout;

		// update title logout
		if (titleLogout != null)
			titleLogout.GetComponent<EasyFontTextMesh>().Text =  manager.titleMenuLogout;
	}

	private void ValidateManager()
	{

	}
}
