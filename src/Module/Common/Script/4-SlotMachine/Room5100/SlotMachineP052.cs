/*
 * Drives a 4-row, 6-column, 50-line slot room whose reels, bets and line shapes are supplied to
 * SlotMachineCore through the overrides at the end. A static jackpot event from ReelSpinManagerV3
 * is subscribed while the object is enabled and hands control to jackpotGame. The class also
 * implements ICustomEffect, ISupportCustomAudioV2 and ILanguageManager. Through them it switches
 * reel climax frames, lazily builds one custom audio helper and swaps localized free-spin sprites
 * and toast texts. Several audio calls cast audioManager to WinBgmGameAudioManager, so they expect
 * that manager type.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine;
using OneSGameServer = ValbeTia.SlotMachine.OneSGameServer;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP052 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;

        public JackpotGameManager jackpotGame;
        public bool inJackpotMode;
        [SerializeField] private SlotGameToast toast;
        
        private Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")] 
        public GameObject[] reelClimaxFrame;
		
		[SerializeField] private AudioClip[] reelClimaxSoundSet;
        
        private ICustomAudioV2 customAudioV2;
        
        private void OnEnable()
        {
            // The subscription is paired with the removal in OnDisable, so a disabled machine
            // stops receiving jackpot triggers from the static event.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // A NONE type or a zero or negative amount skips the jackpot screen and runs the
            // continuation immediately.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction.Invoke();
                return;
            }

            // The play panel is hidden and the BGM faded before jackpotGame starts; the
            // continuation is passed on to jackpotGame rather than run here.
            inJackpotMode = true;
            playController.ShowPanel(false);
            
            ((WinBgmGameAudioManager) audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);

        }

        protected override void Awake()
        {
            base.Awake();

            inJackpotMode = false;

            // Runs after base.Awake; when win BGM mode is on, the normal win track is started
            // through the WinBgmGameAudioManager cast.
            if (isWinBgm)
	            ((WinBgmGameAudioManager) audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);

            // Registration is what makes ChangeLanguage get called on locale changes.
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // Passes the spin's totalWin to the component implementing ICustomBigWin on
            // bigWinContent, with 0 as the second argument.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager) audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var obj in freespinObj)
            {
                // The locale enum value is used directly as an index, so freespinTxt must hold one
                // sprite per locale in enum order.
                obj.sprite = freespinTxt[(int) data.localeCode];
            }
            
            toast.UpdateLocaleData(data.room5100NormToast, data.room5100FreeToast, data.room5100SpinningToast);
        }

        public GameObject[] customReelClimax => reelClimaxFrame;
        public void PlayCustomReelClimax(int reelIndex)
        {
            // Hides the previous reel's frame and shows this one, so calls are expected with
            // reelIndex from 1 upward, one reel after another.
            int currentReelIndex = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[currentReelIndex - 1].SetActive(false);
                reelClimaxFrame[currentReelIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every climax frame; nothing happens when the array is null.
                for (int i = 0; i < reelClimaxFrame.Length; ++i)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads the clip from the audio manager's reelClimaxSequences.
            return audioManager.clip.reelClimaxSequences[index];
        }

        protected override void ReadyToPlay()
        {
            // isLastLogin is cleared before the base routine runs, so the base sees it as false.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created once on first use; the win-BGM or win-line variant is chosen from isWinBgm
            // at that moment and kept afterwards.
            if (customAudioV2 == null)
            {
                if (isWinBgm)
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                else
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
            }

            return customAudioV2;
        }

        public override int Rows() => 4;
        public override int Cols() => 6;

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new[]
            {
                "SettingContentV2",
                "JackpotManagerV5",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2",
            };
        }

        public override int[] LineBetValues()
        {
            // A valid personalized limit replaces the default 11-step bet ladder entirely.
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;

            return new[] { 1, 2, 4, 10, 20, 40, 100, 200, 400, 1000, 2000 };
        }

        public override int TotalLines() => 50;

        public override int[][] LineDefinition()
        {
            // Each of the 50 entries gives one row index (0–3) per column (6 columns); for example
            // { 0, 1, 2, 2, 1, 0 } moves down two rows and back up again. Entry order follows line
            // numbers, so reordering changes which pattern each paid line refers to.
            int[][] LineSelectionList = new int[50][]
            {
                new int[] { 1, 1, 1, 1, 1, 1},
                new int[] { 2, 2, 2, 2, 2, 2},
                new int[] { 0, 0, 0, 0, 0, 0},
                new int[] { 3, 3, 3, 3, 3, 3},
                new int[] { 0, 1, 2, 2, 1, 0},
                new int[] { 3, 2, 1, 1, 2, 3},
                new int[] { 1, 2, 3, 3, 2, 1},
                new int[] { 2, 1, 0, 0, 1, 2},
                new int[] { 0, 1, 0, 0, 1, 0},
                new int[] { 3, 2, 3, 3, 2, 3},
                new int[] { 1, 0, 1, 1, 0, 1},
                new int[] { 2, 3, 2, 2, 3, 2},
                new int[] { 1, 2, 1, 1, 2, 1},
                new int[] { 2, 1, 2, 2, 1, 2},
                new int[] { 0, 0, 1, 1, 0, 0},
                new int[] { 3, 3, 2, 2, 3, 3},
                new int[] { 1, 1, 2, 2, 1, 1},
                new int[] { 2, 2, 1, 1, 2, 2},
                new int[] { 2, 2, 3, 3, 2, 2},
                new int[] { 1, 1, 0, 0, 1, 1},
                new int[] { 1, 2, 2, 2, 2, 1},
                new int[] { 2, 1, 1, 1, 1, 2},
                new int[] { 1, 0, 0, 0, 0, 1},
                new int[] { 2, 3, 3, 3, 3, 2},
                new int[] { 3, 2, 2, 2, 2, 3},
                new int[] { 0, 1, 1, 1, 1, 0},
                new int[] { 2, 0, 0, 0, 0, 2},
                new int[] { 1, 3, 3, 3, 3, 1},
                new int[] { 3, 1, 1, 1, 1, 3},
                new int[] { 0, 2, 2, 2, 2, 0},
                new int[] { 2, 2, 0, 0, 2, 2},
                new int[] { 1, 1, 3, 3, 1, 1},
                new int[] { 0, 0, 2, 2, 0, 0},
                new int[] { 3, 3, 1, 1, 3, 3},
                new int[] { 3, 3, 0, 0, 3, 3},
                new int[] { 0, 0, 3, 3, 0, 0},
                new int[] { 3, 2, 1, 0, 0, 0},
                new int[] { 0, 1, 2, 3, 3, 3},
                new int[] { 0, 0, 0, 1, 2, 3},
                new int[] { 3, 3, 3, 2, 1, 0},
                new int[] { 2, 1, 0, 0, 0, 0},
                new int[] { 1, 2, 3, 3, 3, 3},
                new int[] { 0, 0, 0, 0, 1, 2},
                new int[] { 3, 3, 3, 3, 2, 1},
                new int[] { 3, 2, 1, 1, 1, 1},
                new int[] { 0, 1, 2, 2, 2, 2},
                new int[] { 1, 1, 1, 1, 2, 3},
                new int[] { 2, 2, 2, 2, 1, 0},
                new int[] { 1, 3, 0, 0, 3, 1},
                new int[] { 2, 0, 3, 3, 0, 2},
            };            

            return LineSelectionList;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P052.JackpotName();
        }
    }
}
