/*
 * Animates trailing dots after a base text on a EasyFontTextMesh, a UI Text, or both. Init stores
 * the base text and starts a repeating LeanTween call that rewrites the dots every repeatRate
 * seconds.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils
{
    [System.Serializable]
    public class AnimateDots
    {
        int dotCounts = 0;
        string defaultText;

        public EasyFontTextMesh targetTextMesh;
        public Text targetUITextMesh;

        StringBuilder dots = new StringBuilder();
        public float repeatRate = 0.1f;
        /// <summary>
        /// Id of the running repeat call, or -1 before Init.
        /// </summary>
        int tween = -1;

        void OnDisable()
        {
            if (tween != -1)
                LeanTween.cancel(tween);
        }

        public void Init(string defaultText)
        {
            this.defaultText = defaultText;

            LeanTween.cancel(tween);

            // A repeat of -1 keeps the delayed call firing until it is cancelled.
            tween = LeanTween.delayedCall(repeatRate, () =>
            {
                AnimateDotsMessage();
            }).setRepeat(-1).id;
        }

        void AnimateDotsMessage()
        {
            // Pre-increment then modulo cycles 1, 2, 3, 0. Traced from the start the text shows 2,
            // 3, 1, 2, 3, 4, 1… dots, counting the fixed extra dot added below.
            dotCounts = ++dotCounts % 4;
            if (dotCounts == 3)
            {
                dots = new StringBuilder();
            }
            else
            {
                dots.Append(".");
            }

            if (targetTextMesh != null)
                targetTextMesh.Text = defaultText + "." + dots.ToString();

            if (targetUITextMesh != null)
                targetUITextMesh.text = defaultText + "." + dots.ToString();
        }
    }
}
