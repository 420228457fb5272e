/*
 * Big-win variant with empty coin-loop and display-update overrides; closing it hides the amount
 * and content, clears the big-win flag and hides the collect button.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.CustomBigWin
{
public class Room5700CustomBigWin : CustomBigWinV2
{
    protected override void PlayCoinLoop()
    {

    }

    protected override void DoDisplayUpdate()
    {

    }

    protected override void DisableBigWinContent()
    {
        StopBigWinAnimation();
        textBigWinAmount.SetActive(false);
        bigWinContent.SetActive(false);

        spinManager.inBigWin = false;//cHANGE NORMAL STATE
        ActiveCollectButton(false);
    }
}
}
