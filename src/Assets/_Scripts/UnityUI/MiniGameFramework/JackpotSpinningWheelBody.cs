/*
 * Builds a wheel of blade objects, one per segment, each tagged with a jackpot type from
 * JackpotTypeSequence, then spins the wheel so it comes to rest on a requested type. Awake
 * prepares the blade lookup and calls SetupBlades, which either adopts existing child blades or
 * spawns new ones evenly around the circle. BeginSpin stores the winning type and moves the state
 * machine to spinning, which starts the OnSpin coroutine. OnSpin asks GetAngleOffset for the extra
 * angle on top of whole turns, then reports the finish back through SetSpinningState, which raises
 * the begin and finish events. m_SelectedTypeIndex carries the resting segment from one spin to
 * the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class JackpotSpinningWheelBody : MonoBehaviour
    {
        [Header("Spin Wheel Properties")]
        [SerializeField]
        ESpinningWheelFlags m_SpinningWheelBitMask;
        [SerializeField]
        GameObject m_BladePrefab;
        public AnimationCurve m_SpinningCurve;

        const float FullCircle = 360.0f;
        [SerializeField]
        int m_Segments = 8;

        [HideInInspector]
        public int[] JackpotTypeSequence;

        [SerializeField]
        int m_SelectedWinningType = -1;

        [Header("Debug Data")]
        [SerializeField]
        ESpinningWheelState m_CurrentSpinningWheelState;
        [SerializeField]
        int m_SelectedTypeIndex;

        [SerializeField]
        int m_DeltaBetweenSegments;

        [Header("Spinning Properties")]
        public int AmountOfSpinRounds = 3;
        public float SpinningSpeed = 300.0f;
        public float DurationInSec = 10.0f;

        [Header("Spinning Wheel Events")]
        public EventHolderClass EventHolder;

        /// <summary>
        /// Blades grouped by jackpot type; a type that appears on several segments keeps all its
        /// blades in one list, in the order they were added.
        /// </summary>
        Dictionary<int, LinkedList<JackpotSpinningWheelBlade>> m_Blades;
        float m_LastEvaluatedVal;

        void Awake()
        {
            if (m_Blades == null)
            {
                m_Blades = new Dictionary<int, LinkedList<JackpotSpinningWheelBlade>>();
            }

            if (m_BladePrefab == null && ((m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_DontAllowDefaultBlade) != 0))
            {
                Debug.LogError("Please make sure Prefab is there with SWF_DontAllowDefaultBlade");
            }

            // Returns before SetupBlades when the sequence is empty, so no blades are spawned or
            // adopted in that case, preload mode included.
            if (JackpotTypeSequence == null || JackpotTypeSequence.Length == 0)
            {
                Debug.LogError("Please Insert some Jackpot Type Sequence");
                return;
            }

            // Spins count segments from here, so the wheel's starting orientation is treated as
            // resting on sequence entry 0.
            m_SelectedTypeIndex = 0;

            SetupBlades();
        }

        void ProcessPreLoadedBlades()
        {
            JackpotSpinningWheelBlade[] blades = GetComponentsInChildren<JackpotSpinningWheelBlade>();
            // The child blades replace the inspector segment count and the sequence, which is
            // rebuilt in child order so entry i matches the i-th blade found.
            m_Segments = blades.Length;
            JackpotTypeSequence = new int[m_Segments];

            int index = -1;
            foreach (JackpotSpinningWheelBlade aBlade in blades)
            {
                ++index;
                if (m_Blades.ContainsKey(aBlade.JackpotType))
                {
                    m_Blades[aBlade.JackpotType].AddLast(aBlade);
                }
                else
                {
                    m_Blades.Add(aBlade.JackpotType, new LinkedList<JackpotSpinningWheelBlade>());
                    m_Blades[aBlade.JackpotType].AddFirst(aBlade);
                }

                aBlade.SpinWheelBodyParent = this;
                aBlade.PostInit();

                JackpotTypeSequence[index] = aBlade.JackpotType;
            }
        }

        /// <summary>
        /// Places blade Index at 360 / m_Segments * Index degrees around Z, negated for clockwise
        /// wheels: with 8 segments, index 3 sits at 135 degrees, or -135 when clockwise. It reads
        /// JackpotTypeSequence[Index], so the sequence needs at least m_Segments entries.
        /// </summary>
        GameObject SpawnBlade(int Index, bool bDefaultSpawn = false)
        {
            bool isClockWise = (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_ClockWise) != 0;

            float OneSegmentAngle = FullCircle / m_Segments;
            // A default spawn creates an empty object and adds the blade component; otherwise the
            // prefab is cloned and must already carry a blade component.
            GameObject aBladeObj = bDefaultSpawn ? new GameObject() : GameObject.Instantiate<GameObject>(m_BladePrefab);
            JackpotSpinningWheelBlade bladeComponent =
                    bDefaultSpawn ? aBladeObj.AddComponent(typeof(JackpotSpinningWheelBlade)) as JackpotSpinningWheelBlade : aBladeObj.GetComponent<JackpotSpinningWheelBlade>();

            bladeComponent.JackpotType = JackpotTypeSequence[Index];

            var newOffset = OneSegmentAngle * Index * (isClockWise ? -1 : 1);

            // Parented first so the position, scale and rotation set below are relative to the
            // wheel centre.
            aBladeObj.transform.SetParent(transform);
            aBladeObj.transform.localPosition = new Vector3(0, 0, 0);
            aBladeObj.transform.localScale = Vector3.one;
            aBladeObj.transform.Rotate(new Vector3(0, 0, newOffset));

            if (m_Blades.ContainsKey(bladeComponent.JackpotType))
            {
                m_Blades[bladeComponent.JackpotType].AddLast(bladeComponent);
            }
            else
            {
                m_Blades.Add(bladeComponent.JackpotType, new LinkedList<JackpotSpinningWheelBlade>());
                m_Blades[bladeComponent.JackpotType].AddFirst(bladeComponent);
            }

            bladeComponent.SpinWheelBodyParent = this;
            bladeComponent.PostInit();

            return aBladeObj;
        }

        /// <summary>
        /// Total travel is whole turns plus the offset to the winning segment: 3 rounds and an
        /// offset of 135 give 1215 degrees. Each fixed step moves curve(fraction done) *
        /// SpinningSpeed * fixedDeltaTime degrees; at speed 300, a step of 0.02 and a curve value
        /// of 1, that is 6 degrees. The last step usually overshoots the total.
        /// </summary>
        protected virtual IEnumerator OnSpin()
        {
            var CurrentAmountOfRotation = FullCircle * AmountOfSpinRounds + GetAngleOffset();
            var AmountOfRotationToConsume = CurrentAmountOfRotation;
            float TimeAlpha = 0.0f;

            bool bRotateClockWise = (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_ClockWise) != 0;
            while (CurrentAmountOfRotation > 0)
            {
                TimeAlpha = Mathf.Clamp(1.0f - CurrentAmountOfRotation / AmountOfRotationToConsume, 0.0f, 1.0f);
                var newOffset = m_SpinningCurve.Evaluate(TimeAlpha) * SpinningSpeed * Time.fixedDeltaTime * (bRotateClockWise ? -1 : 1);
                transform.Rotate(new Vector3(0, 0, newOffset));
                CurrentAmountOfRotation -= Mathf.Abs(newOffset);

                yield return new WaitForFixedUpdate();
            }

            // CurrentAmountOfRotation is zero or negative here, so this turns the wheel back by
            // the overshoot and it lands exactly on the target angle.
            transform.Rotate(new Vector3(0, 0, CurrentAmountOfRotation * (bRotateClockWise ? -1 : 1)));

            SetSpinningState(ESpinningWheelState.SWS_FinishSpinning);
        }

        /// <summary>
        /// Walks the sequence from the current resting index in the spin direction until it reaches
        /// m_SelectedWinningType, counting steps in m_DeltaBetweenSegments, and returns steps times
        /// the segment angle. With 8 entries, a start of 0, a counterclockwise wheel and the winner
        /// at index 3, it returns 135. If no entry matches, the count ends at Length - 1 and the
        /// index ends back where it started.
        /// </summary>
        protected virtual float GetAngleOffset()
        {
            int CurrentIndex = m_SelectedTypeIndex;
            bool bRotateClockWise = (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_ClockWise) != 0;

            for (int i = 0; i < JackpotTypeSequence.Length; ++i)
            {
                m_DeltaBetweenSegments = i;

                if (JackpotTypeSequence[CurrentIndex] == m_SelectedWinningType)
                {
                    break;
                }

                // C# % keeps the sign of the left operand, so stepping clockwise from 0 gives -1,
                // which the next line wraps to Length - 1.
                int newResult = (CurrentIndex + (bRotateClockWise ? -1 : 1)) % JackpotTypeSequence.Length;
                newResult = newResult < 0 ? JackpotTypeSequence.Length + newResult : newResult;

                CurrentIndex = newResult;
            }

            // Stored so the next spin counts from where this one stops; the whole turns leave that
            // segment in the same place.
            m_SelectedTypeIndex = CurrentIndex;

            return (FullCircle / m_Segments) * m_DeltaBetweenSegments;
        }

        /// <summary>
        /// Picks one of three blade sources: existing children when preloading, the prefab when
        /// default blades are disallowed, and otherwise bare objects that carry only the blade
        /// component.
        /// </summary>
        protected virtual void SetupBlades()
        {
            if ((m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_PreloadBlades) != 0)
            {
                ProcessPreLoadedBlades();
            }
            else if ((m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_DontAllowDefaultBlade) != 0)
            {
                for (int i = 0; i < m_Segments; ++i)
                {
                    SpawnBlade(i);
                }
            }
            else
            {
                for (int i = 0; i < m_Segments; ++i)
                {
                    SpawnBlade(i, true);
                }
            }
        }

        protected virtual void ChoosenNearestBlade()
        {
        }

        /// <summary>
        /// Runs inside the spinning-to-finished transition. The nested SetSpinningState call moves
        /// straight on to idle, so the state is already idle when OnFinishSpinningEvent listeners
        /// run, and they may call BeginSpin again.
        /// </summary>
        protected virtual void OnFinishSpinning()
        {
            SetSpinningState(ESpinningWheelState.SWS_Idle);
        }

        /// <summary>
        /// A spin starts only from the idle state. A call made while spinning leaves the running
        /// coroutine alone but still replaces m_SelectedWinningType, which OnSpin has already read.
        /// </summary>
        public void BeginSpin(int WinningType)
        {
            m_DeltaBetweenSegments = 0;
            m_SelectedWinningType = WinningType;
            SetSpinningState(ESpinningWheelState.SWS_Spinning);
        }

        /// <summary>
        /// Only the idle-to-spinning and spinning-to-finished transitions have side effects; any
        /// other change just records the new state, and setting the current state again does
        /// nothing.
        /// </summary>
        public virtual void SetSpinningState(ESpinningWheelState NewState)
        {
            if (NewState == m_CurrentSpinningWheelState)
                return;

            var OldStates = m_CurrentSpinningWheelState;
            m_CurrentSpinningWheelState = NewState;

            if (OldStates == ESpinningWheelState.SWS_Idle && m_CurrentSpinningWheelState == ESpinningWheelState.SWS_Spinning)
            {
                StartCoroutine("OnSpin");
                if (EventHolder.OnBeginSpinEvent != null)
                {
                    EventHolder.OnBeginSpinEvent.Invoke();
                }
            }
            else if (OldStates == ESpinningWheelState.SWS_Spinning && m_CurrentSpinningWheelState == ESpinningWheelState.SWS_FinishSpinning)
            {
                OnFinishSpinning();
                if (EventHolder.OnFinishSpinningEvent != null)
                {
                    EventHolder.OnFinishSpinningEvent.Invoke();
                }
            }
        }

        public int GetSegments()
        {
            return m_Segments;
        }

        [Serializable]
        public class EventHolderClass
        {
            public UnityEvent OnBeginSpinEvent;
            public UnityEvent OnFinishSpinningEvent;
        }
    }
}
