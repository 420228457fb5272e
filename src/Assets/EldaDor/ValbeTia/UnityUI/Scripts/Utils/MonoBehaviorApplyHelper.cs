/*
 * Lets a Unity event destroy this whole GameObject; Unity carries out the destruction after the
 * current frame's update.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MonoBehaviorApplyHelper : MonoBehaviour
    {

        public void ExecuteDestroySelf()
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
