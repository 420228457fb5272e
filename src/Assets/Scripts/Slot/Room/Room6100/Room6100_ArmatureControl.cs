/*
 * Drives a DragonBones tiger armature and passes big-win and mega-win voice and claw sound
 * requests to a room audio manager found in Awake. Play shows the armature at 0.3 scale and plays
 * "animtion0" once from its start. Stop hides it by scaling to zero and parks it on frame 1. Start
 * calls Stop so it begins hidden, and both do nothing while tigerObj is inactive in the hierarchy.
 */
using DragonBones;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room6100_ArmatureControl : MonoBehaviour
    {
        public GameObject tigerObj;
        private Room6100AudioManager room6100AudioManager;

        private void Awake()
        {
            // The manager may not be found, so each audio method checks it for null before use.
            room6100AudioManager = FindObjectOfType<Room6100AudioManager>();
        }

        private void Start()
        {
            Stop();
        }

        public void Play()
        {
            if (tigerObj.activeInHierarchy)
            {
                tigerObj.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
                // Jumping to frame 1 first and then playing from 0.01 seconds with a play count of
                // 1 restarts the clip once from the beginning.
                tigerObj.GetComponent<UnityArmatureComponent>().animation.GotoAndStopByFrame("animtion0", 1u);
                tigerObj.GetComponent<UnityArmatureComponent>().animation.GotoAndPlayByTime("animtion0", 0.01f, 1);
            }
        }

        public void Stop()
        {
            if (tigerObj.activeInHierarchy)
            {
                // Zero scale hides the armature but leaves it active, so later Play calls still
                // pass the activeInHierarchy check.
                tigerObj.transform.localScale = new Vector3(0f, 0f, 1f);
                tigerObj.GetComponent<UnityArmatureComponent>().animation.Stop("animtion0");
                tigerObj.GetComponent<UnityArmatureComponent>().animation.GotoAndStopByFrame("animtion0", 1u);
            }
        }

        public void PlayMegaWinVO()
        {
            // Each audio call is skipped silently unless both the manager and its matching clip
            // exist.
            if (room6100AudioManager != null && room6100AudioManager.megaWinVO != null)
            {
                room6100AudioManager.PlayMegaWinVO();
            }
        }

        public void PlayBigWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.bigWinVO != null)
            {
                room6100AudioManager.PlayBigWinVO();
            }
        }

        public void PlayMegaWinClawSfx()
        {
            if (room6100AudioManager != null && room6100AudioManager.megaWinClawAnimSfx != null)
            {
                room6100AudioManager.PlayMegaWinClawAnimSfx();
            }
        }
    }

}
