/*
 * Forwards a request to hide the bat panel objects to the scene's Room5500SpinManager, which is
 * looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room5500_DeactivateBatObjects : MonoBehaviour
    {
        private Room5500SpinManager spinManager;

        void Awake()
        {
            spinManager = FindObjectOfType<Room5500SpinManager>();
        }

        public void DeactiveBatPanelObjects()
        {
            spinManager.DeactiveBatPanelObjects();
        }
    }
}
