/*
 * Drives a slot machine's jackpot side panel. It shows the four jackpot tiers as tabs, pages
 * through each tier's winner list five rows at a time, and slides the panel open and closed. Start
 * begins the base-class jackpot refresh, and each response lands in OnReceivedJackpotResult, which
 * redraws the tab and page that were showing and raises the new-results badge. Tab, page, maximize
 * and minimize clicks are wired to tk2dUIItem events in OnEnable and removed in OnDisable. The
 * tier flags, nextPage and inJackpotList are the shared state that links these paths.
 */
using System.Collections.Generic;
using DrataVik;
using DrataVik.Slot;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class SM_JackpotUIManager : JackpotUIManager, ILanguageManager
{
    /// <summary>
    /// Fonts picked by SetFontType: enFont for English, cnFont for every other locale.
    /// </summary>
    [System.Serializable]
    public class FontSelection
    {
        public Font cnFont;
        public Font enFont;
    }

    [SerializeField] FontSelection fontSelection;

    /// <summary>
    /// Found in Start; while it is null, each sound helper below falls back to the SoundBox
    /// singleton.
    /// </summary>
    protected GameAudioManager audioManager;

    /// <summary>
    /// Sprite name that SetWinnerBoxColor applies to every winner box, whatever the tier.
    /// </summary>
    protected string winnerBoxType = "box04";
    /// <summary>
    /// Row arrays are indexed by row 0 to 4 and need at least five entries, since
    /// StartJackpotUpdate and ShowWinnerList walk five rows.
    /// </summary>
    public GameObject[] winnerBox;
    public GameObject[] winnerThumbnail;
    public GameObject[] textWinnerName;
    public GameObject[] textWinnerAmount;
    public GameObject[] textWinnerDate;
    public GameObject[] textWinnerTime;
    /// <summary>
    /// Arrow arrays are indexed by tier (0 grand, 1 major, 2 minor, 3 mini); ResetPageAction walks
    /// four entries, so each needs at least four.
    /// </summary>
    public GameObject[] previousPageButton;
    public GameObject[] nextPageButton;
    public GameObject grandButton;
    public GameObject majorButton;
    public GameObject minorButton;
    public GameObject miniButton;
    public GameObject maximizeButton;
    public GameObject minimizeButton;
    public GameObject textTitleJackpotCategory;
    public GameObject loadingBar;
    public GameObject newNotification;

    /// <summary>
    /// Cached from the button GameObjects in OnEnable, so they stay null until the object has been
    /// enabled once.
    /// </summary>
    private tk2dUIItem grandUiButton;
    private tk2dUIItem majorUiButton;
    private tk2dUIItem minorUiButton;
    private tk2dUIItem miniUiButton;
    private tk2dUIItem maximizeUiButton;
    private tk2dUIItem minimizeUiButton;
    /// <summary>
    /// Assigned in the inspector, apart from previousPageButton/nextPageButton; OnEnable hooks
    /// entries 0 to 3 to the grand, major, minor and mini page handlers.
    /// </summary>
    public tk2dUIItem[] previousUiButton;
    public tk2dUIItem[] nextUiButton;

    /// <summary>
    /// Tier on screen: ResetPageAction clears all four and ShowWinnerList sets one, and
    /// OnReceivedJackpotResult reads them to redraw the same tier after a refresh.
    /// </summary>
    protected bool inGrand; //0-grand
    protected bool inMajor; //1-major
    protected bool inMinor; //2-minor
    protected bool inMini; //3-mini

    /// <summary>
    /// Totals from the previous response; NotificationUpdate compares the new totals against these
    /// before they are overwritten.
    /// </summary>
    public long currentGrand;
    public long currentMajor;
    public long currentMinor;
    public long currentMini;

    public GameObject titleGrand;
    public GameObject titleMajor;
    public GameObject titleMinor;
    public GameObject titleMini;

    /// <summary>
    /// Assigned only by the Instance getter, so the static Grand/Major/Mini/Minor properties return
    /// 0 until Instance has been read once.
    /// </summary>
    private static SM_JackpotUIManager instance;

    public static new SM_JackpotUIManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed object as missing, so a new
            // scene search runs after the cached one is destroyed.
            if (!instance)
                instance = FindObjectOfType(typeof(SM_JackpotUIManager)) as SM_JackpotUIManager;

            return instance;
        }
    }
    /// <summary>
    /// Hides the base-class static and reads this class's cached instance without searching the
    /// scene, giving 0 when none is cached.
    /// </summary>
    public static new long Grand
    {
        get
        {
            if (instance == null)
                return 0;

            return instance.grand;
        }
    }

    public static new long Major
    {
        get
        {
            if (instance == null)
                return 0;

            return instance.major;
        }
    }

    public static new long Mini
    {
        get
        {
            if (instance == null)
                return 0;

            return instance.mini;
        }
    }

    public static new long Minor
    {
        get
        {
            if (instance == null)
                return 0;

            return instance.minor;
        }
    }

    protected virtual void OnEnable()
    {
        // Lookups must precede the subscriptions below; a button without a tk2dUIItem leaves a
        // null field and the += throws a NullReferenceException.
        grandUiButton = grandButton.GetComponent<tk2dUIItem>();
        majorUiButton = majorButton.GetComponent<tk2dUIItem>();
        minorUiButton = minorButton.GetComponent<tk2dUIItem>();
        miniUiButton = miniButton.GetComponent<tk2dUIItem>();
        maximizeUiButton = maximizeButton.GetComponent<tk2dUIItem>();
        minimizeUiButton = minimizeButton.GetComponent<tk2dUIItem>();


        // Maximize stays hidden until a jackpot response reports winners or a minimize slide
        // finishes.
        maximizeButton.SetActive(false);

        grandUiButton.OnClick += GrandButtonSelected;
        majorUiButton.OnClick += MajorButtonSelected;
        minorUiButton.OnClick += MinorButtonSelected;
        miniUiButton.OnClick += MiniButtonSelected;
        maximizeUiButton.OnClick += MaximizeButtonSelected;
        minimizeUiButton.OnClick += MinimizeButtonSelected;
        // A tier's previous and next arrows share one handler, because that handler only flips
        // nextPage between the two pages.
        previousUiButton[0].OnClick += GrandPagePress;
        previousUiButton[1].OnClick += MajorPagePress;
        previousUiButton[2].OnClick += MinorPagePress;
        previousUiButton[3].OnClick += MiniPagePress;
        nextUiButton[0].OnClick += GrandPagePress;
        nextUiButton[1].OnClick += MajorPagePress;
        nextUiButton[2].OnClick += MinorPagePress;
        nextUiButton[3].OnClick += MiniPagePress;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Must mirror OnEnable one for one, or handlers stay attached and fire twice after the
        // next enable.
        grandUiButton.OnClick -= GrandButtonSelected;
        majorUiButton.OnClick -= MajorButtonSelected;
        minorUiButton.OnClick -= MinorButtonSelected;
        miniUiButton.OnClick -= MiniButtonSelected;
        maximizeUiButton.OnClick -= MaximizeButtonSelected;
        minimizeUiButton.OnClick -= MinimizeButtonSelected;
        previousUiButton[0].OnClick -= GrandPagePress;
        previousUiButton[1].OnClick -= MajorPagePress;
        previousUiButton[2].OnClick -= MinorPagePress;
        previousUiButton[3].OnClick -= MiniPagePress;
        nextUiButton[0].OnClick -= GrandPagePress;
        nextUiButton[1].OnClick -= MajorPagePress;
        nextUiButton[2].OnClick -= MinorPagePress;
        nextUiButton[3].OnClick -= MiniPagePress;
    }

    public void disableMaximizeButton()
    {
        // Only the tk2dUIItem component is toggled; the maximize GameObject's active state is left
        // as it is.
        maximizeUiButton.enabled = false;
    }

    public void enableMaximizeButton()
    {
        maximizeUiButton.enabled = true;
    }

    protected override void Awake()
    {
        base.Awake();

        // Moves the maximize button again whenever the slot machine reports a screen change.
        currentSlotMachine.onScreenChanged += this.JackpotScale;
    }

    protected virtual void Start()
    {
        LanguageManager.Register(this);       
        StartJackpotUpdate();
        JackpotScale();
        // Set after the refresh has started so that OnReceivedJackpotResult, which picks the tab
        // from these flags, draws the grand tab for the first response.
        inGrand = true;
        audioManager = FindObjectOfType<GameAudioManager>();
    }

    protected override void StartJackpotUpdate()
    {
        // Loading state: the spinner shows while the title and all five winner rows are hidden,
        // until OnReceivedJackpotResult redraws them.
        loadingBar.SetActive(true);
        ContentSetActive(false);

        for (int i = 0; i < 5; i++)
        {
            winnerBox[i].SetActive(false);
        }

        // Runs after the UI is put into its loading state.
        base.StartJackpotUpdate();
    }

    protected override void OnReceivedJackpotResult(string response)
    {
        // The redraw below reads the winner lists and the grand/major/minor/mini totals after the
        // base handling has run.
        base.OnReceivedJackpotResult(response);

        // Re-selecting a tab resets nextPage and would play the tab sound, so page and list-open
        // state are saved, and inJackpotList is cleared to keep the refresh silent.
        bool keepPage = nextPage;
        bool keepInList = inJackpotList;
        inJackpotList = false;

        if (inGrand)
            GrandButtonSelected();
        else if (inMajor)
            MajorButtonSelected();
        else if (inMinor)
            MinorButtonSelected();
        else if (inMini)
            MiniButtonSelected();

        // Restored before NotificationUpdate, which only raises the badge while the list is open.
        inJackpotList = keepInList;

        // Example: if major page two was showing, MajorButtonSelected draws page one, then
        // nextPage is set back to true and page two is drawn again.
        if (keepPage)
        {
            nextPage = true;

            if (inGrand)
                ShowWinnerList(grandWinnerList, JackpotType.grand);
            else if (inMajor)
                ShowWinnerList(majorWinnerList, JackpotType.major);
            else if (inMinor)
                ShowWinnerList(minorWinnerList, JackpotType.minor);
            else if (inMini)
                ShowWinnerList(miniWinnerList, JackpotType.mini);
        }

        // Must run before the snapshots below are overwritten; otherwise both sides of its
        // comparison would be equal and the badge would never appear.
        NotificationUpdate();

        currentGrand = grand;
        currentMajor = major;
        currentMinor = minor;
        currentMini = mini;

        loadingBar.SetActive(false);
        // The maximize button is shown only when isWinnerAvailable() returns true.
        maximizeButton.SetActive(isWinnerAvailable());

        UpdateJackpotComplete(jackpotUpdateIntervalSeconds);
    }

    protected virtual void MaximizeButtonSelected()
    {
        // The slide sound plays on every press, but the panel opens only while the spin manager is
        // not checking; otherwise nothing else happens.
        bool isInChecking = currentSlotMachine.spinManager.inChecking;

        PlayJackpotPanelSlideOutSFX();

        if (!isInChecking)
        {
			// Marks the list open, which lets tab presses play their sound and lets
			// NotificationUpdate raise the badge.
			inJackpotList = true;
			newNotification.SetActive (false);
			maximizeButton.SetActive(false);
			// Settings, help and the top jackpot UI are hidden before the panel slides open.
			SM_SettingManager.Instance.Show(false);
			HelpManager.GetInstance().Show(false);
            if (topJackpotUIManager)
                topJackpotUIManager.ShowUI(false);
			HideMaximizeButton();
        }
	}
		
    protected void PlayJackpotPanelSlideOutSFX()
    {
        if (audioManager != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.jackpotPanelSlideOut);
        }
        else
        {
            UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotSlideOutSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
        }
    }


	protected virtual void HideMaximizeButton()
	{
		// Slides the panel to x = 0 over half a second; being virtual, a subclass can change the
		// open motion.
		LeanTween.moveX(this.gameObject, 0, 0.5f);
    }

    public virtual void MinimizeButtonSelected()
    {
        inJackpotList = false;

        PlayJackpotPanelSlideInSFX();

        inJackpotList = false;
        // Minimize stays hidden during the slide, so it can't be pressed again until
        // MaximizeButtonAvailable shows it.
        minimizeButton.SetActive(false);
        HideMinimizeButton();
    }

    protected void PlayJackpotPanelSlideInSFX()
    {
        if (audioManager != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.jackpotPanelSlideIn);
        }
        else
        {
            UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotSlideInSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
        }
    }


    protected virtual void HideMinimizeButton()
	{
		// Slides the panel to x = -4 over half a second, then MaximizeButtonAvailable shows both
		// buttons again.
		LeanTween.moveX (this.gameObject, -4, 0.5f).setOnComplete (MaximizeButtonAvailable);
	}

	protected void MaximizeButtonAvailable()
	{
		maximizeButton.SetActive (true);
		minimizeButton.SetActive (true);
	}

    private void PlaySwipeRoomSFX()
    {
        if (audioManager != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.jackpotPanelSwipeRoom);
        }
        else
        {
            UtilityBox.Singleton<SoundBox>.Instance.lobbySound.swipeRoomSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
        }
    }

    void GrandPagePress()
    {
        PlaySwipeRoomSFX();
        // Only two pages exist, so the toggle switches between entries 0 to 4 and entries 5 to 9.
        nextPage = !nextPage;
        ShowWinnerList(grandWinnerList, JackpotType.grand);
    }

    void MajorPagePress()
    {
        PlaySwipeRoomSFX();
        nextPage = !nextPage;
        ShowWinnerList(majorWinnerList, JackpotType.major);
    }

    void MinorPagePress()
    {
        PlaySwipeRoomSFX();
        nextPage = !nextPage;
        ShowWinnerList(minorWinnerList, JackpotType.minor);
    }

    void MiniPagePress()
    {
        PlaySwipeRoomSFX();
        nextPage = !nextPage;
        ShowWinnerList(miniWinnerList, JackpotType.mini);
    }

    public void GrandButtonSelected()
    {
        // The tab sound plays only while the list is open, which also keeps the refresh path in
        // OnReceivedJackpotResult silent.
        if (inJackpotList)
        {
            PlayJackpotTabSFX();
        }

		if (textTitleJackpotCategory != null) {
			textTitleJackpotCategory.SetActive(true);
			textTitleJackpotCategory.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleGrandJackpotWinners;
		}

        // Clears every tier flag and hides all arrows before ShowWinnerList sets the grand flag
        // and the arrow it needs.
        ResetPageAction();
        JackpotTypeButtonOnClick("grand");
        nextPage = false;
        ShowWinnerList(grandWinnerList, JackpotType.grand);
    }

    void PlayJackpotTabSFX()
    {
        if (audioManager != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.jackpotPanelTab);
        }
        else
        {
            UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotTabSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
        }
    }

    public void MajorButtonSelected()
    {
        if (inJackpotList)
        {
            PlayJackpotTabSFX();
        }

		if (textTitleJackpotCategory != null) {
			textTitleJackpotCategory.SetActive(true);
			textTitleJackpotCategory.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleMajorJackpotWinners;
		}

        ResetPageAction();
        JackpotTypeButtonOnClick("major");
        nextPage = false;
        ShowWinnerList(majorWinnerList, JackpotType.major);
    }

    public void MinorButtonSelected()
    {
        if (inJackpotList)
        {
            PlayJackpotTabSFX();
        }

		if (textTitleJackpotCategory != null) {
			textTitleJackpotCategory.SetActive(true);
			textTitleJackpotCategory.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleMinorJackpotWinners;
		}

        ResetPageAction();
        JackpotTypeButtonOnClick("minor");
        nextPage = false;
        ShowWinnerList(minorWinnerList, JackpotType.minor);
    }

    public void MiniButtonSelected()
    {
        if (inJackpotList)
        {
            PlayJackpotTabSFX();
        }


		if (textTitleJackpotCategory != null) {
			textTitleJackpotCategory.SetActive(true);
			textTitleJackpotCategory.GetComponent<EasyFontTextMesh> ().Text = LanguageManager.CurrentLocaleData ().titleMiniJackpotWinners;
		}

        ResetPageAction();
        JackpotTypeButtonOnClick("mini");
        nextPage = false;
        ShowWinnerList(miniWinnerList, JackpotType.mini);
    }

    private void SetThumbnail(GameObject gameObj, string slotId)
    {
        // tk2dSprite.SetSprite returns false when the name isn't in the sprite collection; the
        // warning then logs the slotId that had no sprite.
        if (!gameObj.GetComponent<tk2dSprite>().SetSprite(slotId))
        {
            Debug.LogWarning("<color=red>Missing Sprite!</color> [Grand Jackpot] for Room Id:" + slotId);
        }
    }

	public virtual void ShowWinnerList(List<JackpotWinnerData> jackpotWinnerDataList, JackpotType jackpotType)
    {
        // pageNum picks the tier's arrow pair: 0 grand, 1 major, 2 minor, 3 mini.
        int pageNum = -1;

        switch (jackpotType)
        {
            case JackpotType.grand:
                inGrand = true;
                pageNum = 0;
                break;
            case JackpotType.major:
                inMajor = true;
                pageNum = 1;
                break;
            case JackpotType.minor:
                inMinor = true;
                pageNum = 2;
                break;
            case JackpotType.mini:
                inMini = true;
                pageNum = 3;
                break;
        }

        // Five rows per page; pageContent is the list offset of the shown page, 0 for page one and
        // 5 for page two.
        int boxNum = 5;
        int pageContent;

        if (nextPage)
            pageContent = boxNum;
        else
            pageContent = 0;

        int i = 0;

        for (; i < boxNum; i++)
        {
            // Example: with 7 winners on page two, rows 0 and 1 (entries 5 and 6) are shown and
            // rows 2 to 4 hidden; on page one all five rows show.
            if ((i + pageContent) < jackpotWinnerDataList.Count)
                winnerBox[i].SetActive(true);
            else
                winnerBox[i].SetActive(false);
        }

        loadingBar.SetActive(false);

        int index;

        if (!nextPage)
        {
            index = 0;

            for (i = 0; i < boxNum; i++)
            {
                // Rows past the end of the list are skipped and keep their old text, but the loop
                // above has already hidden them.
                if (index < jackpotWinnerDataList.Count)
                {
                    SetWinnerBoxColor(i, jackpotType);

                    winnerThumbnail[i].GetComponent<tk2dSprite>().SetSprite(jackpotWinnerDataList[index].slotId);
                    textWinnerName[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].playerName;
                    textWinnerAmount[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].amount;
                    textWinnerDate[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].date;
                    textWinnerTime[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].time;
                    index++;
                }
            }

            SetAllowPreviousPageAction(pageNum, false);
            // Page one never shows a previous arrow, and shows next only for six or more winners.
            nextPageButton[pageNum].SetActive(jackpotWinnerDataList.Count > boxNum);

            return;
        }

        // Page two starts at entry 5; any entry from 10 on is never shown.
        index = boxNum;

        for (i = 0; i < boxNum; i++)
        {
            if (index < jackpotWinnerDataList.Count)
            {
                SetWinnerBoxColor(i, jackpotType);

                winnerThumbnail[i].GetComponent<tk2dSprite>().SetSprite(jackpotWinnerDataList[index].slotId);
                textWinnerName[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].playerName;
                textWinnerAmount[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].amount;
                textWinnerDate[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].date;
                textWinnerTime[i].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[index].time;
                index++;
            }
        }

        // Page two shows previous and hides next, since there is no third page.
        SetAllowPreviousPageAction(pageNum, true);
    }

    protected void SetAllowPreviousPageAction(int i, bool activate)
    {
        // This call sets a tier's previous and next arrows to opposite states; ResetPageAction is
        // what hides both.
        previousPageButton[i].SetActive(activate);
        nextPageButton[i].SetActive(!activate);
    }

    void ResetPageAction()
    {
        nextPage = false;
        inGrand = false;
        inMajor = false;
        inMinor = false;
        inMini = false;

        for (int i = 0; i < 4; i++)
        {
            previousPageButton[i].SetActive(false);
            nextPageButton[i].SetActive(false);
        }
    }

    void ContentSetActive(bool condition)
    {
		// Only the category title is toggled; StartJackpotUpdate and ShowWinnerList handle the
		// rows.
		if (textTitleJackpotCategory != null)
		{
			textTitleJackpotCategory.SetActive(condition);
		}
    }

    void NotificationUpdate()
    {
        // Can only show the badge, and only while the list is open; MaximizeButtonSelected hides
        // it. Example: currentMini 500 and new mini 620 shows the badge.
        if (inJackpotList)
        {
            if (currentGrand != grand || currentMajor != major || currentMinor != minor || currentMini != mini)
            {
                newNotification.SetActive(true);
            }
        }
    }

    protected virtual void JackpotScale()
    {
        // Thresholds run from widest to narrowest and the first match wins. Example: 16:9 is about
        // 1.78, which takes the 1.7 branch and puts the button at x 2.12; 4:3, about 1.33, falls
        // through to 2.6.
        float aspectRatio = Camera.main.aspect;

        if (aspectRatio >= 2.16)
            maximizeButton.transform.localPosition = new Vector3(1.68f, 0, -3);
        else if (aspectRatio >= 2.05)
            maximizeButton.transform.localPosition = new Vector3(1.81f, 0, -3);
        else if (aspectRatio >= 1.95)
            maximizeButton.transform.localPosition = new Vector3(1.87f, 0, -3);
        else if (aspectRatio >= 1.7)
            maximizeButton.transform.localPosition = new Vector3(2.12f, 0, -3);
        else if (aspectRatio >= 1.66) 
            maximizeButton.transform.localPosition = new Vector3(2.24f, 0, -3);
        else if (aspectRatio >= 1.59) 
            maximizeButton.transform.localPosition = new Vector3(2.31f, 0, -3);
        else if (aspectRatio >= 1.50)
            maximizeButton.transform.localPosition = new Vector3(2.42f, 0, -3);
        else
            maximizeButton.transform.localPosition = new Vector3(2.6f, 0, -3);
    }

    public virtual void ChangeLanguage(LanguageData manager)
    {
        // Each title is optional and skipped when unassigned; its font is set for the current
        // locale before its text.
        if (titleGrand != null)
        {
            SetFontType(LanguageManager.Locale, titleGrand.GetComponent<EasyFontTextMesh>());
            titleGrand.GetComponent<EasyFontTextMesh>().Text = manager.titleGrand;
        }

        if(titleMajor != null)
        {
            SetFontType(LanguageManager.Locale, titleMajor.GetComponent<EasyFontTextMesh>());
            titleMajor.GetComponent<EasyFontTextMesh>().Text = manager.titleMajor;
        }

        if (titleMinor != null)
        {
            SetFontType(LanguageManager.Locale, titleMinor.GetComponent<EasyFontTextMesh>());
            titleMinor.GetComponent<EasyFontTextMesh>().Text = manager.titleMinor;
        }

        if (titleMini != null)
        {
            SetFontType(LanguageManager.Locale, titleMini.GetComponent<EasyFontTextMesh>());
            titleMini.GetComponent<EasyFontTextMesh>().Text = manager.titleMini;
        }

        if (textTitleJackpotCategory != null)
        {
            SetFontType(LanguageManager.Locale, textTitleJackpotCategory.GetComponent<EasyFontTextMesh>());
            // The category title gets the grand-winners text here; a later tab press replaces it
            // with that tier's text.
            textTitleJackpotCategory.GetComponent<EasyFontTextMesh>().Text = manager.titleGrandJackpotWinners;
        }
    }

    void SetFontType(LocaleCode LanguageType, EasyFontTextMesh easyFont)
    {
        // Chooses by LanguageManager.Locale: EN gets enFont, any other locale gets cnFont.
        switch (LanguageManager.Locale)
        {
            case LocaleCode.EN:
                easyFont.FontType = fontSelection.enFont;
                break;
            default:
                easyFont.FontType = fontSelection.cnFont;
                break;
        }
    }

    protected void SetWinnerBoxColor(int i, JackpotType jackpotType)
    {
        // Maps the enum to its tier string and defers to the virtual string overload; enum values
        // with no case of their own fall into default and map to "grand".
        string type = "";
        switch (jackpotType)
        {
            default:
            case JackpotType.grand:
                type = "grand";
                break;
            case JackpotType.major:
                type = "major";
                break;
            case JackpotType.minor:
                type = "minor";
                break;
            case JackpotType.mini:
                type = "mini";
                break;
        }
        SetWinnerBoxColor(i, type);
    }

    protected virtual void SetWinnerBoxColor(int i, string jackpotType)
    {
        // Every branch applies winnerBoxType, so all tiers share one box sprite here; the method
        // is virtual, so a subclass can vary it per tier.
        switch (jackpotType)
        {
            case "grand":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxType);
                break;
            case "major":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxType);
                break;
            case "minor":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxType);
                break;
            case "mini":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxType);
                break;
            default:
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxType);
                break;
        }
    }

    protected virtual void JackpotTypeButtonOnClick(string jackpotType)
    {
        // The chosen tab gets the "button-ori" sprite and sorting order 4 to draw above the
        // others, which get "button-disable" with orders 1 to 3. An unknown string styles the tabs
        // as for mini.
        switch (jackpotType)
        {
            case "grand":
                grandButton.GetComponent<tk2dSprite>().SortingOrder = 4;
                grandButton.GetComponent<tk2dSprite>().SetSprite("button-ori");
                majorButton.GetComponent<tk2dSprite>().SortingOrder = 3;
                majorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                minorButton.GetComponent<tk2dSprite>().SortingOrder = 2;
                minorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                miniButton.GetComponent<tk2dSprite>().SortingOrder = 1;
                miniButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                break;
            case "major":
                grandButton.GetComponent<tk2dSprite>().SortingOrder = 3;
                grandButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                majorButton.GetComponent<tk2dSprite>().SortingOrder = 4;
                majorButton.GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.GetComponent<tk2dSprite>().SortingOrder = 2;
                minorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                miniButton.GetComponent<tk2dSprite>().SortingOrder = 1;
                miniButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                break;
            case "minor":
                grandButton.GetComponent<tk2dSprite>().SortingOrder = 2;
                grandButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                majorButton.GetComponent<tk2dSprite>().SortingOrder = 3;
                majorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                minorButton.GetComponent<tk2dSprite>().SortingOrder = 4;
                minorButton.GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.GetComponent<tk2dSprite>().SortingOrder = 1;
                miniButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                break;
            case "mini":
                grandButton.GetComponent<tk2dSprite>().SortingOrder = 1;
                grandButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                majorButton.GetComponent<tk2dSprite>().SortingOrder = 2;
                majorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                minorButton.GetComponent<tk2dSprite>().SortingOrder = 3;
                minorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                miniButton.GetComponent<tk2dSprite>().SortingOrder = 4;
                miniButton.GetComponent<tk2dSprite>().SetSprite("button-ori");
                break;
            default:
                grandButton.GetComponent<tk2dSprite>().SortingOrder = 1;
                grandButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                majorButton.GetComponent<tk2dSprite>().SortingOrder = 2;
                majorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                minorButton.GetComponent<tk2dSprite>().SortingOrder = 3;
                minorButton.GetComponent<tk2dSprite>().SetSprite("button-disable");
                miniButton.GetComponent<tk2dSprite>().SortingOrder = 4;
                miniButton.GetComponent<tk2dSprite>().SetSprite("button-ori");
                break;
        }
    }
}
