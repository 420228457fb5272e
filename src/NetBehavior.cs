/*
 * Pooled net object that calls a supplied callback aliveTime seconds after each Setup, unless the
 * timer is cancelled first, and passes itself so the owner can release it. Setup replaces any
 * pending timer and orients the net either randomly about z or to the given rotation. The pool
 * hooks only cancel the pending timer.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class NetBehavior : MonoBehaviour, IPoolable
    {
        [SerializeField]
        private float aliveTime = 0f;

        [SerializeField]
        private GameObject netObject = null;

        [SerializeField]
        private bool randomRotateOnNetObject = false;

        private Action<NetBehavior> disposeCallback = null;
        private Coroutine disposeCR = null;

        public void Setup(Quaternion rotation, Action<NetBehavior> disposeCallback)
        {
            this.disposeCallback = disposeCallback;

            // Stopping the old coroutine first keeps a re-used net from being disposed early by a
            // timer left over from its previous use.
            if (disposeCR != null)
            {
                StopCoroutine(disposeCR);
            }
            disposeCR = StartCoroutine(ExecuteDispose());

            // With random rotation enabled, the passed rotation is ignored and only the local z
            // angle is randomised.
            if (randomRotateOnNetObject && netObject != null)
            {
                netObject.transform.localEulerAngles = new Vector3(0,0, UnityEngine.Random.Range(0,360));
            }
            else
            {
                netObject.transform.rotation = rotation;
            }
        }

        public void OnAcquired(Action<GameObject> disposeAction)
        {
            // called on re-used
            if (disposeCR != null)
            {
                StopCoroutine(disposeCR);
            }
        }

        public void OnDisposed()
        {
            // called on disposed
            if (disposeCR != null)
            {
                StopCoroutine(disposeCR);
            }
        }

        private IEnumerator ExecuteDispose()
        {
            yield return new WaitForSeconds(aliveTime);
            if (disposeCallback != null)
            {
                disposeCallback(this);
            }
        }
    }
}
