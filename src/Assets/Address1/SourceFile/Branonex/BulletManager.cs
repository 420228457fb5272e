using UnityEngine;

namespace MinoDex.BranoNex
{
    // The scene object that the gun's bullets belong to (GunView.bm); the gun keeps its own bullet list,
    // so nothing is asked of it.
    public class BulletManager : MonoBehaviour
    {
    }
}
