/*
 * Each SetTransparency overload passes the renderer's current color and a setter for it to Fade.
 * Fade tweens only the alpha, from its current value to the target, with LeanTween, then runs
 * onComplete if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils
{
    /// <summary>Fades a sprite's alpha to a target over a time, then calls back.</summary>
    public class SpriteUtility
    {
        public void SetTransparency(SpriteRenderer sprite, float alpha, float time, Action onComplete = null)
        {
            Fade(sprite.gameObject, sprite.color, alpha, time, color => sprite.color = color, onComplete);
        }

        public void SetTransparency(Image image, float alpha, float time, Action onComplete = null)
        {
            Fade(image.gameObject, image.color, alpha, time, color => image.color = color, onComplete);
        }

        public void SetTransparency(tk2dSprite sprite, float alpha, float time, Action onComplete = null)
        {
            Fade(sprite.gameObject, sprite.color, alpha, time, color => sprite.color = color, onComplete);
        }

        private static void Fade(GameObject target, Color start, float alpha, float time, Action<Color> apply, Action onComplete)
        {
            // The tween is tied to the target's GameObject and rebuilds the color from the
            // starting RGB on every update, so RGB changes made during the fade are overwritten.
            LTDescr tween = LeanTween.value(target, start.a, alpha, time)
                .setOnUpdate((float value) => apply(new Color(start.r, start.g, start.b, value)));
            if (onComplete != null)
                tween.setOnComplete(onComplete);
        }
    }
}
