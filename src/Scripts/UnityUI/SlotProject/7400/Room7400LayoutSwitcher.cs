/*
 * Switches the room's reels between the base-spin set and two free-spin sets whenever the main
 * layout changes. OnLayoutSwitched drops the first notification, then clears wild frames and acts
 * on the target layout. Going to FreeSpin, it picks freeGame or superBonus from the collected
 * count, shows that mode's objects, hands its reel controllers to the flow handler and sets the
 * entry bet. Going to Normal, it restores the base controller and copies the last free-spin result
 * onto the base reels. currentGameType is shared state: ChangeSymbolFromFreespinToBaseSpin reads
 * it, so it is reset to normal only after that call.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public enum GameModeType
    {
        normal,
        freeGame,
        superBonus
    }

    /// <summary>
    /// Serializable so the inspector can fill the freeSpinMode array; entry 0 is used for freeGame
    /// and entry 1 for superBonus.
    /// </summary>
    [System.Serializable]
    public class FreeSpinMode
    {
        public GameModeType freeSpinType;
        public GameObject reelSetsObject;
        public GameObject bottomBarBetObject;
        public ReelController[] reelController;
        public Room7400WildPresenter[] wildPresenter;

        public FreeSpinMode(GameObject go, ReelController[] rc, Room7400WildPresenter[] wp, GameObject bottomBarGo, GameModeType type)
        {
            reelSetsObject = go;
            reelController = rc;
            wildPresenter = wp;
            bottomBarBetObject = bottomBarGo;
            freeSpinType = type;
        }

        /// <summary>
        /// The default of false hides both the reel set and the bet bar.
        /// </summary>
        public void ActiveGameObjects(bool setActive = false)
        {
            reelSetsObject.SetActive(setActive);
            bottomBarBetObject.SetActive(setActive);
        }
    }
    public class Room7400LayoutSwitcher : MonoBehaviour
    {
        [SerializeField]
        private SlotMachineController smc;

        [SerializeField]
        private ReelFlowHandler reelFlowHandler;

        [SerializeField]
        private Room7400IndicatorChanger indicator;

        #region For BaseSpin

        [Header("Base Spin")]
        [SerializeField]
        private ReelController baseSpinReelController;

        [SerializeField]
        private BigSymbolReelResultPresenter basespin_bigSymPresenter;

        [SerializeField]
        private Room7400WildPresenter baseSpin_WildPresentor;

        #endregion

        #region FreeSpinSetup
        [Header("Free Spin")]
        [SerializeField]
        private FreeSpinMode[] freeSpinMode;
        #endregion

        /// <summary>
        /// Starts as normal, the enum's first member, until a FreeSpin switch changes it.
        /// </summary>
        private GameModeType currentGameType;

        public void OnLayoutSwitched(object[] parameters)
        {
            // skipFirst starts true, so exactly one notification, the first, is ignored.
            if (skipFirst)
            {
                skipFirst = false;
                return;
            }

            // parameters[0] must hold a Layout, otherwise the cast throws.
            var targetLayout = (SlotMachineController.MainLayoutHandler.Layout)parameters[0];

            //remove object & flag to be false
            RemoveFrameObjectsAndLists(targetLayout);

            int collected = 0;

            // The count is read only while in normal mode; in either free mode collected stays 0.
            if (currentGameType == GameModeType.normal)
            {
                // int.Parse throws if the FSCollected entry is not a whole number.
                collected = int.Parse(smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData["FSCollected"]);
            }

            if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                //switch active game object
                if (collected >= 5)
                {
                    // For example, 5 collected gives superBonus, while 4 gives freeGame.
                    currentGameType = GameModeType.superBonus;
                }
                else
                {
                    currentGameType = GameModeType.freeGame;
                }

                switch (currentGameType)
                {
                    case GameModeType.normal:
                        break;
                    case GameModeType.freeGame:
                        // The other mode's set is hidden so that only one reel set shows at a
                        // time.
                        freeSpinMode[0].ActiveGameObjects(true);
                        freeSpinMode[1].ActiveGameObjects(false);

                        reelFlowHandler.ReplaceReelControllers(freeSpinMode[0].reelController, null);

                        // freeGame is entered at the total bet, whereas superBonus is entered at
                        // the average bet.
                        smc.DefaultSpec.FreeSpinData.SetEnterBetIdentifier(DefaultSpec.FreeSpin.EnterBetIdentifier.TotalBet);
                        break;

                    case GameModeType.superBonus:
                        freeSpinMode[0].ActiveGameObjects(false);
                        freeSpinMode[1].ActiveGameObjects(true);

                        reelFlowHandler.ReplaceReelControllers(freeSpinMode[1].reelController, null);

                        smc.DefaultSpec.FreeSpinData.SetEnterBetIdentifier(DefaultSpec.FreeSpin.EnterBetIdentifier.AverageBet);
                        break;
                    default:
                        break;
                }

                // Runs after the controllers are replaced, so the refresh uses the new set.
                reelFlowHandler.RefreshSetupForegroundSymbols();
            }
            else if (targetLayout == SlotMachineController.MainLayoutHandler.Layout.Normal)
            {
                //switch free spin reel controller to base spin
                if (currentGameType == GameModeType.superBonus)
                {
                    // The clover counter is reset only when leaving superBonus.
                    indicator.ResetCloverCounterObject();
                }

                // currentGameType still names the free mode here, which
                // ChangeSymbolFromFreespinToBaseSpin needs to choose the right result data.
                reelFlowHandler.ReplaceReelControllers(new ReelController[] { baseSpinReelController }, null);
                reelFlowHandler.RefreshSetupForegroundSymbols();

                //execute from FreeSpin result symbols to BaseSpin result symbols
                //those bonus (if any) was made from FreeSpin (override symbols)
                ChangeSymbolFromFreespinToBaseSpin();

                currentGameType = GameModeType.normal;
            }
        }


        public void ChangeSymbolFromFreespinToBaseSpin()
        {

            int[][] symbolIds = null;
            int[][] symbolIdHits = null;

            // Each free mode reads its own ReelResult entry: 4 for superBonus and 2 for freeGame.
            if (currentGameType == GameModeType.superBonus)
            {
                symbolIds = reelFlowHandler.ReelResult.GetReelData(4).symbolIds;
                symbolIdHits = reelFlowHandler.ReelResult.GetReelData(4).hitStatus;
            }
            else if (currentGameType == GameModeType.freeGame)
            {
                symbolIds = reelFlowHandler.ReelResult.GetReelData(2).symbolIds;
                symbolIdHits = reelFlowHandler.ReelResult.GetReelData(2).hitStatus;

            }

            // The data is jagged, so each reel i has its own row count; each symbol is copied to
            // the same reel i and row k on the base controller.
            for (int i = 0; i < symbolIds.Length; i++)
            {
                for (int k = 0; k < symbolIds[i].Length; k++)
                {
                    int symbolId = symbolIds[i][k];

                    //change symbol
                    baseSpinReelController.ReplaceForegroundSymbol(symbolId, i, k);
                }
            }

            // Runs only after every symbol is replaced. The base presenter is then marked as on
            // setup and given the hit status, so it can pre-build its frames.
            basespin_bigSymPresenter.Refresh();

            UpdateBaseSpinOnSetupFlag(true);

            baseSpin_WildPresentor.PreSetupFrame(symbolIdHits);

        }

        #region Wild Manager
        private bool skipFirst = true;

        /// <summary>
        /// Entering Normal clears the frame lists of both free modes' presenters; entering FreeSpin
        /// clears the base presenter's list.
        /// </summary>
        private void RemoveFrameObjectsAndLists(SlotMachineController.MainLayoutHandler.Layout currentLayout)
        {
            switch (currentLayout)
            {
                case SlotMachineController.MainLayoutHandler.Layout.Normal:
                    RemoveFrameObjectsAndLists_FreeSpin(0);//area 0
                    RemoveFrameObjectsAndLists_FreeSpin(1);//area 1
                    break;
                case SlotMachineController.MainLayoutHandler.Layout.FreeSpin:
                    //after features

                    baseSpin_WildPresentor.RefreshGeneratedFrameList();
                    break;
            }
        }

        private void RemoveFrameObjectsAndLists_FreeSpin(int index)
        {
            for (int i = 0; i < freeSpinMode[index].wildPresenter.Length; i++)
            {
                freeSpinMode[index].wildPresenter[i].RefreshGeneratedFrameList();

            }
        }

        public GameModeType GetCurrentType()
        {
            return currentGameType;
        }

        /// <summary>
        /// Clears onSetup on every presenter of both free modes; unlike the base-spin method, it
        /// always sets false.
        /// </summary>
        public void UpdateFreeSpinOnSetupFlag()
        {
            for (int i = 0; i < freeSpinMode[0].wildPresenter.Length; i++)
            {
                freeSpinMode[0].wildPresenter[i].onSetup = false;
            }

            for (int i = 0; i < freeSpinMode[1].wildPresenter.Length; i++)
            {
                freeSpinMode[1].wildPresenter[i].onSetup = false;
            }
        }

        public void UpdateBaseSpinOnSetupFlag(bool onSetup)
        {
            baseSpin_WildPresentor.onSetup = onSetup;
        }
        #endregion
    }
}
