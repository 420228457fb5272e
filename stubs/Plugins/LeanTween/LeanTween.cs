// Stand-in for the LeanTween plug-in: starts tweens of positions, scales, rotations, alphas and plain values,
// and delayed calls. They are stepped each frame of the engine loop by a hidden driver object, created on first
// use and kept across scene loads.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    static LeanTweenDriver driverValue;
    static int lastId;

    static LeanTweenDriver Driver
    {
        get
        {
            if (driverValue == null)
            {
                var go = new GameObject("~LeanTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driverValue = go.AddComponent<LeanTweenDriver>();
            }
            return driverValue;
        }
    }

    public static void init() => init(400);
    /// <summary>
    /// The stub ignores the count, unlike LeanTween, which sizes its tween pool from it; here the
    /// call only creates the driver.
    /// </summary>
    public static void init(int maxSimultaneousTweens) { var unused = Driver; }

    static LTDescr Add(GameObject target, float time, Func<Vector4> read, Action<Vector4> write, Vector4 to)
    {
        var tween = new LTDescr
        {
            target = target,
            needsTarget = !ReferenceEquals(target, null),
            time = time,
            read = read,
            write = write,
            to = to,
        };
        // Here id and uniqueId are the same running count, unlike LeanTween, which packs a slot
        // index and a reuse counter into uniqueId.
        tween.id = tween.uniqueId = ++lastId;
        Driver.tweens.Add(tween);
        return tween;
    }

    // ---- values ----
    static LTDescr Value(GameObject go, Vector4 from, Vector4 to, float time)
    {
        LTDescr t = Add(go, time, null, null, to);
        t.from = from;
        t.fromSet = true;
        t.valueTween = true;
        return t;
    }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) => Value(gameObject, new Vector4(from, 0f, 0f, 0f), new Vector4(to, 0f, 0f, 0f), time);
    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) => Value(gameObject, from, to, time);
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) => Value(gameObject, from, to, time);
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time) =>
        Value(gameObject, new Vector4(from.r, from.g, from.b, from.a), new Vector4(to.r, to.g, to.b, to.a), time);
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        value(gameObject, from, to, time).setOnUpdate(callOnUpdate);

    // ---- delayed calls ----
    public static LTDescr delayedCall(float delayTime, Action callback) => delayedCall(null, delayTime, callback);
    public static LTDescr delayedCall(float delayTime, Action<object> callback, object param = null) => delayedCall(null, delayTime, callback, param);
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) => Add(gameObject, delayTime, null, null, Vector4.zero).setOnComplete(callback);
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback, object param = null) => Add(gameObject, delayTime, null, null, Vector4.zero).setOnComplete(callback, param);

    // ---- moves ----
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.position, v => t.position = v, to);
    }
    public static LTDescr move(GameObject gameObject, Vector2 to, float time) => move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time);
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Add(rectTrans.gameObject, time, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v, to);
    public static LTDescr moveX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, to, time, false);
    public static LTDescr moveY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, to, time, false);
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition, v => t.localPosition = v, to);
    }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, to, time, true);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, to, time, true);
    public static LTDescr moveX(RectTransform rectTrans, float to, float time) => Anchored(rectTrans, 0, to, time);
    public static LTDescr moveY(RectTransform rectTrans, float to, float time) => Anchored(rectTrans, 1, to, time);

    static LTDescr Axis(GameObject gameObject, int axis, float to, float time, bool local)
    {
        Transform t = gameObject.transform;
        return local ? OneAxis(gameObject, axis, to, time, () => t.localPosition, p => t.localPosition = p)
                     : OneAxis(gameObject, axis, to, time, () => t.position, p => t.position = p);
    }

    static LTDescr Anchored(RectTransform rectTrans, int axis, float to, float time) =>
        OneAxis(rectTrans.gameObject, axis, to, time, () => rectTrans.anchoredPosition3D, p => rectTrans.anchoredPosition3D = p);

    /// <summary>Tweens one axis of a vector that get reads and set writes, the other axes left as they are.</summary>
    static LTDescr OneAxis(GameObject gameObject, int axis, float to, float time, Func<Vector3> get, Action<Vector3> set) =>
        Add(gameObject, time,
            () => new Vector4(get()[axis], 0f, 0f, 0f),
            v => { Vector3 p = get(); p[axis] = v.x; set(p); },
            new Vector4(to, 0f, 0f, 0f));

    // ---- scales ----
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale, v => t.localScale = v, to);
    }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => scale(rectTrans.gameObject, to, time);
    public static LTDescr scaleY(GameObject gameObject, float to, float time) => ScaleAxis(gameObject, 1, to, time);

    static LTDescr ScaleAxis(GameObject gameObject, int axis, float to, float time)
    {
        Transform t = gameObject.transform;
        return OneAxis(gameObject, axis, to, time, () => t.localScale, s => t.localScale = s);
    }

    // ---- rotations (Euler angles, tweened as numbers so that 0 to 360 turns a full circle) ----
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.eulerAngles, v => t.eulerAngles = v, to);
    }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localEulerAngles, v => t.localEulerAngles = v, to);
    }
    public static LTDescr rotateX(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 0, to, time);
    public static LTDescr rotateY(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 1, to, time);
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) => RotateAxis(gameObject, 2, to, time);

    static LTDescr RotateAxis(GameObject gameObject, int axis, float to, float time)
    {
        Transform t = gameObject.transform;
        return OneAxis(gameObject, axis, to, time, () => t.eulerAngles, e => t.eulerAngles = e);
    }

    /// <summary>Turns the object by add degrees about the axis over the time.</summary>
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time) => Around(gameObject, axis, add, time, Space.World);
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time) => Around(gameObject, axis, add, time, Space.Self);

    static LTDescr Around(GameObject gameObject, Vector3 axis, float add, float time, Space space)
    {
        Transform t = gameObject.transform;
        LTDescr tween = Add(gameObject, time, null, null, Vector4.zero);
        float last = 0f;
        int cycle = 0;
        tween.step = eased =>
        {
            if (tween.cycle != cycle) { cycle = tween.cycle; last = 0f; }
            float angle = add * eased;
            t.Rotate(axis, angle - last, space);
            last = angle;
        };
        return tween;
    }

    // ---- alpha ----
    public static LTDescr alpha(GameObject gameObject, float to, float time) =>
        Add(gameObject, time, () => new Vector4(LTAlpha.Read(gameObject), 0f, 0f, 0f), v => LTAlpha.Write(gameObject, v.x), new Vector4(to, 0f, 0f, 0f));
    public static LTDescr alpha(RectTransform rectTrans, float to, float time) => alpha(rectTrans.gameObject, to, time);
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) =>
        Add(canvasGroup.gameObject, time, () => new Vector4(canvasGroup.alpha, 0f, 0f, 0f), v => canvasGroup.alpha = v.x, new Vector4(to, 0f, 0f, 0f));

    // ---- control ----
    public static void cancel(GameObject gameObject) => cancel(gameObject, false);
    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        if (driverValue == null || ReferenceEquals(gameObject, null)) return;
        foreach (LTDescr t in driverValue.tweens.Where(t => ReferenceEquals(t.target, gameObject)).ToList()) Stop(t, callOnComplete);
    }
    public static void cancel(RectTransform rectTrans) { if (!ReferenceEquals(rectTrans, null)) cancel(rectTrans.gameObject); }
    public static void cancel(int uniqueId) => cancel(uniqueId, false);
    public static void cancel(int uniqueId, bool callOnComplete)
    {
        if (driverValue == null) return;
        foreach (LTDescr t in driverValue.tweens.Where(t => t.uniqueId == uniqueId).ToList()) Stop(t, callOnComplete);
    }
    public static void cancel(GameObject gameObject, int uniqueId)
    {
        if (driverValue == null) return;
        foreach (LTDescr t in driverValue.tweens.Where(t => t.uniqueId == uniqueId && ReferenceEquals(t.target, gameObject)).ToList()) Stop(t, false);
    }
    public static void cancelAll() => cancelAll(false);
    public static void cancelAll(bool callComplete)
    {
        if (driverValue == null) return;
        foreach (LTDescr t in driverValue.tweens.ToList()) Stop(t, callComplete);
    }

    static void Stop(LTDescr tween, bool callOnComplete)
    {
        if (tween.done) return;
        tween.done = true;
        driverValue.tweens.Remove(tween);
        if (callOnComplete) tween.CallComplete();
    }

    public static void pauseAll() { if (driverValue != null) foreach (LTDescr t in driverValue.tweens) t.paused = true; }
    public static void resumeAll() { if (driverValue != null) foreach (LTDescr t in driverValue.tweens) t.paused = false; }

    // a value tween that belongs to no object (the fish group behaviours wait on it)
    public static LTDescr value(float from, float to, float time) => value(null, from, to, time);
    /// <summary>
    /// The target position is read once at the start, so the move does not follow the transform,
    /// unlike LeanTween, which tracks it as it moves.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time) => move(gameObject, to.position, time);
}
