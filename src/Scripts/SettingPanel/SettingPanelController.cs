/*
 * Drives the sliding settings panel and its tabs. Awake collects the sub-panels, Start finds the
 * tagged settings root and parks it and the feature pop-up off-screen, and the public methods
 * tween them back with LeanTween. Opening and closing the root also notify every sub-panel that
 * carries a PanelBehaviour component. The jackpot and feature pop-up panels slide on their own,
 * each tracked by its own toggle flag.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class SettingPanelController : MonoBehaviour 
{
	/// <summary>
	/// Implemented by sub-panel components that need a call when the whole settings panel shows or
	/// hides.
	/// </summary>
	public interface PanelBehaviour
    {
        void OnOpen();
        void OnClose();
    }

	private GameObject settingPanel;
	public GameObject gameSettingPanel;
	public GameObject betSettingPanel;
	public GameObject paytablePanel;
	public GameObject jackpotPanel;
	public GameObject featurePopUpPanel;

	private GameObject[] panels;

	private bool isJackpotToggle = false;
    private bool isFeaturePopUpTrigger = false;

	private void Awake() 
	{
		// Takes the inspector references once, so the order here sets the order of the OnOpen and
		// OnClose calls.
		panels = new GameObject[]{ gameSettingPanel, betSettingPanel, paytablePanel, jackpotPanel, featurePopUpPanel };
		
    }

	private void OnEnable()
    {
        SlotMachineEvent.ShowEnterFeaturePopUp += ShowFeaturePopUpPanel;
    }

	private void OnDisable()
    {
        SlotMachineEvent.ShowEnterFeaturePopUp -= ShowFeaturePopUpPanel;
    }

	private void Start()
    {
        settingPanel = GameObject.FindGameObjectWithTag("SettingPanel");
		// The hidden position is 1000 units below, so ShowSettingPanel must not run before Start
		// has found this object.
		settingPanel.transform.localPosition = new Vector3(0, -1000, 1);

        featurePopUpPanel.transform.localPosition = new Vector3(1, 1000, 1);
    }

    #region Panel Controls

    public void ShowSettingPanel()
	{
		LeanTween.moveLocal(settingPanel, new Vector3(0, 0, 0), 0.2f);
		// Each opening resets the visible tab to bet settings.
		ShowBetSettingPanel();
		foreach(GameObject panel in panels)
		{
			PanelBehaviour panelBehaviour = panel.GetComponent<PanelBehaviour>();

			if(panelBehaviour != null)
			{
				panelBehaviour.OnOpen();
			}
		}
	}

	public void HideSettingPanel()
	{
		LeanTween.moveLocal(settingPanel, new Vector3(0, -1000, 0), 0.2f);
		foreach(GameObject panel in panels)
		{
			PanelBehaviour panelBehaviour = panel.GetComponent<PanelBehaviour>();

			if(panelBehaviour != null)
			{
				panelBehaviour.OnClose();
			}
		}
	}

	public void ShowGameSettingPanel()
	{
		gameSettingPanel.SetActive(true);
		betSettingPanel.SetActive(false);
		paytablePanel.SetActive(false);
	}

	public void ShowBetSettingPanel()
	{
		gameSettingPanel.SetActive(false);
		betSettingPanel.SetActive(true);
		paytablePanel.SetActive(false);
	}

	public void ShowPaytablePanel()
	{
		gameSettingPanel.SetActive(false);
		betSettingPanel.SetActive(false);
		paytablePanel.SetActive(true);
	}


	public void ToggleJackpotPanel()
	{
		isJackpotToggle = !isJackpotToggle;

		if(isJackpotToggle == true)
		{
			LeanTween.moveLocal(jackpotPanel, new Vector3(0, 0, 0), 0.2f);
		}
		else
		{
			LeanTween.moveLocal(jackpotPanel, new Vector3(-1500, 0, 0), 0.2f);
		}
	}

    public void ShowFeaturePopUpPanel(int mode)
    {
        // mode is not used: every event call flips the flag, so a first call slides the pop-up in
        // and a second slides it back up to y 1000.
        isFeaturePopUpTrigger = !isFeaturePopUpTrigger;

        if (isFeaturePopUpTrigger == true)
        {
            LeanTween.moveLocal(featurePopUpPanel, new Vector3(0, 0, 0), 0.2f);
        }
        else
        {
            LeanTween.moveLocal(featurePopUpPanel, new Vector3(0, 1000, 0), 0.2f);
        }
    }

	#endregion

}
