// Stand-in for the LeanTween plug-in: the ease names that the scripts use.
public enum LeanTweenType
{
    notUsed, linear,
    easeInQuad, easeOutQuad, easeInOutQuad,
    easeInCubic, easeOutCubic,
    easeOutQuart, easeOutQuint,
    easeInSine, easeOutSine,
    easeOutExpo, easeOutCirc,
    easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack,
    easeOutElastic, easeSpring, punch,
    animationCurve
}
