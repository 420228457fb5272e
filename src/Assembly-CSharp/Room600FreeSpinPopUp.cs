/*
 * Shows the room 600 free-spin pop-up by fading in a background and scaling up a pop-out object,
 * and hides it instantly. Awake makes both hidden (fully transparent, zero scale) before base
 * initialisation runs. HandleLanguage picks an enter or an exit layout from the spin manager's
 * flags. It toggles the enter and exit cloud groups by scale and writes either the free-spin count
 * or the total coin win into the titles.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class Room600FreeSpinPopUp : PopUpManagerV1
{
    public GameObject numberListItem;
    public GameObject cloudListEnter; //list of clouds coming out from sides
    public GameObject cloudListExit;  //list of clouds coming out from center when free spin end

    public GameObject popUpBackground;
    public GameObject popOutObject;

    public EasyFontTextMesh titleYouWon;
    public EasyFontTextMesh titleFreeSpinNumber, titleFreeSpinCount;

    protected override void Awake()
    {
        popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        popOutObject.transform.localScale = Vector3.zero;
        base.Awake();
    }

    protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
        if (isShow == true)
        {         
            // Alpha rises from 0 to fully opaque over 0.5 s, and the pop-out grows to full size at
            // the same time.
            LeanTween.value(popUpBackground, 0f, 1f, 0.5f).setOnUpdate((float t) =>
            {
                popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t);
            });

            LeanTween.scale(popOutObject, Vector3.one, 0.5f);
        }
        else
        {           
            // Hiding is immediate with no tween and restores the same start state Awake sets, so
            // the next show fades from zero again.
            popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;
        }
    }

    protected override void HandleLanguage(LanguageData data)
    {
        if(spinManager.enterFreeSpinMode)
        {
            // Clouds are shown or hidden by setting scale to 1 or 0, not by activation.
            // numberListItem, which holds the spin count, is active only on entry.
            cloudListEnter.transform.localScale = Vector3.one;
            cloudListExit.transform.localScale = Vector3.zero;
            numberListItem.SetActive(true);

            titleYouWon.Text = data.room600YouWin;
            titleFreeSpinNumber.Text = spinManager.slotdata.FreeSpinRemains.ToString();
            titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
        }
        else if (spinManager.exitFreeSpinMode)
        {
            cloudListExit.transform.localScale = Vector3.one;
            cloudListEnter.transform.localScale = Vector3.zero;
            numberListItem.SetActive(false);
            // On exit the coin total goes into the inherited titleFreeSpin text, grouped so that
            // 2500000 reads "2,500,000".
            titleFreeSpin.GetComponent<EasyFontTextMesh>().Text = string.Format(data.room600FreeSpinCoinWon, spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0"));
        }

        for (int i = 0; i < titleContinue.Length; i++)
        {
            if (titleContinue[i] != null)
            {
                titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
            }
        }
    }
}
