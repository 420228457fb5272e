/*
 * Lets a spawned wild presenter remove its own GameObject through DestroySelf.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold
{
    public class HoneyGoldWildPresenterBehaviour : MonoBehaviour
    {
        public float LifeSpan = 10f;
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

    }
}
