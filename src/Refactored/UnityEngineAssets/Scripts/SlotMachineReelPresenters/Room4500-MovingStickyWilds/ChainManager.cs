/*
 * Drives the chain visuals linked to moving sticky wilds. Init gathers every child ChainBehaviour,
 * splits them by GetIsFreeSpin into two ChainHolders (index 0 for base game, 1 for free spins),
 * sorts each and maps them to the ReelController's reels. It subscribes to the manager's spawn
 * event, and each spawned wild's start, stop and delete events are hooked here. When a wild starts
 * moving, the chain pair for its reel scrolls and plays a lightning animation; when it stops, both
 * chains halt and hide. A skip event halts every chain after 0.3 seconds, and bFreeSpin, set by
 * OnFreeSpringStart, picks the holder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;


namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ChainManager : MonoBehaviour
    {
        private bool bFreeSpin = false;

        [SerializeField]
        private bool bInitialized;
        [SerializeField]
        private bool bRunInitInGame = true;

        [Header("Chain Information")]
        [SerializeField]
        private ChainHolder[] m_ChainHolders;

        [Header("Moving Sticky Wild Presenter Info")]
        [SerializeField]
        private MovingStickyWildManager m_MovingStickyWildManager;
        [SerializeField]
        private ReelController m_ReelController;

        private ChainBehaviour[] m_AllChainBehaviours;
        /// <summary>
        /// Wilds are added on spawn and removed when they raise OnDeleted.
        /// </summary>
        private List<MovingStickyWildBehaviour> m_MovingWildSymbols = new List<MovingStickyWildBehaviour>();

        //Awake
        private void Awake()
        {
            // Subscribed in Awake, so skip events arrive even before Init runs.
            MovingStickyWildPresenter.s_ExecuteSkipSpin += OnExecuteSkipSpinning;
        }

        //Start
        private void Start()
        {
            Init();
        }

        private void OnEnable()
        {
            // OnEnable runs before Start, so the Start call normally returns early through the
            // bInitialized guard.
            Init();
        }

        //OnDestroy
        private void OnDestroy()
        {
            MovingStickyWildPresenter.s_ExecuteSkipSpin -= OnExecuteSkipSpinning;
        }

        private void OnExecuteSkipSpinning()
        {
            // String-based Invoke, so the name must match DelaySkipExecution exactly.
            Invoke("DelaySkipExecution", 0.3f);
        }

        private void DelaySkipExecution()
        {
            foreach (var chainBehaviour in m_AllChainBehaviours)
            {
                chainBehaviour.SetStartMovingChain(false);
                // Without the true argument only active children are searched, so animations that
                // are already hidden are skipped.
                var _uiImageAnimation = chainBehaviour.GetComponentInChildren<UIImageAnimation>();
                if (_uiImageAnimation == null) continue;
                _uiImageAnimation.gameObject.SetActive(false);
            }
        }

        private void OnMovingStickyWildMoved(MovingStickyWildBehaviour MovingStickyWild)
        {
            // Wilds pending removal are ignored unless they still present.
            if (MovingStickyWild == null || (MovingStickyWild.bPendingKill && !MovingStickyWild.bShouldPresent)) return;
            
            // Converts the mode to an index: false gives 0 (base-game holder), true gives 1
            // (free-spin holder).
            int index = Convert.ToInt32(bFreeSpin);
            // Each reel index of the wild maps to a pair of chains in the chosen holder.
            Pair<ChainBehaviour, ChainBehaviour> cacheChainPair = m_ChainHolders[index].ReelAssociate[MovingStickyWild.SelectedReel];

            cacheChainPair.First.SetStartMovingChain(true);
            // Passing true finds the animation even while its object is inactive, which it is
            // between movements.
            cacheChainPair.First.GetComponentInChildren<UIImageAnimation>(true).gameObject.SetActive(true);
            cacheChainPair.First.GetComponentInChildren<UIImageAnimation>(true).TriggerAnimation("LightningAnim");

            cacheChainPair.Second.SetStartMovingChain(true);
            cacheChainPair.Second.GetComponentInChildren<UIImageAnimation>(true).gameObject.SetActive(true);
            cacheChainPair.Second.GetComponentInChildren<UIImageAnimation>(true).TriggerAnimation("LightningAnim");
        }

        private void OnMovingStickyWildStopped(MovingStickyWildBehaviour MovingStickyWild)
        {

            // Unlike the moved handler, this one has no pending-kill check, so a stop always hides
            // that reel's chains.
            int index = Convert.ToInt32(bFreeSpin);
            Pair<ChainBehaviour, ChainBehaviour> cacheChainPair = m_ChainHolders[index].ReelAssociate[MovingStickyWild.SelectedReel];

            cacheChainPair.First.SetStartMovingChain(false);
            cacheChainPair.First.GetComponentInChildren<UIImageAnimation>(true).gameObject.SetActive(false);

            cacheChainPair.Second.SetStartMovingChain(false);
            cacheChainPair.Second.GetComponentInChildren<UIImageAnimation>(true).gameObject.SetActive(false);
        }

        private void OnSpawnMovingStickyWildSymbol(MovingStickyWildBehaviour MovingStickyWild)
        {
            m_MovingWildSymbols.Add(MovingStickyWild);
            
            // Connects this wild's movement and deletion events to the handlers above.
            MovingStickyWild.OnStartMoving += OnMovingStickyWildMoved;
            MovingStickyWild.OnStopMoving += OnMovingStickyWildStopped;
            MovingStickyWild.OnDeleted += OnDeletedMovingStickyWildSymbol;
        }

        private void OnDeletedMovingStickyWildSymbol(MovingStickyWildBehaviour MovingStickyWild)
        {
            m_MovingWildSymbols.Remove(MovingStickyWild);
        }

        private void HandleBindingManagerDelegates()
        {
            m_MovingStickyWildManager.OnSpawnMovingStickyWildSymbol += this.OnSpawnMovingStickyWildSymbol;
        }

        //Methods
        public void Init()
        {
            // Returns when already initialised, or when in-game initialisation is turned off
            // during play.
            if (bInitialized || (!bRunInitInGame && Application.isPlaying))
            {
                return;
            }
            
            if (m_MovingStickyWildManager == null)
            {
                Debug.LogWarning("<color=orange> WARNING: </color> m_MovingStickyWildManager is null on " + this + " thus a Search in the world will take place");
                m_MovingStickyWildManager = FindObjectOfType<MovingStickyWildManager>();
            }

            if (m_ReelController == null)
            {
                Debug.LogWarning("<color=orange> WARNING: </color> m_ReelController is null on " + this + " thus a Search in the world will take place");
                m_ReelController = FindObjectOfType<ReelController>();
            }


            HandleBindingManagerDelegates();

            // An empty array gets two new holders; otherwise the first two holders are emptied
            // before being refilled.
            if (m_ChainHolders.Length == 0)
            {
                m_ChainHolders = new ChainHolder[2];
                m_ChainHolders[0] = new ChainHolder(false);
                m_ChainHolders[1] = new ChainHolder(true);
            }
            else
            {
                m_ChainHolders[0].Clear();
                m_ChainHolders[1].Clear();
            }

            ChainBehaviour cacheChainBehaviour = null;
            int freeSpin = 0;

            m_AllChainBehaviours = GetComponentsInChildren<ChainBehaviour>(true);

            for (int i = 0; i < m_AllChainBehaviours.Length; i++)
            {
                cacheChainBehaviour = m_AllChainBehaviours[i];

                // For example, a chain with bIsFreeSpin true gives index 1 and goes to the
                // free-spin holder.
                freeSpin = Convert.ToInt32(cacheChainBehaviour.GetIsFreeSpin());
                m_ChainHolders[freeSpin].Add(cacheChainBehaviour);
            }

            foreach(ChainHolder chainHolder in m_ChainHolders)
            {
                // Sorting happens before SetupReelAssociate builds the reel-to-pair mapping from
                // the reel objects.
                chainHolder.Sort();
                chainHolder.SetupReelAssociate(m_ReelController.GetReelObjects());
            }

            // Set last, so an exception earlier in Init leaves the manager uninitialised and a
            // later call retries.
            bInitialized = true;
        }

        public void OnSpinStopped()
        {

        }
        
        public void OnFreeSpringStart(bool bIsFreeSpinning)
        {
            // The stored mode decides which holder later move and stop events use.
            bFreeSpin = bIsFreeSpinning;
        }
    }
}
