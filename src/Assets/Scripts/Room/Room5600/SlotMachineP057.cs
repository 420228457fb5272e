/*
 * Sets up this room's machine: 40 paylines over 4 rows and 5 reels, a bet ladder, the scene
 * objects it needs, and hooks for jackpot, big win, reel climax frames, language and audio.
 * OnEnable and OnDisable pair a subscription to a static jackpot event. That event either
 * continues at once through its callback or hides the play panel, fades the music and opens the
 * jackpot game. The audio helper is built on its first request. The subclass at the end only logs
 * before spinning.
 */
using System;
using static ValbeTia.SlotMachine.OneSGameServer;
using UnityEngine;

using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;
using TMPro;

namespace ValbeTia.SlotMachine
{
public class SlotMachineP057 : SlotMachineCore, ICustomEffect,ISupportCustomAudioV2, ILanguageManager
{
    public GameObject bigWinContent;
    public JackpotGameManager jackpotGame;
    [SerializeField]private SlotGameToast toast;
    private Coroutine coinLoopBgm; 
    public SpriteRenderer[] freespinObj;
    /// <summary>
    /// Indexed by the language's locale code, so it needs one sprite for each locale value.
    /// </summary>
    public Sprite[] freespinTxt;
    
	[Header("Climax Event")]
	public GameObject[] reelClimaxFrame = null;
    [SerializeField] AudioClip[] reelClimaxSoundSet;
    ICustomAudioV2 customAudioV2;

  

    void OnEnable()
    {
        // The event is static, so the matching removal in OnDisable is what stops a disabled
        // machine from still receiving jackpot triggers.
        ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
    }

    protected override void OnDisable()
    {
        ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
    }

