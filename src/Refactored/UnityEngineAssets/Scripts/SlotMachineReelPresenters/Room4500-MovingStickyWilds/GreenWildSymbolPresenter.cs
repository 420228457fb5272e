/*
 * Presents the explosion of special wilds when a green wild symbol lands in a result.
 * ExecuteResult scans the first result's symbol grid, noting whether the green wild id appears and
 * collecting cells that hold m_SymbolToLookFor. OnAppliedForegroundSymbolGenerated caches each
 * generated symbol and indexes wild-id symbols by cell. On Stopped, OnPresentationNeeded matches
 * listed wilds to cached symbols, gathers neighbouring green wilds, triggers the moving wild's
 * event and spawns one VFX per matched wild. The state completes once, either when a VFX's static
 * finish event fires or directly when no VFX was spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using ExecutorState = ValbeTia.SlotMachine.UnityUI.Reel.ReelResultPresentExecutor.ExecutorState;
using SymbolCrucialInfo = ValbeTia.SlotMachine.UnityUI.Reel.ReelResultPresentExecutor.SymbolCrucialInfo;
using ReelResultData = ValbeTia.SlotMachine.UnityUI.Reel.ReelResultData;
using ResultPresentProperties = ValbeTia.SlotMachine.UnityUI.Reel.ReelResultPresentExecutor.ResultPresentProperties;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class GreenWildSymbolPresenter : ReelResultPresentExecutor
    {
        [SerializeField]
        private GameObject VFXPrefab;
        [SerializeField]
        private MovingStickyWildManager m_MovingStickyWildManager;

        [SerializeField]
        private UnityEvent m_OnTravellingWildExploded;

        [SerializeField]
        private List<SpecialWildSymbolInformation> ListOfWildSymbols;
        /// <summary>
        /// Cells of generated symbols with id 8041 or 8021, used by ValidateWildSymbolNeighbour to
        /// drop neighbours that are themselves wilds.
        /// </summary>
        [SerializeField]
        private Dictionary<Vector2, ReelObjectSymbol> AllSpawnedWildObjects;
        /// <summary>
        /// Every generated symbol, newest first, searched by cell and id during the presentation.
        /// </summary>
        [SerializeField]
        private LinkedList<ReelObjectSymbol> CacheAllReelObjectsSymbols;

        [SerializeField]
        private int m_SymbolToLookFor = 8041;
        [SerializeField]
        private int m_GreenWildSymbol = 8031;
        private List<GameObject> m_SpawnedVFXBehaviours = new List<GameObject>();
        private List<Vector2> SymbolsToAddToList = new List<Vector2>();

        /// <summary>
        /// Set by ExecuteResult when any cell holds m_GreenWildSymbol and cleared only at the end
        /// of OnPresentationNeeded; it gates both the presentation and the adding of neighbours.
        /// </summary>
        [SerializeField]
        private bool bGreenWildAppear;

        [SerializeField]
        private int[][] m_SymbolIdData;

        /// <summary>
        /// Guards OnFinishPresenting so Stopped is completed once per presentation, even though
        /// each spawned VFX subscribes it to a static event.
        /// </summary>
        private bool bDoOnceSetState = false;

        //Awake
        private void Awake()
        {
            if(m_MovingStickyWildManager == null)
            {
                m_MovingStickyWildManager = FindObjectOfType<MovingStickyWildManager>();
            }
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            targetSymbolObj.FireEvent("OnInitializedEvent");

            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
            if(CacheAllReelObjectsSymbols == null)
            {
                CacheAllReelObjectsSymbols = new LinkedList<ReelObjectSymbol>();
            }

            CacheAllReelObjectsSymbols.AddFirst(targetSymbolObj);

            // These literal ids are checked directly rather than through m_SymbolToLookFor; a
            // second symbol at a cell already indexed makes Dictionary.Add throw.
            if (targetSymbolObj.Id == 8041 || targetSymbolObj.Id == 8021)
            {
                if(AllSpawnedWildObjects == null)
                {
                    AllSpawnedWildObjects = new Dictionary<Vector2, ReelObjectSymbol>();
                }

                AllSpawnedWildObjects.Add(targetSymbolObj.ResultIndex, targetSymbolObj);
            }
        }

        //After Login Execution
        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata) { }

        //Setup
        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos) { }

        //Execution Result
        protected override void ExecuteResult(ResultPresentProperties presentProperties) {

            // Anything cached or listed before this point is dropped.
            ClearAllDataStructure();

            // Only the first result's grid is read. The outer index becomes x and the inner index
            // becomes y, so symbolIds[2][1] equal to m_SymbolToLookFor records (2, 1).
            m_SymbolIdData = presentProperties.resultData[0].symbolIds;

            for (int i = 0, len = m_SymbolIdData.Length; i < len; i++)
            {
                for (int j = 0; j < m_SymbolIdData[i].Length; j++)
                {
                    int currentSymbol = m_SymbolIdData[i][j];

                    // The |= keeps the flag true once any cell matches. It is not reset here, so a
                    // true flag from an earlier result stays set until OnPresentationNeeded clears
                    // it.
                    bGreenWildAppear |= (currentSymbol == m_GreenWildSymbol);

                    if (currentSymbol == m_SymbolToLookFor)
                    {
                        SymbolsToAddToList.Add(new Vector2(i, j));
                    }
                }
            }

            // Wilds are added only after the whole grid is scanned, so bGreenWildAppear is final
            // when AddWildSymbol decides whether to add neighbours.
            foreach (Vector2 WildSymbolPosition in SymbolsToAddToList)
            {
                AddWildSymbol(WildSymbolPosition);
            }

            SymbolsToAddToList.Clear();

        }

        //Execution Checker
        protected override bool IsPresentationValid()
        {
            return bGreenWildAppear;
        }

        //Execution On State Change
        protected override void ExecuteStateChange(ExecutorState targetState) {
            // Any state other than Stopped, or Stopped with no green wild, is completed at once
            // without presenting.
            if (targetState != ExecutorState.Stopped || !bGreenWildAppear)
            {
                StateExecuteCompleted(targetState);
                return;
            }

            OnPresentationNeeded();
        }

        //Execution On Skip
        protected override void ExecuteSkip() {}

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[1] { ExecutorState.Stopped };
        }

        //Green Wild Symbol Functions

        //Returns Number of Wild Symbols
        public int AddWildSymbol(Vector2 NewWildSymbolPos)
        {
            bool bContainsSymbol = false;

            if (ListOfWildSymbols == null)
            {
                ListOfWildSymbols = new List<SpecialWildSymbolInformation>();
            }

            if (ListOfWildSymbols.Count > 0)
            {
                foreach (SpecialWildSymbolInformation WildSymbol in ListOfWildSymbols)
                {
                    // A position already listed is not added again; the |= scan runs through the
                    // whole list.
                    bContainsSymbol |= (WildSymbol.WildSymbolPosition == NewWildSymbolPos);
                }
            }

            if (!bContainsSymbol)
            {
                ListOfWildSymbols.Add(new SpecialWildSymbolInformation(NewWildSymbolPos));
            }

            // AddWildSymbolNeighbour touches every listed wild, so when three wilds are added in
            // turn, the first receives AddNeighbour three times and the last once.
            if (bGreenWildAppear)
            {
                AddWildSymbolNeighbour();
            }
            return ListOfWildSymbols.Count;
        }

        //Add Neighbour to each Wild Symbol in List
        private void AddWildSymbolNeighbour()
        {
            foreach (SpecialWildSymbolInformation WildInfo in ListOfWildSymbols)
            {
                WildInfo.AddNeighbour();
            }
        }

        //Play Animation for Sticky Wilds
        private void OnPresentationNeeded()
        {
            // Reset so the first OnFinishPresenting call of this presentation can complete
            // Stopped.
            bDoOnceSetState = false;

            //Cleaning Neighbours Array
            ValidateWildSymbolNeighbour();

            Pair<Vector2, GameObject> pizzaBoxInfo = null; 
            bool bSpawnedVFX = false;

            foreach (SpecialWildSymbolInformation WildSymbols in ListOfWildSymbols)
            {
                List<GameObject> NeighboursToKnock = new List<GameObject>();
                foreach (ReelObjectSymbol SymbolObject in CacheAllReelObjectsSymbols)
                {
                    // Uses the literal 8031 rather than m_GreenWildSymbol, so changing that field
                    // does not change which cached symbols count as neighbours to knock.
                    if(SymbolObject.Id == 8031)
                    {
                        foreach (Vector2 Neighbour in WildSymbols.Neighbours)
                        {
                            // A cached symbol is collected once for each matching neighbour entry.
                            if(Neighbour != SymbolObject.ResultIndex) { continue; }

                            NeighboursToKnock.Add(SymbolObject.gameObject);
                        }
                    }

                    // Only the cached symbol on the wild's own cell sets off the explosion for
                    // that wild.
                    if(SymbolObject.ResultIndex != WildSymbols.WildSymbolPosition) { continue; }

                    if(m_OnTravellingWildExploded != null)
                    {
                        m_OnTravellingWildExploded.Invoke();
                    }

                    PlayMovingStickyWildAnimation(WildSymbols.WildSymbolPosition);

                    //Green Wild Explodes
                    pizzaBoxInfo = new Pair<Vector2, GameObject>(WildSymbols.WildSymbolPosition, SymbolObject.gameObject);

                    //SpawnExplosion
                    var pizzaBox = Instantiate(VFXPrefab, pizzaBoxInfo.Second.transform.position, Quaternion.identity);
                    m_SpawnedVFXBehaviours.Add(pizzaBox);
                    bSpawnedVFX = true;

                    GreenWildVFXBehaviour _greenWildVFXBehaviour = pizzaBox.GetComponent<GreenWildVFXBehaviour>();
                    // Subscribed once per spawned VFX on a static event; bDoOnceSetState makes
                    // every finish call after the first return early.
                    GreenWildVFXBehaviour.s_OnFinishPresenting += OnFinishPresenting;

                    _greenWildVFXBehaviour.Init(pizzaBoxInfo, NeighboursToKnock);

                }

            }
            // Cleared so a later result needs its own green wild to present again.
            bGreenWildAppear = false;

            // When no listed wild matched a cached symbol, Stopped completes right away instead of
            // waiting on a VFX.
            if (!bSpawnedVFX)
            {
                OnFinishPresenting();
            }
        }

        private void PlayMovingStickyWildAnimation(Vector2 MovingStickyWildLocation)
        {
            // Every moving wild whose recorded position equals this cell receives the OnKaboom
            // trigger; its object must carry a GenericUnityEventTriggerHandler.
            foreach (var MovingWildObject in m_MovingStickyWildManager.GetMovingStickyWildObjectDic())
            {
                if (MovingWildObject.Value != MovingStickyWildLocation)
                {
                    continue;
                }

                MovingWildObject.Key.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("OnKaboom");
            }
        }

        private void OnFinishPresenting()
        {
            if(bDoOnceSetState)
            {
                return;
            }

            StateExecuteCompleted(ExecutorState.Stopped);
            bDoOnceSetState = true;
        }


        //Cleaning object sanity check
        //Expensive function - careful when using
        private void ValidateWildSymbolNeighbour()
        {
            Vector2 NewNeigbhourValidation = new Vector2(-1, -1);
            for (int i = 0; i < ListOfWildSymbols.Count; i++)
            {
                Vector2[] WildSymbolNeighbours = ListOfWildSymbols[i].Neighbours;

                for (int j = 0; j < WildSymbolNeighbours.Length; j++)
                {
                    // Neighbours outside x 0 to 5 and y 0 to 3, or on a cell indexed as a wild,
                    // become (-1, -1); for example, (6, 2) and (0, -1) are both replaced.
                    if (AllSpawnedWildObjects.ContainsKey(WildSymbolNeighbours[j]) ||
                        WildSymbolNeighbours[j].x < 0 ||
                        WildSymbolNeighbours[j].y < 0 ||
                        WildSymbolNeighbours[j].x > 5 ||
                        WildSymbolNeighbours[j].y > 3
                        )
                    {
                        WildSymbolNeighbours[j] = NewNeigbhourValidation;
                    }
                }
                ListOfWildSymbols[i].Neighbours = WildSymbolNeighbours;
            }
        }

        private void ClearAllDataStructure()
        {
            //Cleaning Data Structure
            if (ListOfWildSymbols != null)
            {
                ListOfWildSymbols.Clear();
            }

            if (AllSpawnedWildObjects != null)
            {
                AllSpawnedWildObjects.Clear();
            }

            if (CacheAllReelObjectsSymbols != null)
            {
                CacheAllReelObjectsSymbols.Clear();
            }
        }
    }
}
