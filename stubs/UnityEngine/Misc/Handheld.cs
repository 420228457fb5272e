// Stand-in for Unity's Handheld: the machine has no vibrator, so Vibrate does nothing.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
