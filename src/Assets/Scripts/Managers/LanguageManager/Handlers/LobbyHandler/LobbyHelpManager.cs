/*
 * Paged help popup that shows its helpDetails pages one at a time by scaling them, starting with
 * page 0 visible and the rest scaled to zero. The left and right buttons step backwards and
 * forwards with wrap-around. Each step shrinks the current page, moves helpDetailsNumber, and the
 * shrink tween's completion grows whichever page the index then points at. ChangeLanguage rewrites
 * the button titles, the version line and the first five pages' text.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

// This is the help popup.
public class LobbyHelpManager : MonoBehaviour, ILanguageManager
{
    public GameObject[] helpDetails;
    public GameObject leftButton;
    public GameObject rightButton;

	public GameObject titleNext;
	public GameObject titlePrevious;
	public GameObject titleVersionCode;

	public AudioClip generalSound;

    /// <summary>
    /// Index of the visible page, kept within 0 to helpDetails.Length - 1 by the wrap-around in
    /// both step methods.
    /// </summary>
    private int helpDetailsNumber = 0;

    private tk2dUIItem helpLeftButton;
    private tk2dUIItem helpRightButton;

    /// <summary>
    /// Caches the button items here because Awake runs before OnEnable subscribes to them.
    /// </summary>
    void Awake()
    {
        helpLeftButton = leftButton.GetComponent<tk2dUIItem>();
        helpRightButton = rightButton.GetComponent<tk2dUIItem>();
    }

    void OnEnable()
    {
        helpLeftButton.OnClick += PreviousHelpDetails;
        helpRightButton.OnClick += NextHelpDetails;
    }

    void OnDisable()
    {
        // Unsubscribing pairs with OnEnable, so re-enabling the popup does not add a second
        // handler per click.
        helpLeftButton.OnClick -= PreviousHelpDetails;
        helpRightButton.OnClick -= NextHelpDetails;
    }

    void Start()
    {
        // Starts at 1 so page 0 keeps its authored scale and is the first page shown.
        for (int i = 1; i < helpDetails.Length; i++)
        {
            helpDetails[i].transform.localScale = new Vector3(0f, 0f, 0f);
        }

		LanguageManager.Register(this);
    }

    private void NextHelpDetails()
    {
        ValbeTia.SlotMachine.Sound.AudioClipExtension.PlaySfx(UtilityBox.Singleton<SoundBox>.Instance.lobbySound.sound01, null, SoundDuckingSetting.DoNotDuck);
        if (helpDetailsNumber < helpDetails.Length - 1)
        {
            LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);
            helpDetailsNumber++;
        }
        else
        {
            // Example with three pages: from index 2 the index wraps to 0, so page 2 shrinks and
            // page 0 grows.
            LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);
            helpDetailsNumber = 0;
        }
    }

    private void PreviousHelpDetails()
    {
        ValbeTia.SlotMachine.Sound.AudioClipExtension.PlaySfx(UtilityBox.Singleton<SoundBox>.Instance.lobbySound.sound01, null, SoundDuckingSetting.DoNotDuck);
        if (helpDetailsNumber > 0)
        {
            LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);
            // The index changes right after the tween starts, so ShowHelpDetails reads the new
            // index when the tween completes.
            helpDetailsNumber--;
        }
        else
        {
            LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(0f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowHelpDetails);
            helpDetailsNumber = helpDetails.Length - 1;
        }
    }

    private void ShowHelpDetails()
    {
        LeanTween.scale(helpDetails[helpDetailsNumber], new Vector3(1f, 1f, 1f), 0.1f).setEase(LeanTweenType.easeOutBounce);
    }

    IEnumerator PressEffect(GameObject PressObject)
    {
        // Dims the sprite to half brightness for 0.1 seconds, then restores full white.
        PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        yield return new WaitForSeconds(0.1f);
        PressObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
    }

	public void ChangeLanguage(LanguageData manager) {

		// update Previous
		if (titlePrevious != null)
			titlePrevious.GetComponent<EasyFontTextMesh>().Text =  manager.titlePreviousBtn;
		
		// update Next
		if (titleNext != null)
			titleNext.GetComponent<EasyFontTextMesh>().Text =  manager.titleNextBtn;
		
		// update Version
		if (titleVersionCode != null) {
			var environment = "";
			if (Shell.Data.Configuration.Instance.CurrentEnvironment != Shell.Data.Environment.PROD) {
				environment = " (" + Shell.Data.Configuration.Instance.CurrentEnvironment + ")";
			}
			// Argument {1} is 1065 with the environment suffix appended as a string, so PROD gives
			// 1065 alone and other environments add their name in brackets.
			titleVersionCode.GetComponent<EasyFontTextMesh>().Text = string.Format (manager.titleVersionCode, "4.0", 1065 + environment);
		}
			
		// update TnC
		if (helpDetails [0] != null)
			helpDetails [0].GetComponent<EasyFontTextMesh> ().Text = manager.titleTextTnC1;

		if (helpDetails [1] != null)
			helpDetails [1].GetComponent<EasyFontTextMesh> ().Text = manager.titleTextTnC2;

		if (helpDetails [2] != null)
			helpDetails [2].GetComponent<EasyFontTextMesh> ().Text = manager.titleTextTnC3;

		if (helpDetails [3] != null)
			helpDetails [3].GetComponent<EasyFontTextMesh> ().Text = manager.titleTextTnC4;

		if (helpDetails [4] != null)
			helpDetails [4].GetComponent<EasyFontTextMesh> ().Text = manager.titleTextTnC5;
	}


}
