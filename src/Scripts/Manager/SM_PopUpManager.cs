/*
 * Subclass of PopUpManagerV1 in ValbeTia.SlotMachine that adds no members.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class SM_PopUpManager : PopUpManagerV1 {
        
    }
}
