/*
 * Drives the horse racing arcade game between the data layer and the scene's views. Start game,
 * player update and win data callbacks update the stored amount and bet model and push them to the
 * bet, history, main and top panel views. A round runs from OnRequestBetResult, through the race
 * start that locks the top bar and OnFinishGame that unlocks it and shows the result, to
 * OnEndResult, which raises the new game event. In simulation mode a scene simulator produces the
 * connection, start and race results instead of the data manager.
 */
using GSLibrary.Common.Data;
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class HorseRacingGameController : ArcadeGameController
    {
        [Header("Type")]
        [SerializeField] bool isSimulation = default;

        public delegate void OnStartNewGame();
        public static event OnStartNewGame OnStartNewGameEvent;

        [SerializeField] HorseRacingBetMainView betMainView = default;
        [SerializeField] HorseRacingHistoryMainView historyCurrentView = default;
        [SerializeField] BaseTopPanelMainView topMainView = default;
        [SerializeField] HorseRacingMainView mainView = default;

        [SerializeField] GameObject waitingView = default;

        private HorseRacingDataManager dataManager = default;

        private HorseRacingArcadeBetModel winBetModel = default;

        public bool isTurbo = false;
        double myAmount = 0;

        /// <summary>
        /// Shows the loading canvas inherited from the base class until start game data arrives,
        /// and replaces three serialized views and the data manager with the scene's instances;
        /// historyCurrentView and waitingView keep their serialized values.
        /// </summary>
        protected override void Awake()
        {
            SetLoadingCanvas(true);
            betMainView = FindObjectOfType<HorseRacingBetMainView>();
            topMainView = FindObjectOfType<BaseTopPanelMainView>();
            mainView = FindObjectOfType<HorseRacingMainView>();
            dataManager = FindObjectOfType<HorseRacingDataManager>();
        }

        private void Start()
        {
            if (isSimulation)
            {
                FindObjectOfType<HorseRacingResultSimulator>().GenerateSystemConnected();
                FindObjectOfType<HorseRacingResultSimulator>().GenerateStartGame();
            }
        }

        /// <summary>
        /// The new game event is static, so subscribing here and removing the handler in OnDisable
        /// keeps a disabled controller from being called.
        /// </summary>
        private void OnEnable()
        {
            OnStartNewGameEvent += StartNewGame;
            HorseRacingMainView.OnStartRaceEvent += StartRace;
            HorseRacingMainView.OnFinishRaceEvent += OnFinishGame;
        }

        private void OnDisable()
        {
            OnStartNewGameEvent -= StartNewGame;
            HorseRacingMainView.OnStartRaceEvent -= StartRace;
            HorseRacingMainView.OnFinishRaceEvent -= OnFinishGame;
        }

        void SetLoadingCanvas(bool isShown = false)
        {
            loadingCanvas.SetActive(isShown);
        }

        public void OnReceiveSystemConnected(string playerName, double credit)
        {
            Debug.Log("OnReceiveSystemConnected::" + playerName + "::" + credit);
            // Stores the credit in myCredit, while UpdatePlayerCredit displays myAmount, so this
            // value does not reach the top panel through that method.
            myCredit = credit;
            mainView.OnReceiveSystemConnected(playerName, credit);
        }


        public override void OnBetRoundUpdate()
        {
        }

        public override void OnResultRoundUpdate()
        {
            mainView.OnResultRoundUpdate();
        }

        public override void OnReceivePlayerBet()
        {

        }

        public override void RequestPlayerBet()
        {
            mainView.OnClickSubmitBet();
        }

        public void StartNewGame()
        {
            UpdatePlayerCredit();
            ArcadeSoundManager.instance.PlayCustomSoundEffect(HorseRacingSoundManager.instance.betClip);
        }

        public override void OnReceiveStartGameData(ArcadeBetModel sourceData)
        {
            myAmount = sourceData.playerAmount;

            // winBetModel must be set before OnFinishGame, which reads its payout and winners.
            winBetModel = sourceData as HorseRacingArcadeBetModel;

            HorseRacingArcadeBetModel betModel = sourceData as HorseRacingArcadeBetModel;

            SetLoadingCanvas(false);
            betMainView.OnReceiveStartGame(betModel);
            historyCurrentView.UpdateAllHistory(betModel.historyModel);
            historyCurrentView.Show(false);
            mainView.OnReceiveStartGame(betModel);
            UpdatePlayerCredit();

            ArcadeSoundManager.instance.PlayCustomSoundEffect(HorseRacingSoundManager.instance.betClip);
        }

        public override void OnReceivePlayerUpdate(double amount, int type)
        {
            Debug.Log("OnReceivePlayerUpdate::amount::" + amount + "::type::" + type);
            myAmount = amount;

            // The amount is always stored, but only type 0 refreshes the top panel at once; other
            // types wait for the next credit update.
            if (type == 0)
            {
                UpdatePlayerCredit();
            }
        }

        public override void OnReceiveWinGameData(ArcadeBetModel sourceData)
        {
            Debug.Log("OnReceiveWinGameData");

            ArcadeSoundManager.instance.StopAllCustomSoundEffects();

            HorseRacingArcadeBetModel winGameData = sourceData as HorseRacingArcadeBetModel;

            winBetModel = winGameData;

            betMainView.OnReceiveWinGameData2(winBetModel);
            // The main view gets the turbo flag and the bet view's current total bet along with
            // the results.
            mainView.OnReceiveRunResults(winGameData, isTurbo, betMainView.GetTotalBetAmount());
            historyCurrentView.UpdateAllHistory(winBetModel.historyModel);
            historyCurrentView.Show(false);
        }

        public override void OnRequestBetResult(int[] data)
        {
            // The main view receives the request first; then either the simulator or the data
            // manager produces the results, never both.
            mainView.OnRequestBetResult(data, winBetModel);

            if (isSimulation)
            {
                FindObjectOfType<HorseRacingResultSimulator>().GenerateRunResults();
                return;
            }

            dataManager.OnRequestBetResult(data);
        }

        private void StartRace()
        {
            topMainView.SetTopBarInteraction(false);
        } 

        public override void OnFinishGame()
        {
            Debug.Log("gameController::OnFinishGame::");
            topMainView.SetTopBarInteraction(true);

            // The win sound plays only for a positive payout; a payout of 0 just shows the result.
            if (winBetModel.payOut > 0)
            {
                ArcadeSoundManager.instance.PlayCustomSoundEffect(ArcadeSoundManager.instance.winClip);
            }

            UpdatePlayerCredit();
            mainView.ShowResult(winBetModel.winningModel.winner1, winBetModel.winningModel.winner2, winBetModel.winningModel.winnerMultiply, winBetModel.winningModel.bonusNum, winBetModel.payOut);
            historyCurrentView.UpdateHistory();
            historyCurrentView.Show(false);
        }

        public void OnEndResult()
        {

            betMainView.OnFinishRace();

            // Raising the static event reaches StartNewGame on every enabled controller, which
            // refreshes the credit and plays the bet sound.
            DoStartNewGameEvent();
        }

        public void UpdateIsTurboMode(bool isTurbo)
        {
            this.isTurbo = isTurbo;
        }

        public void UpdatePlayerCredit()
        {
            Debug.Log("UpdatePlayerCredit::" + myAmount);
            topMainView.UpdatePlayerDetail(null, myAmount);
        }

        public static void DoStartNewGameEvent()
        {
            if (OnStartNewGameEvent != null)
            {
                OnStartNewGameEvent();
            }
        }

        public override bool checkIsEnoughCoin(int totalBet)
        {
            // A bet equal to the amount passes, while an amount of 100 against a bet of 120
            // reports ERR_CLIENT_INSF_COIN through the data manager and returns false.
            if (myAmount >= totalBet)
            {
                return true;
            }

            dataManager.OnGeneralError(Fenrivia.Slot.FenriviaErrorCode.ERR_CLIENT_INSF_COIN, "Insufficient Coins.");
            return false;
        }
    }
}
