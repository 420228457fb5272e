/*
 * Drives the win-line display for one slot room. It dims and restores the sprites in reelsSymbols,
 * switches between the idle and win pay-line indicators, raises hit icons and shows their
 * WinFrame, picks a symbol sound, and flashes a five-of-a-kind object. DisplayAllWinLine and
 * ShowCurrentWinLine dim the sprites to half alpha, and DisableAllLines brings back full alpha and
 * the idle indicators. AdditionalIconAnimation lifts icons, and StopAllAdditionalIconAnimation
 * puts every SlotIconManager in the scene back. Awake registers with LanguageManager so that
 * ChangeLanguage can toggle the English and Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;

using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

using UnityEngine;
using ValbeTia.Utils;

using System.Linq;

namespace ValbeTia.SlotMachine
{
public class Room2900LineManager : LineManagerV3, ILanguageManager
{
	/// <summary>
	/// Shown only when the locale is EN. ChangeLanguage hides them for any other locale.
	/// </summary>
	[Space(10f)]
	public GameObject[] englishObject;
	public GameObject[] chineseObject;
	/// <summary>
	/// Idle indicators are active by default. ShowCurrentWinLine swaps them for payLineWinObject,
	/// and ResetLineNumber swaps them back.
	/// </summary>
	[Space(10f)]
	public GameObject[] payLineIdleObject;
	public GameObject[] payLineWinObject;
	/// <summary>
	/// Each text gets the same one-based line number.
	/// </summary>
	public tk2dTextMesh[] payLineNumberText;

	/// <summary>
	/// Cleans up, restores the idle indicators and returns every non-null sprite to full alpha,
	/// undoing the 0.5 dimming done by ShowCurrentWinLine and DisplayAllWinLine.
	/// </summary>
	protected override void DisableAllLines()
    {
		OnCleanUp();

		ResetLineNumber();
		
		for(int i=0; i < reelsSymbols.Length; i++)
		{
			if(reelsSymbols.Length != 0 && reelsSymbols[i] != null)
			{	
                Color tempC = reelsSymbols[i].GetComponent<tk2dSprite>().color;
				reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempC.r, tempC.g, tempC.b, 1f);
			}
		}
	}

	private void ResetLineNumber()
	{
		foreach(GameObject obj in payLineIdleObject)
		{
			obj.SetActive(true);
		}
		foreach(GameObject obj in payLineWinObject)
		{
			obj.SetActive(false);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		LanguageManager.Register(this);

		// The object starts hidden at local z 60. FiveOfKindAnimation only toggles and rescales
		// it, so this depth is kept.
		fiveOfKind.SetActive(false);
		fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);

		ResetLineNumber();


    }

	/// <summary>
	/// Dims every sprite except index i to half alpha. When reelsLine has entries, it also shows
	/// the win indicators and writes the one-based number, so i = 0 shows "1".
	/// </summary>
	protected override void ShowCurrentWinLine(int i)
	{
		Debug.Log ("Show Current Win Line "+i);
		for(int k=0; k < reelsSymbols.Length; k++)
		{
			if(reelsSymbols.Length != 0 && reelsSymbols[k] != null && k != i)
			{	
                Color tempC = reelsSymbols[k].GetComponent<tk2dSprite>().color;
				reelsSymbols[k].GetComponent<tk2dSprite>().color = new Color(tempC.r, tempC.g, tempC.b, 0.5f);
			}

			if(reelsLine != null && reelsLine.Length != 0)
			{
				foreach(GameObject obj in payLineIdleObject)
				{
					obj.SetActive(false);
				}
				foreach(GameObject obj in payLineWinObject)
				{
					obj.SetActive(true);
				}
				foreach(tk2dTextMesh txt in payLineNumberText)
				{
					txt.text = ((i + 1)).ToString();
				}
			}
		}
	}
	protected override void DisplayAllWinLine(List<WinningLine> winningLineList) {
        // Nothing is shown when no of-a-kind win was recorded or while a big win is playing.
        if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) {
            return;
        }

        List<SlotIconManager> iconList = new List<SlotIconManager>();
        Debug.Log("Total Win line count: " + winLines.Count);
		for(int k=0; k < reelsSymbols.Length; k++)
		{
			if(reelsSymbols.Length != 0 && reelsSymbols[k] != null)
			{	
                Color tempC = reelsSymbols[k].GetComponent<tk2dSprite>().color;
				reelsSymbols[k].GetComponent<tk2dSprite>().color = new Color(tempC.r, tempC.g, tempC.b, 0.5f);
			}
		}

        // All sprites are dimmed first. Each winning line then re-lights its own sprite at index
        // item.Line (when UseNumberGlow is set) and animates its hit icons, so several lines stay
        // lit together.
        foreach(var item in winningLineList) {
            iconList.Clear();

			int i = item.Line;

            SetAllWinLineStatus(i);
            
			if(UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[i] != null)
			{	
                Color tempC = reelsSymbols[i].GetComponent<tk2dSprite>().color;
				reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempC.r, tempC.g, tempC.b, 1f);
			}

            // Show line animation
            iconList = GetHitSymbolsToAnimate(i, item.NumberOfSymbol, item.Direction);

            AdditionalIconAnimation(iconList, i, true);
        }
	}

    /// <summary>
    /// Runs the base line animation, then places the payout text for this line.
    /// </summary>
    protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
    {
        Debug.Log("show pay out text");

        base.AdditionalLineAnimation(lineReference, winningLine);

        payout.DisplayPayoutAt(lineReference, winningLine);
    }


	/// <summary>
	/// Returns 2 seconds from FiveOfKindAnimation only when exactly five of a kind won and the
	/// object exists. Otherwise it returns 0.
	/// </summary>
	public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
	{
		if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5
		&& fiveOfKind != null)
		{
			return FiveOfKindAnimation();
		}
		return 0f;
	}

	/// <summary>
	/// Reports 0 seconds to the caller, whatever DisplayAllWinLine showed.
	/// </summary>
	public override float ShowAllWinLines(List<WinningLine> winningLineList)
	{
        Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

		DisplayAllWinLine(winningLineList);

		return 0f;
	}

	protected override float WinlineShowDelay ()
	{
        return 3.2f;
    }

    /// <summary>
    /// StopFiveAnimation hides the object after 1.5 seconds, while the caller is told to wait 2
    /// seconds.
    /// </summary>
    protected override float FiveOfKindAnimation()
    {
        fiveOfKind.SetActive(true);
		fiveOfKind.transform.localScale = Vector3.one;

        StartCoroutine(StopFiveAnimation(1.5f));

        return 2f;
    }

		
    IEnumerator StopFiveAnimation(float time)
    {
        yield return new WaitForSeconds(time);

        fiveOfKind.SetActive(false);
    }

	/// <summary>
	/// True for symbol ids 1, 2, 5 and 201 to 204, and false for any other id.
	/// </summary>
	bool NoFrameSymbols(int symbol)
	{
		bool returnVal = false;

		switch (symbol)
		{
		case 1:
		case 2:
		case 5:
		case 201:
		case 202:
		case 203:
		case 204:
			returnVal = true;
			break;
		default:
			returnVal = false;
			break;
		}
		return returnVal;
	}

    protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
    {
		if(currentSlotMachine.spinManager.inBigWin)
		{
			return;
		}

        foreach (var icon in iconList) {
			// Moves each hit icon one unit along negative z from its OriginalPosition and shows
			// its WinFrame child if it has one. StopAllAdditionalIconAnimation undoes both.
			icon.transform.localPosition = icon.OriginalPosition + (Vector3.forward * -1f);

			Transform iconWinFrame = icon.transform.Find("WinFrame");
			if(iconWinFrame != null)
				iconWinFrame.gameObject.SetActive(true);
		}

        // The sound index is chosen as follows. An id above 200, met while the index is still -1,
        // gives id - 201 and stops the loop (203 gives 2). A bonus icon sets 4. A free icon turns
        // 6 into 5. Any other icon sets 6 if nothing was chosen yet. For a plain icon followed by
        // a free icon, the index goes 6, then 5. An empty list stays at -1 and plays nothing.
        int winAmount = -1;

	    for (int i = 0; i < iconList.Count; i++)
		{
	        if (winAmount == -1 && iconList[i].Icon > 200)
	        {
	            winAmount = iconList[i].Icon - 201;
	            break;
	        }

	        if (iconList[i].Icon == (int) Room2900BonusEnum.Bonus)
	        {
	            winAmount = 4;
	        }
	        else if (iconList[i].Icon == (int) Room2900BonusEnum.Free && winAmount > 5)
	        {
	            winAmount = 5;
	        }
	        else if(winAmount == -1)
	        {
	            winAmount = 6;
	        }
	    }

	    if (winAmount != -1)
	    {
		    GameAudioManager.GetInstance<Room2900AudioManager>()
	            .PlaySymbolSfx(winAmount);
	    }
    }

	protected override void StopAllAdditionalIconAnimation()
	{
		// Searches the whole scene, so every SlotIconManager is reset to its OriginalPosition and
		// loses its WinFrame.
		var symbolManagers = FindObjectsOfType<SlotIconManager>();
		foreach(var iconManager in symbolManagers)
		{
			iconManager.transform.localPosition = iconManager.OriginalPosition;

			Transform iconWinFrame = iconManager.transform.Find("WinFrame");
			if(iconWinFrame != null)
				iconWinFrame.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A locale other than EN or CN hides both sets.
	/// </summary>
	public void ChangeLanguage(LanguageData data)
	{
		for(int i=0;i<englishObject.Length;i++)
		{
			englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
		}
		for(int i=0;i<chineseObject.Length;i++)
		{
			chineseObject[i].SetActive(data.localeCode == LocaleCode.CN);
		}
	}

}
}
