/*
 * Steps the line bet up or down through `_lineBetArray` by moving the index `betList` one entry
 * per press, and ignores presses while the spin manager reports spinning, checking, a respin or
 * available autospin. Each press plays a per-level sound, through audioManager when one is set or
 * through the inherited lineBetSfx clips otherwise. It then writes the chosen bet into
 * spinManager.slotdata.lineBet, refreshes the bet label and asks the spin manager to recompute the
 * total bet. The add and remove buttons are dimmed and their tk2dUIItem disabled at the ends of
 * the range, and pressing one re-enables the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class SM_BetManagerV2 : SM_BetManager
{
   public override void AddGameBet()
    {
        // The guard reads these refreshed copies for spinning and checking, but reads respin and
        // autospin straight from spinManager.
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            // Only a press that can still move up gets the press flash; at the top the button is
            // just dimmed in the branch below.
            if (betList != _lineBetArray.Length-1)
            {
                DimBtn(slotMachineAddBetButton);
                StartCoroutine(PressEffect(slotMachineAddBetButton));
            }
            // Any accepted add press leaves room to go down, so the remove button is enabled and
            // lit again.
            slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
            LightBtn(slotMachineRemoveBetButton);
            // Already at the last index: betList stays put, the top-level sound replays and the
            // add button stays disabled.
            if (betList == _lineBetArray.Length-1)
            {
                if (audioManager != null)
                {
                    // An empty lineBetSfx array in the audio manager's clip set falls back to the
                    // generic increase sound.
                    if (audioManager.clip.lineBetSfx.Length == 0)
                    {
                        audioManager.UIButtonSfx(audioManager.clip.IncreaseBetSfx);
                    }
                    else
                    {
                        audioManager.LineBetSfx(_lineBetArray.Length-1);
                    }
                }
                else
                {
                    // Without an audio manager, the inherited lineBetSfx array needs an entry for
                    // the last index.
                    lineBetSfx[_lineBetArray.Length-1].PlaySfx();
                }
              
                slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;
                DimBtn(slotMachineAddBetButton);
            }
            else
            {
                betList += 1;
                // After the increment betList is at least 1, so the loop starts at 1 and matches
                // exactly one index. Example with four bets: betList goes 1 to 2, a = 2 matches,
                // sound 2 plays, and since 2 is not 3 the add button stays enabled.
                for (int a = 1; a <= _lineBetArray.Length-1; a++)
                {
                    if (betList == a)
                    {
                      
                        if (audioManager != null)
                        {
                            if (audioManager.clip.lineBetSfx.Length == 0)
                            {
                                audioManager.UIButtonSfx(audioManager.clip.IncreaseBetSfx);
                            }
                            else
                            {
                                audioManager.LineBetSfx(a);
                            }
                        }
                        else
                        {
                            lineBetSfx[a].PlaySfx();
                        }

                        slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = true;
                        // Reaching the last index disables add, so the next add press takes the
                        // top branch above.
                        if (betList == _lineBetArray.Length-1)
                        {
                            DimBtn(slotMachineAddBetButton);
                            slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;
                        }
                    }               
                }
            }
            // Runs for both branches, so even a press at the top rewrites the same line bet, label
            // and total.
            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
    }

    public override void RemoveGameBet()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            // Only a press that can still move down gets the press flash.
            if (betList != 0)
            {
                DimBtn(slotMachineRemoveBetButton);
                StartCoroutine(PressEffect(slotMachineRemoveBetButton));
            }
            // Any accepted remove press leaves room to go up, so the add button is enabled and lit
            // again.
            slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = true;
            LightBtn(slotMachineAddBetButton);

            // Already at index 0: betList stays put, the lowest sound replays and the remove
            // button stays disabled.
            if (betList == 0)
            {
                if (audioManager != null)
                {
                    if (audioManager.clip.lineBetSfx.Length == 0)
                    {
                        audioManager.UIButtonSfx(audioManager.clip.DecreaseBetSfx);
                    }
                    else
                    {
                        audioManager.LineBetSfx(0);
                    }
                }
                else
                {
                    lineBetSfx[0].PlaySfx();
                }
                slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = false;
                DimBtn(slotMachineRemoveBetButton);
            }
            else
            {
                betList -= 1;
                // Example: betList goes 1 to 0, a = 0 matches, sound 0 plays and the remove button
                // is disabled and dimmed.
                for (int a = 0; a <= _lineBetArray.Length-1; a++)
                {
                    if (betList == a)
                    {
                        if (audioManager != null)
                        {
                            if (audioManager.clip.lineBetSfx.Length == 0)
                            {
                                audioManager.UIButtonSfx(audioManager.clip.DecreaseBetSfx);
                            }
                            else
                            {
                                audioManager.LineBetSfx(a);
                            }
                        }
                        else
                        {
                            lineBetSfx[a].PlaySfx();
                        }
                        slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
                        if (betList == 0)
                        {
                            slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = false;
                            DimBtn(slotMachineRemoveBetButton);
                        }
                       
                    }               
                }
            }
            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
    }

    /// <summary>
    /// The coroutine starts before betList changes, so the check after the 0.1 s wait sees the new
    /// index. Example with four bets: an add from 2 to 3 fails 3 &lt; 3, so the button stays dim at
    /// the top end.
    /// </summary>
    protected override IEnumerator PressEffect(GameObject PressObject)
    {
        DimBtn(PressObject);
        yield return new WaitForSeconds(0.1f);
        if (betList < _lineBetArray.Length-1 && betList > 0)
        {
            LightBtn(PressObject);
        }

    }
    /// <summary>
    /// Half-grey tint that marks a button as pressed or unavailable.
    /// </summary>
    public void DimBtn(GameObject obj)
    {
        obj.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
    /// <summary>
    /// Full white restores the sprite's normal colour.
    /// </summary>
    public void LightBtn(GameObject obj)
    {
        obj.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
    }
}
