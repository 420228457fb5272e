/*
 * Shows the free-spin and bonus pop-ups, which start hidden: the background is transparent, the
 * panel is scaled to zero and the panel's grandparent is moved 10 units to the right. Calling
 * ShowFreeSpinPopup or ShowBonusPopup with isShow true brings a pop-up back with LeanTween fades
 * and scales. HandleLanguage swaps sprite names between the CN set and the default set. It also
 * reads the spinManager flags to pick the entering or exiting cloud set and fills in free-spin or
 * bonus numbers. Pressing the free-spin button hides the pop-up and the play controller before the
 * base class takes over.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{ 
  public class Room1900PopUp : PopUpManagerV1
  {
    public GameObject cloudListEnter;
    public GameObject cloudListExit;
    public GameObject popUpBackground;
    public GameObject popOutObject;
    public GameObject youWinGO;
    public GameObject freeSpinGO;
    public GameObject congratzGO;
    public tk2dTextMesh freeSpinWinAmount;
    public tk2dTextMesh titleFreeSpinNumber;
    public EasyFontTextMesh titleFreeSpinCount;

    [Header("Bonus Pop Up")]
    public GameObject bonusPopOutObject;

    [Header("Customization")]
    public GameObject englishObject;
    public GameObject chineseObject;

    protected override void Awake()
    {
      freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
      // The background starts fully transparent so the show tween can fade it in from alpha 0.
      popUpBackground.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
      popOutObject.transform.localScale = Vector3.zero;
      if (bonusPopOutObject != null) { bonusPopOutObject.transform.localScale = Vector3.zero; }

      // Parking the grandparent at x = 10 keeps the pop-up out of view while hidden. The show
      // branch moves it to the origin and the hide branch puts it back at x = 10, so all three
      // positions must agree.
      popOutObject.transform.parent.parent.localPosition = new Vector3(10.0f, 0.0f, 0.0f);
      // The base setup runs only after the hidden state is in place.
      base.Awake();
    }

    /// <summary>
    /// The delay and exitMode arguments are not used by this override.
    /// </summary>
    protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
      if(isShow)
      {
        SM_PlayControllerManager.Show(false);

        audioMixerManager.StopAudioSourceBGM();

        // The background fades from alpha 0 to 0.5 over 0.5 seconds, so it stays half transparent.
        LeanTween.value(popUpBackground, 0.0f, 0.5f, 0.5f).setOnUpdate((float t) => { popUpBackground.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, t); });
        LeanTween.scale(popOutObject, Vector3.one, 0.5f);

        popOutObject.transform.parent.parent.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      }
      else
      {
        // Hiding is instant with no tween, and it restores the exact state set in Awake.
        popUpBackground.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        popOutObject.transform.localScale = Vector3.zero;

        popOutObject.transform.parent.parent.localPosition = new Vector3(10.0f, 0.0f, 0.0f);
      }
    }

    /// <summary>
    /// The bonus pop-up shares the free-spin pop-up's background.
    /// </summary>
    protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
      if(isShow)
      {
        LeanTween.value(popUpBackground, 0.0f, 0.5f, 0.5f).setOnUpdate((float t) => { popUpBackground.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, t); });
        // bonusPopOutObject is optional, so the scale tween runs only when it is assigned.
        if(bonusPopOutObject != null) { LeanTween.scale(bonusPopOutObject, Vector3.one, 0.5f); }
      }
      else
      {       
        LeanTween.value(popUpBackground, 1.0f, 0.0f, 0.3f).setOnUpdate((float t) => { popUpBackground.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, t); });

        // Closing the bonus pop-up brings the play controller back. The free-spin path instead
        // hides it.
        SM_PlayControllerManager.Show(true);

        if(bonusPopOutObject != null) { LeanTween.scale(bonusPopOutObject, Vector3.zero, 0.3f); }
      }
    }

    protected override void HandleLanguage(LanguageData data)
    {
      if(data.localeCode == LocaleCode.CN)
      {
        youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
        popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
        freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
        congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");

      }
      else
      {
        youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
        popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
        freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
        congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
      }
      
      // The spin-state branches are checked in order: enter, then exit, then bonus. When no flag
      // is set, only the sprites and the continue titles change.
      if(spinManager.enterFreeSpinMode)
      {
        cloudListEnter.transform.localScale = Vector3.one;
        cloudListExit.transform.localScale = Vector3.zero;
        // On entry the title moves to x = -0.253. On exit it is centered at 0. Its y and z are
        // kept in both cases.
        youWinGO.transform.localPosition = new Vector3(-0.253f, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);
        if(titleFreeSpinNumber != null)
        {
          titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
        }
        if(titleFreeSpinCount != null)
        {
          titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
        }
      }
      else if(spinManager.exitFreeSpinMode)
      {
        cloudListExit.transform.localScale = Vector3.one;
        cloudListEnter.transform.localScale = Vector3.zero;
        youWinGO.transform.localPosition = new Vector3(0, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z);
        if(freeSpinWinAmount != null)
        {
          // The format groups digits and keeps the final 0, so 1234567 shows as "1,234,567" and 0
          // shows as "0" rather than an empty string.
          freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }
      }
      else if(spinManager.exitBonusMode)
      {
        // The bonus total comes from slotdata.totalWin, formatted the same way as the free-spin
        // win.
        long totalBonusWinned = spinManager.slotdata.totalWin;
        if(textBonus != null) { textBonus.GetComponent<tk2dTextMesh>().text = totalBonusWinned.ToString("###,###,###,##0"); }
      }

      for(int i = 0; i < titleContinue.Length; i++)
      {
        // Null entries in titleContinue are skipped, so the array may have gaps.
        if(titleContinue[i] != null) { titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue; }
      }
    }

    /// <summary>
    /// Order matters here: the pop-up is hidden, sound effects stop and the play controller is
    /// hidden before the base press logic runs.
    /// </summary>
    public override void PressFreeSpinButton()
    {
      ShowFreeSpinPopup(false, 0, false);
      audioMixerManager.StopAudioSourceSFX();
      SM_PlayControllerManager.Show(false);
      base.PressFreeSpinButton();
    }

    protected override void PlayEnterFeaturesSFX()
    {
      audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
    }

    public override void ChangeLanguage(LanguageData data)
    {
      base.ChangeLanguage(data);

      // Only EN and CN are handled. Any other locale leaves both objects as they were.
      switch (data.localeCode)
      {
        case LocaleCode.EN:
          chineseObject.SetActive(false);
          englishObject.SetActive(true);
          break;
        case LocaleCode.CN:
          englishObject.SetActive(false);
          chineseObject.SetActive(true);
          break;
      }
    }
  }
}
