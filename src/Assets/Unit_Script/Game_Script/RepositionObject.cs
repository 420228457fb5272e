using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>Moves its object onto its target when asked: room 2000's dragon puts its wild position references onto the reel cells so.</summary>
    public class RepositionObject : MonoBehaviour
    {
        public Transform target;

        public void RepositionNow()
        {
            if (target != null)
            {
                transform.position = target.position;
            }
        }
    }
}
