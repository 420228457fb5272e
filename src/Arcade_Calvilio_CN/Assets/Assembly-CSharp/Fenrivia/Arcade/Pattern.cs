using UnityEngine;

namespace Fenrivia.Arcade
{
    // One race pattern: where each horse stands at each of the 11 waypoints of the track.
    [System.Serializable]
    public class Pattern
    {
        public RectTransform[] waypoint0Arr;
        public RectTransform[] waypoint1Arr;
        public RectTransform[] waypoint2Arr;
        public RectTransform[] waypoint3Arr;
        public RectTransform[] waypoint4Arr;
        public RectTransform[] waypoint5Arr;
        public RectTransform[] waypoint6Arr;
        public RectTransform[] waypoint7Arr;
        public RectTransform[] waypoint8Arr;
        public RectTransform[] waypoint9Arr;
        public RectTransform[] waypoint10Arr;
    }
}
