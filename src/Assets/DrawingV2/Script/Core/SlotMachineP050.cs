/*
 * Sets up a slot machine with four rows, forty paylines and a fixed list of line bets, and adds
 * jackpot, reel-climax, localisation and custom-audio behaviour on top of SlotMachineCore. While
 * it is enabled, it listens for ReelSpinManagerV3's jackpot event. A jackpot with a type and a
 * positive amount turns on the jackpot game, fades the win BGM and reports a change from NORMAL to
 * JACKPOT mode; otherwise only the finish callback runs. The custom audio object is built on first
 * request and kept, with the win-BGM or win-line variant chosen by isWinBgm. The derived room
 * hides its play controls in Awake and shows them again five seconds after the intro door
 * animation starts in ReadyToPlay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Action = System.Action;

namespace ValbeTia.SlotMachine
{
    using ValbeTia.SlotMachine.Component;
    using ValbeTia.SlotMachine.Controller;
    using ValbeTia.SlotMachine.Extra;
    using ValbeTia.SlotMachine.Game;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class SlotMachineP050 : SlotMachineCore, ICustomEffect, Sound.ISupportCustomAudioV2, ILanguageManager
    {
        /// <summary>
        /// ShowBigWin looks up an ICustomBigWin component on this object at each call and passes it
        /// the spin's total win.
        /// </summary>
        public GameObject bigWinContent;

        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Cleared in Awake and set to true by InitializeJackpot when a jackpot with a type and a
        /// positive amount starts.
        /// </summary>
        public bool inJackpotMode;
        [SerializeField] private SlotGameToast               toast;
        private                  Coroutine                   coinLoopBgm;

#region FreeSpin Properties
        public SpriteRenderer[] freespinObj;
        /// <summary>
        /// Indexed by the numeric value of the locale code, so it needs a sprite at every locale
        /// value in use; every renderer in freespinObj gets the same sprite.
        /// </summary>
        public Sprite[]                                    freespinTxt;

#endregion

#region ReelClimax Properties

        [Header("Climax Event")] public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        #endregion


        #region ICustomAudioV2 properties

        private ICustomAudioV2 customAudioV2;
        #endregion

        /// <summary>
        /// The handler is added here and removed in OnDisable, so repeated enable and disable
        /// cycles keep at most one subscription.
        /// </summary>
        private void OnEnable()
        {
            //For Jackpot Game
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            //For Jackpot Game
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;

            DragonBones.UnityFactory.factory.Clear(true);
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A NONE type or an amount of zero or less skips the jackpot game and hands control
            // straight back through the callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction(); //move to next state after displaying jackpot win
                return;
            }
            inJackpotMode = true;
            (audioManager as WinBgmGameAudioManager).PlayBGMFadeOut();
            // The jackpot object is activated before its InitializeJackpot call, and from then on
            // it holds the finish callback.
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            SlotMachineEvent.DoUpdateGameMode(GameMode.NORMAL, GameMode.JACKPOT);
        }

        public override int Rows()
        {
            return 4;
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;

            // Win-BGM machines start with the normal win BGM selected.
            if (isWinBgm)
            {
                (audioManager as WinBgmGameAudioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }
            
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        public override void CancelCoinBgm()
        {
            // Goes through GetCustomAudioV2, so this also creates the custom audio object if it
            // doesn't exist yet.
            GetCustomAudioV2().StopSfx();
            (audioManager as WinBgmGameAudioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var obj in freespinObj)
            {
                obj.sprite = freespinTxt[(int)data.localeCode];
            }

            //For Toast Messaage
            toast.UpdateLocaleData(data.room4500NormToast, data.room4500FreeToast, data.room4500SpinningToast);
        }

        #region ICustomReelClimax Implementation

        public GameObject[] customReelClimax => reelClimaxFrame;

        /// <summary>
        /// Moves the climax frame from reel reelIndex - 1 to reelIndex; for example, 2 hides frame
        /// 1 and shows frame 2.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            var idx = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[idx - 1].SetActive(false);
                reelClimaxFrame[idx].SetActive(true);
            }
        }
        /// <summary>
        /// Hides every climax frame.
        /// </summary>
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
            // The index defaults to 0, the first of the audio manager's climax sequences.
            return audioManager.clip.reelClimaxSequences[index];
        }
        
        #endregion
        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }
        /// <summary>
        /// Builds the object once and reuses it; isWinBgm is read only on that first call.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2()
        {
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

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] {
"SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2"
            };
        }

        /// <summary>
        /// Eleven line bet values, from 1 to 2500.
        /// </summary>
        public override int[]   LineBetValues() => new[] { 1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500 };

        public override int       TotalLines() => 40;

        /// <summary>
        /// Forty paylines, matching TotalLines, each giving one row index from 0 to 3 (within Rows)
        /// for each of five columns; for example, { 1, 2, 3, 2, 1 } runs from row 1 down to row 3
        /// and back up.
        /// </summary>
        public override int[][]     LineDefinition()
        {
            return new[]
            {
                new[] { 1, 1, 1, 1, 1 },                       new[] { 2, 2, 2, 2, 2 }, new[] { 0, 0, 0, 0, 0 },  new[] { 3, 3, 3, 3, 3 },
                new[] { 1, 2, 3, 2, 1 },                       new[] { 2, 1, 0, 1, 2 }, new[] { 0, 0, 1, 2, 3 },  new[] { 3, 3, 2, 1, 0 }, new[] { 1, 0, 0, 0, 1 },
                new[] { 2, 3, 3, 3, 2 },                       new[] { 0, 1, 2, 3, 3 }, new[] { 3, 2, 1, 0, 0 },  new[] { 1, 0, 1, 2, 1 }, new[] { 2, 3, 2, 1, 2 },
                new[] { 0, 1, 0, 1, 0 },                       new[] { 3, 2, 3, 2, 3 }, new[] { 1, 2, 1, 0, 1 },  new[] { 2, 1, 2, 3, 2 }, new[] { 0, 1, 1, 1, 0 },
                new[] { 3, 2, 2, 2, 3 },                       new[] { 1, 1, 2, 3, 3 }, new[] { 2, 2, 1, 0, 0 },  new[] { 1, 1, 0, 1, 1 }, new[] { 2, 2, 3, 2, 2 },
                new[] { 1, 2, 2, 2, 3 },                       new[] { 2, 1, 1, 1, 0 }, new[] { 0, 0, 1, 0, 0 },  new[] { 3, 3, 2, 3, 3 }, new[] { 0, 1, 2, 2, 3 },
                new[] { 3, 2, 1, 1, 0 },                       new[] { 0, 0, 0, 1, 2 }, new[] { 3, 3, 3, 2, 1 },  new[] { 1, 0, 0, 1, 2 }, new[] { 2, 3, 3, 2, 1 },
                new[] { 0, 1, 1, 2, 3 },                       new[] { 3, 2, 2, 1, 0 }, new[] { 1, 0, 1, 2, 3 },  new[] { 2, 3, 2, 1, 0 }, new[] { 0, 1, 2, 3, 2 },
                new[] { 3, 2, 1, 0, 1 }
            };
        }
        
        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P050.JackpotName();
        }
    }

    public class SlotRoom4900RaLegend : SlotMachineP050
    {
        public  Animator doorAnim;
        [SerializeField] private PlayControllerManagerV5 playControl;

        protected override void Awake()
        {
            // The door starts idle and the play controls are scaled to zero, so they are hidden
            // but still active before the base setup runs.
            doorAnim.Play("StartGameIdle");
            playControl.gameObject.transform.localScale = Vector3.zero;
            base.Awake();
        }

        protected override void ReadyToPlay()
        {
            isLastLogin = false;
            (audioManager as Room4900AudioManager).PlayIntroSfx();

            doorAnim.Play("GameStartAnimation");
            // The controls reappear five seconds after the door start animation begins, and the
            // delayed call is tied to this gameObject through LeanTween.
            LeanTween.delayedCall(gameObject, 5f, () =>
            {
                playControl.gameObject.transform.localScale = Vector3.one;
            });
            base.ReadyToPlay();
        }
    }
}
