/*
 * Moves each revealed jackpot result from the defeated enemy to the matching result handler. It
 * subscribes to the popout's OnEnemyDiedCallback and picks a start position from the enemy type.
 * It then calls Won on every handler whose type index matches the revealed type.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_JackpotResultManager : MonoBehaviour
    {
        public Room4400_JackpotResultHandler[] AllHandler;

        public GameObject[] ResultParticles = new GameObject[4];

        public GameObject Woman;
        public GameObject Man;

        Vector3 m_StartLocation;

        void Awake()
        {
            // When no handlers are assigned in the inspector, it falls back to the handlers found
            // in its children.
            if (AllHandler == null || AllHandler.Length == 0)
            {
                AllHandler = transform.GetComponentsInChildren<Room4400_JackpotResultHandler>();
            }

            Room4400_JackpotPopOut.OnEnemyDiedCallback += OnEnemyDied;
        }

        void OnDestroy()
        {
            Room4400_JackpotPopOut.OnEnemyDiedCallback -= OnEnemyDied;
        }

        public void OnEnemyDied(int WinningType, int EnemyType)
        {
            // Enemy type 0 starts at Woman and 1 starts at Man. Any other value keeps the previous
            // start location.
            if (EnemyType == 0)
            {
                m_StartLocation = Woman.transform.position;
            }
            else if (EnemyType == 1)
            {
                m_StartLocation = Man.transform.position;
            }

            foreach (var e in AllHandler)
            {
                if (e.m_MyWinningType == WinningType)
                {
                    e.Won(ref m_StartLocation);
                }
            }
        }
    }
}
