/*
 * Sends colors to a ColorEvent in two ways. Execute emits one preset color by index.
 * ExecuteColorTween maps a 0 to 1 progress value onto a gradient built from the tween's colors. In
 * Awake the tween splits the range 0 to 1 into equal segments between consecutive colors. Each
 * Report then finds the segment that holds the value and emits the blended color on the tween's
 * own event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class ColorEventHelper : MonoBehaviour
	{
        [SerializeField]
        private Color[] presetColors;

        [SerializeField]
        private ColorTween colorTween = new ColorTween();

        [SerializeField]
        private ColorEvent triggerEvent;

        private void Awake()
        {
            if (colorTween != null)
            {
                colorTween.Setup();
            }
        }

        public void ExecuteColorTween(float progress)
        {
            if (colorTween != null)
            {
                colorTween.Report(progress);
            }
        }

        public void Execute(int presetIndex)
        {
            // The index must lie within presetColors, since no bounds check is made.
            triggerEvent.Invoke(presetColors[presetIndex]);
        }

        [Serializable]
        public class ColorTween
        {
            public Color[] colors;
            public ColorEvent triggerEvent;

            private List<Tracker> tracker;

            public void Setup()
            {
                tracker = new List<Tracker>();

                if (colors == null)
                {
                    return;
                }

                // With n colors there are n - 1 equal segments: 3 colors give an interval of 0.5,
                // so the segments are 0 to 0.5 and 0.5 to 1. With one color or none, the loop
                // never runs and Report emits nothing.
                float interval = 1f / (colors.Length - 1);
                for (int i = 0; i < colors.Length - 1; i++)
                {
                    Tracker t = new Tracker();
                    t.startColor = colors[i];
                    t.endColor = colors[i + 1];
                    t.startValue = i * interval;
                    t.endValue = (i + 1) * interval;
                    tracker.Add(t);
                }
            }

            public void Report(float value)
            {
                if(tracker == null)
                {
                    return;
                }

                // Both ends of each segment count, so a shared edge such as 0.5 matches the
                // earlier segment first, and values outside 0 to 1 match nothing.
                Tracker t = tracker.Find(x => value >= x.startValue && value <= x.endValue);

                if (t != null && triggerEvent != null)
                {
                    // Scales the value to its place within the segment: with 3 colors, 0.75 sits
                    // halfway through the second segment and gives the midpoint of colors[1] and
                    // colors[2].
                    triggerEvent.Invoke(Color.Lerp(t.startColor, t.endColor, (value - t.startValue) / (t.endValue - t.startValue)));
                }
            }

            [Serializable]
            public class Tracker
            {
                public float startValue;
                public float endValue;
                public Color startColor;
                public Color endColor;
            }
        }
	}
}
