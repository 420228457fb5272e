/*
 * Draws random numbers in configured ranges and passes them to Unity events, with one integer and
 * one float generator, each exposed through its own Execute method.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RandomRangeHelper : MonoBehaviour
    {
        [SerializeField]
        private IntRandom intRandom;
        [SerializeField]
        private FloatRandom floatRandom;

        [System.Serializable]
        public class IntRandom
        {
            [SerializeField]
            private int min;
            [SerializeField]
            private int max;
            [SerializeField]
            private IntEvent triggerEvent;

            public void Execute()
            {
                // The integer overload of Random.Range excludes max: min 1 and max 4 yield 1, 2 or
                // 3.
                triggerEvent.Invoke(Random.Range(min, max));
            }
        }

        [System.Serializable]
        public class FloatRandom
        {
            [SerializeField]
            private float min;
            [SerializeField]
            private float max;
            [SerializeField]
            private FloatEvent triggerEvent;

            public void Execute()
            {
                // The float overload includes both ends of the range.
                triggerEvent.Invoke(Random.Range(min, max));
            }
        }

        public void ExecuteIntRandom()
        {
            intRandom.Execute();
        }

        public void ExecuteFloatRandom()
        {
            floatRandom.Execute();
        }
    }
}
