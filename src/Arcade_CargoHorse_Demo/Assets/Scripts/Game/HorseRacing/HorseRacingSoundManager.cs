/*
 * Keeps a static reference to the live instance; Awake sets it and OnDestroy clears it only while
 * it still points to the destroyed instance.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    // The horse racing clips that the shared ArcadeSoundManager plays.
    public class HorseRacingSoundManager : MonoBehaviour
    {
        public static HorseRacingSoundManager instance = null;

        public AudioClip betClip;

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            // A newer instance that already replaced this one in Awake keeps its reference.
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