    void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
    {
        // With no jackpot type or a non-positive amount, the flow continues at once through the
        // callback. Otherwise the callback is passed on to jackpotGame.
        if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
        {
            onFinishedAction.Invoke();
            return;
        }

        playController.ShowPanel(false);
        ((Sound.WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();

        jackpotGame.gameObject.SetActive(true);
        jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
    }

    public override void ShowBigWin()
    {
        bigWinContent.GetComponent<ValbeTia.SlotMachine.ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
    }

    protected override void Awake()
    {
        base.Awake();
        if (isWinBgm)
        {
            ((Sound.WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
        }

        // Registers with LanguageManager, whose ChangeLanguage hook swaps the free-spin sprites
        // and toast texts.
        LanguageManager.Register(this);
    }

    public override void CancelCoinBgm()
    {
        this.GetCustomAudioV2().StopSfx();
        ((Sound.WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
    }

    public void ChangeLanguage(LanguageData data)
    {
        foreach (var o in freespinObj)
        {
            o.sprite = freespinTxt[(int)data.localeCode];
        }

        toast.UpdateLocaleData(data.room5400NormToast, data.room5400FreeToast, data.room5400SpinningToast);
    }

    public GameObject[] customReelClimax
	{
		get
		{
			return reelClimaxFrame;
		}
	}

	public void PlayCustomReelClimax(int reelIndex)
	{
		// Shows the frame for this reel and hides the one before it; for example, reelIndex 3
		// hides frame 2 and shows frame 3. Then symbols are dimmed through the room spin manager.
		int reelClimaxFrameIndex = reelIndex;
		if (reelClimaxFrame != null) {
			reelClimaxFrame [reelClimaxFrameIndex - 1].SetActive (false);
			reelClimaxFrame [reelClimaxFrameIndex].SetActive (true);	
			((Room5600SpinManager)spinManager).DimSpecialWild ();
            ((Room5600SpinManager)spinManager).DimAllSymForClimax();
        }
	}

	public void ResetCustomReelClimax()
	{
		if (reelClimaxFrame != null) {
			for (int i = 0; i < reelClimaxFrame.Length; i++) {
				reelClimaxFrame [i].SetActive (false);
			}			
		}
	}

    public AudioClip GetClimaxSoundSet(int index = 0)
    {
        // Reads the audio manager's clip list; index 0 by default.
        return audioManager.clip.reelClimaxSequences[index];
    }

    protected override void ReadyToPlay()
    {
        isLastLogin = false; //Disable this param temporary due to game design

        // The flag is cleared before base.ReadyToPlay runs, so the base sees false.
        base.ReadyToPlay();
    }

	public GameObject ToastMessageObject()
	{
		return toast.gameObject;
	}

    public ICustomAudioV2 GetCustomAudioV2()
    {
        // The type is chosen once, from isWinBgm at the first call; later calls return the same
        // instance.
        if (this.customAudioV2 == null)
        {
            if (isWinBgm)
            {
                customAudioV2 = new Sound.WinBgmCustomAudioV2(audioManager, this);
            }
            else
            {
                customAudioV2 = new Sound.WinLineCustomAudioV2(audioManager, this);
            }
        }

        return customAudioV2;
    }

    protected override string[] GetSlotMachineRequiredObjects()
    {
        return new string[] {
            "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2"
        };
    }

    public override int[] LineBetValues() {
		// Valid personalised limits replace the default 13-step ladder.
		if(personalizeBetLimit.IsValid()){
			return personalizeBetLimit.lineBets;
		}

		return new int[] {1,2,5,10,20, 50, 100, 200, 500,1000,2000,5000,10000};
	}

	public override int TotalLines() {
		return 40;
	}

	public override int Rows() {
		return 4;
	}

	public override int[][] LineDefinition() {
		// One row for each of the 40 lines; entry i is the row (0 to 3) used on reel i. For
		// example, {1,2,3,2,1} dips down to the bottom row on reel 3 and comes back.
		return new int[][]{
			new int[]{ 1, 1, 1, 1, 1 },
			new int[]{ 2, 2, 2, 2, 2 },
			new int[]{ 0, 0, 0, 0, 0 },
			new int[]{ 3, 3, 3, 3, 3 },
			new int[]{ 1, 2, 3, 2, 1 },
			new int[]{ 2, 1, 0, 1, 2 },
			new int[]{ 0, 0, 1, 2, 3 },
			new int[]{ 3, 3, 2, 1, 0 },
			new int[]{ 1, 0, 0, 0, 1 },
			new int[]{ 2, 3, 3, 3, 2 },
			new int[]{ 0, 1, 2, 3, 3 },
			new int[]{ 3, 2, 1, 0, 0 },
			new int[]{ 1, 0, 1, 2, 1 },
			new int[]{ 2, 3, 2, 1, 2 },
			new int[]{ 0, 1, 0, 1, 0 },
			new int[]{ 3, 2, 3, 2, 3 },
			new int[]{ 1, 2, 1, 0, 1 },
			new int[]{ 2, 1, 2, 3, 2 },
			new int[]{ 0, 1, 1, 1, 0 },
			new int[]{ 3, 2, 2, 2, 3 },
			new int[]{ 1, 1, 2, 3, 3 },
			new int[]{ 2, 2, 1, 0, 0 },
			new int[]{ 1, 1, 0, 1, 1 },
			new int[]{ 2, 2, 3, 2, 2 },
			new int[]{ 1, 2, 2, 2, 3 },
			new int[]{ 2, 1, 1, 1, 0 },
			new int[]{ 0, 0, 1, 0, 0 },
			new int[]{ 3, 3, 2, 3, 3 },
			new int[]{ 0, 1, 2, 2, 3 },
			new int[]{ 3, 2, 1, 1, 0 },
			new int[]{ 0, 0, 0, 1, 2 },
			new int[]{ 3, 3, 3, 2, 1 },
			new int[]{ 1, 0, 0, 1, 2 },
			new int[]{ 2, 3, 3, 2, 1 },
			new int[]{ 0, 1, 1, 2, 3 },
			new int[]{ 3, 2, 2, 1, 0 },
			new int[]{ 1, 0, 1, 2, 3 },
			new int[]{ 2, 3, 2, 1, 0 },
			new int[]{ 0, 1, 2, 3, 2 },
			new int[]{ 3, 2, 1, 0, 1 },
		};
	}

    public override string JackpotName()
    {
        return GameServerExtension.JackpotName(GameServer.P057);
    }

}

public class SlotRoom5600SacredRelics : SlotMachineP057, DrataVik.Slot.ISlotGame  {
	public override void DoSpin() {
        // Logs a warning on every spin, then spins as the base does.
        Debug.LogWarning("Spin");
		base.DoSpin();
	}
}

}
