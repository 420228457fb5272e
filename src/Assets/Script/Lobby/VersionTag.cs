/*
 * Shows the build's environment badge and version text in the lobby, and reveals a hidden object
 * after repeated taps. Awake picks the badge sprite from the configured environment, Start
 * registers for language changes, and each language change rewrites the version text from the
 * language's format string.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;

namespace ValbeTia
{
public class VersionTag : MonoBehaviour, ILanguageManager {

	[SerializeField]
	GameObject environment;

	[SerializeField]
	Text textVersion;

    public Sprite devLabel;
    public Sprite uatLabel;

    [SerializeField]
    private GameObject easterObject;

    int countEaster;

    /// <summary>
    /// The hidden object starts off and is only shown by CounterEnableEaster.
    /// </summary>
    void Awake()
    {
        if(easterObject != null)
            easterObject.SetActive(false);

        ShowEnvironment();
	}

	// Use this for initialization
	void Start ( ) {
		LanguageManager.Register(this);
    }

	void ShowEnvironment(){
		Shell.Data.Environment environmentCode =  Shell.Data.Configuration.Instance.CurrentEnvironment;
		// DEV and UAT swap the badge sprite; PROD hides the badge. Any other value leaves it as it
		// is in the scene.
		switch(environmentCode)
        {
            case Shell.Data.Environment.DEV:
                environment.GetComponent<Image>().sprite = devLabel;
                break;
            case Shell.Data.Environment.UAT:
                environment.GetComponent<Image>().sprite = uatLabel;
                break;
            case Shell.Data.Environment.PROD:
                environment.SetActive(false);
                break;
        }
	}

	public void ChangeLanguage(LanguageData data){
		// Fills the language's version format with a fixed string and number as its first two
		// arguments.
		textVersion.text = string.Format(data.titleVersionCode, "4.0", 1065);
	}


    /// <summary>
    /// Counts every call; the 11th call and every one after it show the object.
    /// </summary>
    public void CounterEnableEaster()
    {
        countEaster = countEaster + 1;
        bool easter = countEaster > 10 ? true : false;
        easterObject.SetActive(easter);
    }

    public void FabricCrashIt()
    {
    }


    public void FabricNonFatal()
    {
    }
}
}
