// Stand-in for the LeanTween plug-in: one tween, its settings (chained set* calls) and its step over a frame.
// The value moves from its start (read when the delay is over, unless setFrom gave it) to its end, eased.
using System;
using UnityEngine;

public class LTDescr
{
    public int id;
    public int uniqueId;

    internal GameObject target;
    internal bool needsTarget;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool paused;
    internal bool done;
    internal LeanTweenType easeType = LeanTweenType.linear;
    internal AnimationCurve curve;
    internal LoopKind loop = LoopKind.Once;
    internal int loopCount;
    internal int direction = 1;
    internal int cycle;
    internal bool completeOnRepeat;
    internal bool fromSet;

    internal Vector4 from, to;
    /// <summary>Reads the start value from the target when the tween starts.</summary>
    internal Func<Vector4> read;
    /// <summary>Writes the value reached into the target.</summary>
    internal Action<Vector4> write;
    /// <summary>For the tweens that add to the target (rotateAround): called with the eased ratio.</summary>
    internal Action<float> step;

    Action onComplete;
    Action<object> onCompleteObject;
    object onCompleteParam;
    Action<float> onUpdateFloat;
    Action<Vector2> onUpdateVector2;
    Action<Vector3> onUpdateVector3;
    Action<Color> onUpdateColor;
    internal bool valueTween;

    internal enum LoopKind { Once, Clamp, PingPong }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType) { this.easeType = easeType; return this; }
    public LTDescr setEase(AnimationCurve curve) { this.curve = curve; easeType = LeanTweenType.animationCurve; return this; }
    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseOutBounce() => setEase(LeanTweenType.easeOutBounce);
    public LTDescr setOnCompleteOnRepeat(bool isOn) { completeOnRepeat = isOn; return this; }

    /// <summary>Plays the tween this many times more (-1 or 0 with no count: for ever), starting over each time.</summary>
    public LTDescr setLoopClamp() { loop = LoopKind.Clamp; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopClamp(int loops) { loop = LoopKind.Clamp; loopCount = loops; return this; }
    /// <summary>Plays the tween there and back; a count counts the round trips.</summary>
    public LTDescr setLoopPingPong() { loop = LoopKind.PingPong; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopPingPong(int loops) { loop = LoopKind.PingPong; loopCount = loops == -1 ? -1 : loops * 2; return this; }
    public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; if (loop == LoopKind.Once) loop = LoopKind.Clamp; return this; }
    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if ((repeat > 1 || repeat < 0) && loop == LoopKind.Once) loop = LoopKind.Clamp;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    // The Action form wins when a parameterless anonymous method would fit both: the other takes an optional parameter.
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam = null)
    {
        onCompleteObject = onComplete;
        if (onCompleteParam != null) this.onCompleteParam = onCompleteParam;
        return this;
    }
    public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }

    // The float form wins when a lambda would fit several: the others take an optional parameter, as in the plug-in's API.
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector2> onUpdate, object onUpdateParam = null) { onUpdateVector2 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate, object onUpdateParam = null) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate, object onUpdateParam = null) { onUpdateColor = onUpdate; return this; }


    /// <summary>Advances the tween by dt seconds; returns true when it has ended.</summary>
    internal bool Advance(float dt)
    {
        if (done) return true;
        if (needsTarget && target == null) return done = true;
        if (paused) return false;
        if (!started)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            started = true;
            if (!fromSet && read != null) from = read();
        }
        passed += dt;
        bool reached = passed >= time;
        float ratio = time <= 0f || reached ? 1f : passed / time;
        Apply(direction > 0 ? ratio : 1f - ratio);
        if (!reached) return false;

        if (loop != LoopKind.Once && loopCount != 0)
        {
            if (loopCount > 0) loopCount--;
            if (loopCount != 0)
            {
                passed = time > 0f ? passed - time : 0f;
                if (loop == LoopKind.PingPong) direction = -direction;
                else cycle++;
                if (completeOnRepeat) CallComplete();
                return false;
            }
        }
        done = true;
        CallComplete();
        return true;
    }

    void Apply(float ratio)
    {
        float eased = LTEase.Apply(easeType, curve, ratio);
        if (step != null) step(eased);
        Vector4 value = from + (to - from) * eased;
        write?.Invoke(value);
        if (onUpdateFloat != null) onUpdateFloat(valueTween ? value.x : eased);
        onUpdateVector2?.Invoke(new Vector2(value.x, value.y));
        onUpdateVector3?.Invoke(new Vector3(value.x, value.y, value.z));
        onUpdateColor?.Invoke(new Color(value.x, value.y, value.z, value.w));
    }

    internal void CallComplete()
    {
        onComplete?.Invoke();
        onCompleteObject?.Invoke(onCompleteParam);
    }
}
