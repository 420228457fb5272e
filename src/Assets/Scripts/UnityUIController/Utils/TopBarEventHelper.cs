/*
 * Lets scene events enable or disable the top bar's buttons through the slot machine controller,
 * which Awake looks up in the scene when it is not assigned.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TopBarEventHelper : MonoBehaviour
    {
        [SerializeField]
        private SlotMachineController coreController;
        void Awake()
        {
            if (coreController == null) { coreController = FindObjectOfType<SlotMachineController>(); }
        }

        public void SetTopBarButtonsEnable(bool toEnable)
        {
            coreController.GetTopBarController.SetButtonsEnable(toEnable);
        }
    }
}
