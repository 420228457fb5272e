/*
 * Animates the jackpot image by swapping its override sprite every half second, cycling through
 * jackpotEffectImages endlessly from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.Lobby
{
    public class LobbyEffectController : MonoBehaviour
    {
        public Sprite[] jackpotEffectImages;
        public UnityEngine.UI.Image jackpotEffectContainer;
        int jackpotSpriteIndex;
        private void Start()
        {
            jackpotSpriteIndex = 0;
            StartCoroutine(JackpotEffect());
        }
        private IEnumerator JackpotEffect()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                // Post-increment and modulo wrap the index, so four sprites show in order 0, 1, 2,
                // 3, 0 and onward.
                jackpotEffectContainer.overrideSprite = jackpotEffectImages[jackpotSpriteIndex++ % jackpotEffectImages.Length];
            }
        }

        public GameObject titleRing;
        public LeanTweenType ringTurnEffect;
        int test;
    }
}
