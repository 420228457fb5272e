/*
 * Keeps bolts on moving targets. AddLightning stores a target and, when a prefab is set, spawns a
 * bolt under this object at the target's position. Each frame, Update puts every bolt back on the
 * target at the same list index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex
{
    // The one-shot lightning of the chain weapons: it sounds, links a bolt to each fish it kills
    // and, for the black-hole variant, opens the hole the fish are drawn into.
    public class LightningOneTime : MonoBehaviour
    {
        [SerializeField]
        private AudioSource audioSource;
        [SerializeField]
        private GameObject boltPrefab;
        [SerializeField]
        private GameObject hole;

        /// <summary>
        /// Read in pairs with bolts by index in Update. Nothing in this class removes entries.
        /// </summary>
        private readonly List<Transform> targets = new List<Transform>();
        private readonly List<GameObject> bolts = new List<GameObject>();

        public void PlaySound(float volume)
        {
            // When no source is assigned, the one on this object is looked up once and kept. If
            // there is none, the call plays nothing.
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            if (audioSource != null)
            {
                audioSource.volume = volume;
                audioSource.Play();
            }
        }

        public void StopSound()
        {
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }

        public void EnableHole()
        {
            if (hole != null)
            {
                hole.SetActive(true);
            }
        }

        public void AddLightning(Transform target)
        {
            targets.Add(target);
            if (boltPrefab != null)
            {
                GameObject bolt = Instantiate(boltPrefab, transform);
                bolt.transform.position = target.position;
                bolts.Add(bolt);
            }
        }

        private void Update()
        {
            for (int i = 0; i < bolts.Count && i < targets.Count; i++)
            {
                // A target destroyed meanwhile compares equal to null in Unity, so its bolt stays
                // where it last was.
                if (targets[i] != null && bolts[i] != null)
                {
                    bolts[i].transform.position = targets[i].position;
                }
            }
        }
    }
}
