/*
 * Sets up a classic slot room and logs it into the game server. Awake fills any manager references
 * the Inspector left empty, creates the room's required prefabs from Resources and records the
 * screen size. Start calls Login, which sends a SlotLoginConnector request with this object as
 * requester. OnRequestSuccess takes only that connector's reply and hands it to
 * SpinManager.InitWithLoginData. If that succeeds, ReadyToPlay raises the ready event and starts
 * SpinManager.CheckNextMove. The ISlotGame calls forward to the SpinManager, and subclasses supply
 * the room's lines, line bets, prefabs and jackpot name.
 */
using System;
using System.Collections;
using DrataVik.Slot;
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The root of a classic slot room: finds its managers, logs the player into the game server,
    /// hands the login reply to the SpinManager and opens the room for play.
    /// Each room (SlotMachinePxxx, SlotRoomNNNN) tells its reels, lines and bets.
    /// </summary>
    public abstract class SlotMachineCore : MonoBehaviour, ISlotGame, IRequester
    {
        /// <summary>The game modes of the server's CurrentMode, as ints (GameConstants.GameMode) and as a type.</summary>
        public class GameMode : GameConstants.GameMode
        {
            /// <summary>
            /// These aliases let rooms use their own names for the same numbers. Each one is a
            /// compile-time constant equal to its GameConstants value.
            /// </summary>
            public const int BASE = NORMAL;
            public const int FREE = FREE_SPIN;
            public const int FREESPIN = FREE_SPIN;
            public const int INIT_FREE = PRE_FREE_SPIN;
            public const int BONUS_RESPIN = 5;
            // no caller shows its number: the next after BONUS_RESPIN
            public const int BONUS_CASCADE = 6;
            public const int BONUS_GAME = BONUS;
            public const int JACKPOT_GAME = JACKPOT;

            /// <summary>
            /// The mode number held by an instance made through the int conversion. The constructor
            /// is protected so nested mode classes such as SpinManager.GameMode can derive from
            /// this class.
            /// </summary>
            private readonly int value;

            protected GameMode(int value)
            {
                this.value = value;
            }

            /// <summary>
            /// Lets an int stand where a GameMode is expected, as in GameMode m = FREE_SPIN. Each
            /// conversion allocates a new instance.
            /// </summary>
            public static implicit operator GameMode(int value)
            {
                return new GameMode(value);
            }

            public static implicit operator int(GameMode mode)
            {
                // A null GameMode converts to NORMAL, so an unset mode reads as the normal game
                // when taken as an int.
                return mode == null ? NORMAL : mode.value;
            }

            public override bool Equals(object obj)
            {
                // Equality is by mode number, so two instances converted from the same int are
                // equal. GetHashCode returns that number to stay consistent with this.
                return obj is GameMode && ((GameMode)obj).value == value;
            }

            public override int GetHashCode()
            {
                return value;
            }

            public override string ToString()
            {
                return value.ToString();
            }
        }

        public const int NORMAL_MODE = GameMode.NORMAL;
        public const int FREESPIN_MODE = GameMode.FREE_SPIN;

        [Serializable]
        public class CustomOption
        {
            public float resultWaitWin = 2f;
            public float resultWaitNormal = 0.5f;
            public bool playIconAnimation = true;
            public bool noFiveOfKindAnimation;
            public float noFiveOfKindAnimationWaitTime = 1f;
            public bool fixedTotalLine;
            public bool lastReelClimax;
            public int[] multiplyAmount = new int[] { 1 };
        }

        /// <summary>The player's own bet limits, sent by the server at login (PLB, PBV, SLBMax, SBVMax).</summary>
        [Serializable]
        public class PersonalizeBetLimit
        {
            /// <summary>
            /// Holds the bet limits the server sends for this player.
            /// </summary>
            public bool readMdataNode;
            public int[] lineBets;
            public int[] betValues;
            public int systemLineBetMax;
            public int systemBetValueMax;

            public bool IsValid()
            {
                // Only lineBets decides validity, so betValues may still be null when this returns
                // true.
                return lineBets != null && lineBets.Length > 0;
            }
        }

        /// <summary>
        /// Awake fills each of these references only when it is still null.
        /// </summary>
        public SpinManager spinManager;
        public GameAudioManager audioManager;
        public SM_PlayControllerManager playController;
        public SM_FreeSpinControllerManager freeSpinPlayController;
        public InitialSymbolsPresenter initialSymbolsPresenter;
        public CustomOption customOption = new CustomOption();
        public PersonalizeBetLimit personalizeBetLimit = new PersonalizeBetLimit();
        /// <summary>
        /// Sent as ProtocolVersion in the login request.
        /// </summary>
        public string protocolVersion = "1.0";
        public bool isWinBgm;

        /// <summary>True when the login reply resumes a free spin or bonus left open.</summary>
        protected bool isLastLogin;

        public event Action onScreenChanged;

        /// <summary>
        /// Login stores the connector so OnRequestSuccess can match the reply's connectorId against
        /// it. GetErrorManager fills errorManager on first use.
        /// </summary>
        protected SlotLoginConnector loginConnector;
        protected ErrorMessageManager errorManager;
        /// <summary>
        /// The last screen size seen; Update compares it with the current size on every frame.
        /// </summary>
        private int screenWidth;
        private int screenHeight;

        protected virtual void Awake()
        {
            // The SpinManager must sit on this same GameObject. The other managers are searched
            // for across the whole scene.
            if (spinManager == null)
                spinManager = GetComponent<SpinManager>();
            if (audioManager == null)
                audioManager = FindObjectOfType<GameAudioManager>();
            if (playController == null)
                playController = FindObjectOfType<SM_PlayControllerManager>();
            if (freeSpinPlayController == null)
                freeSpinPlayController = FindObjectOfType<SM_FreeSpinControllerManager>();

            // Each name is a Resources path. The new instance is renamed to that path, which drops
            // Unity's "(Clone)" suffix. A missing prefab is only logged, and the room goes on
            // starting.
            foreach (string objectName in GetSlotMachineRequiredObjects())
            {
                GameObject prefab = Resources.Load<GameObject>(objectName);
                if (prefab != null)
                    Instantiate(prefab).name = objectName;
                else
                    Debug.Log("Slot machine object not found: " + objectName);
            }
            // Seeding the size here keeps Update from raising onScreenChanged on the first frame.
            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }

        protected virtual void Start()
        {
            // Start runs after the Awake of the objects already in the scene, so the login begins
            // once the managers are found.
            Login();
        }

        protected virtual void Update()
        {
            // The event fires only when the width or the height has changed since the last check.
            if (Screen.width != screenWidth || Screen.height != screenHeight)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;
                if (onScreenChanged != null)
                    onScreenChanged();
            }
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>Logs into the room's game service; the reply goes to SpinManager.InitWithLoginData.</summary>
        protected virtual void Login()
        {
            // BaseConnector.GameServiceUrl is static, so setting it affects every connector that
            // reads it later. An empty URL from the lobby leaves the current value in place.
            Integrate.AdaptiveGameManager game = Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance;
            // the game's service and ticket, as the lobby's game login handed them on
            if (!string.IsNullOrEmpty(game.GetGameServiceUrl()))
                BaseConnector.GameServiceUrl = game.GetGameServiceUrl();
            loginConnector = new SlotLoginConnector();
            loginConnector.SetRequester(this);
            // A session id the spin manager already holds takes precedence over the lobby's login
            // token.
            loginConnector.SetParam(new SlotLoginConnector.LoginRequest
            {
                ProtocolVersion = protocolVersion,
                SlotId = game.CurrentGameId,
                Client = (int)Shell.Data.Configuration.Instance.ClientPlatform,
                SessionId = string.IsNullOrEmpty(spinManager.sessionId) ? game.LoginGameToken : spinManager.sessionId
            });
            // The request runs as a coroutine of this component, so it stops if this object is
            // deactivated or destroyed.
            StartCoroutine(loginConnector.Connect());
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
            // Replies from any other connector are ignored, and so is every reply that arrives
            // before Login has run.
            if (loginConnector == null || connectorId != loginConnector.Id)
                return;
            // When InitWithLoginData returns false, the room is not opened here.
            if (spinManager.InitWithLoginData(response))
            {
                // Any server mode other than normal counts as a resumed game. This flag is what
                // CheckNextMove receives.
                isLastLogin = spinManager.currentMode != GameMode.NORMAL;
                ReadyToPlay();
            }
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            // The connectorId is not checked, so any failed request shows the error message.
            Debug.Log("Login Error: " + message);
            GetErrorManager().ShowWWWErrorMessage(message);
        }

        /// <summary>The room is logged in: tell the listeners, then go on from the mode the server is in.</summary>
        protected virtual void ReadyToPlay()
        {
            // Listeners hear that the room is ready before the SpinManager decides the next move.
            SlotMachineEvent.DoSlotMachineReady(this);
            StartCoroutine(spinManager.CheckNextMove(isLastLogin));
        }

        public virtual ErrorMessageManager GetErrorManager()
        {
            if (errorManager == null)
                errorManager = ErrorMessageManager.Instance;
            return errorManager;
        }

        public bool IsWinBgm()
        {
            return isWinBgm;
        }

        public virtual void ShowBigWin()
        {
            // Uses the first ICustomBigWin found on this object or its children. With none found,
            // no big win content is shown. The count runs from 0 up to the round's totalWin.
            ICustomBigWin bigWin = GetComponentInChildren<ICustomBigWin>();
            if (bigWin != null)
                bigWin.ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        public virtual void CancelCoinBgm()
        {
        }

        /// <summary>The time the win lines take before the next step, longer when a multiplier shows.</summary>
        public virtual float WinlineWaitTime(int currentMode, int multiplier)
        {
            // For example, with resultWaitWin at 2, a multiplier of 2 or more gives 4 seconds and
            // a multiplier of 0 or 1 gives 2.
            return multiplier > 1 ? customOption.resultWaitWin * 2f : customOption.resultWaitWin;
        }

        #region ISlotGame
        public virtual void DoSpin()
        {
            spinManager.StartSpining();
        }

        /// <summary>Stops the reels at once, as the stop button does.</summary>
        public virtual void DoStop()
        {
            // Outside a spin this does nothing.
            if (spinManager.inSpinning)
                spinManager.PrepareInstantStop(SpinManager.Type.Spin);
        }

        public virtual void DoAutoSpin(int autoSpinCount)
        {
            spinManager.StartSpining(autoSpinCount);
        }

        public virtual void DoStopAutoSpin()
        {
            spinManager.StopAutoSpin();
        }

        public virtual void DoFreeSpin()
        {
            spinManager.StartFreeSpinInfo();
        }

        public virtual void DoPreFreeSpin()
        {
            spinManager.DoPreFreeSpin();
        }

        public virtual void RequestFocus(SlotGameBehaviour slotGameBehaviour)
        {
        }
        #endregion

        #region The room's definition
        /// <summary>
        /// Resource paths of the prefabs that Awake creates.
        /// </summary>
        protected abstract string[] GetSlotMachineRequiredObjects();

        /// <summary>
        /// MaxBetAmount treats the last entry as the highest, so list the line bets in ascending
        /// order.
        /// </summary>
        public abstract int[] LineBetValues();

        /// <summary>
        /// One row per pay line, and TotalLines counts the rows.
        /// </summary>
        public abstract int[][] LineDefinition();

        public abstract string JackpotName();

        public virtual int TotalLines()
        {
            return LineDefinition().Length;
        }

        public virtual int Rows()
        {
            return 3;
        }

        public virtual int Cols()
        {
            return 5;
        }

        public virtual int LastCol()
        {
            // The index of the last reel, which is 4 with the default five columns.
            return Cols() - 1;
        }

        public virtual int FactorValue()
        {
            return 1;
        }

        /// <summary>The highest total bet: the top line bet on every line.</summary>
        public long MaxBetAmount
        {
            get
            {
                int[] lineBets = LineBetValues();
                // Example: line bets {1, 5, 10} on 25 lines give 10 × 25 = 250. The cast to long
                // happens before the multiply, so the product does not overflow int. An empty
                // array throws.
                return (long)lineBets[lineBets.Length - 1] * TotalLines();
            }
        }
        #endregion

        /// <summary>Starts the reels' spinning sound; the spin managers stop it when the reels stop.</summary>
        public virtual AudioSource PlaySpinningSfx()
        {
            return audioManager.PlayCustomSFXAudioSource(audioManager.clip.spinSfx, true);
        }

        public virtual AudioSource PlaySpinningSfxInFreeSpinMode()
        {
            // Free spin mode plays the same sound unless a room overrides this method.
            return PlaySpinningSfx();
        }
    }
}
