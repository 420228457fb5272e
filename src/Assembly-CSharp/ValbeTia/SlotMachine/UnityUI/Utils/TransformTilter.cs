/*
 * Rocks a transform's local rotation back and forth around the rotation it had at Awake, running
 * cycleCount full swings and then holding still for postCycleRestTime before starting again. A
 * two-state machine driven from Update alternates between tilting and resting. During tilting,
 * each sweep lerps from startEuler to targetEuler over cycleDuration, and the direction flips at
 * the end of every sweep.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using UnityEngine;
    
    public class TransformTilter : MonoBehaviour
    {
        public enum State
        {
            Rest,
            Tilting,
        }

        [SerializeField] Vector3 tiltFactor;
        [SerializeField] float cycleDuration;
        /// <summary>
        /// One cycle is two sweeps, out and back; with a value of 2 and a cycleDuration of 0.5 the
        /// tilt lasts about 2 seconds before resting.
        /// </summary>
        [SerializeField] int cycleCount;
        [SerializeField] float postCycleRestTime;
        
        /// <summary>
        /// Either 1 or -1; it selects which side of the origin each sweep starts from.
        /// </summary>
        float direction;
        float cycleDurationCounter;
        Vector3 originEuler;
        Vector3 startEuler;
        Vector3 targetEuler;
        State currentState;
        int cycleCompletedCounter;
        float restTimeCounter;

        void Awake()
        {
            this.originEuler = transform.localEulerAngles;
            this.Execute();
        }

        void Execute()
        {
            this.direction = 1;
            this.StartTilt();
            this.RecalculateNext();
        }

        void StartTilt()
        {
            this.cycleDurationCounter = 0;
            this.currentState = State.Tilting;
            this.cycleCompletedCounter = 0;
            this.restTimeCounter = 0;
        }

        /// <summary>
        /// With a tiltFactor of (0,0,10) and direction 1 this sweeps from origin z-10 to z+10; with
        /// direction -1 it sweeps from z+10 back to z-10.
        /// </summary>
        void RecalculateNext()
        {
            var factor = this.tiltFactor * this.direction;
            this.startEuler = this.originEuler - factor;
            this.targetEuler = this.originEuler + factor;
        }

        void Update()
        {
            if (this.currentState == State.Tilting)
                this.TiltUpdate();
            else if (this.currentState == State.Rest)
                this.RestUpdate();
        }

        void TiltUpdate()
        {
            // A sweep ends on the first frame where the counter has reached the duration; the
            // angle is not snapped to the target, so it stays at the last lerped value, close to
            // the end.
            if (this.cycleDurationCounter >= this.cycleDuration)
            {
                this.cycleDurationCounter = 0;
                this.direction = -this.direction;
                this.RecalculateNext();

                // After the flip, a direction of 1 means the return sweep just ended, so a whole
                // cycle is counted; rest always begins with direction 1, and StartTilt keeps it.
                if (this.direction != -1)
                {
                    this.cycleCompletedCounter += 1;

                    if (this.cycleCompletedCounter >= this.cycleCount)
                    {
                        this.currentState = State.Rest;
                    }
                }
            }
            else
            {
                // The angle is applied before the counter advances, so the first frame of each
                // sweep sits exactly at startEuler.
                transform.localEulerAngles = Vector3.Lerp(this.startEuler, this.targetEuler, this.cycleDurationCounter / this.cycleDuration);
                this.cycleDurationCounter += Time.deltaTime;
            }
        }
        
        void RestUpdate()
        {
            // StartTilt clears the counters and re-enters tilting; the extra deltaTime from the
            // final frame is dropped.
            if (this.restTimeCounter >= this.postCycleRestTime)
                this.StartTilt();
            else
                this.restTimeCounter += Time.deltaTime;
        }
    }
}
