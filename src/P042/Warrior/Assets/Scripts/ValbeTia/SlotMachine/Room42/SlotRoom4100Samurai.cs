/*
 * A slot room that sends jackpot triggers to a jackpot game, shows big wins through a custom
 * component, swaps localized free-spin sprites and toast text on language change, moves a climax
 * frame along the reels, and builds its audio helper on first use. The jackpot handler is attached
 * to a static event in OnEnable and removed in OnDisable. Awake registers the room with
 * LanguageManager, which calls ChangeLanguage.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;


namespace ValbeTia.SlotMachine
{
    public class SlotRoom4100Samurai : SlotMachineP042, ICustomEffect,ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        public bool inJackpotMode;
        [SerializeField] private SlotGameToast toast;

        private Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")] public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        private ICustomAudioV2 customAudioV2;

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // In win-BGM mode the audio manager is cast to WinBgmGameAudioManager and given the
            // normal win BGM; the cast throws if the manager is another type.
            if (isWinBgm)
            {
                ((WinBgmGameAudioManager) audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }

            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // A NONE type or a zero or negative amount skips the jackpot game and hands control
            // straight back through the callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction.Invoke();
                return;
            }

            // Otherwise the play panel is hidden, the music fades out, and the jackpot game is
            // activated before it is initialized, with the callback passed on to it.
            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            // The current spin's total win goes to the ICustomBigWin component on bigWinContent.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        public override int Rows()
        {
            return 3;
        }

        public override void CancelCoinBgm()
        {
            // Stops sound effects through the custom audio helper, which is created first if it
            // does not exist yet.
            GetCustomAudioV2().StopSfx();
        }

        #region I18n
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var t in freespinObj)
            {
                // The locale code indexes freespinTxt, so that array must be ordered by locale
                // code and hold an entry for each code used.
                t.sprite = freespinTxt[(int) data.localeCode];
            }
            toast.UpdateLocaleData(data.room4100NormToast, data.room4100FreeToast, data.room4100SpinningToast);
        }
        #endregion
        #region Additional Method For IEffectHook

        public GameObject[] customReelClimax => reelClimaxFrame;

        public void PlayCustomReelClimax(int reelIndex)
        {
            var thisReel = reelIndex;
            if (reelClimaxFrame != null)
            {
                // The frame moves one reel at a time: reelIndex 3 hides frame 2 and shows frame 3.
                reelClimaxFrame[thisReel - 1].SetActive(false);
                reelClimaxFrame[thisReel].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion
        
        protected override void ReadyToPlay()
        {
            // isLastLogin is set to false before the base ReadyToPlay runs.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        #region ICustomHighPayout

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Built once and then reused, so the isWinBgm value at the first call decides between
            // the WinBgm and WinLine helpers.
            if (customAudioV2 == null)
            {
                if (isWinBgm)
                {
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                }
                else
                {
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
                }
            }
            return customAudioV2;
        }
        
        #endregion
    }
}
