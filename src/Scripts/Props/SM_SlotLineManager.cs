/*
 * Lets the player cycle the number of paylines with add and remove buttons. Each click handler
 * does nothing when the machine's fixedTotalLine option is set or SpinManager reports spinning,
 * checking or a respin. Otherwise it plays a sound, flashes the button and clears line checking.
 * It then steps the line count kept in spinManager.slotdata, updates the label, shows the lines
 * and recalculates the bet. Awake must find the buttons before OnEnable subscribes to their
 * clicks, and Start reads the upper limit from SlotMachineCore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;

public class SM_SlotLineManager : MonoBehaviour
{
	/// <summary>
	/// Refreshed from spinManager on each click and used only as a snapshot for that click.
	/// </summary>
	private bool inSpinning;
	private bool inChecking;
	private int totalLines;
	private int maxTotalLines;
	private GameObject slotMachineReelsLineManage;
	public GameObject textLine;
	public GameObject slotMachineAddLineButton;
	public GameObject slotMachineRemoveLineButton;
    private SlotMachineCore currentSlotMachine;

    /// <summary>
    /// Resolved in Awake because OnEnable, which runs before Start, subscribes to their OnClick
    /// events.
    /// </summary>
    private tk2dUIItem addLineButton;
    private tk2dUIItem removeLineButton;
    private ReelsLineManager slotMachineReelsLineManageScript;
    private static SM_SlotLineManager instance;

    private ValbeTia.SlotMachine.SpinManager spinManager;

	public static SM_SlotLineManager Instance
	{
		get
		{
			if (!instance && !instance)
			{
				instance = FindObjectOfType(typeof(SM_SlotLineManager)) as SM_SlotLineManager;
			}
			return instance;
			
		}
	}

    void Awake()
    {
        addLineButton = slotMachineAddLineButton.GetComponent<tk2dUIItem>();
        removeLineButton = slotMachineRemoveLineButton.GetComponent<tk2dUIItem>();
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        spinManager = FindObjectOfType<SpinManager>();
    }

    void OnEnable()
    {
        addLineButton.OnClick += AddGameLine;
        removeLineButton.OnClick += RemoveGameLine;
    }

    void OnDisable()
    {
        addLineButton.OnClick -= AddGameLine;
        removeLineButton.OnClick -= RemoveGameLine;
    }

    // Use this for initialization
	void Start ()
	{
        slotMachineReelsLineManageScript = FindObjectOfType<ReelsLineManager> ();
        
        // Half alpha marks the buttons as inactive, and both handlers also return early in this
        // mode.
        if (currentSlotMachine.customOption.fixedTotalLine)
        {
            slotMachineAddLineButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
            slotMachineRemoveLineButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
        }
        
        // Upper bound for the count, which wraps between 1 and this value.
        maxTotalLines = currentSlotMachine.TotalLines();

		
	}

	private void AddGameLine ()
	{
        // dont change lines if fixedTotalLine is set to true
        if (currentSlotMachine.customOption.fixedTotalLine)
        {
            return;
        }

        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin)
		{			
			AudioClipExtension.PlaySfx(lineUp, null, SoundDuckingSetting.DoNotDuck);
			StartCoroutine(PressEffect(slotMachineAddLineButton));
			slotMachineReelsLineManageScript.ResetLineChecking();
			
			// Reads the current count from slotdata, not from the field. With a maximum of 20, a
			// count of 20 wraps to 1 and 7 goes to 8.
			totalLines = spinManager.slotdata.totalLines;
			if (totalLines == maxTotalLines)
				totalLines = 1;
			else
				totalLines++;

            spinManager.slotdata.totalLines = totalLines;
			textLine.GetComponent<EasyFontTextMesh>().Text = totalLines.ToString();

			slotMachineReelsLineManageScript.ShowLine(totalLines);
			// Runs last, after the new count has been stored in slotdata.
			spinManager.CalTotalBet();
		}
	}

	private void RemoveGameLine ()
	{
        // dont change lines if fixedTotalLine is set to true
        if (currentSlotMachine.customOption.fixedTotalLine)
        {
            return;
        }

        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin)
		{
			AudioClipExtension.PlaySfx(lineDown, null, SoundDuckingSetting.DoNotDuck);
			StartCoroutine(PressEffect(slotMachineRemoveLineButton));
			slotMachineReelsLineManageScript.ResetLineChecking();

			totalLines = spinManager.slotdata.totalLines;
			// With a maximum of 20, a count of 1 wraps to 20 and 8 goes to 7.
			if (totalLines == 1)
				totalLines = maxTotalLines;
			else
				totalLines--;

            spinManager.slotdata.totalLines = totalLines;
			textLine.GetComponent<EasyFontTextMesh>().Text = totalLines.ToString();
			
			slotMachineReelsLineManageScript.ShowLine(totalLines);
			
			spinManager.CalTotalBet();
		}
	}

	/// <summary>
	/// Darkens the sprite to half brightness for 0.1 s, then sets it to opaque white rather than
	/// its previous colour.
	/// </summary>
	private IEnumerator PressEffect (GameObject PressObject)
	{
		PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
		yield return new WaitForSeconds(0.1f);			
		PressObject.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// Clips for the add and remove clicks, played through PlaySfx without ducking.
	/// </summary>
	[Header("Audio")]
	public AudioClip lineUp;
	public AudioClip lineDown;
}
