/*
 * Adds two voice-over hooks to the shared big-win popup. Each hook forwards to the scene's
 * Room6100AudioManager, which Start caches, and plays only when that manager and its matching clip
 * both exist.
 */
using UnityEngine;

using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class Room6100CustomBigWin : CustomBigWinV2
    {
        public string BigWinAnimationName = "big_win";

        private Room6100AudioManager room6100AudioManager;

        protected override void Start()
        {
            // Looked up before base.Start() runs. A null result leaves both voice-over methods
            // silent instead of throwing.
            room6100AudioManager = FindObjectOfType<Room6100AudioManager>();
            base.Start();
        }

        private void PlayMegaWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.megaWinVO != null)
            {
                room6100AudioManager.PlayMegaWinVO();
            }
        }

        private void PlayBigWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.bigWinVO != null)
            {
                room6100AudioManager.PlayBigWinVO();
            }
        }
    }
}
