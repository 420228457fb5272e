// Stand-in for Unity's DownloadHandlerBuffer: keeps the received body in memory.
namespace UnityEngine.Networking
{
    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
