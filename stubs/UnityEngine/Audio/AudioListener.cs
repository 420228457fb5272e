// Stand-in for Unity's AudioListener: the global volume and pause state; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
