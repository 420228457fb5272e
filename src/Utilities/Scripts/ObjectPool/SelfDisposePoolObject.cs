/*
 * Returns a pooled object to its pool lifeTime seconds after each acquire, through the Dispose
 * callback received in OnAcquired.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class SelfDisposePoolObject : MonoBehaviour, IPoolable
    {
        [SerializeField] private float lifeTime = 2f;

        private Action<GameObject> disposeAction;

        public void OnAcquired(Action<GameObject> disposeAction)
        {
            this.disposeAction = disposeAction;
            // A lifeTime of 0 or less starts no timer, and the object stays in use until something
            // else disposes it.
            if (lifeTime > 0)
            {
                StartCoroutine(ExecuteDispose());
            }
        }

        public void OnDisposed()
        {
        }

        private IEnumerator ExecuteDispose()
        {
            // Deactivating the object, for example by an earlier Dispose, stops this coroutine. A
            // timer from one use therefore cannot dispose a later use.
            yield return new WaitForSeconds(lifeTime);
            if (disposeAction != null)
            {
                disposeAction(this.gameObject);
            }
        }
    }
}
