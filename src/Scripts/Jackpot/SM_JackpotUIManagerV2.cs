/*
 * Drives the slide-down jackpot winners panel and its maximize/minimize toggle, building on the
 * base jackpot UI manager. MaximizeButtonSelected opens the panel on the first press and calls
 * MinimizeButtonSelected on the second, with maximizeIsClick recording which state the panel is
 * in. Opening shows fadeBg and hides the settings, help and top jackpot UIs. Clicks on fadeBg are
 * wired to MinimizeButtonSelected while the component is enabled, so tapping the dimmed background
 * also closes the panel. The two Hide methods tween jackpotWinnerContainer between y 0 (open) and
 * y 3 (closed).
 */
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;

public class SM_JackpotUIManagerV2 : SM_JackpotUIManager
{
    public GameObject jackpotWinnerContainer;
    public EasyFontTextMesh jackpotWinnerTxt;
    public GameObject fadeBg;
 
    /// <summary>
    /// True while the panel is open; read by MaximizeButtonSelected to choose between opening and
    /// closing.
    /// </summary>
    private bool maximizeIsClick = false;
    private string winnerBoxGrand = "card-grand";
    private string winnerBoxMajor = "card-major";
    private string winnerBoxMinor = "card-minor";
    private string winnerBoxMini = "card-mini";
    /// <summary>
    /// Duration in seconds of both panel tweens.
    /// </summary>
    private float animationTime = 0.3f;

    /// <summary>
    /// Darkens the pressed sprite to half brightness for 0.1 s, then restores full white, as click
    /// feedback; run through StartCoroutine.
    /// </summary>
    private IEnumerator PressEffect(GameObject pressObject)
    {
        pressObject.GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f,1);
        yield return new WaitForSeconds(0.1f);
        pressObject.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
    }

    protected override void Awake()
    {
        base.Awake();
        // The dimmed background starts hidden and is shown only while the panel is open.
        fadeBg.SetActive(false);
    }

    /// <summary>
    /// Does not call base.Start; this override does its own setup: it registers for language
    /// changes, starts the jackpot updates, positions the maximize button and selects the mini tab.
    /// </summary>
    protected override void Start()
    {
        LanguageManager.Register(this);
        StartJackpotUpdate();
        JackpotScale();
        inMini = true;
        audioManager  = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
        topJackpotUIManager = FindObjectOfType<SM_TopJackpotUIManager> ();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable so that each enable adds only one handler and a
        // disabled object keeps no handler.
        fadeBg.GetComponent<tk2dUIItem>().OnClick += MinimizeButtonSelected;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        fadeBg.GetComponent<tk2dUIItem>().OnClick -= MinimizeButtonSelected;
    }

    /// <summary>
    /// Picks the maximize button position from the camera aspect, testing the widest range first.
    /// For example, 16:9 (1.778) takes the first branch, 16:10 (1.6) takes the 1.59 branch and 4:3
    /// (1.333) falls to the last.
    /// </summary>
    protected override void JackpotScale(){
        float currentAspect = Camera.main.aspect;
            if(currentAspect >= 1.7){
                maximizeButton.transform.localPosition = new Vector3(0.818f , 1.007f , -3);
            }else if(currentAspect >= 1.66){
                maximizeButton.transform.localPosition = new Vector3(0.961f , 1.013f , -3);
            }else if(currentAspect >= 1.59){
                maximizeButton.transform.localPosition = new Vector3(0.778f , 1.013f , -3);
            }else if(currentAspect >= 1.5){
                maximizeButton.transform.localPosition = new Vector3(0.779f , 1.027f , -3);
            }else{
                maximizeButton.transform.localPosition = new Vector3(0.662f , 1.027f , -3);
            }
    }

    protected override void HideMaximizeButton(){
            // Cancels any running tween on the container first, so a quick toggle does not leave
            // two tweens fighting over its Y position.
            LeanTween.cancel(jackpotWinnerContainer);
            LeanTween.moveY(jackpotWinnerContainer, 0, animationTime).setEase(LeanTweenType.easeOutBack);
    }

    protected override void HideMinimizeButton(){
            LeanTween.cancel(jackpotWinnerContainer);
            // The maximize button is made available again only after the closing tween completes.
            LeanTween.moveY(jackpotWinnerContainer, 3, animationTime).setEase(LeanTweenType.easeInBack).setOnComplete (MaximizeButtonAvailable);
    }

    public override void MinimizeButtonSelected()
    {
        StartCoroutine(PressEffect(minimizeButton));
        inJackpotList = false;
        maximizeIsClick = false;
        PlayJackpotPanelSlideInSFX();
        inJackpotList = false;
        HideMinimizeButton();
        fadeBg.SetActive(false);
    }

    protected override void MaximizeButtonSelected()
    {
        // While the spin manager is checking, the press is ignored. The slide-out sound still
        // plays because it comes before this check.
        bool reelStop = currentSlotMachine.spinManager.inChecking;

        PlayJackpotPanelSlideOutSFX();
        if (!reelStop)
        {
            StartCoroutine(PressEffect(maximizeButton));
            // The first press opens the panel and the next one closes it through
            // MinimizeButtonSelected.
            if(!maximizeIsClick)
            {
                maximizeIsClick = true;
                inJackpotList = true;
                inJackpotList = true;
                newNotification.SetActive(false);
                SM_SettingManager.Instance.Show(false);
                fadeBg.SetActive(true);
                ValbeTia.SlotMachine.HelpManager.GetInstance().Show(false);

                // The top jackpot UI may not exist in the scene, so it is hidden only when
                // FindObjectOfType found one in Start.
                if(topJackpotUIManager)
                {
                    topJackpotUIManager.ShowUI(false);
                }
                
                HideMaximizeButton();
            }
            else
            {
                MinimizeButtonSelected();
            }
        }
    }

    /// <summary>
    /// Gives winner box i the card sprite for its jackpot tier. Any unknown type uses the mini
    /// card.
    /// </summary>
    protected override void SetWinnerBoxColor(int i, string jackpotType){
        switch (jackpotType){
            case "grand":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxGrand);
                break;
            case "major":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxMajor);
                break;
            case "minor":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxMinor);
                break;
            case "mini":
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxMini);
                break;
            default:
                winnerBox[i].GetComponent<tk2dSprite>().SetSprite(winnerBoxMini);
                break;
            }
    }

    /// <summary>
    /// Highlights the chosen tier tab and resets the other three by finding each button's named
    /// background child. Grand and mini use the "buttonMinor_" sprites, while major and minor use
    /// "button-". An unknown type highlights mini.
    /// </summary>
    protected override void JackpotTypeButtonOnClick(string jackpotType)
    {

        switch (jackpotType)
        {
            case "grand":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_click");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                break;
            case "major":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                break;
            case "minor":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-click");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                break;
            case "mini":
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_click");
                break;
            default:
                grandButton.transform.Find("GrandBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_ori");
                majorButton.transform.Find("MajorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                minorButton.transform.Find("MinorBG").GetComponent<tk2dSprite>().SetSprite("button-ori");
                miniButton.transform.Find("MiniBG").GetComponent<tk2dSprite>().SetSprite("buttonMinor_click");
                break;
        }
    }

    public override void ChangeLanguage(LanguageData manager)
    {
		base.ChangeLanguage(manager);

        // The winners title is optional, so it is set only when assigned.
        if (jackpotWinnerTxt != null)
        {
           jackpotWinnerTxt.Text = manager.titleJackpotWinners;
        }
    }

}
