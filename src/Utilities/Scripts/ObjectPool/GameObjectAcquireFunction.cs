using UnityEngine;

namespace MinoDex.Fish10
{
    // Takes an object from a pool (ObjectPool.Acquire).
    public delegate GameObject GameObjectAcquireFunction();
}
