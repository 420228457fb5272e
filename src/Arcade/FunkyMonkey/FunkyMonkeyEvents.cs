/*
 * Static events let bet-info updates, bet-info resets and game start be broadcast to any
 * subscriber without a direct reference; each Do method raises its matching event.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class FunkyMonkeyEvent : MonoBehaviour
    {
        public delegate void UpdateBetInfo(int num1, int num2);
        public static event UpdateBetInfo OnUpdateBetInfo;

        public delegate void ResetBetInfo();
        public static event ResetBetInfo OnResetBetInfo;

        public delegate void StartGame();
        public static event StartGame OnStartGame;

        public static void DoStartGame()
        {
            // The null check skips raising when nothing is subscribed, which would otherwise
            // throw.
            if (OnStartGame != null)
            {
                OnStartGame();
            }
        }

        public static void DoUpdateBetInfo(int num1, int num2)
        {
            if (OnUpdateBetInfo != null)
            {
                OnUpdateBetInfo(num1, num2);
            }
        }

        public static void DoResetBetInfo()
        {
            if (OnResetBetInfo != null)
            {
                OnResetBetInfo();
            }
        }
    }
}
