/*
 * Declares a MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Utils
{
    public class CircleDrawer : MonoBehaviour
    {
    }
}
