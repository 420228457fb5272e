/*
 * Abstract MonoBehaviour that publishes its enabled instance through a static field: OnEnable
 * stores it, OnDisable clears it to null, and GetInstance returns whatever is currently stored.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public abstract class HelpManager : MonoBehaviour
    {
        protected static HelpManager instance;

        public abstract void Show(bool isShow = true);

        public abstract void Show(int pageIndex, bool useCloseButton = false);

        protected virtual void OnEnable()
        {
            instance = this;
        }

        protected virtual void OnDisable()
        {
            instance = null;
        }

        public static HelpManager GetInstance()
        {
            return instance;
        }
    }
}
