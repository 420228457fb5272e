/*
 * Shows a loading overlay. If the scene holds an object tagged CustomLoading, Show moves it into
 * customContainer, adds a powered-by logo canvas loaded from Resources, and hides the default
 * background, title and dots. Otherwise the default set is shown at full scale. Hide deactivates
 * the overlay and destroys whatever customContainer holds. The title text comes from the current
 * locale when the overlay is shown and is replaced whenever ChangeLanguage receives new locale
 * data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using UtilityBox;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class LoadingIndicatorManager : Singleton<LoadingIndicatorManager>, ILanguageManager
{
    public GameObject title;
    public GameObject loadingDots;

    [Header("CustomLoading")]
    public GameObject customContainer;

    [Header("Default Set")]
    public GameObject defaultBackground;
    public GameObject defaultLoadingComponent;
    public AnimateDots animateDot;
    public GameObject[] Reel;
    public Sprite[] fruitSprites;

    void Start()
    {
        LanguageManager.Register(this);

        // Keeps the container's local x and y and sets only its local z to -18.
        customContainer.transform.localPosition =
            new Vector3(customContainer.transform.localPosition.x,
                        customContainer.transform.localPosition.y,
                        -18);
    }

    void CheckScreenSize()
    {
    }

    public static void Hide()
    {
        // Coroutines and the repeating runLoop invoke are stopped and the custom container is
        // emptied, so nothing from the previous loading screen carries into the next Show.
        Instance.StopAllCoroutines();
        Instance.gameObject.SetActive(false);
        Instance.ClearExistingCustomLoading();
        Instance.CancelInvoke("runLoop");
    }

    void DisableBlurCameraIfExists()
    {
        // Only the BlurOptimized effect on the main camera is turned off, and Hide does not turn
        // it back on.
        BlurOptimized blur = Camera.main.GetComponent<BlurOptimized>();

        if (blur != null)
        {
            blur.enabled = false;
        }
    }

    public static void Show()
    {
        Instance.DisableBlurCameraIfExists();
        Instance.gameObject.SetActive(true);

        GameObject customLoad        = GameObject.FindGameObjectWithTag("CustomLoading");
        GameObject poweredLogoCanvas = null;

        if (customLoad != null)
        {
            // Passing true hides the default background and component and scales the title and
            // dots to zero, so they stay invisible even after DisplayText activates the dots
            // below.
            Instance.PrepareCustomLoading(true);
            Instance.defaultLoadingComponent.SetActive(false);
            // Clearing runs before the new object is parented, so the incoming custom loader is
            // not among the children destroyed.
            Instance.ClearExistingCustomLoading();

            customLoad.transform.SetParent(Instance.customContainer.transform);
            customLoad.transform.localPosition = Vector3.zero;

            poweredLogoCanvas                  =
                Instantiate(Resources.Load("PoweredLogoCanvas")) as GameObject;

            poweredLogoCanvas.transform.SetParent(Instance.customContainer.transform);
            poweredLogoCanvas.transform.localPosition = Vector3.zero;

            // The logo image is hidden only when the custom object has a CloneGameLoading
            // component that reports a clone game.
            if (customLoad.GetComponent<CloneGameLoading>() != null &&
                customLoad.GetComponent<CloneGameLoading>().IsCloneGame())
            {
                poweredLogoCanvas.transform.Find("PoweredLogoImage").gameObject.SetActive(false);
            }

            Instance.DisplayText();

            return;
        }

        Instance.DisplayText();

        if (poweredLogoCanvas != null)
        {
            poweredLogoCanvas.SetActive(false);
        }

        Instance.defaultLoadingComponent.SetActive(true);
        Instance.ShowDefaultIndicator();
    }

    void DisplayText()
    {
        title.GetComponent<UnityEngine.UI.Text>().text = LanguageManager.CurrentLocaleData().titleLoading;
        loadingDots.SetActive(true);
        animateDot.Init("");
    }

    void PrepareCustomLoading(bool loadCustom = true)
    {
        defaultBackground.SetActive(!loadCustom);
        defaultLoadingComponent.SetActive(!loadCustom);

        if (!loadCustom)
        {
            title.transform.localScale = new Vector3(1, 1, 1);
            loadingDots.transform.localScale = new Vector3(1, 1, 1);

            return;
        }

        title.transform.localScale = new Vector3(0, 0, 0);
        loadingDots.transform.localScale = new Vector3(0, 0, 0);
    }

    void ClearExistingCustomLoading()
    {
        // Destroy is deferred until the end of the frame, so childCount stays fixed during the
        // loop and every child is removed.
        for (int i = 0; i < Instance.customContainer.transform.childCount; i++)
        {
            Destroy(Instance.customContainer.transform.GetChild(i).gameObject);
        }
    }

    void ShowDefaultIndicator()
    {
        PrepareCustomLoading(false);
    }

    public void ChangeLanguage(LanguageData manager)
    {
        title.GetComponent<UnityEngine.UI.Text>().text = manager.titleLoading;
    }

    void Check()
    {
        // Only active objects tagged Popup are found, and each one is deactivated.
        GameObject[] loadingPopUpArray = GameObject.FindGameObjectsWithTag("Popup");

        foreach (GameObject loadingPopUp in loadingPopUpArray)
        {
            loadingPopUp.SetActive(false);
        }
    }
}
