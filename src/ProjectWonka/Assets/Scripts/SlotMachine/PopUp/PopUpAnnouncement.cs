/*
 * Runs a single announcement popup. Show centres it while keeping its depth, activates it, turns
 * on the main camera's blur, wires a click on the transparent mask to Hide and sets the game icon.
 * Hide moves it back, deactivates it and turns the blur off. The title and description texts come
 * from LanguageManager, which it registers with at Start.
 */
using UnityEngine;
using ValbeTia.Utils;

public class PopUpAnnouncement : UtilityBox.Singleton<PopUpAnnouncement>, ILanguageManager
{
    public EasyFontTextMesh txtAnnouncement;
    public EasyFontTextMesh txtDescription;
    public GameObject gameIcon;
    public GameObject goTransparentMask;
    /// <summary>
    /// Captured in Awake so Hide can return the popup to where it sat before Show moved it.
    /// </summary>
    private Vector3 defaultPosition;

    void TransparentMaskClicked()
    {
        Hide();
    }

    void Awake()
    {
        defaultPosition = this.transform.localPosition;
    }

    void Start()
    {
        LanguageManager.Register(this);
        LanguageManager.Instance.ApplyChanges();
    }

    public void Show(string id)
    {
        transform.localPosition = new Vector3(0, 0, defaultPosition.z);
        Instance.gameObject.SetActive(true);
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = true;
        goTransparentMask.GetComponent<tk2dUIItem>().OnClick += TransparentMaskClicked;
        goTransparentMask.SetActive(true);
        // With a null id the icon keeps its current sprite; otherwise the sprite name is the fixed
        // prefix plus id.
        if (id != null)
        {
            string game = "SM_SlotRoom" + id;
            gameIcon.GetComponent<tk2dSprite>().SetSprite(game);
        }
    }

    public void Hide()
    {
        transform.localPosition = defaultPosition;
        Instance.gameObject.SetActive(false);
        Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled = false;
    }

    public void ChangeLanguage(LanguageData languageData)
    {
        // Null text fields are skipped, so either label may be left unassigned.
        if (txtAnnouncement != null)
        {
            txtAnnouncement.Text = languageData.titleAnnouncement;
        }

        if (txtDescription != null)
        {
            txtDescription.Text = languageData.announceNewGame;
        }
    }
}
