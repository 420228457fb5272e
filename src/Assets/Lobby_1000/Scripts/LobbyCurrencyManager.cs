/*
 * Runs a currency notice popup. A cached close button plays a click sound and closes all lobby
 * popups, and localized text fills the notice, with the last line showing the currency name and
 * rate.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

public class LobbyCurrencyManager : MonoBehaviour, ILanguageManager
{
    public GameObject closeButton;
    public GameObject titleCurrencyNotice;
    public GameObject titleCurrencyContent01;
    public GameObject titleCurrencyContent02;

    private tk2dUIItem closeBtn;

    void Awake()
    {
        closeBtn = closeButton.GetComponent<tk2dUIItem>();
    }

    /// <summary>
    /// Awake has already cached closeBtn, and subscribing here while unsubscribing in OnDisable
    /// keeps one handler per enabled period.
    /// </summary>
    void OnEnable()
    {
        closeBtn.OnClick += ClosePopUp;
    }

    void OnDisable()
    {
        closeBtn.OnClick -= ClosePopUp;
    }

    void Start()
    {
        LanguageManager.Register(this);
    }

    void ClosePopUp()
    {
        AudioClipExtension.PlaySfx(SoundBox.Instance.lobbySound.btn04);
        LobbyTopManager.Instance.CloseAllPopUp();
    }

    public void ChangeLanguage(LanguageData manager)
    {
        string tcy           = DataManager.Instance.currencyName;
        // Rounds to two decimals, then formats with grouping and current-culture separators. For
        // example, 1234.567 becomes 1234.57 and then "1,234.57", and 0 gives "0.00".
        string currancyValue =
            (Mathf.Round(DataManager.Instance.currencyRate * 100) / 100).ToString("###,###,###,##0.00");

        if (titleCurrencyNotice != null)
        {
            titleCurrencyNotice.GetComponent<EasyFontTextMesh>().Text =
                manager.titleCurrencyNotice;
        }

        if (titleCurrencyContent01 != null)
        {
            titleCurrencyContent01.GetComponent<EasyFontTextMesh>().Text =
                 manager.titleCurrencyContent01;
        }

        if (titleCurrencyContent02 != null)
        {
            titleCurrencyContent02.GetComponent<EasyFontTextMesh>().Text =
                manager.titleCurrencyContent02 + " " + tcy + " " + currancyValue;
        }
    }
}
