/*
 * Plays the eagle DragonBones armature through the big-win stages: two appear clips played once,
 * an idle clip, then a mega-win clip played once.
 */
using DragonBones;
using UnityEngine;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class Room4900BigWinRaController : MonoBehaviour
    {
        public UnityArmatureComponent eagleObject;


        public void EnterBigWin()
        {
            eagleObject.animation.Play("appear_1", 1);
        }

        public void EnterBigWinComplete()
        {
            eagleObject.animation.Play("appear_2", 1);
        }

        public void EagleIdle()
        {
            // A play count of -1 leaves looping to the clip's own data.
            eagleObject.animation.Play("loop_3", -1);
        }

        public void EnterMegaWin()
        {
            // Stops the idle clip before the mega-win clip starts.
            eagleObject.animation.Stop("loop_3");
            eagleObject.animation.Play("mega_win", 1);
        }
    }
}
