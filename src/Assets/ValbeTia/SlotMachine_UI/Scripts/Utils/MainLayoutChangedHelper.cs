/*
 * Routes a layout-change event to onNormal or onFreeSpin by the layout in parameters[0], which
 * must be a boxed MainLayoutHandler.Layout.
 */
using UnityEngine;
using UnityEngine.Events;

using static ValbeTia.SlotMachine.UnityUI.SlotMachineController;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MainLayoutChangedHelper : MonoBehaviour {

        #region UnityEditorSetting

        [SerializeField]
        private bool skipFirstNormalCall;

        [SerializeField]
        private UnityEvent onNormal;
        [SerializeField]
        private UnityEvent onFreeSpin;

        #endregion

        private bool normalCallSkipped;

        /* <summary> Execute the process </summary>
         * <param name="parameters"> Options for execute. </param> */
        public void Execute(object[] parameters) {
            MainLayoutHandler.Layout targetLayout = (MainLayoutHandler.Layout)parameters[0];

            // Layouts other than Normal and FreeSpin do nothing.
            switch (targetLayout) {
                case MainLayoutHandler.Layout.Normal:
                    // With skipFirstNormalCall, only the first Normal is swallowed per component
                    // lifetime; the flag is never reset, so later Normal events all invoke
                    // onNormal.
                    if (skipFirstNormalCall && !normalCallSkipped) {
                        normalCallSkipped = true;
                        break;
                    }
                    this.onNormal.Invoke();
                    break;

                case MainLayoutHandler.Layout.FreeSpin:
                    this.onFreeSpin.Invoke();
                    break;
            }
        }
    }
}
