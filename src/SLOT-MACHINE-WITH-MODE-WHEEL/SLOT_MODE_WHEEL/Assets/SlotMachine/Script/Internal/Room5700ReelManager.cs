using System.Collections;
using System.Linq;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
public class Room5700ReelManager : ReelManagerV3
{
	#region properties
	//Scatter Sound Scheme
	public static int scatterCounter = 0;
	public static int jackpotCounter = 0;
	public static int bonusCounter = 0;
	public static int wildCounter = 0;
    private Room5700SpinManager spinManager5700;
	#endregion properties

	protected override void Awake ()
	{
        spinManager5700 = FindObjectOfType<Room5700SpinManager>();
        tempPool = randomFSIconPool;
		base.Awake();
    }
	
	public override void PlayReelStopSoundScheme (int reelNumber)
	{
		AudioClip clipToPlay = audioManager.clip.reelStopSfx[0];
		if(IsReelContains((int)SlotIcon5700.Wild))
        {
			clipToPlay = audioManager.clip.reelWildSFX[0];
		}
		if(IsReelContains((int)SlotIcon5700.Jackpot))
		{
			jackpotCounter++;
			if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber,jackpotCounter,3,ReelPattern.R5_123,false))
			{
				clipToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
			}
		}
		else if(IsReelContains((int)SlotIcon5700.Scatter))
		{
			scatterCounter++;
			if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber,scatterCounter,3,ReelPattern.R5_12345,true))
			{
				clipToPlay = audioManager.clip.reelScatterSFX[scatterCounter-1];
			}
		}
		audioManager.PlaySfx (clipToPlay, audioManager.asReels [reelNumber], false);
	}
	public override void ResetStats()
	{
		scatterCounter = 0;
		bonusCounter = 0;
		jackpotCounter = 0;
		wildCounter = 0;
	}
    /// <summary>
    /// Randomizes the non-visible icons; the first hidden position draws from one of two icon pools chosen at random
    /// </summary>
    protected override void RandomizeNonVisibleIcons()
    {
        int[] fifthReelPool = null;
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            fifthReelPool = new int[] { (int)SlotIcon5700.A, (int)SlotIcon5700.K, (int)SlotIcon5700.Q, (int)SlotIcon5700.J };
        }
        else
        {
            fifthReelPool = new int[] {(int)SlotIcon5700.Ten, (int)SlotIcon5700.Nine, (int)SlotIcon5700.Eight, (int)SlotIcon5700.Seven };
        }

        int[] Indexed_IconPool = spinManager.currentMode == SpinManager.Mode.Slot? randomSlotIconPool : randomFSIconPool;
        for(int i= currentSlotMachine.Rows() + 1; i<symbolArray.Length;++i )
        {  
            symbolArray[i].RandomizeIcon(Indexed_IconPool);
        }
        symbolArray[currentSlotMachine.Rows() + 1].RandomizeIcon(fifthReelPool);
    }
    protected override IEnumerator ReelBounceBack()
	{
		float bounceBackTime = (stopReelParams.isImmediately) ? bounceBackTime_Immediate : bounceBackTime_Auto;
		float timer = 0;

		while (timer < bounceBackTime)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition
				- reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime))
				, transform.localPosition.z);
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
		DelegateThisReelStop ();

		//Last Reel?
		if (stopReelParams.isLastReel)
		{
			Debug.Log ("this is the last reel.");
			if (audioManager != null)
			{
				if (spinManager.slotdata.totalWin == 0)
				{
                    fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                }
			}
			else
			{
				SM_AudioManager.Instance.PlayBGMFadeOut(1, 2f);
			}

			spinManager.inSpinning = false;
			ResetStats();
		}
	}
    int[] tempPool = new int[1];
}
}
