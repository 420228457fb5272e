/*
 * Drives win-line presentation for this room on top of LineManagerV3. DisplayAllWinLine dims every
 * reel number symbol to half alpha and brings winning ones back to full. LineSlotAnimation steps
 * through the winning lines one by one: it resets icons, highlights the line, shows payout text,
 * and plays a symbol sound on the first pass. DisableAllLines and StopAllAdditionalIconAnimation
 * undo that state before each line is shown. The class also resets pay-line number objects on
 * Awake and switches the English and Chinese objects when the language changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
public class Room5700LineManager : LineManagerV3, ILanguageManager
{
	

	[Space(10)] public GameObject[] englishObject;

	public GameObject[] chineseObject;

    [Space(10)]
	public GameObject[] payLineIdleObject;
	
	public GameObject[] payLineWinObject;
	public tk2dTextMesh[] payLineNumberText;

    /// <summary>
    /// Restores full alpha on every reel number symbol and hides the line objects. reelsLine is
    /// indexed with the same counter, so it must be at least as long as reelsSymbols.
    /// </summary>
    protected override void DisableAllLines()
    {
        OnCleanUp();
        for (var i = 0; i < reelsSymbols.Length; i++)
        {
            if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
            {
                var tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1);
            }

            if (reelsLine[i] != null)
            {
                reelsLine[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Puts every pay-line number into its idle look, with idle objects shown and win objects
    /// hidden.
    /// </summary>
    private void ResetLineNumber()
    {
        foreach (var item in payLineIdleObject)
        {
            item.SetActive(true);
        }
        foreach (var item in payLineWinObject)
        {
            item.SetActive(false);
        }
        
    }

    protected override void Awake()
	{
		base.Awake();
        // Registers this instance with LanguageManager through its ILanguageManager interface.
        LanguageManager.Register(this);
        // The five-of-a-kind object starts hidden and is placed at local z 60.
        fiveOfKind.SetActive(false);
        fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
	  
        ResetLineNumber();

	}

    protected override void DisplayAllWinLine(List<Model.WinningLine> winningLineList)
    {
       

        // Nothing is shown when there is no win of a kind or when a big win is playing.
        if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;

        List<SlotIconManager> slotIconList = new List<SlotIconManager>();
        Debug.Log("Total Win line count: " + winLines.Count);

        // Every symbol is first dimmed to half alpha. Only symbols on winning lines return to full
        // alpha below, and only when UseNumberGlow is set.
        for (var i = 0; i < reelsSymbols.Length; i++)
        {
            if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
            {
                var tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
            }
        }

        foreach (var winLine in winningLineList)
        {
            slotIconList.Clear();
            var currentLine = winLine.Line;
            SetAllWinLineStatus(currentLine);

            if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[currentLine] != null)
            {
                var tempColor = reelsSymbols[currentLine].GetComponent<tk2dSprite>().color;
                reelsSymbols[currentLine].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1);
            }

            slotIconList = GetHitSymbolsToAnimate(currentLine, winLine.NumberOfSymbol, winLine.Direction);

            // An icon that sits on several winning lines is shifted once per line, since no reset
            // runs between lines here.
            AdditionalIconAnimation(slotIconList, currentLine, true);
        }
    }

    protected override void AdditionalLineAnimation(int[][] lineReference, Model.WinningLine winningLine)
    {
        Debug.Log("show pay out text");
        base.AdditionalLineAnimation(lineReference, winningLine);
        //Show pay out text
        payout.DisplayPayoutAt(lineReference, winningLine, null);
    }

    protected override IEnumerator LineSlotAnimation(List<Model.WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
    {
        List<SlotIconManager> slotIconList = new List<SlotIconManager>();
        Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

        if (winLines.Count != 0)
        {
            string metadata = "";

            bool isFirstIteration = true;
            // With playOnceOnly set, the lines are shown once; otherwise the loop repeats until
            // the coroutine is stopped.
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    var line = winningLineObj.Line;
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // metadata keeps the last non-null value, so a line without its own Metadata
                    // reuses the previous line's value.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    // Resetting lines and icon offsets before each line keeps the z shifts from
                    // AdditionalIconAnimation from piling up across lines.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    // Free spins use a near-zero pause before each line instead of half a second.
                    if(!currentSlotMachine.spinManager.enterFreeSpinMode) {
                        yield return new WaitForSeconds(0.5f);
                    }else{
                        yield return new WaitForSeconds(0.01f);
                    }
                    
                   
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);
                    int winningIcon = DetermineWinningIcon(slotIconList);
                    ShowCurrentWinLine(line);

                    PaytableEvent(winningLineObj, winningIcon);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only during the first pass over the lines.
                    if (isFirstIteration)
                    {
                        int symId = -1;
                        foreach (SlotIconManager iconObj in slotIconList)
                        {
                            // A regular icon id from 201 to 299 maps to its sound index by
                            // subtracting 201, so 203 gives 2, and it ends the scan. A wild only
                            // sets the wild index and the scan goes on, so a later regular icon
                            // replaces it.
                            if (iconObj.Icon > 200 && iconObj.Icon < 300)
                            {
                                symId = iconObj.Icon - 201;
                                break;
                            }
                            else if(iconObj.Icon == 1) //wild symbol
                            {
                                symId = (int)Room5700AudioManager.Symbol.W;
                            }
                        }
                        
                        if (symId != -1)
                        {
                            GameAudioManager.GetInstance<Room5700AudioManager>().PlaySymbolSfx(symId); 
                        }
                        
                    }
                    
                    // Each line stays up for WinlineShowDelay, which is two seconds here, before
                    // its icons are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                // The callback runs after each full pass, not after each line.
                if (callback != null)
                {
                    callback.Invoke();
                }
            } while (!playOnceOnly);

        }
    }

    public override float CheckFiveOfAKind(List<Model.WinningSymbol> winningSymbolList)
    {
        // Always reports zero for this room.
        return 0f;
    }

    /// <summary>
    /// Shows every win line at once and reports zero.
    /// </summary>
    public override float ShowAllWinLines(List<Model.WinningLine> winningLineList)
    {
        Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
        DisplayAllWinLine(winningLineList);
        return 0;
    }

    protected override float WinlineShowDelay()
    {
        return 2f;
    }
	
    protected override float FiveOfKindAnimation()
    {
        return 0.1f;
    }

	IEnumerator StopFiveAnimation(float time)
	{
		yield return new WaitForSeconds(time);
		fiveOfKind.SetActive(false);
	}
    
    
    bool NoFrameSymbols(int symbol)
    {

        bool value = false;
        switch (symbol)
        {
            //Special Symbol
            case 1:
            case 2:
            case 5:
            //Reg Symbol
            case 201:
            case 202:
            case 203:
            case 204:
                return true;           
            default:
                return false;
        }

    }

    protected override void AdditionalIconAnimation(List<SlotIconManager> iconList,int line, bool isDisplayingAll = false)
    {
        // No icon is moved during a big win.
        if(currentSlotMachine.spinManager.inBigWin){
            return;
        }

        for (var i = 0; i < iconList.Count; i++)
        {
            //Sometimes, B icons needs to be on front as It hides behind Wild 
            iconList[i].transform.localPosition += new Vector3(0, 0, -0.6f);
        }
    }

    bool HaveWildInWinningSymbol(int[][] position)
    {
        for (var lineIndex = 0; lineIndex < position.Length; lineIndex++)
        {
            StringBuilder posSb = new StringBuilder();
            for (var col = 0; col < Mathf.Min(position[lineIndex].Length, currentSlotMachine.Cols()); col++)
            {
                var row = position[lineIndex][col];
                posSb.Append(row);
                var reverseRow = currentSlotMachine.Rows() - 1 - row;
                if (reels[col][reverseRow].GetComponent<SymbolManager>().Icon == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected override void StopAllAdditionalIconAnimation()
    {
        // Searches the whole scene, so every SlotIconManager is reset, not only those on the
        // current line. Restoring OriginalPosition removes the z offset added by
        // AdditionalIconAnimation.
        foreach (var icon in FindObjectsOfType<SlotIconManager>())
        {
            icon.transform.localPosition = icon.OriginalPosition;
            var frame = icon.transform.Find("WinFrame");
            if (frame != null)
            {
                frame.gameObject.SetActive(false);
            }
            icon.StopAnimateIcon();
        }
    }

    /// <summary>
    /// Unlike DisableAllLines, this only hides line objects; it leaves symbol alpha alone and skips
    /// OnCleanUp.
    /// </summary>
    public override void ClearLine()
    {
        for (var i = 0; i < reelsSymbols.Length; i++)
        {
            if (reelsLine[i] != null)
            {
                reelsLine[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Any locale other than EN or CN hides both sets of objects.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        foreach (var item in englishObject)
        {
            item.SetActive(data.localeCode == LocaleCode.EN);
        }

        foreach (var item in chineseObject)
        {
            item.SetActive(data.localeCode == LocaleCode.CN);
        }
    }
}
}
