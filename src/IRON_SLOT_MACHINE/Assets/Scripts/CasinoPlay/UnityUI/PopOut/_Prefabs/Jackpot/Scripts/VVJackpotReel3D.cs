/*
 * Spins a 3D reel by rotating its transform about local X in fixed steps, then settles it back to
 * its starting rotation with a curve-driven stop and a bounce. StartSpinning sets the spin flag,
 * and RequestReelToStop sets the stop flag after a delay. Once the rotation's x component comes
 * back near its initial value, the spin ends and a chain of Invoke calls plays the stopping curve,
 * then the bounce, then the symbols' blink. After the blink time the rotation is restored, the
 * effect is hidden and OnStoppedEvent is raised. ResetReel puts speed, rotation, flags and symbol
 * materials back for another spin.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class VVJackpotReel3D : MonoBehaviour
    {
        #region Types
        public delegate void VoidDel();
        #endregion

        #region Events
        public event VoidDel OnStoppedEvent;
        #endregion

        #region Fields

        [SerializeField]
        private AnimationCurve m_StoppingAnimationCurve;
        [SerializeField]
        private GameObject m_ReelEffectParent;
        [SerializeField]
        private EReelState m_CurrentReelState;

        #region Serialized
        [Header("Bouncing Effect")]
        [SerializeField]
        private AnimationCurve m_BouncingAnimationCurve;
        [SerializeField]
        private Quaternion m_DesiredBounceRot = new Quaternion(-0.15f, 0, 0,1);
        [SerializeField]
        private float m_BounceAnimationSpeed = 10f;
        #endregion

        #region Visual Properties
        /// <summary>
        /// Degrees per second about local X, applied each fixed step; Awake saves it so ResetReel
        /// can restore it after climax changes.
        /// </summary>
        public float RotateSpeed = -135f;
        public float StoppingAnimationSpeed = 10f;
        /// <summary>
        /// Added to RotateSpeed per second during climax; with the default signs the reel speeds up
        /// in the same direction, so -135 becomes -265 after two seconds.
        /// </summary>
        public float ClimaxIncrementalSpeed = -65f;
        #endregion

        #region Characteristics
        private Quaternion m_InitialLocalRotation;
        private Quaternion m_StoppingLocalRotation;
        #endregion

        #region Booleans
        /// <summary>
        /// Spin, stop and climax requests read by FixedUpdate; StoppingReel clears the first two
        /// when the stop animation takes over.
        /// </summary>
        private bool bWantsToStop;
        private bool bWantsToSpin;
        private bool bWantsClimax;
        #endregion

        #region Unsorted
        private float m_AnimationTime;
        private float m_BounceAnimationTime;
        private float m_InitialRotateSpeed;
        #endregion

        #endregion
        #region Public Properties
        public bool bWinningReel
        {
            get;
            private set;
        }
        #endregion
        #region MonoBehavior Callback
        private void Awake()
        {
            m_InitialRotateSpeed = RotateSpeed;
            m_InitialLocalRotation = transform.localRotation;
        }

        private void FixedUpdate()
        {
            if (!bWantsToSpin)
            {
                return;
            }


            // With a 0.02 fixed step, the default speed turns the reel -2.7 degrees per step.
            transform.Rotate(new Vector3(RotateSpeed * Time.fixedDeltaTime, 0, 0));
            m_CurrentReelState = EReelState.RS_Spinning;

            // The stop check runs after this step's rotation, so the angle it tests is the one
            // just reached.
            if (bWantsToStop)
            {
                StoppingReel();
            }

            if (bWantsClimax)
            {
                RotateSpeed += Time.fixedDeltaTime * ClimaxIncrementalSpeed;
            }

        }
        #endregion

        #region Functions
        public void ResetReel()
        {
            RotateSpeed = m_InitialRotateSpeed;
            transform.localRotation = m_InitialLocalRotation;

            bWantsToSpin = false;
            bWantsToStop = false;
            bWantsClimax = false;
            bWinningReel = false;

            // Every symbol handler is reset, then the first one found is set back to its
            // non-winning material, matching the single handler that SetAsWinningReel changes.
            VVJackpotSymbolMaterialHandler[] Symbols = GetComponentsInChildren<VVJackpotSymbolMaterialHandler>();
            foreach (VVJackpotSymbolMaterialHandler Symbol in Symbols)
            {
                Symbol.Reset();
            }


            GetComponentInChildren<VVJackpotSymbolMaterialHandler>().ChangeMaterialTo(false);
        }

        public void StartSpinning()
        {
            bWantsToSpin = true;
            // Clears an earlier stop flag so the reel keeps turning until a new stop request.
            bWantsToStop = false;
        }

        public void RequestReelToStop(float Interval)
        {
            // Invoke finds the method by name, so SetWantToStop must keep that name.
            Invoke("SetWantToStop", Interval);
        }

        public void SetAsWinningReel()
        {

            bWinningReel = true;

            // Only the first handler found under the reel is switched to the winning material.
            GetComponentInChildren<VVJackpotSymbolMaterialHandler>().ChangeMaterialTo(bWinningReel);
        }


        public void SetWantToStop()
        {
            bWantsToStop = true;
        }


        
        public void ExecuteClimax()
        {
            bWantsClimax = true;
        }

        public void PlayReelEffect()
        {
            m_ReelEffectParent.SetActive(true);

            UIImageAnimation[] Animations = m_ReelEffectParent.GetComponentsInChildren<UIImageAnimation>();

            foreach (UIImageAnimation Anim in Animations)
            {
                Anim.TriggerAnimation("PlayReelAnim");
            }
        }

        public void StopReelEffect()
        {
            m_ReelEffectParent.SetActive(false);
        }

        /// <summary>
        /// Occur every fixed update if reel marked to stop.
        /// </summary>
        private void StoppingReel()
        {

            const float _Tolerance = 0.1f;
            // Compares quaternion x components rather than angles; within 0.1 the spin flags are
            // cleared, so FixedUpdate stops rotating and the Invoke-driven animation takes over.
            if (Mathf.Abs(transform.localRotation.x - m_InitialLocalRotation.x) < _Tolerance)
            {
                bWantsToStop = false;
                bWantsToSpin = false;
                m_AnimationTime = 0;
                m_BounceAnimationTime = 0;

                // The current rotation is the start point the stopping curve blends from.
                m_StoppingLocalRotation = transform.localRotation;
                PlayStoppingAnimation();
            }

        }

        private void PlayStoppingAnimation()
        {
            if (m_AnimationTime >= 1)
            {
                PlayBounceAnimation();
                return;
            }

            float CurrentCurveValue = m_StoppingAnimationCurve.Evaluate(m_AnimationTime);

            // LerpUnclamped lets curve values outside 0..1 overshoot past the initial rotation.
            transform.localRotation = Quaternion.LerpUnclamped(m_StoppingLocalRotation, m_InitialLocalRotation, CurrentCurveValue);
            // Time grows by StoppingAnimationSpeed*fixedDeltaTime per call, capped at 1 per step;
            // at 10 and 0.02 that is 0.2, so about five steps run before the bounce starts.
            m_AnimationTime += Mathf.Min(Time.fixedDeltaTime * StoppingAnimationSpeed, 1.0f);

            Invoke("PlayStoppingAnimation", Time.fixedDeltaTime);
        }

        private void PlayBounceAnimation()
        {
            if (m_BounceAnimationTime >= 1)
            {
                VVJackpotSymbolMaterialHandler[] Symbols = GetComponentsInChildren<VVJackpotSymbolMaterialHandler>();
                foreach (VVJackpotSymbolMaterialHandler Symbol in Symbols)
                {
                    Symbol.OnReelStopped();
                }

                // The first handler's blink duration sets how long to wait before the reel reports
                // that it has stopped.
                float Intervals = GetComponentInChildren<VVJackpotSymbolMaterialHandler>().PlayBlinkingAnimation();

                Invoke("StoppedSpinning", Intervals);
                return;
            }

            float CurveValue = m_BouncingAnimationCurve.Evaluate(m_BounceAnimationTime);
            transform.localRotation = Quaternion.LerpUnclamped(m_InitialLocalRotation, m_DesiredBounceRot, CurveValue);
            m_BounceAnimationTime += Mathf.Min(Time.fixedDeltaTime * m_BounceAnimationSpeed, 1.0f);
            Invoke("PlayBounceAnimation", Time.fixedDeltaTime);
        }

        private void StoppedSpinning()
        {
            // Snaps back exactly, since the bounce ends wherever its last sampled curve value left
            // the rotation.
            transform.localRotation = m_InitialLocalRotation;
            m_CurrentReelState = EReelState.RS_Stopped;
            StopReelEffect();

            if (OnStoppedEvent != null)
            {
                OnStoppedEvent();
            }

        }

        #endregion
    }
}
