// Stand-in for Unity's ConstantForce: holds the force that Unity would add to its rigidbody each physics step;
// the scripts only set it on their effects (coins of the win animations), and nothing here is drawn.
namespace UnityEngine
{
    public class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
    }
}
