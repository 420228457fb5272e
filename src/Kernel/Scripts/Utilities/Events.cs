/*
 * Non-generic, serializable UnityEvent subclasses, so that int and string events can appear as
 * Inspector fields.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int>
    {}

    [System.Serializable]
    public class StringEvent : UnityEvent<string>
    {}
}
