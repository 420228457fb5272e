/*
 * Deactivates its own GameObject aliveTime seconds after each enable, which is 0.1 s by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class AutoDisable : MonoBehaviour
    {
        [SerializeField] private float aliveTime = 0.1f;

        private Coroutine aliveCR;

        private void OnEnable()
        {
            // Every enable restarts the full aliveTime, even if the previous timer was still
            // pending.
            if (aliveCR != null)
            {
                StopCoroutine(aliveCR);
            }
            aliveCR = StartCoroutine(Disable());
        }

        private IEnumerator Disable()
        {
            yield return new WaitForSeconds(aliveTime);
            this.gameObject.SetActive(false);
            aliveCR = null;
        }

        private void OnDisable()
        {
            // Disabling early cancels the pending timer, so a later enable does not inherit an old
            // one.
            if (aliveCR != null)
            {
                StopCoroutine(aliveCR);
            }
        }
    }
}
