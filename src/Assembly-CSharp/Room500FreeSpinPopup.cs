/*
 * Slides a free-spin pop-up up and down between two set heights with LeanTween, and fills its
 * titles from language data. Awake parks the pop-up at the hidden height and stores that position;
 * later moves reuse its x and z. On entering free spins the continue button is hidden and the base
 * class's PressFreeSpinButton is called automatically after a wait. On exit the button stays
 * visible for the player. The fade background is shown or hidden by moving it along x, not by
 * disabling it.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class Room500FreeSpinPopup : PopUpManagerV1
{
    /// <summary>
    /// Local position stored in Awake at the hidden height; only its x and z feed the show and hide
    /// targets.
    /// </summary>
    Vector3 defaultPos;
    public float showPositionY;
    public float hidePositionY;

    public GameObject glowObject;
    public GameObject freeSpinPopUpObject;

    protected override void Awake()
    {
        freeSpinPopUpObject.transform.localPosition = new Vector3(0, hidePositionY, -2.5f);
        defaultPos = freeSpinPopUpObject.transform.localPosition;
        base.Awake();
    }

    protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
        if (isShow)
        {
            if(exitMode)
            {
                popUpFreeSpinButton.SetActive(true);
                // Exit path: the button stays visible so the player can dismiss the pop-up;
                // easeOutBack overshoots slightly before it settles.
                LeanTween.move(freeSpinPopUpObject, new Vector3(defaultPos.x, showPositionY, defaultPos.z), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
                fadeBackground.transform.localPosition = new Vector3(0, 0, -1f);
            }
            else
            {
                // Auto-continue comes sooner when free spins came from login: 3 s instead of 5 s.
                // This wait is separate from the tween's own delay.
                if (spinManager.isFreeSpinFromLogin)
                {
                    ToggleFreeSpinMode(3f);
                }
                else
                {
                    ToggleFreeSpinMode(5f);
                }

                fadeBackground.transform.localPosition = new Vector3(0, 0, -1f);
                popUpFreeSpinButton.SetActive(false);
                LeanTween.move(freeSpinPopUpObject, new Vector3(defaultPos.x, showPositionY, defaultPos.z), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(delay);
            }
        }
        else
        {
            // Hiding takes 0.1 s and ignores the delay argument.
            LeanTween.move(freeSpinPopUpObject, new Vector3(defaultPos.x, hidePositionY, defaultPos.z), 0.1f);
            // Setting x to 5 pushes the fade background aside to hide it, while z stays at -1.
            fadeBackground.transform.localPosition = new Vector3(5f, 0, -1f);
        }
    }

    protected override void HandleLanguage(LanguageData data)
    {
        if (spinManager.enterFreeSpinMode)
        {
            titleFreeSpin.GetComponent<EasyFontTextMesh>().Text = string.Format(data.titleCongratulationFreeSpinsForRoom500, spinManager.slotdata.FreeSpinRemains);
        }
        else if (spinManager.exitFreeSpinMode)
        {
            // The format groups digits, so 1234567 becomes "1,234,567" and 0 gives "0".
            titleFreeSpin.GetComponent<EasyFontTextMesh>().Text = string.Format(data.titleCongratulationCoinsForRoom500, spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0"));
        }

        for (int i = 0; i < titleContinue.Length; i++)
        {
            if (titleContinue[i] != null)
            {
                titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
            }
        }
    }

    /// <summary>
    /// Hides the continue button, then presses it in code after delaySeconds, so the player never
    /// taps on entry.
    /// </summary>
    void ToggleFreeSpinMode(float delaySeconds)
    {
        popUpFreeSpinButton.SetActive(false);
        LeanTween.delayedCall(delaySeconds, () =>
        {
            PressFreeSpinButton();
        });
    }

}
