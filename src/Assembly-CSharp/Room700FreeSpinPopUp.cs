/*
 * Room 700 version of the free-spin pop-up: the background fades to half opacity and the pop-out
 * object scales up, and hiding resets both at once. Awake centres freeSpinPopUp, then makes the
 * background transparent and the pop-out zero scale before base initialisation. HandleLanguage
 * first swaps the sprite-based labels to CN or default art by locale. It then switches the enter
 * and exit cloud groups and writes the remaining spins or the total coin win. The tk2d and
 * EasyFont text fields are optional and skipped when null.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class Room700FreeSpinPopUp : PopUpManagerV1
{
    public GameObject cloudListEnter; //list of clouds coming out from sides
    public GameObject cloudListExit;  //list of clouds coming out from center when free spin end

    public GameObject popUpBackground;
    public GameObject popOutObject;

    public GameObject youWinGO, freeSpinGO, congratzGO;

    public tk2dTextMesh freeSpinWinAmount;
    public tk2dTextMesh titleFreeSpinNumber;
    public EasyFontTextMesh titleFreeSpinCount;

    protected override void Awake()
    {
        freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
        popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        popOutObject.transform.localScale = Vector3.zero;
        base.Awake();
    }

    protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
        Debug.Log("isShow: " + isShow.ToString());

        if (isShow == true)
        {
            // Background alpha stops at 0.5, so the scene stays half visible behind the pop-up.
            LeanTween.value(popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((float t) =>
            {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
            });

            LeanTween.scale(popOutObject, Vector3.one, 0.5f);
        }
        else
        {
            // Hiding is immediate and restores the Awake state, so the next show fades up from
            // zero.
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            popOutObject.transform.localScale = Vector3.zero;
        }
    }

    protected override void HandleLanguage(LanguageData data)
    {
        // Only CN gets its own sprites; every other locale uses the default sprite names, which
        // must exist in the sprite collection.
        if (data.localeCode == LocaleCode.CN)
        {
            youWinGO.GetComponent<tk2dSprite>().SetSprite("youwinCN");
            popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continueCN");
            freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespinCN");
            congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulationCN");
        }
        else
        {
            youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
            popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
            freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
            congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
        }

        if (spinManager.enterFreeSpinMode)
        {
            // Scale 1 or 0 shows one cloud group and hides the other; unlike room 600, no number
            // item is toggled here.
            cloudListEnter.transform.localScale = Vector3.one;
            cloudListExit.transform.localScale = Vector3.zero; 

            if(titleFreeSpinNumber!=null)
            {
                titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString(); 
            }   

            if(titleFreeSpinCount!=null)
            {
                titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
            }           
         
        }
        else if (spinManager.exitFreeSpinMode)
        {
            cloudListExit.transform.localScale = Vector3.one;
            cloudListEnter.transform.localScale = Vector3.zero;

            if(freeSpinWinAmount!=null)
            {
                // Written as grouped digits, so 98765 gives "98,765".
                freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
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
