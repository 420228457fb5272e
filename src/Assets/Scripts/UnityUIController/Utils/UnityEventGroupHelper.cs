/*
 * Invokes the UnityEvent groups whose key matches a given string. Every matching group fires, in
 * array order, and an unknown key fires nothing.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class UnityEventGroupHelper : MonoBehaviour
    {
        [SerializeField]
        private Properties[] propertieses;

        public void Execute(string key)
        {
            for (int a = 0; a < propertieses.Length; a++)
            {
                if(propertieses[a].key == key)
                {
                    propertieses[a].events.Invoke();
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public UnityEngine.Events.UnityEvent events;
        }
    }
}
