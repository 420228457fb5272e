/*
 * Holds two float operands and reports their sum or product through reportEvent; the operands keep
 * their last values between calls, so A 3 and B 4 report 7 for the sum and 12 for the product.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SimpleMathEventHelper : MonoBehaviour
    {
        [SerializeField]
        private float valueA;
        [SerializeField]
        private float valueB;
        [SerializeField]
        private FloatEvent reportEvent;

        public void ExecuteSum()
        {
            reportEvent.Invoke(valueA + valueB);
        }

        public void ExecuteMultiply()
        {
            reportEvent.Invoke(valueA * valueB);
        }

        /// <summary>
        /// The integer overloads store the value as a float.
        /// </summary>
        public void SetValueA(int value)
        {
            this.valueA = value;
        }

        public void SetValueB(int value)
        {
            this.valueB = value;
        }

        public void SetValueA(float value)
        {
            this.valueA = value;
        }

        public void SetValueB(float value)
        {
            this.valueB = value;
        }
    }
}
