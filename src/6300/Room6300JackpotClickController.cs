/*
 * Starts and stops the "zorro_appear" animation on the assigned DragonBones armature; zorroAnim
 * must be assigned before either call.
 */
using UnityEngine;
using TMPro;



namespace ValbeTia.SlotMachine.Game
{
    public class Room6300JackpotClickController : MonoBehaviour
    {
        public DragonBones.UnityArmatureComponent zorroAnim;

        public void PlayZorroAnimation()
        {
            zorroAnim.animation.Play("zorro_appear", -1);
        }

        public void DisableJackpotClickAnimationObj()
        {
            zorroAnim.animation.Stop(null);
        }
    }
}
