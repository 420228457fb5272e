/*
 * Runs the jackpot reel sequence for this object's child reels. StartSpinning spins every reel,
 * asks the first reel to stop, and 0.3 seconds later marks distinct random reels as winners, their
 * count being 3 minus the numeric jackpot category read from VVJackpotMode. Each reel's stopped
 * event calls OnReelStop, which subscribes to and stops the next reel, gives the third a climax
 * and a longer interval, and fires OnEverythingEnded after three stops. The stop and pick counters
 * are static, so all managers share them; ResetJackpot clears them and unsubscribes the reels
 * before another run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class VVJackpotReelManager : MonoBehaviour
    {
        #region Our Own Environment Event
        /// <summary>
        /// Static, so every manager and every listener share one reset event; ResetJackpot invokes
        /// it before clearing its own state.
        /// </summary>
        public static UnityEvent s_OnResetEvent;
        #endregion

        #region Fields

        #region Serialized
        [SerializeField]
        private VVJackpotMode m_JackpotMode;
        #endregion

        [SerializeField]
        private float m_ReelStopInterval = 1.0f;
        [Header("Climax")]
        [SerializeField]
        private float m_ClimaxInterval = 2.0f;

        /// <summary>
        /// Filled in child order in Awake; the stop chain indexes reels 0 to 2, so at least three
        /// child reels are expected.
        /// </summary>
        private VVJackpotReel3D[] m_AllJackpotReels;
        [SerializeField]
        private int[] m_WinningReelIndex;

        private bool bStartedReelSpinning;

        /// <summary>
        /// Number of distinct winners picked so far, which is also the next write position in
        /// m_WinningReelIndex.
        /// </summary>
        private static int s_RandomRecursiveIndex;
        private static int s_ReelStoppingIndex;
        #endregion

        #region Public Properties
        public UnityEvent OnWinningReelStoppedEvent;
        public UnityEvent OnEverythingEnded;
        #endregion

        #region Monobehavior Callbacks
        private void Awake()
        {
            if (m_JackpotMode == null)
            {
                m_JackpotMode = FindObjectOfType<VVJackpotMode>();
            }

            m_AllJackpotReels = transform.GetComponentsInChildren<VVJackpotReel3D>();
            m_WinningReelIndex = null;
            s_ReelStoppingIndex = 0;
            bStartedReelSpinning = false;
        }
        #endregion

        #region Functions
        public void ResetJackpot()
        {
            if (s_OnResetEvent != null)
            {
                s_OnResetEvent.Invoke();
            }

            m_WinningReelIndex = null;
            s_ReelStoppingIndex = 0;
            s_RandomRecursiveIndex = 0;
            bStartedReelSpinning = false;
            foreach (VVJackpotReel3D Reel in m_AllJackpotReels)
            {
                Reel.ResetReel();
                // Each run subscribes OnReelStop again with +=, so removing it here keeps a single
                // stop from calling OnReelStop twice on the next run.
                Reel.OnStoppedEvent -= OnReelStop;
            }

        }

        private void OnDestroy()
        {
            m_WinningReelIndex = null;

        }
        public void StoppingReels()
        {
            m_AllJackpotReels[0].PlayReelEffect();
            // The chain starts at the current stop index, which is 0 after Awake or ResetJackpot.
            m_AllJackpotReels[s_ReelStoppingIndex].OnStoppedEvent += OnReelStop;
            m_AllJackpotReels[s_ReelStoppingIndex].RequestReelToStop(m_ReelStopInterval);
        }

        private void OnReelStop()
        {
            if (m_AllJackpotReels[s_ReelStoppingIndex].bWinningReel)
            {
                if (OnWinningReelStoppedEvent != null)
                {
                    OnWinningReelStoppedEvent.Invoke();
                }
            }

            // Three stops advance the index 0 to 1 to 2 to 3, and reaching 3 ends the sequence
            // without touching a fourth reel.
            ++s_ReelStoppingIndex;

            if (s_ReelStoppingIndex > 2)
            {
                if (OnEverythingEnded != null)
                {
                    OnEverythingEnded.Invoke();
                }
                return;
            }

            VVJackpotReel3D CurrentReel = m_AllJackpotReels[s_ReelStoppingIndex];
            CurrentReel.PlayReelEffect();
            CurrentReel.OnStoppedEvent += OnReelStop;
            // The last reel, index 2, plays its climax and waits m_ClimaxInterval (2 s by default)
            // instead of m_ReelStopInterval (1 s).
            if (s_ReelStoppingIndex >= 2)
            {
                CurrentReel.ExecuteClimax();
                CurrentReel.RequestReelToStop(m_ClimaxInterval);
                return;
            }
            CurrentReel.RequestReelToStop(m_ReelStopInterval);
        }

        public void StartSpinning()
        {
            // Blocks a second start until ResetJackpot clears the flag.
            if (bStartedReelSpinning)
            {
                return;
            }

            bStartedReelSpinning = true;

            foreach (VVJackpotReel3D Reel in m_AllJackpotReels)
            {
                Reel.StartSpinning();
            }
            StoppingReels();

            // Seeds with whole elapsed seconds; for example, Time.time 12.7 gives seed 12.
            Random.InitState((int)Time.time);

            Invoke("ChooseWinningReels", 0.3f);

        }

        private void ChooseWinningReels()
        {
            ChooseWinningIndex();

            // Null when the category leaves no winners: a category value of 3 gives 0 picks, so
            // the array is never created.
            if (m_WinningReelIndex == null)
            {
                return;
            }

            foreach (int Index in m_WinningReelIndex)
            {
                m_AllJackpotReels[Index].SetAsWinningReel();
            }
        }

        private void ChooseWinningIndex()
        {

            // Example: category value 1 gives 2 winning reels.
            int WinningReelAmounts = 3 - (int)m_JackpotMode.CurrentJackpotState;
            bool bHasIndex = false;
            if (s_RandomRecursiveIndex >= WinningReelAmounts)
            {
                return;
            }

            if (m_WinningReelIndex == null)
            {
                m_WinningReelIndex = new int[WinningReelAmounts];

                for (int i = 0; i < m_WinningReelIndex.Length; ++i)
                {
                    // -1 marks an empty slot so that a roll of 0 is not mistaken for an already
                    // chosen reel.
                    m_WinningReelIndex[i] = -1;
                }
            }

            // The int overload's upper bound is exclusive, and mod 3 turns the roll into a reel
            // index from 0 to 2.
            int Index = Random.Range(0, int.MaxValue);
            Index %= 3;

            foreach (int WinningReel in m_WinningReelIndex)
            {
                bHasIndex |= WinningReel == Index;
            }

            // A repeated index recurses to roll again; a new index is stored and the count
            // advanced before recursing for the next pick, until the count reaches
            // WinningReelAmounts.
            if (bHasIndex)
            {
                ChooseWinningIndex();
                return;
            }
            else
            {
                m_WinningReelIndex[s_RandomRecursiveIndex] = Index;
                ++s_RandomRecursiveIndex;
                ChooseWinningIndex();
            }

        }
        #endregion
    }
}
