using System;
using UnityEngine;

namespace MinoDex.Fish10
{
    // An object of an ObjectPool: told when it is taken (with the action that hands it back) and when it is returned.
    public interface IPoolable
    {
        void OnAcquired(Action<GameObject> disposeAction);

        void OnDisposed();
    }
}
