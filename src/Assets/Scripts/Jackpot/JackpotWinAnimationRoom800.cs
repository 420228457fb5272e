/*
 * Swaps in this room's own jackpot win music and shows the jackpot amount as a whole number with
 * digit grouping.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class JackpotWinAnimationRoom800 : JackpotWinAnimationZeus
{
    public AudioClip jackpotWinBGM;

    public override void PlayJackpotBGSound()
    {
        SoundManager.PlaySFX(jackpotWinBGM, false, 0f, float.MaxValue, float.MaxValue);
    }

    protected override void ResetJackpotAmount()
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
    }

    protected override void ShowTotalAmount(float value)
    {
        // Fractions are rounded away and separators follow the current culture, so 1234567.4 shows
        // as 1,234,567, and zero shows as "0".
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }
}
