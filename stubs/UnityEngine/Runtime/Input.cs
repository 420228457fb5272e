// Stand-in for Unity's Input. Unity reads a device; here the host (the player, a test) sets the pointer's position
// and holds or lets go the keys and mouse buttons (KeyCode.Mouse0 + button), and the frame loop takes that state at
// the start of each frame: a key is "down" in the first frame it is held, "up" in the first frame after it is let go.
// There is no touch screen, accelerometer or orientation sensor.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> hostHeld = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLastFrame = new HashSet<KeyCode>();

        /// <summary>The pointer's position in screen pixels, as the host set it.</summary>
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Vector3 acceleration => Vector3.zero;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;

        /// <summary>The host holds a key or mouse button down, or lets it go; the scripts see it from the next frame.</summary>
        public static void Hold(KeyCode key, bool down) { if (down) hostHeld.Add(key); else hostHeld.Remove(key); }

        internal static void NextFrame() { heldLastFrame = held; held = new HashSet<KeyCode>(hostHeld); }
        internal static void Reset() { hostHeld.Clear(); held.Clear(); heldLastFrame.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldLastFrame.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
}
