/*
 * Builds and wires up one slot machine game: Awake finds or creates its handlers and connects them
 * to each other in a fixed order, mostly by handing method groups across as callbacks. Most
 * handlers get the same event-dispatch delegate and error controller, so their activity reaches
 * one EventDispatcher and one error prompt. OnInitialize applies the player settings and registers
 * each server request type with its result callback. OnLoginSuccess (or LoginSuccessHandler called
 * directly) loads coins, bets and jackpot state from the login response. The exit paths, cleanup
 * and top-bar or play-bar callbacks read and set the shared slotMachineState.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using DrataVik.Slot;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Setting;
using ValbeTia.SlotMachine.UnityUI.TopBar;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PayTable;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Tournament;
using Shell.Stucture;
using Integrate;
using Shell;

#region Class SlotMachineController

namespace ValbeTia.SlotMachine.UnityUI
{
    /// <summary>
    /// Main Controller that take care of controll the 'Slot Machine Game' similarly to how the 'root' or 'core' does.
    /// </summary>
    public partial class SlotMachineController : SlotMachineGame
    {
        /// <summary>
        /// Parameters relates to <see cref="RequiredComponentHandler"/>.
        /// </summary>
        [SerializeField] private RequiredComponentHandler requiredComponentHandler;

        /// <summary>
        /// Parameters relates to <see cref="ReelFlowHandler"/>.
        /// </summary>
        [SerializeField] private ReelFlowHandler reelFlowHandler;

        /// <summary>
        /// Parameters relates to WinLineHandler.
        /// </summary>
        [SerializeField] private WinLineHandler winLineHandler;

        /// <summary>
        /// Parameters relates to <see cref="AutoSpinHandler"/>.
        /// </summary>
        [SerializeField] private AutoSpinHandler autoSpinHandler;

        /// <summary>
        /// Parameters relates to <see cref="MainLayoutHandler"/>.
        /// </summary>
        [SerializeField] private MainLayoutHandler mainLayoutHandler;

        /// <summary>
        /// Parameters relates to <see cref="SlotDataController"/>.
        /// </summary>
        [SerializeField] private SlotDataController slotDataHandler;

        /// <summary>
        /// Parameters relates to <see cref="ResultPresentHandler"/>.
        /// </summary>
        [SerializeField] private ResultPresentHandler resultPresentHandler;

        /// <summary>
        /// Parameters relates to <see cref="PopOutController"/>.
        /// </summary>
        [SerializeField] private PopOutController popOutHandler;

        /// <summary>
        /// Parameters relates to <see cref="EventDispatcher"/>
        /// </summary>
        [SerializeField] private EventDispatcher eventDispatcher;

        /// <summary>
        /// Parameters relates to <see cref="JackpotHandler"/>.
        /// </summary>
        [SerializeField] private JackpotHandler jackpotHandler;

        /// <summary>
        /// Parameters relates to <see cref="SettingHandler"/>
        /// </summary>
        [SerializeField] private SettingHandler settingHandler;

        /// <summary>
        /// Parameters relates to <see cref="CrucialEventConditionChecker"/>.
        /// </summary>
        [SerializeField] private CrucialEventConditionChecker crucialEventConditionChecker;

        /// <summary>
        /// Parameters relates to <see cref="PaytableController"/>.
        /// </summary>
        [SerializeField] private PaytableController paytableController;

        /// <summary>
        /// Volumes are changed through the setting callbacks registered in SetupSetting; SetupAudio
        /// gives it the auto-spin delay.
        /// </summary>
        [SerializeField] private AudioHandler audioHandler;
        /// <summary>
        /// Source of the bet values, supported languages, line data, symbol data and delays used
        /// across the setup steps.
        /// </summary>
        [SerializeField] private DefaultSpec defaultSpec;
        [SerializeField] private LoadingHandler loadingHandler;

        /// <summary>
        /// May be left empty in the inspector; SetupNetworkHandler adds one at runtime before
        /// anything uses it.
        /// </summary>
        [SerializeField] private NetworkRequestHandler networkRequestHandler;

        /// <summary>
        /// Parameters relates to <see cref="ReSpinHandler"/>.
        /// </summary>
        [SerializeField] private ReSpinHandler reSpinHandler;

        /// <summary>
        /// Parameters relates to <see cref="SkipPresentHandler"/>.
        /// </summary>
        [SerializeField] private SkipPresentHandler skipPresentHandler;

        /// <summary>
        /// Property of <see cref="RequiredComponentHandler"/>.
        /// </summary>
        public RequiredComponentHandler GetRequiredComponentHandler => this.requiredComponentHandler;

        /// <summary>
        /// Property of <see cref="ReelFlowHandler"/>.
        /// </summary>
        public ReelFlowHandler GetReelFlowHandler => this.reelFlowHandler;

        /// <summary>
        /// Property of <see cref="AutoSpinHandler"/>.
        /// </summary>
        public AutoSpinHandler GetAutoSpinHandler => this.autoSpinHandler;

        /// <summary>
        /// Property of <see cref="MainLayoutHandler"/>.
        /// </summary>
        public MainLayoutHandler GetMainLayoutHandler => this.mainLayoutHandler;

        /// <summary>
        /// Property of <see cref="SlotDataController"/>.
        /// </summary>
        public SlotDataController SlotDataHandler => this.slotDataHandler;

        /// <summary>
        /// Property of <see cref="PopOutController"/>.
        /// </summary>
        public PopOutController GetPopOutHandler => this.popOutHandler;

        /// <summary>
        /// Property of <see cref="EventDispatcher"/>.
        /// </summary>
        public EventDispatcher GetEventDispatcher => this.eventDispatcher;

        /// <summary>
        /// Property of <see cref="SettingHandler"/>.
        /// </summary>
        public SettingHandler GetSettingHandler => this.settingHandler;

        /// <summary>
        /// Property of <see cref="CrucialEventConditionChecker"/>.
        /// </summary>
        public CrucialEventConditionChecker GetCrucialEventConditionChecker => this.crucialEventConditionChecker;

        /// <summary>
        /// Property of <see cref="AudioHandler"/>.
        /// </summary>
        public AudioHandler GetAudioHandler => this.audioHandler;

        /// <summary>
        /// Property of <see cref="DefaultSpec"/>.
        /// </summary>
        public DefaultSpec DefaultSpec => this.defaultSpec;

        /// <summary>
        /// Property of <see cref="NetworkRequestHandler"/>.
        /// </summary>
        public NetworkRequestHandler GetNetworkRequestHandler => this.networkRequestHandler;

        /// <summary>
        /// Exposes the tournament handler used by the back-to-lobby, error and cleanup paths.
        /// </summary>
        public TournamentHandler GetTournamentHandler => this.tournamentHandler;

        /// <summary>
        /// Property of <see cref="SkipPresentHandler"/>.
        /// </summary>
        public SkipPresentHandler GetSkipPresentHandler => this.skipPresentHandler;

        /// <summary>
        /// Property of <see cref="TopBarController"/>.
        /// </summary>
        public TopBarController GetTopBarController => this.topBarController;

        /// <summary>
        /// Stays null when neither the loaded prefab canvas nor the scene provides a
        /// TopBarController.
        /// </summary>
        private TopBarController topBarController; //Must be assigned on 'runtime' for making sure it can be executed on Lobby.
        private ErrorMessageController errorMessageController; //Must be assigned on 'runtime' for making sure it can be executed on Lobby.

        /// <summary>
        /// Awake sets it to Idle and PreExitGame sets BackLobbyRequested;
        /// RequestBackToLobbyButtonClicked only exits at once in Idle or ResultMatured.
        /// </summary>
        private SlotMachineState slotMachineState;
        private SpinData spinData; //For more organized spin data information.
        private LineBetHandler lineBetHandler;
        private bool holdForMinimalSpiningTime;
        private bool holdingForSpinPresentation;
        /// <summary>
        /// Handle of a running coroutine, so it can be referred to or stopped later.
        /// </summary>
        private Coroutine requestSpinCr;
        private bool freeSpinRetriggerPropertiesApplyTracker;

        /// <summary>
        /// The order of the setup calls matters: later steps use handlers or data that earlier
        /// steps prepare.
        /// </summary>
        protected override void Awake ()
        {
            // Logs the DragonBones factory instance before any setup runs.
            Debug.Log ("Starting dragon bone " + UnityFactory.factory);
            this.slotMachineState = SlotMachineState.Idle;
            // Runs first so the reel controllers exist before SetupLine passes reelFlowHandler's
            // lookups to the win-line handler.
            this.PreInitializeComponentChecking ();

            this.SetupLoading ();
            // Comes before anything else touches networkRequestHandler, because it may still be
            // null here.
            this.SetupNetworkHandler ();
            // Must precede steps that raise dispatcher events, such as ApplyDefaultSpecs.
            this.SetupEventDispatcher ();
            // Must come before SetupErrorHandler, SetupSetting and SetupTopBar, which ask this
            // handler whether their prefab canvases are loaded.
            this.requiredComponentHandler.Setup (Shell.Data.Configuration.Instance.ClientPlatform, this.audioHandler.AudioController, this.transform);
            // Runs early because later setup steps pass errorMessageController on to their
            // handlers.
            this.SetupErrorHandler ();
            this.SetupSetting ();
            this.SetupSlotData ();
            this.SetupSpinData ();
            this.SetupConditionChecker ();
            this.SetupTopBar ();
            this.SetupAudio ();
            this.SetupMainLayout ();
            this.SetupResultPresent ();

            this.SetupPlayBar ();
            this.SetupLine ();
            // Runs after SetupSlotData and SetupLine, so the bet amounts and TotalLines go into a
            // slot data handler that is already set up and a win-line handler that already has its
            // line data.
            this.ApplyDefaultSpecs ();
            this.SetupReel ();
            this.SetupAutoSpin ();
            this.SetupPopOut ();
            this.SetupJackpot ();
            // Placed after ApplyDefaultSpecs, so the paytable is built from the default line bet
            // and not an unset total bet.
            this.SetupPaytable ();
            this.SetupReSpinHandler ();
            this.SetupTournament ();
            this.SetupSkipPresentHandler ();

            // The base Awake runs only after every handler is wired.
            base.Awake ();
        }

        /// <summary>
        /// Check if all needed components can be retrieve outright without wait for 'requiredComponentHandler'.
        /// </summary>
        private void PreInitializeComponentChecking ()
        {
            // Prefers a serialized reference, then any ReelFlowHandler in the scene, then a new
            // component on this object.
            if (this.reelFlowHandler == null)
            {
                this.reelFlowHandler = FindObjectOfType<ReelFlowHandler> ();
            }

            if (this.reelFlowHandler == null)
            {
                this.reelFlowHandler = this.gameObject.AddComponent<ReelFlowHandler> ();
                Debug.LogWarning ("ReelFlowHandler is missing, auto assigning");
            }

            // Done here rather than in SetupReel so reel counts and symbol lookups are ready for
            // SetupLine.
            this.reelFlowHandler.ConstructReelControllers ();
        }

        /// <summary>
        /// Called after Awake; sets up the player's settings and the request table that later spins
        /// and login rely on.
        /// </summary>
        public override void OnInitialize (int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            base.OnInitialize (code, ticket, musicVolume, sfxVolume, languageCode, environment);

            #region Setup After Selected Language Confirmed

            // Applies the volumes and language passed in, with vibration read from
            // AdaptiveGameManager instead of from a parameter.
            this.ApplyInitialSetting (musicVolume, sfxVolume, languageCode, AdaptiveGameManager.Instance.GetVibrationOn ());

            #endregion Setup After Selected Language Confirmed

            #region Setup With Ticket

            // Maps each request type to its result callback and endpoint; ReSpin shares
            // ProcessFreeSpinResult with FreeSpin, and JackpotStatus uses a bare name instead of
            // the game service URL prefix. Unexpected error codes go to HandleUnExpectedErrorCode
            // and timeouts raise ConnectionTimeOut.
            this.networkRequestHandler.Setup (new List<NetworkRequestHandler.ConstructProperties>
            {
                new NetworkRequestHandler.ConstructProperties (NetworkRequestHandler.RequestType.Spin, false, true, this.ProcessNormalSpinResult, AdaptiveGameManager.Instance.GetGameServiceUrl() + "Spin"),
                new NetworkRequestHandler.ConstructProperties (NetworkRequestHandler.RequestType.FreeSpin, false, true, this.ProcessFreeSpinResult, ""),
                new NetworkRequestHandler.ConstructProperties (NetworkRequestHandler.RequestType.ReSpin, false, true, this.ProcessFreeSpinResult, AdaptiveGameManager.Instance.GetGameServiceUrl () + "ReSpin"),
                new NetworkRequestHandler.ConstructProperties (NetworkRequestHandler.RequestType.PreFreeSpin, false, true, this.ProcessPreFreeSpinResult, ""),
                new NetworkRequestHandler.ConstructProperties (NetworkRequestHandler.RequestType.JackpotStatus, false, false, this.ProcessJackpotRequestResult, "JackpotStatus"),
                new NetworkRequestHandler.ConstructProperties (NetworkRequestHandler.RequestType.BonusGame, false, true, this.ProcessBonusGameResult, AdaptiveGameManager.Instance.GetGameServiceUrl() + "Bonus")
            }, errorCode => this.errorMessageController.HandleUnExpectedErrorCode (errorCode, true), () => { this.errorMessageController.FireError (ErrorMessageType.ConnectionTimeOut, 0); }); //Make sure instance are created even before any request are executed.

            // The lobby game id must be numeric text; int.Parse throws FormatException otherwise.
            this.networkRequestHandler.SetConnectionRequiredProperties (Shell.Data.Configuration.Instance.ClientPlatform, int.Parse (gameHelper.GetGameIdFromLobby()), ticket, protocolVersion);

            #endregion Setup With Ticket
        }

        /// <summary>
        /// The base login handling runs first, then the shared LoginSuccessHandler in its normal
        /// (non-skip) mode.
        /// </summary>
        public override void OnLoginSuccess (string username, double balance, string response)
        {
            base.OnLoginSuccess (username, balance, response);

            #region Response Handling

            this.LoginSuccessHandler(username, balance, response);

            #endregion Response Handling
        }

        /// <summary>
        /// Since handling of login success can be requested asynchronously we condensed them here so it may be invoked from then without rewriting the same set of code.
        /// </summary>
        public void LoginSuccessHandler(string username, double balance, string response, bool skipPresentMode = false)
        {
            // Skip presentation is switched on before the response is parsed, so the steps below
            // already run in skip mode.
            if (skipPresentMode)
            {
                this.skipPresentHandler.ActiveSkipPresent();
            }
            
            // Parses the response first so the slot data read below (bets, lines, respin data)
            // reflects the login.
            LoginSuccessReponseHandler(response);

            // The cast truncates the balance, e.g. 1234.99 becomes 1234 coins.
            this.slotDataHandler.SetCoin ((long)balance, this);

            // Sets JackpotStatus, the one request registered with false for both flags, to
            // recursive mode with an argument of 15.
            this.networkRequestHandler.SetRequestToRecursive (NetworkRequestHandler.RequestType.JackpotStatus, 15);
            // Spin requests take line bet, line count and bet value from here, so it must follow
            // the response parsing.
            this.networkRequestHandler.SetLinesProperties (this.slotDataHandler.LineBet, this.slotDataHandler.TotalLines, this.slotDataHandler.BetValue);

            // Passes a new list copied from the slot data amounts, so the play bar does not hold
            // the slot data's own collection.
            this.mainLayoutHandler.NormalPlayBar.UpdateAvailableBetAmount (new List<long> (this.slotDataHandler.AvailableBetAmounts));
            this.mainLayoutHandler.ExecuteEvent (PlayBar.EventType.LoginSucced, this.slotDataHandler);

            this.jackpotHandler.UpdateCurrentBetAmount (this.slotDataHandler.TotalBet);
            this.PeekCrucialEvents (true);
            this.SetJackpotSlotId ();
            // Uses the login data player name and falls back to the given username when that name
            // is null or empty.
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_LoggedIn, string.IsNullOrEmpty (AdaptiveGameManager.Instance.loginData.playerName) == true ? username : AdaptiveGameManager.Instance.loginData.playerName, balance, this.slotDataHandler, response);
            this.UpdateJackpotMaxBetAmount ();
            this.UpdatePaytableJackpotProgress ();
            this.loadingHandler.PostLoginHandler ();

            // A nonzero nextRespin in the login data means a respin is still pending, so its
            // accumulated win is rebuilt as a bonus game win.
            if (this.slotDataHandler.GetRespinDataClone.nextRespin != 0)
            {
                this.slotDataHandler.UpdateRespinAccumulateWinAmount (SlotDataController.WinData.WinIdentifier.BonusGame);
            }

            // Placed after the coins, bets and lines above are applied.
            this.SetupLineBetHandler (); //Must be last;
        }

        /// <summary>
        /// Generate handler if not otherwise.
        /// </summary>
        private void SetupNetworkHandler ()
        {
            // Leaves an inspector-assigned handler untouched and only adds a component when none
            // is set.
            if (this.networkRequestHandler == null)
            {
                this.networkRequestHandler = this.gameObject.AddComponent<NetworkRequestHandler> ();
            }
        }

        private void SetupSetting ()
        {
            this.settingHandler.AuthorizeEventDispatcher (this.UpdateDispatcherEvent, this.errorMessageController);
            SettingPanelControl settingPanel;
            // Prefers the panel inside the loaded setting canvas prefab (inactive children
            // included); otherwise searches the scene, which may find nothing.
            if (this.requiredComponentHandler.IsComponentLoaded (RequiredComponentHandler.ComponentIdentifier.SettingCanvas))
            {
                settingPanel = this.requiredComponentHandler.GenerateAndGetPrefabCanvasComponent (RequiredComponentHandler.ComponentIdentifier.SettingCanvas).GetComponentInChildren<SettingPanelControl> (true);
            }
            else
            {
                settingPanel = FindObjectOfType<SettingPanelControl> ();
            }

            // Initial volumes and vibration come from AdaptiveGameManager; OnInitialize later
            // overrides them via ApplyInitialSetting.
            this.settingHandler.Setup (settingPanel, this.defaultSpec.SupportedLanguages, AdaptiveGameManager.Instance.GetMusicVolume (), AdaptiveGameManager.Instance.GetSfxVolume (), AdaptiveGameManager.Instance.GetVibrationOn (), 0);
            // Music and sound-effect sliders drive the audio handler separately; the vibration
            // toggle is stored in AdaptiveGameManager.
            this.settingHandler.SetCallbacks (volume =>
            {
                this.audioHandler.SetVolume (AudioHandler.AudioType.Music, volume);
            }, volume =>
            {
                this.audioHandler.SetVolume (AudioHandler.AudioType.SoundEffect, volume);
            }, isOn =>
            {
                AdaptiveGameManager.Instance.SetVibrationOn (isOn);
            });
        }

        private void ApplyInitialSetting (float musicVolume, float sfxVolume, int languageCode, bool vibrationOn)
        {
            this.settingHandler.UpdateSettings (musicVolume, sfxVolume, languageCode, vibrationOn);
        }

        private void SetupSlotData ()
        {
            this.slotDataHandler.AuthorizeEventDispatcher (this.UpdateDispatcherEvent, this.errorMessageController);
            // The slot data handler gets the respin handler's accumulate-win check and the
            // condition-checker update as callbacks.
            this.slotDataHandler.Setup (this.reSpinHandler.UseAccumulateWinAmountForWinEvent, this.UpdateConditionCheckerValue, this);
        }

        private void ApplyDefaultSpecs()
        {
            this.slotDataHandler.SetAvailableBetAmounts (this.defaultSpec.availableBetValues, this);
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_AvailableBetAmountsSetted, this.defaultSpec.availableBetValues);
            this.slotDataHandler.TotalLines = this.winLineHandler.TotalLines ();
            // Defaults the line bet to the last available value, e.g. {10, 50, 100} gives 100; an
            // empty array throws IndexOutOfRangeException.
            this.slotDataHandler.SetLineBet (this.defaultSpec.availableBetValues[this.defaultSpec.availableBetValues.Length - 1], this);
            // The play bar receives the default spec only after slot data holds the bet amounts,
            // line count and line bet.
            this.mainLayoutHandler.ExecuteEvent (PlayBar.EventType.ApplyDefaultSpec, this.defaultSpec);
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_AppliedDefaultSepcs);
        }

        private void SetupMainLayout()
        {
            this.mainLayoutHandler.AuthorizeEventDispatcher (this.UpdateDispatcherEvent, this.errorMessageController);
            // OnLayoutSwitched is registered before the first switch request, so the switch to
            // Normal below also reports through it.
            this.mainLayoutHandler.Setup (this.OnLayoutSwitched);
            this.mainLayoutHandler.RequestSwitchLayout (MainLayoutHandler.Layout.Normal); //Default to Normal Layout.
        }

        #region Win Line Logic

        private void SetupLine ()
        {
            this.winLineHandler.AuthorizeEventDispatcher (this.UpdateDispatcherEvent, this.errorMessageController);
            // The win-line handler has no symbol data of its own: it reads result symbol ids,
            // positions, types and objects through reelFlowHandler delegates and reports
            // completion and shown lines back here.
            this.winLineHandler.Setup (this.reelFlowHandler.GetTotalReelsCounts(), this.defaultSpec.LineData.WinLinePorperties, this.defaultSpec.SymbolData.WildIds, this.reelFlowHandler.GetResultSymbolIdsWithLastState, 
                this.reelFlowHandler.GetSymbolPosition, this.reelFlowHandler.IsTargetedSymbolIsSymbolType, this.reelFlowHandler.GetSymbolObject, this.OnWinLinePresentCompleted, this.reelFlowHandler.GetSymbolObjects, this.OnWinLinePresentExecutorWinLineShowedCallback, this.reelFlowHandler.SetBackgroundSymbolsState);

            // Per-line display events from the line executor are forwarded to
            // OnLinePresentExecutorShowLine.
            this.winLineHandler.RegisterLineExecutorEvent (PresentExecutorActionIdentifier.ShowIndividual, this.OnLinePresentExecutorShowLine);
        }

        #endregion Win Line Presentation Logic

        private void SetupAutoSpin ()
        {
            // Subscribes every auto-spin event before Setup, so none raised during Setup is
            // missed.
            this.autoSpinHandler.requestSpinAction += this.OnAutoSpinRequestSpin;
            this.autoSpinHandler.autoSpinStartedCallback += this.OnAutoSpinStarted;
            this.autoSpinHandler.autoSpinFinishedCallback += this.OnAutoSpinEnded;
            this.autoSpinHandler.spinCountChangedCallback += this.OnAutoSpinCountChanged;
            this.autoSpinHandler.stopAutoSpinRequestedCallback += this.OnAutoSpinStopRequested;

            this.autoSpinHandler.Setup (this);
        }

        #region Pop Out Logic

        private void SetupPopOut ()
        {
            this.popOutHandler.AuthorizeEventDispatcher (this.UpdateDispatcherEvent, this.errorMessageController);
            // OnAllPendingPopOutsCompleted fires when the queued pop-outs are finished;
            // OnPopOutPanelHided fires for single panels.
            this.popOutHandler.Setup (this, this.OnPopOutPanelHided, this.OnAllPendingPopOutsCompleted);
            // Each pop-out type gets two callbacks; null leaves that slot empty, and BigWin and
            // FiveOfAKind register both as null.
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.FreeSpinStarter, this.OnFreeSpinSetup, this.OnFreeSpinRevealed);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.FreeSpinFinal, this.OnFreeSpinCleanUp, this.OnFreeSpinFinalPanelHided);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.PreFreeSpinStarter, null, this.OnPreFreeSpinMiniGameReveal);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.MiniGame_PreFreeSpin, this.OnPreFreeSpinCustomMessageReceived, this.OnPreFreeSpinGameCompleted);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.PreFreeSpinFinal, null, this.OnPreFreeSpinGameFinalPanelHided);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.JackpotStarter, null, this.OnJackpotPanelStarterHided);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.MiniGame_Jackpot, null, this.OnJackpotMiniGameHided);
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.JackpotFinal, null, this.OnJackpotPanelFinalHided);
            this.popOutHandler.RegisterCallback(PopOutController.PopOutType.BigWin, null, null);
            this.popOutHandler.RegisterCallback(PopOutController.PopOutType.FiveOfAKind, null, null);
            // A free-spin retrigger applies its new properties through the first callback and
            // resumes through the second.
            this.popOutHandler.RegisterCallback (PopOutController.PopOutType.FreeSpin_Retrigger, this.ApplyFreeSpinRetriggerProperties, this.OnFreeSpinRetriggerPanelHided);
            this.popOutHandler.RegisterCallback(PopOutController.PopOutType.BonusGameStarter, null, this.OnBonusGameStarterEnded);
            this.popOutHandler.RegisterCallback(PopOutController.PopOutType.BonusGame, this.ReportBonusGameStatus, this.OnBonusGameEnded);
        }

        #endregion Pop Out Logic

        #region Top Bar Logic

        private void SetupTopBar ()
        {
            // Same lookup as the error and setting canvases: loaded prefab first, scene search
            // second.
            if (this.requiredComponentHandler.IsComponentLoaded (RequiredComponentHandler.ComponentIdentifier.TopBarCanvas) == true)
            {
                this.topBarController = this.requiredComponentHandler.GenerateAndGetPrefabCanvasComponent (RequiredComponentHandler.ComponentIdentifier.TopBarCanvas).GetComponentInChildren<TopBarController> (true);
            }
            else
            {
                this.topBarController = FindObjectOfType<TopBarController> ();
            }

            // Without a top bar nothing is registered and GetTopBarController returns null.
            if (this.topBarController == null)
            {
                return;
            }

            // Each button gets a click action and an optional hide action; Home and Expand have no
            // hide action. Every click is also reported through OnTopBarButtonClicked.
            this.topBarController.Setup (new[] { new TopBarController.ButtonCallbackSetupProperties (TopBarButtonType.Jackpot, this.jackpotHandler.ToggleJackpotPanel, this.jackpotHandler.AttempHide), new TopBarController.ButtonCallbackSetupProperties (TopBarButtonType.Setting, this.settingHandler.ShowSettingPanel, this.settingHandler.AttemptHide), new TopBarController.ButtonCallbackSetupProperties (TopBarButtonType.Home, this.RequestBackToLobbyButtonClicked, null), new TopBarController.ButtonCallbackSetupProperties (TopBarButtonType.Help, this.paytableController.Toggle, this.paytableController.AttemptHide), new TopBarController.ButtonCallbackSetupProperties (TopBarButtonType.Expand, this.OnExpandButtonClicked, null) }, this.OnTopBarButtonClicked);
        }

        #endregion Top Bar Logic

        #region Paytable Logic

        private void SetupPaytable ()
        {
            // Reads TotalBet after ApplyDefaultSpecs has set the default line bet.
            this.paytableController.Setup (this.winLineHandler.TotalLines (), this.slotDataHandler.TotalBet, this.defaultSpec.SymbolData.GetPaytableSymbolSetupPropertieses (), this.defaultSpec.SymbolData.WildIds);
        }

        #endregion Paytable Logic

        private void SetupAudio ()
        {
            // Only the auto-spin delay comes from the default spec; the other two arguments are
            // fixed.
            this.audioHandler.Setup (1, 1, this.defaultSpec.GeneralDelay.AutoSpinDelay);
        }

        public override void OnCleanup ()
        {
            Debug.Log ("SlotMachineController -> CleanUp");
            // Base cleanup runs first, then the runtime-created pieces of this class are removed.
            base.OnCleanup ();
            if ((this.topBarController != null) && (this.topBarController.gameObject != null))
            {
                // The top bar is created at runtime, so it is destroyed here explicitly and
                // immediately.
                DestroyImmediate (this.topBarController.gameObject);
            }
            if (this.requiredComponentHandler != null)
            {
                this.requiredComponentHandler.CleanUp ();
            }

            this.CleanUpTournament ();
            // The cleanup event is raised last, after the top bar, required components and
            // tournament are cleaned up.
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_CleanUpCalled);
        }

        private void OnDisable()
        {
            // Clears the shared DragonBones factory each time this component is disabled, not only
            // on destroy.
            UnityFactory.factory.Clear (true);
        }

        #region Event Dispatcher Logic

        /// <summary>
        /// Generate <see cref="EventDispatcher"/>.
        /// </summary>
        private void SetupEventDispatcher ()
        {
            this.eventDispatcher.Setup (this);
        }

        /// <summary>
        /// Update <see cref="EventDispatcher"/>.
        /// </summary>
        private void UpdateDispatcherEvent (SlotMachineEvent eventId, params object[] parameters)
        {
            // Every dispatched event carries this controller as its source plus any number of
            // payload values.
            this.eventDispatcher.UpdateEvent (this, eventId, parameters);
        }

        #endregion Event Dispatcher Logic

        #region Error Message Logic

        private void SetupErrorHandler ()
        {
            // Prefers the controller inside the loaded error canvas prefab and falls back to a
            // scene search.
            if (this.requiredComponentHandler.IsComponentLoaded (RequiredComponentHandler.ComponentIdentifier.ErrorMessageCanvas) == true)
            {
                this.errorMessageController = this.requiredComponentHandler.GenerateAndGetPrefabCanvasComponent (RequiredComponentHandler.ComponentIdentifier.ErrorMessageCanvas).GetComponentInChildren<ErrorMessageController> (true);
            }
            else
            {
                this.errorMessageController = FindObjectOfType<ErrorMessageController>();
            }

            // With no controller found, none of the handlers below are registered.
            if (this.errorMessageController == null)
            {
                return;
            }

            // Critical errors go to OnCriticalErrorPrompted; the second callback sends the player
            // back to login.
            this.errorMessageController.Setup (this.OnCriticalErrorPrompted, this.ExecuteBackToLogin);
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.InsufficientCoin, null, new Action[] { null });
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.Tournament_InsufficientCoin, null, new Action[] { null });
            // Out-of-coin, forced exit and tournament exit prompts all return to the lobby through
            // ExecuteBackToLobby.
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.Tournament_OutOfCoin, null, this.ExecuteBackToLobby);
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.ForceExitGame, null, this.ExecuteBackToLobby, null);
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.Tournament_ExitGame, null, this.ExecuteBackToLobby, null);
            // The tournament end and session expiry prompts clean up the tournament through their
            // first callback.
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.Tournament_Ended, this.CleanUpTournament, this.tournamentHandler.TriggerResultPanel);
            this.errorMessageController.RegisterErrorHandler (ErrorMessageType.Tournament_SessionExpired, this.CleanUpTournament, this.ExecuteBackToLogin);
        }

        private void OnCriticalErrorPrompted ()
        {
            // Freezes further error triggers before the tournament cleanup, so no further error
            // prompts are raised by it.
            this.errorMessageController.SetFreezeErrorTrigger (true);
            this.CleanUpTournament ();
        }

        #endregion Error Message Logic

        #region Loading Logic

        private void SetupLoading ()
        {
            this.loadingHandler.Setup (this, this.OnLoadingFinished);
        }

        public void HideLoading ()
        {
            this.loadingHandler.ManualHideLoading ();
        }

        private void OnLoadingFinished ()
        {
            // Starts the ambience, then runs the same routine used when a reel result finishes
            // displaying, then reports completion.
            this.audioHandler.PlayNormalAmbience ();
            this.OnReelResultDisplayFinish ();
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_LoadingCompleted);
        }

        #endregion Loading Logic

        public void RequestShowPlayBar (bool show)
        {
            this.mainLayoutHandler.SetCurrentLayoutTransition (show);
        }

        public MainLayoutHandler.Layout GetCurrentLayout ()
        {
            return this.mainLayoutHandler.CurrentLayout;
        }

        private void RequestBackToLobbyButtonClicked ()
        {
            // In a tournament, the button always opens the Tournament_ExitGame prompt, whose
            // registered action is ExecuteBackToLobby.
            if (this.tournamentHandler.TournamentEnabled == true)
            {
                this.errorMessageController.FireError (ErrorMessageType.Tournament_ExitGame, -1);
                return;
            }

            // Outside a tournament, the player leaves at once only in Idle or ResultMatured; in
            // any other state, such as mid-spin, the ForceExitGame prompt is shown, and its
            // registered action also leads to ExecuteBackToLobby.
            if (this.slotMachineState == SlotMachineState.Idle || this.slotMachineState == SlotMachineState.ResultMatured)
            {
                this.ExecuteBackToLobby ();
            }
            else
            {
                this.errorMessageController.FireError (ErrorMessageType.ForceExitGame, -1);
            }
        }

        private void ExecuteBackToLobby ()
        {
            // Sets the state and notifies listeners before the lobby is requested.
            this.PreExitGame ();
            gameHelper.BackToLobby();
        }

        /// <summary>
        /// Called during session expiration, which will not be served.
        /// </summary>
        private void ExecuteBackToLogin ()
        {
            this.PreExitGame ();
            gameHelper.BackToAppStart();
        }

        private void PreExitGame ()
        {
            // Marks the exit request in the shared state before handing over to the loading
            // handler and the dispatcher.
            this.slotMachineState = SlotMachineState.BackLobbyRequested;
            this.loadingHandler.PostRequestBackLobbyHandler ();
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_ExitGameRequested);
        }

        #region Callback

        private void OnTopBarButtonClicked (TopBarButtonType buttonType)
        {
            this.UpdateDispatcherEvent (SlotMachineEvent.Generic_TopBarButtonClicked, buttonType);
        }

        private void OnExpandButtonClicked ()
        {
            // Flips the stored full-screen flag and then reads it back, so the screen switch uses
            // the new value.
            AdaptiveGameManager.Instance.SetFullScreen(!AdaptiveGameManager.Instance.GetFullScreen());
            DesktopFullScreen.DoScreenSwitch(AdaptiveGameManager.Instance.GetFullScreen());
        }

        #endregion Callback

        #region Callbacks - Play Bar.

        private void SetupPlayBar ()
        {
            this.mainLayoutHandler.NormalPlayBar.SetCallbacks (this.NormalPlayBarStartSpinButtonClicked, this.NormalPlayBarStopSpinButtonClicked, this.NormalPlayBarAutoSpinDropDownSelected, this.NormalPlayBarFastSpinToggled, this.NormalPlayStopAutoSpinButtonClicked, this.NormalPlayBarBetAmountUpdated, this.OnBetRelatedButtonClicked, this.OnPlayPanelWinAmountPresentationFinished);

            // The free-spin play bar is optional and only wired when the layout has one.
            if (this.mainLayoutHandler.FreeSpinPlayBar != null)
            {
                this.mainLayoutHandler.FreeSpinPlayBar.SetCallbacks (this.FreeSpinPlayBarStartFreeSpinButtonClicked, this.FreeSpinPlayBarStartSpinButtonClicked, this.FreeSpinPlayBarStopSpinButtonClicked, this.OnPlayPanelWinAmountPresentationFinished);
            }
        }

        private void RequestSwitchLayout (MainLayoutHandler.Layout layout)
        {
            // Stops the music and puts the presentation handler into free-spin mode before
            // switching, for any target layout.
            this.audioHandler.StopBgm ();
            this.resultPresentHandler.EnterFreeSpinPresentationHandler ();
            // Resets foreground symbols to Idle so no symbol state from the old layout carries
            // over.
            this.reelFlowHandler.SetForegroundSymbolsState (ReelSymbolState.Idle);

            this.mainLayoutHandler.RequestSwitchLayout (layout);
            // The play bars receive the target layout and the presentation handler's
            // StopPresentationWhenEnterFreeSpin value after the switch request.
            this.mainLayoutHandler.ExecuteEvent (PlayBar.EventType.SwitchLayoutRequested, layout, this.resultPresentHandler.StopPresentationWhenEnterFreeSpin);
        }

        #endregion Callbacks - Play Bar.
    }
}

#endregion Class SlotMachineController
