/*
 * Drives the arcade game screen from server callbacks. At Start it finds the bet, history,
 * top-panel and game views and the data manager, then pushes incoming start, win, player-update
 * and finish data into whichever views were found. The player balance is cached in myAmount; start
 * data and player updates refresh it, and win and finish callbacks redisplay it. A waiting overlay
 * with a 60-second countdown shows from Start until start data arrives. The rest of the start
 * setup is applied one second after that data arrives.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class FunkyMonkeyController : ArcadeGameController
    {
        [SerializeField] private BetMainView betMainView;
        [SerializeField] private HistoryMainView historyMainView;
        [SerializeField] private BaseTopPanelMainView topMainView;
        [SerializeField] private GameMainView gameMainView;
        [SerializeField] private GameObject waitingView;

        ArcadeDataManager dataManager;
        ArcadeBetModel winBetModel;
        int timer;
        double myAmount;

        /// <summary>
        /// Replaces any inspector assignments for the four views with scene lookups, so a view
        /// missing from the scene leaves its field null; waitingView keeps its inspector value.
        /// </summary>
        void Start()
        {
            betMainView = FindObjectOfType<BetMainView>();
            historyMainView = FindObjectOfType<HistoryMainView>();
            topMainView = FindObjectOfType<BaseTopPanelMainView>();
            gameMainView = FindObjectOfType<GameMainView>();
            dataManager = FindObjectOfType<ArcadeDataManager>();

            EnableWaitingView();
        }

        public override void OnBetRoundUpdate()
        {
        }

        public override void OnReceivePlayerBet()
        {
        }

        public override void OnResultRoundUpdate()
        {
            gameMainView.Reset();
        }

        public override void RequestPlayerBet()
        {
        }

        public override void OnReceiveStartGameData(ArcadeBetModel data)
        {
            // Cached so later win and finish callbacks can show the balance without a fresh server
            // value.
            myAmount = data.playerAmount;

            if (topMainView != null)
            {
                topMainView.UpdatePlayerDetail(data.playerName, data.playerAmount);
            }

            if (betMainView != null)
            {
                betMainView.UpdateMinMaxAmount(data.minBet, data.maxBet);
            }

            if (betMainView != null)
            {
                betMainView.InitBetInfo(data.multiplier);
            }

            // Tied to this gameObject. After one second the overlay and its countdown stop, the
            // game and history views get their data, and loading is switched off.
            LeanTween.delayedCall(gameObject, 1f, () => {
                DisableWaitingView();

                if (gameMainView != null)
                {
                    gameMainView.UpdateBetModel(data);
                }

                if (historyMainView != null)
                {
                    historyMainView.InitHistory(data.historyModel);
                }

                Debug.LogWarning("is ready!");
                DisplayLoading(false);
            });
        }

        public override void OnReceiveWinGameData(ArcadeBetModel data)
        {
            // Shows the cached balance, not one from the win data, so the amount reflects the last
            // start data or player update.
            if (topMainView != null)
            {
                topMainView.UpdatePlayerDetail(null, myAmount);
            }

            winBetModel = new ArcadeBetModel();
            winBetModel = data;

            betMainView.OnReceiveWinGameData(winBetModel);

            if (historyMainView != null)
            {
                historyMainView.UpdateHistory(winBetModel.winningModel);
            }
        }

        public void EnableWaitingView()
        {
            if (waitingView == null)
            {
                return;
            }

            // Each WaitingCountDown tick lowers this by one, so the overlay reads 59 after one
            // second and 0 after sixty.
            timer = 60;

            waitingView.SetActive(true);
            InvokeRepeating("WaitingCountDown", 1f, 1f);
        }

        public void WaitingCountDown()
        {
            // Clamped at zero because ticks keep running until DisableWaitingView or OnDisable
            // cancels them, so the label stays at 0.
            timer--;
            if (timer <= 0)
            {
                timer = 0;
            }

            waitingView.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = timer.ToString();
        }

        public void DisableWaitingView()
        {
            if (waitingView == null)
            {
                return;
            }

            waitingView.SetActive(false);
            CancelInvoke("WaitingCountDown");
        }

        /// <summary>
        /// Stops pending countdown ticks when the component is disabled.
        /// </summary>
        private void OnDisable()
        {
            CancelInvoke("WaitingCountDown");
        }

        public override void OnReceivePlayerUpdate(double amount, int type)
        {
            // Only type 0 refreshes the top panel; every type still updates the cached balance
            // below.
            if (type == 0)
            {
                if (topMainView != null)
                {
                    topMainView.UpdatePlayerDetail(null, amount);
                }
            }

            myAmount = amount;
        }

        public override void OnRequestBetResult(int [] data)
        {
            dataManager.OnRequestBetResult(data);
        }

        public override void OnFinishGame()
        {
            if (topMainView != null)
            {
                topMainView.UpdatePlayerDetail(null, myAmount);
            }

            if (historyMainView != null)
            {
                historyMainView.UpdateHistoryAnimation();
            }
        }

        public override bool checkIsEnoughCoin(int totalBet)
        {
            // With myAmount at 50, a total bet of 80 reports an insufficient-coin error and
            // returns false, while a bet of 50 passes.
            if(myAmount < totalBet)
            {
                dataManager.OnGeneralError(Slot.FenriviaErrorCode.ERR_CLIENT_INSF_COIN, "Insufficient Coins.");
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
