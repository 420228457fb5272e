/*
 * Picks a SpinData object out of an event's parameter array and fires a Unity event when its kind
 * of spin matches the configured one.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpinDataEventHelper : MonoBehaviour
    {
        [SerializeField]
        private int objectParameterTargetIndex;

        [SerializeField]
        private SpinTypeEvent spinTypeEvent;

        public void Execute(object[] parameters)
        {
            // objectParameterTargetIndex selects which parameter holds the SpinData; the entry
            // must be of that type or the cast throws.
            SlotMachineController.SpinData spinData = (SlotMachineController.SpinData)parameters[objectParameterTargetIndex];

            spinTypeEvent.Execute(spinData);
        }

        [System.Serializable]
        public class SpinTypeEvent
        {
            /// <summary>
            /// Selects which kind of spin this entry reacts to.
            /// </summary>
            public enum SpinType
            {
                NormalSpin,
                FreeSpin,
                ReSpin
            }

            [SerializeField]
            private SpinType targetSpinType;
            [SerializeField]
            private UnityEngine.Events.UnityEvent fireEvent;

            public void Execute(SlotMachineController.SpinData spinData)
            {
                // A respin matches only the ReSpin target, whatever the layout; otherwise
                // NormalSpin needs the Normal layout and FreeSpin the FreeSpin layout, and a
                // layout other than those two fires nothing.
                if (spinData.isReSpin)
                {
                    if(targetSpinType == SpinType.ReSpin)
                    {
                        this.fireEvent.Invoke();
                    }
                }               
                else
                {
                    if(targetSpinType == SpinType.NormalSpin && spinData.layout == SlotMachineController.MainLayoutHandler.Layout.Normal)
                    {
                        this.fireEvent.Invoke();
                    }
                    else if (targetSpinType == SpinType.FreeSpin && spinData.layout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
                    {
                        this.fireEvent.Invoke();
                    }
                }
            }
        }
    }
}
