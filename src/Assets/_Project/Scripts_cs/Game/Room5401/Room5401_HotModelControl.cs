/*
 * Plays named DragonBones animations on the assigned hotModel armature: a jump, a wink, an idle
 * and an idle blink, each started by its clip name.
 */
using UnityEngine;

using DragonBones;

namespace ValbeTia.SlotMachine
{
    public class Room5401_HotModelControl : MonoBehaviour
    {
        public UnityArmatureComponent hotModel;
        public void PlaySexyWinJump()
        {
            hotModel.animation.Play("sexy_win_jump");
        }

        public void PlayWinkEye()
        {
            hotModel.animation.Play("sexy_win_wink");
        }

        public void PlayWinIdle()
        {
            hotModel.animation.Play("sexy_win_idle");
        }
        public void PlayWinkIdleBlink()
        {
            hotModel.animation.Play("sexy_win_idle_blink");
        }
    }
}
