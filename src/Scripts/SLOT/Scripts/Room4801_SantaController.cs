/*
 * Plays or stops one named DragonBones animation on the assigned armature, and does nothing when
 * its animation component is null. The santa field itself must be assigned, since only its
 * animation is null-checked.
 */
using DragonBones;
using UnityEngine;

namespace ValbeTia.SlotMachine.ClassicDiamondXMas {
    public class Room4801_SantaController : MonoBehaviour
    {
        public UnityArmatureComponent santa;
        // Animation names
        // santa_jump_out_laugh
        public void PlaySanta()
        {
            if (santa.animation != null)
            {
                santa.animation.Play("santa_jump_out_laugh");
            }
        }
        
        public void StopSanta()
        {
            if (santa.animation != null)
            {
                santa.animation.Stop("santa_jump_out_laugh");
            }
        }
    }
}
