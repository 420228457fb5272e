/*
 * Runs this room's free-spin pop-up. Awake makes the background transparent and the pop-out scale
 * zero before the base setup runs. Showing fades the background to half alpha and scales the
 * pop-out to full size over half a second, while hiding resets both at once. HandleLanguage picks
 * a font by locale and fills the titles according to whether free spin mode is starting or ending.
 * The continue button plays its own sound before the base handling.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room1100PopUp : PopUpManagerV1
{
    public GameObject cloudListEnter;
    public GameObject cloudListExit;

    public GameObject popUpBackground;

    [Header("Font")]
    public Font[] fonts;

    //Free Spins Start
    [Header("Free Spin Pop Up")]
    public GameObject freeSpinPopOutObject;

    public EasyFontTextMesh titleYouWon;
    public EasyFontTextMesh titleFreeSpinNumber;
    public EasyFontTextMesh titleFreeSpinCount;

    public AudioClip continueBtnSfx;
    //Free Spins End

    AudioManager audioManger;
    protected override void Awake()
    {
        // This is set before base.Awake so the pop-up starts invisible.
        popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

        if (freeSpinPopOutObject != null)
        {
            freeSpinPopOutObject.transform.localScale = Vector3.zero;
        }

        // Only X is set to 0. Y and Z keep their current values.
        freeSpinPopUp.transform.localPosition = new Vector3(0, freeSpinPopUp.transform.localPosition.y, freeSpinPopUp.transform.localPosition.z);
        // The manager found here is the one PressFreeSpinButton uses to play the continue sound.
        audioManger = FindObjectOfType<AudioManager>();

        base.Awake();
    }

    protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
        Debug.Log("Show Free Spin Pop Up Function " + isShow);
        if (isShow)
        {
            // Only alpha changes, from 0 to 0.5 over 0.5 seconds, leaving a half-transparent white
            // tint behind the pop-out.
            LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate(((float t) =>
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
            }));

            LeanTween.scale(freeSpinPopOutObject, Vector3.one, 0.5f);
        }
        else
        {
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            freeSpinPopOutObject.transform.localScale = Vector3.zero;
        }
    }

    public override void PressFreeSpinButton()
    {
        audioManger.PlaySfx(continueBtnSfx);
        base.PressFreeSpinButton();
    }

    protected override void HandleLanguage(LanguageData data)
    {
        SetFontType(data);
        // Entering and exiting show different cloud sets, toggled by scale 1 or 0. Entering shows
        // the remaining free spin count between two localized titles.
        if (spinManager.enterFreeSpinMode)
        {
            cloudListEnter.transform.localScale = Vector3.one;
            cloudListExit.transform.localScale = Vector3.zero;

            titleYouWon.Text = data.room600YouWin;
            titleFreeSpinNumber.Text = spinManager.slotdata.FreeSpinRemains.ToString();
            titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
        }
        else if (spinManager.exitFreeSpinMode)
        {
            cloudListEnter.transform.localScale = Vector3.zero;
            cloudListExit.transform.localScale = Vector3.one;
            // The total coins are formatted with digit grouping before being inserted. For
            // example, 1234567 becomes "1,234,567".
            titleFreeSpin.GetComponent<EasyFontTextMesh>().Text = string.Format(data.room600FreeSpinCoinWon, spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0"));
        }

        // Null entries in titleContinue are skipped, and only assigned entries get the localized
        // continue text.
        for (int i = 0; i < titleContinue.Length; i++)
        {
            if (titleContinue[i] != null)
            {
                titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
            }
        }
    }

    private void SetFontType(LanguageData data)
    {
        Font tempFont = new Font();
        // CN uses fonts[0] and EN uses fonts[1], so the array needs at least two entries. Any
        // other locale keeps the newly created Font.
        if (data.localeCode == LocaleCode.CN)
        {
            tempFont = fonts[0];
        }
        else if (data.localeCode == LocaleCode.EN)
        {
            tempFont = fonts[1];
        }

        // Each target is null-checked, so a layout without one of these titles still gets its
        // other fonts set.
        if (titleYouWon != null) titleYouWon.FontType = tempFont;
        if (titleFreeSpinCount != null) titleFreeSpinCount.FontType = tempFont;
        if (titleFreeSpin != null) titleFreeSpin.GetComponent<EasyFontTextMesh>().FontType = tempFont;
        for (int i = 0; i < titleContinue.Length; i++)
        {
            if (titleContinue[i] != null)
            {
                titleContinue[i].GetComponent<EasyFontTextMesh>().FontType = tempFont;
            }
        }
    }
}
