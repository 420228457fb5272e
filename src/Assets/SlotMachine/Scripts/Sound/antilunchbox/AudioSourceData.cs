/*
 * Enums naming audio-source actions, the standard events that can trigger them, and where a clip
 * comes from.
 */
using UnityEngine;

namespace antilunchbox
{
    public enum AudioSourceAction
    {
        /// <summary>
        /// None is zero, the default of an unset field.
        /// </summary>
        None = 0,
        Play = 1,
        PlayLoop = 2,
        PlayCapped = 3,
        Stop = 4
    }

    public enum AudioSourceStandardEvent
    {
        /// <summary>
        /// Values count from zero in declared order.
        /// </summary>
        OnStart,
        OnVisible,
        OnInvisible,
        OnCollisionEnter,
        OnCollisionExit,
        OnTriggerEnter,
        OnTriggerExit,
        OnMouseEnter,
        OnMouseClick,
        OnEnable,
        OnDisable,
        OnCollisionEnter2D,
        OnCollisionExit2D,
        OnTriggerEnter2D,
        OnTriggerExit2D,
        OnParticleCollision
    }

    public enum ClipType
    {
        AudioClip,
        ClipFromSoundManager,
        ClipFromGroup
    }

}
