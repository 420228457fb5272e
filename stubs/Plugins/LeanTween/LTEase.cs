// Stand-in for the LeanTween plug-in: the easing functions, each mapping the time ratio 0..1 to a value ratio
// that starts at 0 and ends at 1 (punch ends back at 0).
using UnityEngine;

internal static class LTEase
{
    const float Back = 1.70158f;

    public static float Apply(LeanTweenType type, AnimationCurve curve, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case LeanTweenType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case LeanTweenType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutCirc: return Mathf.Sqrt(1f - (1f - t) * (1f - t));
            case LeanTweenType.easeOutBounce: return BounceOut(t);
            case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - t);
            case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
            case LeanTweenType.easeInBack: return t * t * ((Back + 1f) * t - Back);
            case LeanTweenType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((Back + 1f) * u + Back); }
            case LeanTweenType.easeInOutBack:
                {
                    float s = Back * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
                }
            case LeanTweenType.easeOutElastic:
                return t <= 0f ? 0f : t >= 1f ? 1f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
            case LeanTweenType.easeSpring:
                return t >= 1f ? 1f : 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Pow(1f - t, 2.2f);
            case LeanTweenType.punch:
                return Mathf.Sin(t * Mathf.PI * 3f) * (1f - t);
            case LeanTweenType.animationCurve:
                return curve != null ? curve.Evaluate(t) : t;
            // Types with no case here, such as easeInQuart, easeInExpo, easeInCirc or
            // easeInOutSine, run linearly in this stub, unlike LeanTween, which eases them.
            default: return t;
        }
    }

    static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
