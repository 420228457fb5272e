// Stand-in for the LeanTween plug-in: the hidden component that steps every tween once a frame of the engine loop.
using System.Collections.Generic;
using UnityEngine;

internal class LeanTweenDriver : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.done) { tweens.Remove(tween); continue; }
            bool ended;
            try { ended = tween.Advance(dt); }
            catch (System.Exception e) { Debug.LogException(e); ended = true; tween.done = true; }
            if (ended) tweens.Remove(tween);
        }
    }
}
