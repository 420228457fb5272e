/*
 * An abstract base component holding an AudioSource assigned in the Inspector, with no behaviour
 * of its own.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public abstract class AudioManager : MonoBehaviour
    {
        [SerializeField]
        private AudioSource audioSource;
    }
}
