// Stand-in for Unity Standard Assets' image effect BlurOptimized: a camera effect that the scripts switch on and
// off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
