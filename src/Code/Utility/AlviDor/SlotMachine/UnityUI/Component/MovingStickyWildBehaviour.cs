/*
 * Moves a wild symbol from its current position to a row on a chosen reel, interpolating linearly
 * over m_TravelTimeToPosition seconds in FixedUpdate. Init must run first; its object is cast to
 * MovingStickyWildPresenter, which supplies the reels and is told to force-complete spinning when
 * a move ends and after a fade. Moving raises the start signal once per leg, and StopMoving raises
 * the stop callbacks. MoveToNextReel starts another leg from wherever the object now sits.
 * FadeAway lowers the sprite alpha step by step and then destroys the object.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;

using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI
{

    public class MovingStickyWildBehaviour : MonoBehaviour
    {
        [SerializeField]
        private float m_TravelTimeToPosition = 3.0f;
        /// <summary>
        /// Target row index. Values above 2 are placed one symbol spacing beyond row 2 (see
        /// GetSelectedReelObjectPosition).
        /// </summary>
        [HideInInspector]
        public int SymbolToMoveTo;

        public float FadeAwayDuration = 0.5f;

        public Action<MovingStickyWildBehaviour> OnStartMoving;

        public Action<MovingStickyWildBehaviour> OnStopMoving;

        public Action<MovingStickyWildBehaviour> OnDeleted;

        /// <summary>
        /// Exposing to inspector for triggering action when moving started
        /// </summary>
        public UnityEvent OnStartMovingUnityEvent;

        public UnityEvent OnStopMovingUnityEvent;

        public bool bShouldPresent = true;

        public bool bPendingKill;

        private bool bInitialized;

        private bool bReachedDestination;

        private MovingStickyWildPresenter m_MovingStickyWildPresenter;

        /// <summary>
        /// Seconds elapsed in the current leg. Dividing it by the travel time gives the
        /// interpolation fraction.
        /// </summary>
        private float m_AccumulatedSubStep;

        /// <summary>
        /// Start point of the current leg; it is reset by Init, MoveToNextReel and StopMoving.
        /// </summary>
        private Vector3 m_InitialPosition;

        private Vector3 m_SelectedReelObjectPosition;

        /// <summary>
        /// Cleared in StopMoving so the next leg raises the start signal again.
        /// </summary>
        private bool bDoOnceMovingSignal;

        /// <summary>
        /// Elapsed fade time in seconds; the sprite alpha is derived from it.
        /// </summary>
        private float m_FadeAwayAlpha;

        #region Public property

        public float TravelTimeToPosition
        {
            get { return m_TravelTimeToPosition; }
        }

        public ReelObject SelectedReel { get; private set; }

        /// <summary>
        /// Null until Init has set the presenter.
        /// </summary>
        private ReelObject[] m_ReelObjects
        {
            get
            {
                if (m_MovingStickyWildPresenter == null)
                    return null;
                return m_MovingStickyWildPresenter.GetReelObjects();
            }
        }

        #endregion

        /// <summary>
        /// The cast throws if the object is not a MovingStickyWildPresenter. The current transform
        /// position becomes the start point, and bReachedDestination is left unchanged.
        /// </summary>
        public void Init(UnityEngine.Object MovingStickyWildPresenter, ReelObject SelectedReel)
        {
            m_MovingStickyWildPresenter = (MovingStickyWildPresenter)MovingStickyWildPresenter;
            m_AccumulatedSubStep = 0;
            m_InitialPosition = transform.position;
            this.SelectedReel = SelectedReel;
            bInitialized = true;
        }

        /// <summary>
        /// Sets the target before the shared Init, so the first FixedUpdate already aims at it.
        /// </summary>
        public void Init(UnityEngine.Object MovingStickyWildPresenter, ReelObject SelectedReel, int SymbolToMoveTo)
        {
            this.SymbolToMoveTo = SymbolToMoveTo;
            Init(MovingStickyWildPresenter, SelectedReel);
        }
        private void FixedUpdate()
        {
            if (bInitialized && !bReachedDestination)
            {
                Moving();
            }
        }

        private void OnDestroy()
        {
            if (OnDeleted != null)
            {
                OnDeleted(this);
            }
        }
        /// <summary>
        /// Reschedules itself with Invoke after one frame's deltaTime. With FadeAwayDuration 0.5
        /// and deltaTime near 0.0167, that is about 30 steps, and alpha = 1 - min(t/0.5, 1). Once
        /// the ratio reaches 1, the object is destroyed and the presenter is told to complete
        /// spinning.
        /// </summary>
        public void FadeAway()
        {
            if (m_FadeAwayAlpha / FadeAwayDuration >= 1)
            {
                Destroy(gameObject);
                m_MovingStickyWildPresenter.ForceCompleteSpinning();
            }
            else
            {
                m_FadeAwayAlpha += Time.deltaTime;
                // Needs a SpriteRenderer on this object or a child.
                var spriteRenderer = GetComponentInChildren<SpriteRenderer>();
                Color tempColor = spriteRenderer.color;
                tempColor.a = 1 - Mathf.Min(m_FadeAwayAlpha / FadeAwayDuration, 1);
                spriteRenderer.color = tempColor;
                Invoke("FadeAway", Time.deltaTime);
            }
        }
        public void MoveToNextReel()
        {
            m_InitialPosition = transform.position;
            m_AccumulatedSubStep = 0;
            bReachedDestination = false;
        }
        public bool GetReachedDestination()
        {
            return bReachedDestination;
        }
        public void ExecutingSkip()
        {
            // Waits 0.3 seconds before OnSkip runs.
            Invoke("OnSkip", 0.3f);
        }
        private void OnSkip()
        {
            // Setting elapsed time to the full travel time makes the next Moving step compute 1,
            // snap to the destination and call StopMoving. If the object has not yet arrived,
            // OnStopMoving is raised both here and there.
            m_AccumulatedSubStep = m_TravelTimeToPosition;
            if (OnStopMoving != null)
            {
                OnStopMoving(this);
            }
        }
        private void StopMoving()
        {
            m_MovingStickyWildPresenter.ForceCompleteSpinning();
            bReachedDestination = true;
            m_InitialPosition = transform.position;
            bDoOnceMovingSignal = false;
            // Targets beyond row 2 are marked as not to be presented.
            bShouldPresent = SymbolToMoveTo <= 2;
            if (OnStopMoving != null)
            {
                OnStopMoving(this);
            }
            if (OnStopMovingUnityEvent != null)
            {
                OnStopMovingUnityEvent.Invoke();
            }
        }
        private void Moving()
        {
            // Clamped to 1. With a travel time of 3 s and 1.5 s elapsed, the value is 0.5, halfway
            // to the destination.
            float movingParam = Mathf.Min(m_AccumulatedSubStep / m_TravelTimeToPosition, 1);

            Vector3 start = m_InitialPosition;
            // The destination is recomputed every step, so the object follows the reel if the
            // reel's positions change.
            Vector3 destination = GetSelectedReelObjectPosition();
            transform.position = Vector3.Lerp(start, destination, movingParam);

            // Time is added after positioning, so the first step places the object exactly at the
            // start.
            m_AccumulatedSubStep += Time.fixedDeltaTime;
            if (!bDoOnceMovingSignal)
            {
                if (OnStartMoving != null)
                {
                    OnStartMoving(this);
                }
                if (OnStartMovingUnityEvent != null)
                {
                    OnStartMovingUnityEvent.Invoke();
                }
                bDoOnceMovingSignal = true;
            }

            // The fraction is exactly 1 once the elapsed time reaches the travel time. StopMoving
            // then sets bReachedDestination, which stops FixedUpdate from calling Moving.
            if (System.Math.Abs(movingParam - 1) < 0.001f)
            {
                StopMoving();
            }
        }
        private Vector3 GetSelectedReelObjectPosition()
        {
            // A row above 2 uses row 2's y plus one symbol spacing. z is offset by 0.01 per index;
            // for example, SymbolToMoveTo 3 gives z + 0.03.
            if (SymbolToMoveTo > 2)
            {
                m_SelectedReelObjectPosition = new Vector3(
                    m_InitialPosition.x,
                    SelectedReel.GetIndexGlobalPos(2).y + GetLocalSpaceDeltaBetweenSymbols(),
                    m_InitialPosition.z + SymbolToMoveTo * 0.01f);
            }
            else
            {
                m_SelectedReelObjectPosition = new Vector3(
                    m_InitialPosition.x,
                    SelectedReel.GetIndexGlobalPos(SymbolToMoveTo).y,
                    m_InitialPosition.z + SymbolToMoveTo * 0.01f);
            }
            return m_SelectedReelObjectPosition;
        }

        private float GetLocalSpaceDeltaBetweenSymbols()
        {
            // The spacing is measured on the first reel between indices 0 and 1, so the presenter
            // must supply at least one reel.
            return Vector3.Distance(m_ReelObjects[0].GetIndexGlobalPos(0), m_ReelObjects[0].GetIndexGlobalPos(1));
        }
    }
}
