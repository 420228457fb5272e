/*
 * Bridges an int event to a string event by forwarding decimal text, for example 42 becomes "42".
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class IntToStringEvent : MonoBehaviour
    {
        [SerializeField] private StringEvent executeEvent;

        public void Execute(int fromValue)
        {
            executeEvent.Invoke(fromValue.ToString());
        }
    }
}
