/*
 * Editor-creatable asset that holds a serialized list of string keys.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "UnityUISlotMachine/CreateEventSpecifier")]
    public class EventSpecifier : ScriptableObject
    {
        public string[] keys;
    }
}
