/*
 * Shows exactly one object from a set, chosen at random, and hides the rest. It runs either on
 * enable or through Execute.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class RandomActive : MonoBehaviour
    {
        [SerializeField] private GameObject[] objectsToActivate;
        [SerializeField] private bool executeOnEnable = false;

        private void OnEnable()
        {
            if (executeOnEnable)
            {
                Execute();
            }
        }

        public void Execute()
        {
            for (var i = 0; i < objectsToActivate.Length; i++)
            {
                objectsToActivate[i].SetActive(false);
            }

            // Random.Range with ints excludes the upper bound, so 3 objects give index 0, 1 or 2.
            // The array needs at least one entry.
            var randomIndex = Random.Range(0, objectsToActivate.Length);
            objectsToActivate[randomIndex].SetActive(true);
        }
    }
}
