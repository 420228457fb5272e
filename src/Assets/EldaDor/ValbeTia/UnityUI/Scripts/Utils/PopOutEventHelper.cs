/*
 * Routes a pop-out notification to the Unity event configured for its PopOutType. The first
 * parameter must be a boxed PopOutType. Because of the break only the first matching entry fires,
 * and a type with no entry fires nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class PopOutEventHelper : MonoBehaviour
    {
        [SerializeField]
        private Properties[] propertieses;

        public void Execute(object[] parameters)
        {
            PopOutController.PopOutType popOutType = (PopOutController.PopOutType)parameters[0];

            for(int i = 0; i < this.propertieses.Length; i++)
            {
                if(this.propertieses[i].popOutType == popOutType)
                {
                    this.propertieses[i].triggerEvent.Invoke();
                    break;
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public PopOutController.PopOutType popOutType;
            public UnityEvent triggerEvent;
        }
    }
}
