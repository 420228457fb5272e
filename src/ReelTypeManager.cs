/*
 * Forwards a total-bet recalculation to the scene's SpinManager, which Start looks up once.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class ReelTypeManager : MonoBehaviour
    {
        SpinManager spinManager;
        void Start()
        {
            spinManager = FindObjectOfType<SpinManager>();
        }
        public void CalTotalBet()
        {
            spinManager.CalTotalBet();
        }
    }
}
