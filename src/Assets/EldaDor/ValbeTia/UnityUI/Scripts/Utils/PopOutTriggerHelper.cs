/*
 * Relays calls to a PopOutBase: SetParameters stores the arguments, PreActive hands them to
 * PreActiveSetup and Active activates it. SetParameters must run before PreActive, otherwise null
 * or earlier parameters are passed.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class PopOutTriggerHelper : MonoBehaviour
    {
        [SerializeField]
        private PopOutBase targetPopOut;

        private object[] parameters;

        public void SetParameters(object[] parameters)
        {
            this.parameters = parameters;
        }

        public void PreActive()
        {
            targetPopOut.PreActiveSetup(this.parameters);
        }

        public void Active()
        {
            targetPopOut.Active();
        }
    }
}
