/*
 * Extends the V2 bar to show a summed jackpot total and to hide the expand button. It turns the
 * periodic jackpot update into a call that disables the top jackpot info. During a respin it also
 * skips the top-info refresh for two game ids.
 */
using UnityEngine;
using Shell.Stucture;
using Integrate;
public class SM_TopUIBarManagerV3 : SM_TopUIBarManagerV2
{
    EasyFontTextMesh textMest;

    protected override void Start()
    {
        base.Start();
        // UpdateDisplayJackpot writes through this reference, so Start must run first.
        textMest = textTotalJackpot.GetComponent<EasyFontTextMesh>();
        expandBtn.SetActive(false);
    }

	public void UpdateDisplayJackpot(double[] value)
	{
		double tempTJ = 0;
        for(int i = 0; i < value.Length; i++) {
            tempTJ += value[i];
        }
		// The trailing 0 keeps zero as "0", and 1234567.8 shows as "1,234,568".
		textMest.Text = tempTJ.ToString("###,###,###,##0");
	}
    public override void UpdateTotalJackpot(float jackpotUpdateInterval = 10f) {
        //disable jackpot function
        DisableTopJackpotInfo();
    }
    public override void TopInfoIntegration(string username = null, long totalCoins = -9223372036854775807L)
    {
        if (currentSlotMachine.spinManager.reSpin > 0) {
            // For these games the top info is left unchanged during a respin.
            if (AdaptiveGameManager.Instance.CurrentGameId == "2700" || AdaptiveGameManager.Instance.CurrentGameId == "2900") {
                return;
            }
        }
        base.TopInfoIntegration(username, totalCoins);
    }

    public void SyncFreshLoginInfo(string username = null, long totalCoins = -9223372036854775807L) {
        TopInfoIntegration(username, totalCoins);
    }
}
