// Stand-in for Unity's SystemInfo: describes the machine the program runs on.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "PC";
    }
}
