/*
 * Gives the slot framework short tween helpers: an ease curve, alpha setters for UI graphics,
 * sprites and tk2d text, and alpha, colour and scale tweens. Every LeanTween helper goes through
 * one private Tween, which builds a value tween on the target with a delay, an optional curve and
 * an optional completion call. TweenScale also has a coroutine form that steps the scale each
 * frame on a given MonoBehaviour. TranslateNumberToText turns a number into sprite tags.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils
{
    public static partial class CommonFunction
    {
        /// <summary>
        /// Ease curve from (0, 0) to (1, 1); the tangents 0, 0 make it slow in, slow out.
        /// </summary>
        public static AnimationCurve CreateAnimationCurve(float startTangent = 0f, float endTangent = 0f)
        {
            // The first key's out tangent and the last key's in tangent set the slopes at the two
            // ends; tangents of 1 and 1 give a straight line.
            return new AnimationCurve(new Keyframe(0f, 0f, 0f, startTangent), new Keyframe(1f, 1f, endTangent, 0f));
        }

        public static void SetAlpha(this Graphic graphic, float alpha)
        {
            // Color is a struct, so it is copied, changed and written back; only the alpha
            // changes.
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        public static void SetAlpha(this SpriteRenderer renderer, float alpha)
        {
            Color color = renderer.color;
            color.a = alpha;
            renderer.color = color;
        }

        public static void SetAlpha(this tk2dTextMesh textMesh, float alpha)
        {
            Color color = textMesh.color;
            color.a = alpha;
            textMesh.color = color;
        }

        public static LTDescr TweenAlpha(this Graphic graphic, float from, float to, float duration, float delay = 0f,
            Action onComplete = null, AnimationCurve curve = null)
        {
            return Tween(graphic.gameObject, from, to, duration, delay, value => graphic.SetAlpha(value), onComplete, curve);
        }

        public static LTDescr TweenColor(this Graphic graphic, Color from, Color to, float duration = 1f, float delay = 0f,
            Action onComplete = null, AnimationCurve curve = null)
        {
            // The tween runs from 0 to 1 and LerpUnclamped mixes the two colours, so a curve that
            // overshoots 1 pushes the colour past to.
            return Tween(graphic.gameObject, 0f, 1f, duration, delay,
                value => graphic.color = Color.LerpUnclamped(from, to, value), onComplete, curve);
        }

        public static LTDescr TweenColor(this tk2dBaseSprite sprite, Color from, Color to, float duration = 1f, float delay = 0f,
            Action onComplete = null, AnimationCurve curve = null)
        {
            return Tween(sprite.gameObject, 0f, 1f, duration, delay,
                value => sprite.color = Color.LerpUnclamped(from, to, value), onComplete, curve);
        }

        /// <summary>Scales target on the axis from one value to another over the frames of mono's coroutine.</summary>
        public static Coroutine TweenScale(MonoBehaviour mono, GameObject target, Axis axis, float from, float to,
            float duration, float delay = 0f, Action onComplete = null, AnimationCurve curve = null)
        {
            // The coroutine runs on mono, so it stops when mono's object is deactivated or
            // destroyed; the returned Coroutine lets the caller stop it early.
            return mono.StartCoroutine(TweenScaleCoroutine(target, axis, from, to, duration, delay, onComplete, curve));
        }

        /// <summary>Scales target on the axis from one value to another with LeanTween.</summary>
        public static LTDescr TweenScale(GameObject target, Axis axis, float from, float to, float duration,
            float delay = 0f, Action onComplete = null, AnimationCurve curve = null)
        {
            // The tween is tied to target, so cancelling LeanTween on target stops it as well.
            return Tween(target, from, to, duration, delay, value => SetScale(target, axis, value), onComplete, curve);
        }

        /// <summary>
        /// The number as TextMeshPro sprite tags, a digit each ("<sprite name=1><sprite name=2>" for 12), for the
        /// number sprites of the rooms' sprite assets.
        /// </summary>
        public static string TranslateNumberToText(int number)
        {
            StringBuilder builder = new StringBuilder();
            // Every character of the number's text becomes a tag, so a negative number's minus
            // sign gets a tag of its own: -7 gives two tags.
            foreach (char digit in number.ToString())
            {
                builder.Append("<sprite name=").Append(digit).Append('>');
            }

            return builder.ToString();
        }

        private static LTDescr Tween(GameObject target, float from, float to, float duration, float delay,
            Action<float> onUpdate, Action onComplete, AnimationCurve curve)
        {
            // LeanTween calls onUpdate with each value between from and to, and the delay holds
            // back the start.
            LTDescr tween = LeanTween.value(target, onUpdate, from, to, duration).setDelay(delay);
            // Without a curve, the tween keeps LeanTween's own ease.
            if (curve != null)
            {
                tween.setEase(curve);
            }

            if (onComplete != null)
            {
                tween.setOnComplete(onComplete);
            }

            return tween;
        }

        private static IEnumerator TweenScaleCoroutine(GameObject target, Axis axis, float from, float to,
            float duration, float delay, Action onComplete, AnimationCurve curve)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            float time = 0f;
            // Progress is time over duration: scaling from 1 to 2 over 0.5 s gives 1.5 at 0.25 s
            // without a curve. A duration of 0 skips the loop entirely.
            while (time < duration)
            {
                float progress = time / duration;
                SetScale(target, axis, Mathf.LerpUnclamped(from, to, curve != null ? curve.Evaluate(progress) : progress));
                yield return null;
                // Time advances only after the frame's yield, so the first frame always sets the
                // start value.
                time += Time.deltaTime;
            }

            // The last step lands exactly on the end even if the frames ran past duration; with a
            // curve it uses the curve's value at 1, which may differ from to.
            SetScale(target, axis, curve != null ? Mathf.LerpUnclamped(from, to, curve.Evaluate(1f)) : to);
            // onComplete runs only after the final scale is set.
            onComplete?.Invoke();
        }

        private static void SetScale(GameObject target, Axis axis, float value)
        {
            Vector3 scale = target.transform.localScale;
            // Only XY is handled, and z keeps its value.
            if (axis == Axis.XY)
            {
                scale.x = value;
                scale.y = value;
            }

            target.transform.localScale = scale;
        }
    }
}
