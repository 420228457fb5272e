/*
 * Invokes one randomly chosen Unity event from a pool, optionally never the same one twice in a
 * row.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RandomEventHelper : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent[] randomEventPool;
        [SerializeField]
        private bool preventRepeat;

        private int previousIndex = -1;

        public void Execute()
        {
            int indexToUse = 0;

            do
            {
                // The integer Random.Range excludes its upper bound, so indices span the whole
                // array; with preventRepeat the roll repeats until it differs from the previous
                // index, unless the pool has only one entry.
                indexToUse = Random.Range(0, randomEventPool.Length);
            } while (preventRepeat && randomEventPool.Length > 1 && previousIndex == indexToUse);

            randomEventPool[indexToUse].Invoke();
            previousIndex = indexToUse;
        }
    }
}
